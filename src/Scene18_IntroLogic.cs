/*
 * Plays the nightfall intro on the first visit and skips it afterwards. On a first visit the real
 * character is hidden, the fade time is raised to three seconds, and after the level fade-out a
 * dialogue list plays. Its callback restores the character at the start position, turns on
 * horizontal camera following, fades the black cover away, and lowers the music and ambience.
 */
using UnityEngine;
using DG.Tweening;


public class Scene18_IntroLogic : MonoBehaviour {
	public Animator fongAnimator;
	public RayController rayController;
	public LiHeuiDialogueList dialogueList;
	public GameObject fakeWei;
	public Com.LuisPedroFonseca.ProCamera2D.ProCamera2D proCamera2D;
	public Scene18_Savable savable;
	public Transform playerInitPos;
	// Use this for initialization
	void Start () {
		if(!savable.NightArrive.Value)
		{
			// Deferred through Invoke with zero delay, so the character is disabled after Start
			// returns rather than during it.
			Invoke("disableMainCharacter",0);
			GameCore.instance.FadingTime=3f;
			GameCore.instance.OnLevelFadeOutDone.AddListener(()=>{
				GameStateManager.CurrentState=GameStateManager.GameState.Animating;
				// The flag is set as soon as the intro begins, so entering the scene again takes
				// the else branch.
				savable.NightArrive.Value=true;
				Debug.Log(GameStateManager.CurrentState);
				GameCore.instance.LiHueiController.PlayList(dialogueList, ()=>{
					GameCore.instance.FadingTime=0.5f;
					GameCore.instance.mainCharacterController.gameObject.SetActive(true);
					fakeWei.SetActive(false);
					proCamera2D.FollowHorizontal=true;
					// Zero smoothness makes the camera jump straight to the repositioned
					// character, and the 0.15 value is restored after the fade completes.
					proCamera2D.HorizontalFollowSmoothness=0;
					GameCore.instance.mainCharacterController.transform.position=playerInitPos.transform.position;
					GameCore.instance.mainCharacterController.UpdateLinePosition();
					GameCore.instance.mainCharacterController.enabled=true;
					GameCore.instance.blackCoverManager.FadeOutBlackCover(0.5f,()=>{
						GameStateManager.CurrentState=GameStateManager.GameState.Playing;
						proCamera2D.HorizontalFollowSmoothness=0.15f;
						GameCore.instance.GameAudio.stopBGM(0,true,2,null);
						GameCore.instance.GameAudio.stopMusicAmbience(0,true,2,null);
						GameCore.instance.GameAudio.mixAmbVolDown(0,2);
					});
				});
			});
		}
		else
		{
			fakeWei.SetActive(false);
			proCamera2D.FollowHorizontal=true;
		}
		rayController.enabled=false;
		fongAnimator.SetBool("Animate",true);
		fongAnimator.Play ("FRest_Left");
	}

	public void disableMainCharacter()
	{
		GameCore.instance.mainCharacterController.gameObject.SetActive(false);
		GameCore.instance.mainCharacterController.enabled=false;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
