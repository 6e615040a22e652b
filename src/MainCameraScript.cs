/*
 * Fades a TV-noise camera filter in while any monster is engaged and out when the last one leaves.
 * At level fade-out, if the character's breath feature is on, it also prepares the noise and
 * movie-blur filters. Engage and DisEngage share the EngagedMonsters list and one noiseTween, so
 * each new fade kills the running one first.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;

public class MainCameraScript : MonoBehaviour {
	public Camera camera;
	private Color InitColor = new Color(58.0f/255, 0, 0,1);
	public const float ResultValue = 0.8f;
	public ProCamera2D camera2D;
	public CameraFilterPack_Blur_Movie blurMovie;
	public CameraFilterPack_TV_Noise noise;
	private Tween noiseTween;
	
	/// <summary>
	/// This is a list, not a set, so a monster engaged twice stays counted until it is disengaged
	/// twice, because Remove drops one entry.
	/// </summary>
	private List<Transform> EngagedMonsters = new List<Transform>();
	
	public bool MonsterEngaged{
		get{
			return EngagedMonsters.Count > 0;
		}
	}
	
	public void Engage(Transform monster){
		EngagedMonsters.Add(monster);
		if(EngagedMonsters.Count == 1){
			//游戏过程中相机出现小幅度的慌乱。
			if(noiseTween != null){
				// Kill(false) stops the tween without jumping to its end, so a pending fade-out's
				// OnComplete never runs and cannot disable the filter after this fade-in.
				noiseTween.Kill(false);
			}
			noise.enabled = true;
			noiseTween = DOTween.To(()=>noise.Value, x=>noise.Value = x, ResultValue, 0.5f);
		}
	}
	public void DisEngage(Transform monster){
		EngagedMonsters.Remove(monster);
		if(EngagedMonsters.Count == 0){
			if(noiseTween != null){
				noiseTween.Kill(false);
			}
			noiseTween = DOTween.To(()=>noise.Value, x=>noise.Value = x, 0f, 0.5f).OnComplete(()=>{
				noise.enabled = false;
			});
		}
	}

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera>();
		camera2D = GetComponent<ProCamera2D>();
		if(GameCore.instance.mainCameraControl == null){
			GameCore.instance.mainCameraControl = this;
		}
		GameCore.instance.OnLevelFadeOutDone.AddListener(()=>{
			if(GameCore.instance.mainCharacterController != null && GameCore.instance.mainCharacterController.BreathEnabled){
				noise = GetComponent<CameraFilterPack_TV_Noise>();
				if(noise == null){
					noise = gameObject.AddComponent<CameraFilterPack_TV_Noise>();
				}
				noise.InputColor = InitColor;
				noise.Value = 0;
				noise.enabled = false;
				
				blurMovie = GetComponent<CameraFilterPack_Blur_Movie>();
				if (blurMovie == null) {
					blurMovie = gameObject.AddComponent<CameraFilterPack_Blur_Movie>();
				}
				blurMovie.FastFilter = 1;
			}
		});
	}
}
