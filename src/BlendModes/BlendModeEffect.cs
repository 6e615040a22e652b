/*
 * Swaps the material of the attached UI graphic, text, sprite, mesh or particle renderer for one
 * chosen by blend mode and render mode, and keeps the texture and tint in step. The object kind is
 * worked out from its components on every access, and the Material property reads and writes the
 * matching component's material. Enabling applies the stored settings. Disabling swaps back to the
 * normal blend with the grab render mode while keeping the texture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BlendModes
{
	[ExecuteInEditMode]
	[AddComponentMenu("Effects/Blend Mode")]
	public class BlendModeEffect : MonoBehaviour
	{
		[SerializeField]
		private BlendMode _blendMode;
		
		[SerializeField]
		private RenderMode _renderMode;
		
		[SerializeField]
		private Texture2D _texture;
		
		[SerializeField]
		private Color _tintColor = Color.white;
		
		#region Public Properties
		
		public BlendMode BlendMode {
			get { return _blendMode; }
			set { SetBlendMode (value, RenderMode); }
		}
		
		public RenderMode RenderMode {
			get { return _renderMode; }
			set { SetBlendMode (BlendMode, value); }
		}

		public Texture2D Texture {
			get { return _texture; }
			set {
                // Only meshes and particles get the texture pushed to their material; for other
                // kinds only the field changes.
                if (Material)
                {
                    if (ObjectType == ObjectType.MeshDefault || ObjectType == ObjectType.ParticleDefault)
                    {
                        Material.mainTexture = value;
                    }
                }

                _texture = value; 
			}
		}

		public Color TintColor {
			get { return _tintColor; }
			set {
                if (Material)
                {
                    if (ObjectType == ObjectType.MeshDefault || ObjectType == ObjectType.ParticleDefault)
                    {
                        Material.color = value;
                    }
                }

                _tintColor = value; 
			}
		}

		public ObjectType ObjectType {
			get {
				// The first match wins, so an object with several of these components is classed
				// by the earliest check; a Text is also a MaskableGraphic, so it is checked first.
				if (GetComponent<Text>()) return ObjectType.UIDefaultFont;
				if (GetComponent<MaskableGraphic>()) return ObjectType.UIDefault;
				if (GetComponent<SpriteRenderer>()) return ObjectType.SpriteDefault;
				if (GetComponent<MeshRenderer>()) return ObjectType.MeshDefault;
				if (GetComponent<ParticleSystem>()) return ObjectType.ParticleDefault;
				// When none of these components is present the type is Unknown, so SetBlendMode
				// returns without changes and Material returns null.
				return ObjectType.Unknown;
			}
		}

		public Material Material {
			get {
				switch (ObjectType) {
				case ObjectType.UIDefault:
					return GetComponent<MaskableGraphic>().material;
				case ObjectType.UIDefaultFont:
					return GetComponent<Text>().material;
				case ObjectType.SpriteDefault:
					// Sprites, meshes and particles use sharedMaterial, so later texture or color
					// writes change the material object itself, which any renderer given the same
					// material also uses.
					return GetComponent<SpriteRenderer>().sharedMaterial;
				case ObjectType.MeshDefault:
					return GetComponent<MeshRenderer>().sharedMaterial;
				case ObjectType.ParticleDefault:
					return GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterial;
				default:
					return null;
				}
			}
			set {
				switch (ObjectType) {
				case ObjectType.UIDefault:
					GetComponent<MaskableGraphic>().material = value;
					break; 
				case ObjectType.UIDefaultFont:
					GetComponent<Text>().material = value;
					break; 
				case ObjectType.SpriteDefault:
					GetComponent<SpriteRenderer>().sharedMaterial = value;
					break;
				case ObjectType.MeshDefault:
					GetComponent<MeshRenderer>().sharedMaterial = value;
					break;
				case ObjectType.ParticleDefault:
					GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterial = value;
					break;
				}
			}
		}
		#endregion

		#region Public Methods
		
		public void SetBlendMode (BlendMode blendMode, RenderMode renderMode = default(RenderMode))
		{
            if (ObjectType == ObjectType.Unknown) return;
            Material = BlendMaterials.GetMaterial(ObjectType, renderMode, blendMode);
            // Texture and TintColor are assigned to themselves so that their setters copy the
            // stored values onto the new material.
            Texture = Texture;
            TintColor = TintColor;
            // The fields are stored only after the material is set, and the Unknown early return
            // leaves them unchanged as well.
            _blendMode = blendMode;
            _renderMode = renderMode;
		}
		#endregion
		
		#region Monobehaviour Callbacks
		
		public void OnEnable ()
		{
			// Check if the image already has a Material and a Texture, get it
			if (Material && Material.mainTexture) {
				// Picks up a texture already on the material so that the swap below keeps it.
				Texture = (Texture2D)Material.mainTexture;
			}
			
			SetBlendMode (BlendMode, RenderMode);			
		}
		
		public void OnDisable ()
		{
			Texture2D originalTexture = Texture;
			
			// Reset the material to the default one
			Material = BlendMaterials.GetMaterial (ObjectType, RenderMode.Grab, BlendMode.Normal);

			// Assign the original texture so it's not destroyed
			if (Material && originalTexture) Material.mainTexture = originalTexture;
		}
		#endregion
	}
}
