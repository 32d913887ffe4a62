/*
 * A labeled input field inside a panel that slides and fades in and out like the other panels,
 * with a 0.5 s move and a 0.25 s fade. Each edit is stored in props.key3. Every frame the error
 * label's opacity is set from props.f1, so other code can show or hide the error by writing f1.
 * The field accepts input only between transitionOn and transitionOff, and props.b1 switches it to
 * password entry.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class TextFieldLogic : ConnectivityUIBase
{
    public Localize text;
    public Localize errorText;

    public InputField field;

    public CanvasGroup cg;
    public CanvasGroup error_cg;

    public RectTransform content_rt;

    Vector3 dest_pos;
    Vector3 start_pos;
    Vector3 orginal_dest_pos;

    float start_alpha;
    float dest_alpha = 1f;

    bool transition;
    float timer;

    bool password;

    private void Awake()
    {
        dest_pos = content_rt.transform.localPosition;
        orginal_dest_pos = dest_pos;
        start_pos = content_rt.transform.localPosition;
        start_pos.y -= content_rt.sizeDelta.y;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (transition)
        {
            timer += Time.deltaTime;

            cg.alpha = alpha(start_alpha, dest_alpha, timer, .25f);
            content_rt.transform.localPosition = move(start_pos, dest_pos, timer, .5f);

            if (timer > .5f)
            {
                transition = false;
            }
        }

        // This runs outside the transition check, so the error label's opacity ignores the panel's
        // fade.
        error_cg.alpha = props.f1;
    }

    public override void transitionOn()
    {
        base.transitionOn();

        start_alpha = cg.alpha;
        dest_alpha = 1f;

        // The field is enabled again here, because transitionOff disables it.
        field.enabled = true;

        if (dest_pos != orginal_dest_pos)
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = orginal_dest_pos;
        }

        transition = true;
        timer = 0f;
    }

    public override void transitionOff()
    {
        base.transitionOff();

        start_alpha = cg.alpha;
        dest_alpha = OffAlpha;

        // The field is disabled so it cannot be edited while sliding away; transitionOn enables it
        // again.
        field.enabled = false;

        if (transition)
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos.y += content_rt.sizeDelta.y + (content_rt.sizeDelta.y * .05f);
        }
        else
        {
            start_pos = content_rt.transform.localPosition;
            dest_pos = start_pos;
            dest_pos.y += content_rt.sizeDelta.y + (content_rt.sizeDelta.y * .05f);
        }

        timer = 0f;
        transition = true;
    }

    public override void initialize()
    {
        base.initialize();
        text.text = props.key;
        errorText.text = props.key2;

        cg.alpha = 0f;
        error_cg.alpha = 0f;

        // Only the switch to password is made; a false b1 leaves the field's content type as it
        // was set in the inspector.
        if (props.b1)
        {
            field.contentType = InputField.ContentType.Password;
        }
    }

    public override void replace() {
        string tstring = LocalService.Text(props.key);

        // When key2 is empty, the label keeps its current text. Because key3 also holds the typed
        // text, a replace after typing inserts what the user entered.
        if (props.key2.Length > 0)
        {
            text.text = tstring.Replace(props.key2, props.key3);
        }
    }

    public void fieldChanged(string s)
    {
        // Storing each edit in props.key3 lets _connect in the Wi-Fi controller read the password
        // from the PASSWORD element.
        props.key3 = s;
    }
}
