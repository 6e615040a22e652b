// The scene files' part for one area of play; see Scenes.cs.
using UnityEngine;

public static partial class Scenes
{
}
