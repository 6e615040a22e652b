/*
 * Applies the chosen sorting layer name and order to this object's Renderer when UpdateLayer is
 * called, in edit mode as well.
 */
using UnityEngine;

using EasyEditor;

[RequireComponent (typeof (Renderer))]

[ExecuteInEditMode]

public class SetRendererLayer : MonoBehaviour

{

	private Renderer myRenderer;

	public int order;

	public string layerName="Default";



	[Inspector]

	public void UpdateLayer()

	{

		myRenderer = GetComponent <Renderer> ();

		myRenderer.sortingLayerName = layerName;

		myRenderer.sortingOrder = order;

	}



}
