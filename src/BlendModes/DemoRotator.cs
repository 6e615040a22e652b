/*
 * Rotates its object about Axis at Speed degrees per second, every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BlendModes
{
	public class DemoRotator : MonoBehaviour
	{
		public float Speed;
		public Vector3 Axis = Vector3.one;
		
		private void Update ()
		{
			transform.Rotate (Axis, Speed * Time.deltaTime);
		}
	}
}
