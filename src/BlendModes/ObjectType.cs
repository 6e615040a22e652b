/*
 * Kinds of object BlendModeEffect recognises; Unknown means none matched.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlendModes
{
	public enum ObjectType
	{
		Unknown,
		UIDefault,
		UIDefaultFont,
		SpriteDefault,
		MeshDefault,
		ParticleDefault,
	}
}
