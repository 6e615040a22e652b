/*
 * Image effect that blits the camera image through its shader with shape, border, spot, center,
 * radius and hex-alpha settings. The settings are mirrored in static Change fields so other code
 * can drive them at run time. Start and OnValidate copy the inspector values into the statics, and
 * in play mode Update copies the statics back into the fields every frame. OnRenderImage then
 * sends the fields to the material. Time runs at a quarter of real time and wraps after 100.
 */
using UnityEngine;
[AddComponentMenu ("Camera Filter Pack/AAA/Super Computer")]
[ExecuteInEditMode]
public class CameraFilterPack_AAA_SuperComputer : MonoBehaviour {

	public Shader SCShader;
	#region Variables
    [Range(0.0f, 1.0f)]
    public float _AlphaHexa = 1.0f;
    private float TimeX = 1.0f;
	private Vector4 ScreenResolution;
	[Range(-20f, 20f)]
	public float ShapeFormula = 10.0f;
	[Range(0f, 6f)]
	public float Shape = 1.0f;
	[Range(-4f, 4f)]
	public float _BorderSize = 1.0f;
	public Color _BorderColor = new Color(0.0f, 0.2f, 1.0f, 1.0f); 
	public float _SpotSize = 2.50f;
	public Vector2 center=new Vector2(0.0f, 0.0f); 
	public float Radius = 0.77f;

	private Material SCMaterial;
	#endregion

    /// <summary>
    /// These statics are shared by every instance of this filter, so writing one in play mode
    /// changes each instance on its next Update.
    /// </summary>
    public static Color ChangeBorderColor; 
    public static Color ChangeHexaColor; 
    /// <summary>
    /// This mirrors ShapeFormula, not Shape, and Shape has no static counterpart.
    /// </summary>
    public static float ChangeValue = 0.0f; 
    public static Vector2 Changecenter = new Vector2(0.0f, 0.0f); 
    public static float ChangeRadius; 
    public static float ChangeBorderSize = 1.0f;
    public static float ChangeSpotSize = 2.8f;
    public static float ChangeAlphaHexa = 1.0f;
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
		Changecenter = center;
		ChangeRadius = Radius;
		ChangeValue = ShapeFormula;
		ChangeAlphaHexa = _AlphaHexa; 
		ChangeBorderSize = _BorderSize;
		ChangeBorderColor = _BorderColor;
        ChangeSpotSize = _SpotSize;
		SCShader = Shader.Find("CameraFilterPack/AAA_Super_Computer"); 
		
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
			// Dividing by 4 gives quarter-speed animation, so at 60 fps TimeX grows by about
			// 0.0042 per frame.
			TimeX+=Time.deltaTime/4;
			if (TimeX>100)  
				TimeX = 0; 
			
			material.SetFloat("_TimeX", TimeX);
			material.SetFloat("_Value", ShapeFormula);
			material.SetFloat("_Value2", Shape);
			material.SetFloat("_PositionX", center.x);
			material.SetFloat("_PositionY", center.y);
			material.SetFloat("_Radius", Radius);
			material.SetFloat("_BorderSize", _BorderSize);
			material.SetColor("_BorderColor", _BorderColor);
			material.SetFloat("_AlphaHexa", _AlphaHexa); 
			material.SetFloat("_SpotSize", _SpotSize); 
			// The shader receives the source texture's pixel size rather than the screen's.
			material.SetVector("_ScreenResolution",new Vector4(sourceTexture.width,sourceTexture.height,0.0f,0.0f)); 
			Graphics.Blit (sourceTexture, destTexture, material); 
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}
	
	/// <summary>
	/// In play mode an inspector edit reaches the statics here before Update copies them back, so
	/// the edit is kept instead of overwritten.
	/// </summary>
	void OnValidate ()
	{ 
		ChangeValue = ShapeFormula;
		Changecenter = center;
		ChangeRadius = Radius;
		ChangeBorderSize = _BorderSize;
		ChangeBorderColor = _BorderColor;
		ChangeSpotSize = _SpotSize;
		ChangeAlphaHexa = _AlphaHexa; 
	}

	void Update () 
	{
		// Outside play mode the statics are not copied back, so the inspector fields stay
		// authoritative while editing.
		if(Application.isPlaying)
		{
			ShapeFormula = ChangeValue;
			center = Changecenter;
			Radius = ChangeRadius;
			_BorderSize = ChangeBorderSize;
			_BorderColor = ChangeBorderColor;
			_SpotSize = ChangeSpotSize; 
			_AlphaHexa = ChangeAlphaHexa; 
		}
	}
	
	void OnDisable ()
	{
		if(SCMaterial)
		{	
			DestroyImmediate(SCMaterial);	
		}
		
		
	}
}
