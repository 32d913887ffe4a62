using ZalleRia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Required to turn on and off the button's Image on Load.
/// </summary>
public class LoadbuttonToggle : MonoBehaviour
{



    public GameObject destroyMe;

    private Collider MyCollider;
    private Image MyImage;
    public Text StartText;

    private void OnDestroy()
    {
        // Delays tile grid input by 0.33 s. FindObjectOfType returns null when no handler exists,
        // and this line then throws.
        FindObjectOfType<TileGridInputHandler>().InputOnDelay(0.33f);
    }

    // Use this for initialization
    void Start()
    {
        MyImage = GetComponent<Image>();
        MyCollider = GetComponent<Collider>();
        // The collider starts off until turnOnCollider enables it.
        MyCollider.enabled = false;
    }

    //you can use this to trigger an animation to show the ploading screen or just turn on a gameobject
    public void turnOnCollider()
    {
        MyCollider.enabled = true;
        var c = MyImage.color;
        c.a = 255;
        MyImage.color = c;
        StartText.color = Color.white;
    }

    //Hides the button image but keeps the collider for player edit control
    public void AlphaOffImage()
    {
        var c = MyImage.color;
        c.a = 0;
        MyImage.color = c;
    }

    /// <summary>
    /// Destroying destroyMe comes last, after speech, music and streaming have started.
    /// </summary>
    public void CleanUp()
    {
        RobotDeviceCommand.Speak("SWS_SETUP_deploying_01");
        SoundService.Loop("Music_Mission");
        FindObjectOfType<Tactical_Scene>().StartStreaming();
        Destroy(destroyMe);
    }
}
