/*
 * A text-only button driven by named blings. show stores a callback and plays the back's show
 * bling. NoIconShortButtonBack forwards the back object's assembleComplete here, which shows the
 * title and enables the collider. A tap either glows and calls the callback at once, or hides the
 * button and leaves the callback to disassembleComplete. The title text can be changed at runtime
 * through Title.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NoIconShortButton : MonoBehaviour
{
    [Header("Set your  Title here")]
    public string titleText;

    [Header("DO NOT TOUCH THESE")]
    public Text title;
    public GameObject back;
    System.Action<bool> callback;
    /// <summary>
    /// Marks a tap whose follow-up is still owed by disassembleComplete.
    /// </summary>
    bool was_tapped = false;
    BoxCollider bc;
    public GameObject glowIcon;
    public bool glow_when_tapped = true;
    // Use this for initialization
    void Awake()
    {
        this.bc = this.GetComponent<BoxCollider>();
        // The collider starts disabled, so taps are ignored until assembleComplete.
        this.bc.enabled = false;
        this.title.text = this.titleText;
    }

    void Start()
    {

    }


    public string Title
    {
        set { 
            // Keeps the stored string and the displayed Text in step.
            this.titleText = value;
            this.title.text = this.titleText;
        } 
        get { return this.titleText; }
    }

    public void show(System.Action<bool> callback_)
    {
        // The flag is reset so a disassemble left over from an earlier tap does not fire the new
        // callback.
        was_tapped = false;
        this.callback = callback_;
        BlingMaster.PlayBling("LongButtonBackShow", this.back);
    }

    public void hide()
    {
        unglow();
        this.bc.enabled = false;
        BlingMaster.PlayBling("LongButtonBackHide", this.back);
        BlingMaster.PlayBling("ShortButtonTitleHide", this.title.gameObject);
    }

    public void tapped()
    {
        this.was_tapped = true;
        if (this.glow_when_tapped)
        {
            glow();
            if (this.callback != null)
            {
                this.callback(true);
            }
        }
        else
        {
            hide();
        }
    }

    public void assembleComplete()
    {
        BlingMaster.PlayBling("ShortButtonTitleShow", this.title.gameObject);
        this.bc.enabled = true;
    }

    public void disassembleComplete()
    {
        // With glow_when_tapped the callback already ran in tapped, so this only clears the flag.
        // Otherwise this is the one place the callback fires after a tap.
        if (this.was_tapped && this.callback != null)
        {
            this.was_tapped = false;
            if (!this.glow_when_tapped)
            {
                this.callback(true);
            }
        }
    }
    public void glow()
    {
        BlingMaster.PlayBling("ShortButtonGlowShow", this.glowIcon);
    }
    public void unglow()
    {
        BlingMaster.PlayBling("ShortButtonGlowHide", this.glowIcon);
    }
}
