/*
 * Animates a talking head sprite over a character's bone head. Each frame, Update picks the front
 * or side sprite list from direction, shows the renderer only while Talking, and hides the bone
 * head while a side view talks. Any other state, or a Ray head that is on a mission or out of its
 * idle animations, hides the sprite and clears Talking. Start destroys copies whose parent name
 * contains "Clone", and caches the sibling "head" bone.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

public class TalkedHead : MonoBehaviour {

	public float frameTime=0.3f;
	private Transform boneHead;
	public SpriteRenderer sr;
	public List<Sprite> frontSprites;
	public List<Sprite> sideSprites;
	public MainCharacterController.MoveState direction;

	public bool Talking;
	float counter;
	int index;

	public bool isRay;
	public bool isMainCharacter;


	/// <summary>
	/// Reattaches the head under the first child of the object named "neck", and resets its own
	/// transform and its first child's transform to fixed values.
	/// </summary>
	[Inspector]
	public void SetDefault()
	{
		this.sr.sortingOrder=10;
		transform.parent=GameObject.Find("neck").transform.GetChild(0).transform;
		var child=transform.GetChild(0);
		child.localPosition=Vector3.zero;
		child.localEulerAngles=Vector3.zero;
		child.localScale=Vector3.one;
		transform.localPosition=new Vector3(.04f,.11f,0);
		transform.localEulerAngles=Vector3.zero;
		transform.localScale=Vector3.one;
	}

	void Start()
	{
		if (isMainCharacter)
		{
			transform.localPosition=new Vector3(-.07f ,-1.588f,0);
			this.sr.transform.localPosition=new Vector3(0.032f,0.557f,0);
		}


		// Only a head whose parent is not a clone survives and looks up its bone head.
		if (transform.parent.name.Contains("Clone"))
		{
			Destroy(gameObject);
		}
		else
		{
			this.boneHead=transform.parent.FindChild("head");


		}
	}
	void Update()
	{
		List<Sprite> sprites=null;
		// Set when this is the Ray head and Ray is on a mission or is not in either idle animation
		// state. It sends Update to the hiding branch.
		bool isGoneToEnd=false;
		if (isRay)
		{
			if (GameCore.instance.rayControl.OnMission)
			{
				isGoneToEnd=true;
			}
		}
		if (isRay)
		{
			if (!GameCore.instance.rayControl.animator.GetCurrentAnimatorStateInfo(0).IsName("rayIdleL"))
			{
				if (!GameCore.instance.rayControl.animator.GetCurrentAnimatorStateInfo(0).IsName("rayIdleR"))
				{
					isGoneToEnd=true;
				}
			}
		}
		if (direction==MainCharacterController.MoveState.FaceOut&&!isGoneToEnd)
		{
			sprites=this.frontSprites;
			this.sr.gameObject.SetActive(this.Talking);
		}
		else if (!isGoneToEnd&&
		         (direction==MainCharacterController.MoveState.FaceRight||
		         direction==MainCharacterController.MoveState.FaceLeft||
		         direction==MainCharacterController.MoveState.NoControl||
		         direction==MainCharacterController.MoveState.Still))
		{
			sprites=this.sideSprites;
			this.sr.gameObject.SetActive(this.Talking);
			if (this.boneHead!=null)
			{
				boneHead.gameObject.SetActive(!Talking);
			}
		}
		else
		{
			this.sr.gameObject.SetActive(false);
			if (this.boneHead!=null)
			{
				boneHead.gameObject.SetActive(true);
			}
			// Clearing Talking here means the frame-cycling block below only runs after one of the
			// branches that assigned sprites.
			this.Talking=false;
		}
			

		if (Talking)
		{
			// The counter builds up to frameTime before the next sprite is shown. At 60 fps with
			// frameTime 0.3, about 18 frames pass, so each sprite lasts a little over 0.3 s, and
			// the index wraps to 0 after the last sprite.
			if (counter<frameTime)
			{
				counter+=Time.deltaTime;
			}
			else
			{
				index++;
				index=index%sprites.Count;
				this.sr.sprite=sprites[index];
				counter=0;
			}
		}
	}

}
