/*
 * Sets a text mesh to the translation of id and, in the horizontal layout, swaps in another font.
 */
using UnityEngine;

public class NoteLabelTranslator : MonoBehaviour {
	public string id;
	public TextMesh mesh;
	public Font horizontalFont;
	// Use this for initialization
	void Start () {
		mesh.text = TranslationManager.Instance.Translate(id);
		if(TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal){
			mesh.font = horizontalFont;
			// The renderer's material is switched to the font's material so the glyphs draw from
			// the new font texture.
			mesh.GetComponent<Renderer>().material = horizontalFont.material;
		}
	}
}
