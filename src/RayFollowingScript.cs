/*
 * On start, puts the RayController on this object into AutoFollow facing left with its Animator
 * enabled, and records its start position and sprite scale.
 */
using UnityEngine;

[RequireComponent(typeof(Interactable), typeof(RayController))]
public class RayFollowingScript : MonoBehaviour {

	RayController ray;

	Vector3 finalPosition;
	Vector3 finalScale;

	// Use this for initialization
	void Start () {
		ray = GetComponent<RayController> ();
		finalPosition = transform.position;
		finalScale = ray.spriteRenderer.transform.localScale;
		ray.StartFollow ();
		GetComponent<Animator>().enabled = true;
		ray.FaceLeft ();
		ray.rayState = RayController.RayState.AutoFollow;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
