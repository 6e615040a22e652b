/*
 * When the main character enters this trigger during Playing, leaves that state, walks them to (6,
 * 0, 0), fades a black sprite in, shows a random respawn dialogue and loads the last save point.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Respawn : MonoBehaviour {

	public GameObject textsRoot;

	List<LiHeuiDialogueList> RespawnTexts;

	public SpriteRenderer black;
	public UnityEvent startRespawn;

	void OnTriggerEnter2D(Collider2D other) {
		if(GameStateManager.CurrentState == GameStateManager.GameState.Playing && other.gameObject ==  GameCore.instance.mainCharacterController.gameObject){
			GameStateManager.CurrentState = GameStateManager.GameState.Animating;
			if(startRespawn != null)
				startRespawn.Invoke();
			// The move result is ignored; the fade takes one second, and the text follows one
			// second later.
			GameCore.instance.playerCommander.MoveToPosition (new Vector3 (6, 0, 0), (result) => {
				black.DOFade (1, 1).OnComplete(()=>{
					Invoke("ShowRespawnText", 1f);
                    GameCore.instance.GameAudio.stopEnvirAmbience(0f, true, 4);
                    GameCore.instance.GameAudio.stopMusicAmbience(0f, true, 4);
                }); 
			}, true);
		}
	}

	public void ShowRespawnText()
	{
		// Int Random.Range excludes its upper bound, so any index can be chosen; the list must
		// hold at least one entry.
		GameCore.instance.LiHueiController.PlayList (RespawnTexts [Random.Range(0, RespawnTexts.Count)],()=>{
			string levelname = Application.loadedLevelName;
			GameCore.instance.GameAudio.NewLevelEvent = () => {
				GameCore.instance.GameAudio.SceneLogic.SnapshotIni(levelname);
			};
			GameCore.instance.ChangeToScene (GameCore.instance.lastSavePoint, null, 0.5f, 0.5f);
		});
	}

	void Start(){
		RespawnTexts = new List<LiHeuiDialogueList>( textsRoot.GetComponentsInChildren<LiHeuiDialogueList> ());
	}
}
