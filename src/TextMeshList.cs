/*
 * Holds a list of TextMesh references and a title mesh, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextMeshList : MonoBehaviour
{

    public List<TextMesh> allMeshes;

    public TextMesh TitleMesh;
}
