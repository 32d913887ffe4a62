/*
 * In Start, rescales this object for the screen's aspect ratio relative to a 4:3 base. It can also
 * subscribe to VideoService so that each decoded frame becomes the RawImage's texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class TexetureApplyer : MonoBehaviour
{
    public RenderTexture StreamTexture;
    public RawImage WorldCanvasRawImage;
    public float ScalePlus;

    public float ScreenRes;
    public float BaseRes = (800f/600f);
    // Use this for initialization
    public void Start ()
    {
        ScreenRes = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
        // Example: 1920x1080 gives 1.778 / 1.333 = 1.333, so x is set to 1 + (1 - 0.75) = 1.25;
        // narrower screens keep x and multiply y by change.
        float change = ScreenRes / BaseRes;
        if(change < 1.0f)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y*change);
        }
        else {
            this.transform.localScale = new Vector3(1.0f+(1.0f-(1.0f/change)), this.transform.localScale.y);
        }

        
    }

    public void StartStremTexture() {
        

        VideoService.Stream(

            (Texture2D t) => { WorldCanvasRawImage.texture = t; }

        );
    }


}
