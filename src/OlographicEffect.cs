using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes the filter show in the editor without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class OlographicEffect : MonoBehaviour {
    /// <summary>
    /// Holds shader source
    /// </summary>
    public Material mEffectMaterial;
    /// <summary>
    /// Occurs after the scene has rendered everything allowing us to modify the final output
    /// </summary>
    private void OnRenderImage(RenderTexture _src, RenderTexture _dest) {
        Graphics.Blit(_src, _dest, mEffectMaterial);
    }
}
