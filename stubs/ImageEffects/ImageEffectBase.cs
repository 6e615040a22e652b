// Stand-in for the legacy Standard Assets image effects: ImageEffectBase (shader and lazily made material) and ImageEffects.RenderDistortion, which hands the distortion values to the material and blits.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;

    Material m_Material;

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    protected virtual void OnDisable()
    {
        if (m_Material != null)
            DestroyImmediate(m_Material);
    }
}

public static class ImageEffects
{
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
        material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
        Graphics.Blit(source, destination, material);
    }
}
