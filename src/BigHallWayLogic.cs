/*
 * Holds a character's puppet parts and moves all of them together between the "Background1" and
 * "Character" sorting layers. It also keeps an on-stage flag that callers set and clear. Sprite
 * parts are set directly, while Puppet2D parts are set through their SkinnedMeshRenderer.
 */
using UnityEngine;

public class BigHallWayLogic : MonoBehaviour {

	/// <summary>
	/// Only GetOnStage and GetOffStage change this flag, and nothing in this class reads it.
	/// </summary>
	public bool IsOnStage = false;

	public SpriteRenderer handR;
	public SpriteRenderer head;
	public SpriteRenderer talkedHead;
	public SpriteRenderer handL;
	public SpriteRenderer footL;
	public SpriteRenderer footR;
	public Puppet2D_SortingLayer armL;
	public Puppet2D_SortingLayer armR;
	public Puppet2D_SortingLayer body;
	public Puppet2D_SortingLayer legL;
	public Puppet2D_SortingLayer legR;

	public void GetOnStage(){
		IsOnStage = true;
	}

	public void GetOffStage(){
		IsOnStage = false;
	}

	/// <summary>
	/// Every referenced part must be assigned, and every Puppet2D part must carry a
	/// SkinnedMeshRenderer; otherwise the call throws partway and leaves the parts on mixed layers.
	/// </summary>
	public void changeLayerToBackground() {
		handR.sortingLayerName = "Background1";
		head.sortingLayerName = "Background1";
		talkedHead.sortingLayerName = "Background1";
		handL.sortingLayerName = "Background1";
		footR.sortingLayerName = "Background1";
		footL.sortingLayerName = "Background1";
		armL.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Background1";
		armR.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Background1";
		body.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Background1";
		legL.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Background1";
		legR.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Background1";
	}

	/// <summary>
	/// Mirrors changeLayerToBackground, so a part added to one list must also be added to the other
	/// to keep them in step.
	/// </summary>
	public void changeLayerToCharacter() {
		handR.sortingLayerName = "Character";
		head.sortingLayerName = "Character";
		talkedHead.sortingLayerName = "Character";
		handL.sortingLayerName = "Character";
		footR.sortingLayerName = "Character";
		footL.sortingLayerName = "Character";
		armL.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Character";
		armR.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Character";
		body.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Character";
		legL.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Character";
		legR.GetComponent<SkinnedMeshRenderer> ().sortingLayerName = "Character";
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
