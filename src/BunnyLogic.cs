/*
 * On every level start, shows or hides the bunny object according to the static bunnySwitch flag.
 */
using UnityEngine;

public class BunnyLogic : MonoBehaviour {
	public static bool bunnySwitch = true; 
	public GameObject bunny; 


	void Start () {

		GameCore.instance.OnLevelStarted.AddListener(()=>{		
			if(bunnySwitch){
				bunny.SetActive(true);
			}
			else{
				bunny.SetActive(false);
			}
		});
	}
	
	void Update () {

	}
}
