// Stand-in for Puppet2D: the sorting-layer marker on skinned parts and the mask holding its shadow renderers.
using UnityEngine;

public class Puppet2D_SortingLayer : MonoBehaviour
{
}

public class Puppet2DMask : MonoBehaviour
{
    public Renderer[] Shadows = new Renderer[0];
}
