using UnityEngine;

public class WaterCtrl : MonoBehaviour {

	public Transform fx_min;
	public Transform fx_max;
	public bool IsMinFx ;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {		
		// Exactly one effect is active. It is re-applied every frame, so changing IsMinFx at
		// runtime takes effect.
		fx_min.gameObject.SetActive (IsMinFx);
		fx_max.gameObject.SetActive (!IsMinFx);
	}
}
