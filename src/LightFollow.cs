/*
 * Moves this object each frame toward one of two targets with exponential smoothing. While
 * followTargetCandle is inactive it tracks that transform plus an offset mirrored by the main
 * character's facing; otherwise it tracks the main character's transform lifted by Offset.y.
 */
using UnityEngine;
using EasyEditor;

public class LightFollow : MonoBehaviour {
	
	public const float LerpRatio = 13;
	public Transform followTargetCandle;
	
	[HideInInspector]
	public Transform followTargetRay;

	[SerializeField]
	private Vector3 Offset = new Vector3 (-0.45f, 0.37f, 0);

	// Use this for initialization
	void Start () {
		transform.position = followTargetCandle.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		//get the destination point
		Transform destination;
		if (!followTargetCandle.gameObject.activeSelf) {
		//1. candle
			destination = followTargetCandle;

			// With the default Offset the combined offset is (0.25, 0.37, 0).
			Vector3 NewOffset = new Vector3 (0.7f, 0f, 0f);
			NewOffset = NewOffset + Offset;

			// Each frame blends k = LerpRatio*deltaTime of the target with 1-k of the current
			// position; at 60 fps k is about 0.22, and k reaches 1 at a frame time of 1/13 s.
			if (GameCore.instance.mainCharacterController.isFaceRight ()) {
				//New range code
				transform.position = LerpRatio * Time.deltaTime * (destination.position + NewOffset)
						+ (1 - LerpRatio * Time.deltaTime) * transform.position;
			} else {
				// Negating y and then subtracting mirrors only x: facing right the target is
				// destination + (0.25, 0.37), facing left destination + (-0.25, 0.37).
				NewOffset.y = -NewOffset.y;

				//New range code
				transform.position = LerpRatio * Time.deltaTime * (destination.position - NewOffset)
						+ (1 - LerpRatio * Time.deltaTime) * transform.position;
			}

		} else {
		//2. ray
			if(followTargetRay == null){
				// Fetched once and cached after the first frame that takes this branch.
				followTargetRay = GameCore.instance.mainCharacterController.transform;
			}
			destination = followTargetRay;

			transform.position = LerpRatio * Time.deltaTime * (destination.position + new Vector3(0, Offset.y, 0))
					+ (1 - LerpRatio * Time.deltaTime) * transform.position;
		}

	}
	
	[EasyEditor.Inspector]
	public void SetDefault()
	{
		// Editor helper: uses the first MainCharacterController found, its "Ray" child as the
		// candle target, and its parent as this object's parent.
		MainCharacterController mc = FindObjectOfType<MainCharacterController>();
		followTargetCandle = mc.transform.FindChild ("Ray");
		transform.parent = mc.transform.parent;

		Offset = new Vector3 (-0.1f, 0.37f, 0);
	}
}
