/*
 * Shows a help window that types out localized text step by step. ShowWithPhasma and ShowWithField
 * load the text through LocalService, choose which images are visible and play the on bling.
 * onDone starts the roll. Update then extends the text every ticks seconds, taking a rich-text tag
 * run in one step, and shows the continue button when the text is complete. A tap on that button
 * fires the stored callback once. The static entry points use the instance set in Awake; off stops
 * rolling and offDone clears the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class PhasmaHelp : MonoBehaviour
{
    public GameObject window;
    public GameObject field;
    public Text Wtext;
    /// <summary>
    /// A char copy of _text used by tickLength for index lookups. It is refreshed each time _text
    /// is replaced.
    /// </summary>
    private char[] cText;
    /// <summary>
    /// The Text being filled. Its current length is the progress index into _text.
    /// </summary>
    private Text current;
    public bool roll = false;
    /// <summary>
    /// Seconds between steps. 0.02 gives about 50 steps per second, each adding one character or
    /// one tag run.
    /// </summary>
    public float ticks = 0.02f;
    private float timer = 0;
    public GlobalButton continueButton;
    private System.Action<bool> callback;
    public GameObject firstOrderLogo1;
    public GameObject firstOrderLogo2;
    public GameObject phasmaImage;
    /// <summary>
    /// Set by hideContinueButton to suppress the continue button for the message that finishes
    /// next.
    /// </summary>
    private bool keep_continue_hidden = false;
    private string _text = string.Empty;
    // Use this for initialization
    void Start()
    {
        this.Wtext.text = string.Empty;
    }

    void Awake()
    {
        PhasmaHelp.instance = this;
    }

    void OnDestroy()
    {
        PhasmaHelp.instance = null;
    }

    /// <summary>
    /// Returns how many characters the next step adds: 0 at the end and 1 for a plain character. At
    /// a '&lt;' it walks forward counting '&lt;' against '&gt;' and opening against closing tags,
    /// stopping where both counts are back to zero.
    /// </summary>
    private int tickLength()
    {
        int ptr = this.current.text.Length;
        // Update calls this only while current is shorter than _text, so ptr is a valid index
        // here.
        if (this.cText[ptr] == '<')
        {
            int count = 0;
            int bracket = 0;
            for (; ptr < this._text.Length; ptr++)
            {
                if (this.cText[ptr] == '<')
                {
                    ++count;
                    // The '/' test needs the following character, so a '<' in the last position
                    // changes count but not bracket.
                    if (ptr < this._text.Length - 1)
                    {
                        if (this.cText[ptr + 1] == '/')
                        {
                            --bracket;
                        }
                        else
                        {
                            ++bracket;
                        }
                    }
                }
                else if (this.cText[ptr] == '>')
                {
                    --count;
                }
                if (bracket == 0 && count == 0)
                {
                    break;
                }
            }
            return ptr - this.current.text.Length;
        }
        else
        {
            return ptr >= this._text.Length ? 0 : 1;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (this.roll && Time.realtimeSinceStartup - this.timer > this.ticks)
        {
            if (this.current.text.Length == this._text.Length)
            {
                this.roll = false;
                // hideContinueButton suppresses the button for the message that finishes next;
                // keep_continue_hidden is reset here so later messages show it again.
                if (!this.keep_continue_hidden)
                {
                    this.showContinueButton();
                }
                this.keep_continue_hidden = false;
            }
            else
            {
                int len = this.tickLength();

                // The text is rebuilt from a prefix of _text rather than appended to, so current
                // always holds a leading part of the message.
                this.current.text = this._text.Substring(0, this.current.text.Length + len);
                this.timer = Time.realtimeSinceStartup;
            }
        }
    }

    // SHOW WITH PHASMAAAAAA
    public static void ShowWithPhasma(string text, System.Action<bool> callback_)
    {
        // These two entry points only log when no instance exists. HideContinueButton, ChangeText
        // and Off dereference instance directly.
        if (PhasmaHelp.instance != null)
        {
            PhasmaHelp.instance.showWithPhasma(text, callback_);
        }
        else
        {
            Debug.Log("ShowWithPhasma no instance");
        }
    }

    private void showWithPhasma(string text, System.Action<bool> callback_)
    {   
        this.callback = callback_;
        this._text = LocalService.Text(text);
        this.cText = this._text.ToCharArray();
        this.current = this.Wtext;
        this.firstOrderLogo1.SetActive(false);
        this.firstOrderLogo2.SetActive(false);
        this.phasmaImage.SetActive(true);
        BlingMaster.PlayBling("PhasmaShow");
        // Rolling does not start here. on plays the show bling, and roll begins in onDone.
        this.on();
    }

    public static void HideContinueButton()
    {
        PhasmaHelp.instance.hideContinueButton();
    }
    private void hideContinueButton()
    {
        this.keep_continue_hidden = true;
        this.continueButton.hide();
    }
    //CHANGE PHASMA TEXT
    public static void ChangeText(string text, System.Action<bool> callback_)
    {
        PhasmaHelp.instance.changeText(text, callback_);
    }

    /// <summary>
    /// Restarts typing immediately with a new text and callback. It plays no bling and leaves the
    /// window's images as they are.
    /// </summary>
    private void changeText(string text, System.Action<bool> callback_)
    {
        this.callback = callback_;
        this._text = LocalService.Text(text);
        this.cText = this._text.ToCharArray();
        this.Wtext.text = string.Empty;
        this.roll = true;
        this.timer = UnityEngine.Time.realtimeSinceStartup;
        this.current = this.Wtext;
    }

    // SHOW WITH FIELD
    public static void ShowWithField(string text, System.Action<bool> callback_)
    {
        if (PhasmaHelp.instance != null)
        {
            PhasmaHelp.instance.showWithField(text, callback_);
        }
        else
        {
            Debug.Log("ShowWithField no instance");
        }
    }

    private void showWithField(string text, System.Action<bool> callback_)
    {
        
        this.callback = callback_;
        this._text = LocalService.Text(text);
        this.cText = this._text.ToCharArray();
        this.firstOrderLogo1.SetActive(true);
        this.firstOrderLogo2.SetActive(true);
        this.phasmaImage.SetActive(false);
        this.current = this.Wtext;
        BlingMaster.PlayBling("PhasmaShow");
        this.on();
    }



    /// <summary>
    /// Set in Awake and cleared in OnDestroy. If several instances exist, the last to wake is the
    /// one used.
    /// </summary>
    public static PhasmaHelp instance = null;

    public static void Off()
    {
        PhasmaHelp.instance.off();
    }

    private void on()
    {
        BlingMaster.PlayBling("PhasmaHelpOn");
    }
    private void off()
    {
        // Rolling stops first because offDone later nulls current, which Update reads while roll
        // is true.
        this.roll = false;
        BlingMaster.PlayBling("PhasmaHelpOff");
        this.continueButton.hide();
    }

    public void offDone()
    {
        this._text = string.Empty;
        this.cText = this._text.ToCharArray();
        this.current = null;
        this.Wtext.text = string.Empty;
    }
    public void onDone()
    {
        this.roll = true;
        this.timer = UnityEngine.Time.realtimeSinceStartup;
    }
    private void showContinueButton()
    {
        this.continueButton.show(new System.Action<bool>((bool r) =>
        {
            if (this.callback != null)
            {
                // The callback is cleared before it runs. Repeated taps therefore cannot fire it
                // twice, and a callback that starts a new message keeps the new callback it sets.
                System.Action<bool> cb = this.callback;
                this.callback = null;
                cb(true);
            }
        }));
    }
}
