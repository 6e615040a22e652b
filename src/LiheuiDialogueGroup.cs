/*
 * Groups the three text controllers and background sprite of one dialogue display.
 */
using UnityEngine;

public class LiheuiDialogueGroup : MonoBehaviour {
	public LiHeuiTextController Player;
	public LiHeuiTextController Puzzle;
	public LiHeuiTextController Ray;
	public SpriteRenderer background;
}
