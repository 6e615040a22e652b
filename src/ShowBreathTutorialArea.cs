/*
 * Shows the breath tutorial hint in each frame where the hero is inside this trigger area, alive,
 * not holding breath and not engaged by a monster, and closes it otherwise.
 */
using UnityEngine;




public class ShowBreathTutorialArea : MonoBehaviour

{

	/// <summary>
	/// Only the hero's collider sets or clears the flag.
	/// </summary>
	void OnTriggerExit2D (Collider2D other)

	{

		if (other == GameCore.instance.mainCharacterController.collider2d)
			PlayerIn = false;

	}

	void OnTriggerEnter2D (Collider2D other)

	{

		if (other == GameCore.instance.mainCharacterController.collider2d)
			PlayerIn = true;

	}

	bool PlayerIn;



	public void Update()

	{

		if (!GameCore.instance.mainCharacterController.holdBreath && !GameCore.instance.MonsterEngaged && PlayerIn && GameCore.instance.mainCharacterController.IsAlive) {



			GameCore.instance.tutorialManager.ShowTutorial (TutorialHintManager.TutorialType.Breath);

		} else {



			// Runs in every frame where any condition fails, even while the hero is nowhere near
			// the area.
			GameCore.instance.tutorialManager.CloseTutorial ();



		}

	}



}
