using UnityEngine;

/// <summary>
/// Plays the mop drop when the player touches the trigger while this script is enabled.
/// </summary>
public class Scene4BroomLogic : MonoBehaviour {
	public PlayerTouchTrigger trigger;
	public Animator mopAnimator;
	// Use this for initialization
	void Start () {
		trigger.triggerEntered += () => {
			if (this.enabled) {
				mopAnimator.Play ("mopDrop");
			}
		};
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
