using UnityEngine;

public class NEWSHint : MonoBehaviour {
	public SpriteRenderer sr;
	public SavableBoolean ClickNEWS;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The hint shows only in the normal demo state and until NEWS has been clicked.
		if(DemoNEWSManager.demoState == DemoNEWSManager.DemoState.Normal && !ClickNEWS.Value){
			sr.enabled = true;
		}else{
			sr.enabled = false;
		}
		
	}
}
