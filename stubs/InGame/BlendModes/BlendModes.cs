// Stand-in for the BlendModes asset pieces src lacks: the blend and render mode enums and the shared material per (object type, render mode, blend mode).
using System.Collections.Generic;
using UnityEngine;

namespace BlendModes
{
    public enum BlendMode
    {
        Normal,
        Darken,
        Multiply,
        ColorBurn,
        LinearBurn,
        DarkerColor,
        Lighten,
        Screen,
        ColorDodge,
        LinearDodge,
        LighterColor,
        Overlay,
        SoftLight,
        HardLight,
        VividLight,
        LinearLight,
        PinLight,
        HardMix,
        Difference,
        Exclusion,
        Subtract,
        Divide,
        Hue,
        Saturation,
        Color,
        Luminosity
    }

    public enum RenderMode
    {
        Grab,
        Framebuffer
    }

    public static class BlendMaterials
    {
        static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

        public static Material GetMaterial(ObjectType objectType, RenderMode renderMode, BlendMode blendMode)
        {
            if (objectType == ObjectType.Unknown)
                return null;
            string key = "BlendModes/" + objectType + "/" + renderMode + "/" + blendMode;
            Material material;
            if (!materials.TryGetValue(key, out material) || material == null)
            {
                material = new Material(Shader.Find("BlendModes/" + objectType + "/" + renderMode));
                material.name = key;
                materials[key] = material;
            }
            return material;
        }
    }
}
