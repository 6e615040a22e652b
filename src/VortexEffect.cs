/*
 * Applies a vortex distortion to each rendered camera image through ImageEffects.RenderDistortion,
 * passing its angle, center and radius.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Displacement/Vortex")]
public class VortexEffect : ImageEffectBase {
    public Vector2 radius;
    public float angle;
    public Vector2 center;

    public VortexEffect() {
        // Defaults only, and the radius is wider than the twirl's 0.3; serialized inspector values
        // replace them on load.
        this.radius = new Vector2(0.4f, 0.4f);
        this.angle = 50f;
        this.center = new Vector2(0.5f, 0.5f);
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination) {
        ImageEffects.RenderDistortion(this.material, source, destination, this.angle, this.center, this.radius);
    }
}
