/*
 * Swaps the global ambient light and fog around this camera's render: the tile colour with fog
 * during it, and the grid colour without fog afterwards.
 */
using UnityEngine;

public class CameraRender : MonoBehaviour
{

    public Color GridAmbientLightColor;
    public Color TileAmbientLightColor;
    void OnPreRender()
    {
        RenderSettings.ambientLight = TileAmbientLightColor;
        RenderSettings.fog = true;
    }

    void OnPostRender()
    {
        RenderSettings.ambientLight = GridAmbientLightColor;
        RenderSettings.fog = false;
    }
}
