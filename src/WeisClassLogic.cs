/*
 * Every time the level fade-out finishes, the game state is set to Animating.
 */
using UnityEngine;
using UnityEngine.Events;

public class WeisClassLogic : MonoBehaviour
{
	private void Start()
	{
		GameCore.instance.OnLevelFadeOutDone.AddListener(delegate
		{
			GameStateManager.CurrentState = GameStateManager.GameState.Animating;
		});
	}

	private void Update()
	{
	}
}
