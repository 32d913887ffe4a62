/*
 * Scales the background evenly in Awake so its BackgroundWidth units span the orthographic
 * camera's visible width, using any Camera when none is tagged main.
 */
using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
    public int BackgroundWidth = 2048;

    private float MaxAspectRatio = 1.0f * 1000.0f;

    private void Awake()
    {
        Camera mainCamera = Camera.main;
        if (null == mainCamera)
        {
            mainCamera = FindObjectOfType<Camera>();
        }


        var height = mainCamera.orthographicSize * 2.0f;
        // Example: orthographicSize 5 on a 1920x1080 screen gives height 10 and width 17.78, so
        // scale is 17.78 / 2048, about 0.0087.
        var width = height / Screen.height * Screen.width;

        float currentAspecRatio = width / height;

        float scale;

        if (currentAspecRatio > MaxAspectRatio)
        {
            float adjustedBackgroundWidth = this.BackgroundWidth / MaxAspectRatio;
            scale = height / adjustedBackgroundWidth;
        }
        else
        {
            scale = width / (float)BackgroundWidth;
        }
        this.transform.localScale = new Vector3(scale, scale);

    }
}
