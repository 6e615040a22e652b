/*
 * Image effect that blits the camera image through an FXAA shader, passing a looping time value
 * and the screen size. Without the shader each frame is copied unchanged, and the material is
 * created on first use and destroyed on disable.
 */
using UnityEngine;
[AddComponentMenu ("Camera Filter Pack/Antialiasing/FXAA")]
[ExecuteInEditMode]
public class CameraFilterPack_Antialiasing_FXAA : MonoBehaviour {

	public Shader SCShader;
	#region Variables
	
	private float TimeX = 1.0f;
	private Vector4 ScreenResolution;
	private Material SCMaterial;
	#endregion
	
	#region Properties
	Material material
	{
		get
		{
			if(SCMaterial == null)
			{
				SCMaterial = new Material(SCShader);
				SCMaterial.hideFlags = HideFlags.HideAndDontSave;	
			}
			return SCMaterial;
		}
	}
	#endregion

	// Use this for initialization
	void Start () 
	{ 
		// Looking the shader up by name replaces any shader set in the inspector, and a failed
		// lookup leaves SCShader null so frames are copied as they are.
		SCShader = Shader.Find("CameraFilterPack/Antialiasing_FXAA"); 
		
		// Without image-effect support the component disables itself, so OnRenderImage stops being
		// called.
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
	}
	
	void OnRenderImage (RenderTexture sourceTexture, RenderTexture destTexture) //Handles the Rendering of the Camera
	{
		if (SCShader != null)
		{
			TimeX+=Time.deltaTime;
			if (TimeX>100)  
				TimeX = 0; 
			
			material.SetFloat("_TimeX", TimeX);
			// The Vector2 is converted to a Vector4 with zero z and w, and it uses Screen
			// dimensions rather than the source texture size.
			material.SetVector("_ScreenResolution", new Vector2(Screen.width,  Screen.height));
			Graphics.Blit (sourceTexture, destTexture, material); 
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnDisable ()
	{
		if(SCMaterial)
		{	
			DestroyImmediate(SCMaterial);	
		}
		
		
	}
}
