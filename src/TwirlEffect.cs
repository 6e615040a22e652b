/*
 * Applies a twirl distortion to each rendered camera image through ImageEffects.RenderDistortion,
 * passing its angle, center and radius.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Displacement/Twirl")]
public class TwirlEffect : ImageEffectBase {
    public Vector2 radius;
    public float angle;
    public Vector2 center;

    public TwirlEffect() {
        // Defaults only; serialized inspector values replace them when the component loads.
        this.radius = new Vector2(0.3f, 0.3f);
        this.angle = 50f;
        this.center = new Vector2(0.5f, 0.5f);
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination) {
        ImageEffects.RenderDistortion(this.material, source, destination, this.angle, this.center, this.radius);
    }
}
