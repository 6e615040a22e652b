// Stand-in for SO Pixel Perfect: DoWork renders each text mesh's font at its on-screen pixel height while keeping its world size.
using UnityEngine;

public static class SOPixelPerfectTextSettings
{
    public const int MAX_FONT_SIZE = 256;
}

public class SOPixelPerfectEditor : MonoBehaviour
{
}

public class SOPixelPerfectTargetFontHeight : MonoBehaviour
{
}

public abstract class SOPixelPerfectBase : SOPixelPerfectAbstract
{
    public abstract Camera GetCamera();

    public abstract int GetMaxFontSize();

    public abstract TextMesh[] GetTextMeshes();

    public void DoWork()
    {
        Camera cam = GetCamera();
        TextMesh[] meshes = GetTextMeshes();
        if (cam == null || meshes == null || Screen.height <= 0 || cam.orthographicSize <= 0f)
            return;
        float worldPerPixel = 2f * cam.orthographicSize / Screen.height;
        foreach (TextMesh text in meshes)
        {
            if (text == null || text.fontSize <= 0)
                continue;
            float scale = Mathf.Abs(text.transform.lossyScale.y);
            if (scale <= 0f)
                continue;
            float worldHeight = text.characterSize * text.fontSize / 10f * scale;
            int pixels = Mathf.Clamp(Mathf.RoundToInt(worldHeight / worldPerPixel), 1, Mathf.Max(1, GetMaxFontSize()));
            text.fontSize = pixels;
            text.characterSize = worldHeight / scale * 10f / pixels;
        }
    }
}
