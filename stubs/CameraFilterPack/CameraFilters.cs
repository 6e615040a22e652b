// Stand-in for the Camera Filter Pack effects that src lacks: each camera filter keeps its settings as plain values (rendering is not done).
using UnityEngine;

public class CameraFilterPack_Colors_Brightness : MonoBehaviour
{
    [Range(0f, 2f)]
    public float _Brightness = 1f;
}

public class CameraFilterPack_Blur_Movie : MonoBehaviour
{
    [Range(0f, 1000f)]
    public float Radius = 150f;
    [Range(0f, 1000f)]
    public float Factor = 200f;
    [Range(1, 8)]
    public int FastFilter = 2;
}

public class CameraFilterPack_TV_Noise : MonoBehaviour
{
    [Range(0f, 1f)]
    public float Value = 1f;
    public Color InputColor = Color.white;
}

public class CameraFilterPack_TV_BrokenGlass : MonoBehaviour
{
    [Range(0f, 128f)]
    public float Broken_Big;
}

public class CameraFilterPack_Colors_HSV : MonoBehaviour
{
    [Range(0f, 360f)]
    public float _HueShift;
    [Range(-32f, 32f)]
    public float _Saturation = 1f;
    [Range(-32f, 32f)]
    public float _ValueBrightness = 1f;
}

public class CameraFilterPack_Color_BrightContrastSaturation : MonoBehaviour
{
    [Range(0f, 10f)]
    public float Brightness = 1f;
    [Range(0f, 10f)]
    public float Saturation = 1f;
    [Range(0f, 10f)]
    public float Contrast = 1f;
}
