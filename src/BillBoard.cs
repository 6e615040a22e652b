using UnityEngine;

public class BillBoard : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Copies the main camera's rotation every frame so the object always faces the view the
		// same way.
		transform.rotation=Camera.main.transform.rotation;
	}
}
