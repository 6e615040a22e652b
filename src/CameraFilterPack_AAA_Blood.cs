/*
 * Image effect that blits the camera image through a blood-overlay shader. It feeds the shader a
 * looping time value, the four Broken intensities, the LightReflect amount and an overlay texture
 * loaded from Resources. The material is created from SCShader on first use and destroyed on
 * disable, and without the shader each frame is copied unchanged.
 */
using UnityEngine;
[AddComponentMenu ("Camera Filter Pack/AAA/Blood")]
[ExecuteInEditMode]
public class CameraFilterPack_AAA_Blood : MonoBehaviour {

	public Shader SCShader;
	#region Variables
	[Range(0.0f, 128.0f)]
	public float Broken_Small;
	[Range(0.0f, 128.0f)]
	public float Broken_Medium;
	[Range(0.0f, 128.0f)]
	public float Broken_High;
	[Range(0.0f, 128.0f)]
	public float Broken_Big = 1.0f;

	[Range(0.0f, 0.004f)]
	public float LightReflect = 0.002f;
	private float TimeX = 1.0f;



	private Material SCMaterial;
	#endregion
	
	Texture2D Texture2;
	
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
		// The texture is null if the asset is missing or is not a Texture2D.
		Texture2 = Resources.Load("CameraFilterPack_AAA_Blood1") as Texture2D;
		// Shader.Find replaces any shader set in the inspector. If no shader is found, SCShader
		// becomes null and OnRenderImage falls back to a plain copy.
		SCShader = Shader.Find("CameraFilterPack/AAA_Blood"); 
		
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
			// TimeX wraps to 0 once it passes 100, so the shader's time value stays between 0 and
			// about 100.
			if (TimeX>100)  
				TimeX = 0; 
			material.SetFloat("_TimeX", TimeX);
			material.SetFloat("_Value",LightReflect);
			material.SetFloat("_Value2",Broken_Small);
			material.SetFloat("_Value3",Broken_Medium);
			material.SetFloat("_Value4",Broken_High);
			material.SetFloat("_Value5",Broken_Big);
			material.SetTexture("_MainTex2", Texture2); 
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
		// After re-enabling, the material getter builds a new material on the next render.
		if(SCMaterial)
		{	
			DestroyImmediate(SCMaterial);	
		}
		
		
	}
}
