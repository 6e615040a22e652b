/*
 * Drives the title menu. On start it fades brightness in, and Ready unlocks input 3.2 seconds
 * later. Each click handler checks the animating flag and the demo state before acting. Start,
 * resume and exit share one sequence: a start sound, the lightDown trigger, a delayed Blur call,
 * and a brightness tween to zero whose completion loads a scene or quits. New game deletes the
 * save before loading GameEnterScene, while resume loads the save and opens its stored level name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MainUILogic : MonoBehaviour {
	public static MainUILogic _instance;
	public string GameEnterScene;
	
	public SpriteRenderer cursor;
	
	[Header("For UI Start")]
	public float blackFadingTime = 0.5f;
	public float blackFadingDelay = 0.5f;
	[Header("For GameStart Start")]
	public float blackFadintTimeForStart = 1;
	public float blackFadingStartDelay = 2;
	
	[Header("Modules")]
	public Animator animator;
	public Animator animator2;
	public TitleCanvasFade canvasFade;
	public CameraFilterPack_Colors_Brightness brightness; 
	public Button ContinueButton;
	public SavableManager savable;
	public Button StartButton;
	public Button StartButton2;
	public Button QuitButton;
	
	public float blurTime;
	public AudioLogic_Menu menuAudio;
	
	/// <summary>
	/// Start and every transition handler set this flag, and within this class only Ready clears
	/// it, so after a start, resume or exit the menu stays locked.
	/// </summary>
	public bool animating = false;
	/// <summary>
	/// The record is cleared after the guards, so a click ignored during an animation or transition
	/// keeps it.
	/// </summary>
	public void OnGameStartClick(){
		
		if(animating){
			return;
		}
		if(DemoNEWSManager.demoState != DemoNEWSManager.DemoState.Normal){
			return;
		}
		VariableManager.killRecord();
		animating = true;
		menuAudio.playStartSound();
		//播放一个动画，进入动画结束后开始加载关卡。
		animator.SetTrigger("lightDown");
		canvasFade.HideUI();
		
		// Invoke finds the method by its name string, so renaming Blur stops the second animation
		// without any error.
		Invoke("Blur",blurTime);
		// The music fades over the delay plus the fade time so it ends with the screen: with the
		// defaults, 2 + 1 = 3 seconds, which is when brightness reaches zero.
		float bgmFadeOutTime = blackFadintTimeForStart + blackFadingStartDelay;
		menuAudio.bgmFadeOut(bgmFadeOutTime);
		cursor.DOFade(0,blackFadintTimeForStart).SetDelay(blackFadingStartDelay);
		DOTween.To(()=>brightness._Brightness, x=>brightness._Brightness = x,0,blackFadintTimeForStart).SetDelay(blackFadingStartDelay).OnComplete(()=>{			
			savable.DeleteSavedData();
			Application.LoadLevel(GameEnterScene);
			
		});
		
	}

	public void OnGameExitClick(){
		if(animating){
			return;
		}
		if(DemoNEWSManager.demoState != DemoNEWSManager.DemoState.Normal){
			return;
		}
		animating = true;
		menuAudio.playStartSound();
		animator.SetTrigger("lightDown");
		Invoke("Blur",blurTime);
		
		DOTween.To(()=>brightness._Brightness, x=>brightness._Brightness = x,0,blackFadintTimeForStart).SetDelay(blackFadingStartDelay).OnComplete(()=>{		
			Application.Quit();
		});
		
	}
	
	public void OnGameOptionClick(){
	}

	public void Blur(){
		animator2.SetTrigger("start");
	}

	public void OnGameQuitClick(){
		if(animating){
			return;
		}
		if(DemoNEWSManager.demoState != DemoNEWSManager.DemoState.Normal){
			return;
		}
		// Quits at once, without the fade and without setting the animating lock.
		Application.Quit();
	}

	public void OnGameResumeClicked(){
		if(animating){
			return;
		}
		if(DemoNEWSManager.demoState != DemoNEWSManager.DemoState.Normal){
			return;
		}
		animating = true;
		
		//播放合上书的音效音乐
		menuAudio.playStartSound();
		//播放一个动画，进入动画结束后开始加载关卡。
		animator.SetTrigger("lightDown");
		canvasFade.HideUI();
		Invoke("Blur",blurTime);
		cursor.DOFade(0,blackFadintTimeForStart).SetDelay(blackFadingStartDelay);
		DOTween.To(()=>brightness._Brightness, x=>brightness._Brightness = x,0,blackFadintTimeForStart).SetDelay(blackFadingStartDelay).OnComplete(()=>{
			Debug.Log("test");
			savable.LoadData();
			Debug.Log("Load to:" + SavableManager.SceneData.levelName);
			Application.LoadLevel(SavableManager.SceneData.levelName);
		});
	}
	/// <summary>
	/// Start calls this through Invoke, after the opening brightness fade has had time to finish.
	/// </summary>
	public void Ready()
	{
		DemoNEWSManager.demoState = DemoNEWSManager.DemoState.Normal;
		animating = false;
	}

	
	public void Start(){
		DemoNEWSManager.demoState = DemoNEWSManager.DemoState.Transition;
		animating = true;
		_instance = this;
		
		brightness._Brightness = 0;
		DOTween.To(()=>brightness._Brightness, x=>brightness._Brightness = x,1,blackFadingTime).SetDelay(blackFadingDelay);
		Invoke("Ready",3.2f);
		if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical){
			VerticalNode.SetActive(true);
			HorizontalNode.SetActive(false);
			// In the vertical layout exactly one start button shows: StartButton2 when there is no
			// save file, StartButton when there is one.
			StartButton2.gameObject.SetActive(!savable.FileExists());
			StartButton.gameObject.SetActive(savable.FileExists());
		}else{
			VerticalNode.SetActive(false);
			HorizontalNode.SetActive(true);
			// The horizontal layout rebinds the button fields to its own set, so the Continue
			// visibility line below acts on the horizontal button.
			ContinueButton = HorizontalButtons.Continue;
			StartButton = HorizontalButtons.Start;
			QuitButton = HorizontalButtons.Quit;
		}
		ContinueButton.gameObject.SetActive(savable.FileExists());
	}
	
	public GameObject VerticalNode;
	public GameObject HorizontalNode;
	
	public MenuButtons HorizontalButtons;
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
