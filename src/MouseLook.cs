/*
 * Turns the object from mouse movement each frame, as yaw, pitch or both. Pitch is kept in
 * rotationY and clamped, while yaw is read back from the transform, so only pitch is limited.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes=RotationAxes.MouseXAndY;
	
	private float rotationY=0F;
	
	public float sensitivityX=15F;
	public float sensitivityY=15F;
	
	public float minimumX=-360F;
	public float maximumX=360F;
	
	public float minimumY=-60F;
	public float maximumY=60F;
	
	void Update ()
	{
		if (axes==RotationAxes.MouseXAndY)
		{
			float rotationX=transform.localEulerAngles.y+Input.GetAxis("Mouse X")*sensitivityX;
			
			// Pitch builds up across frames and is clamped. For example, with rotationY 55,
			// sensitivity 15 and an axis value of 0.5, it would reach 62.5 and is clamped to 60.
			rotationY+=Input.GetAxis("Mouse Y")*sensitivityY;
			rotationY=Mathf.Clamp(rotationY, minimumY, maximumY);
			
			// The pitch is negated so that moving the mouse up tilts the view up.
			transform.localEulerAngles=new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes==RotationAxes.MouseX)
			transform.Rotate(0, Input.GetAxis("Mouse X")*sensitivityX, 0);
		else
		{
			rotationY+=Input.GetAxis("Mouse Y")*sensitivityY;
			rotationY=Mathf.Clamp(rotationY, minimumY, maximumY);
			
			transform.localEulerAngles=new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation=true;
	}
}
