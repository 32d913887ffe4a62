/*
 * An icon-and-title button with the same show, tap and completion flow as NoIconShortButton. It
 * also sets the icon sprite in Awake, shows the icon in assembleComplete and hides it in hide.
 * Unlike NoIconShortButton, disassembleComplete calls the callback for any pending tap, whatever
 * glow_when_tapped is set to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShortButton : MonoBehaviour
{
    [Header("Set your Icon and Title here")]
    public Sprite icon;
    public string titleText;
    [Header("DO NOT TOUCH THESE")]
    public SpriteRenderer iconSR;
    public Text title;
    public GameObject back;
    System.Action<bool> callback;
    bool was_tapped = false;
    BoxCollider bc;
    public GameObject glowIcon;
    /// <summary>
    /// When true, a tap glows and calls the callback at once. When false, a tap hides the button.
    /// </summary>
    public bool glow_when_tapped = true;
    // Use this for initialization
    void Awake()
    {
        this.bc = this.GetComponent<BoxCollider>();
        this.bc.enabled = false;
        this.iconSR.sprite = this.icon;
        this.title.text = this.titleText;
    }

    void Start()
    {

    }

    public void show(System.Action<bool> callback_)
    {
        // The flag is reset so a disassemble from an earlier tap does not fire the new callback.
        was_tapped = false;
        this.callback = callback_;
        BlingMaster.PlayBling("LongButtonBackShow", this.back);
    }

    public void hide()
    {
        unglow();
        this.bc.enabled = false;
        BlingMaster.PlayBling("LongButtonIconHide", this.iconSR.gameObject);
        BlingMaster.PlayBling("LongButtonBackHide", this.back);
        BlingMaster.PlayBling("ShortButtonTitleHide", this.title.gameObject);
    }

    public void tapped()
    {
        this.was_tapped = true;
        if(this.glow_when_tapped)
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
        BlingMaster.PlayBling("LongButtonIconShow", this.iconSR.gameObject);
        this.bc.enabled = true;
    }

    public void disassembleComplete()
    {
        // The flag is cleared before the call, so each tap is delivered here at most once.
        if (this.was_tapped && this.callback != null)
        {
            this.was_tapped = false;
            this.callback(true); 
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
