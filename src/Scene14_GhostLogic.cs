/*
 * Makes the ghost invisible on every level start by setting its material colour to white with zero
 * alpha.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using DG.Tweening;

public class Scene14_GhostLogic : MonoBehaviour
{
    //component
    public MeshRenderer ghostRenderer;

    private void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            ghostRenderer.material.color = new Color(1,1,1,0);
        });
    }

    private void Update()
    {

    }

}
