using UnityEngine;




public class ShowBreathTutorialArea : MonoBehaviour

{

	/// <summary>
	/// Any collider sets the flag, not only the hero; overlapping colliders can clear it on the
	/// first exit.
	/// </summary>
	void OnTriggerExit2D (Collider2D other)

	{

		PlayerIn = false;

	}

	void OnTriggerEnter2D (Collider2D other)

	{

		PlayerIn = true;

	}

	bool PlayerIn;



	/// <summary>
	/// Runs every frame and calls CloseTutorial whenever the conditions fail, even if this zone
	/// never showed the hint.
	/// </summary>
	public void Update()

	{

		if (!GameCore.instance.mainCharacterController.holdBreath && !GameCore.instance.MonsterEngaged && PlayerIn && GameCore.instance.mainCharacterController.IsAlive) {



			GameCore.instance.tutorialManager.ShowTutorial (TutorialHintManager.TutorialType.Breath);

		} else {



			GameCore.instance.tutorialManager.CloseTutorial ();



		}

	}



}
