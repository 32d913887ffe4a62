/*
 * Fades the action-saved panel in when it is enabled and out when Continue is pressed. OnEnable
 * sets the alpha of all seven graphics to zero and starts the fade-in. Update then steps one
 * shared alpha, taken from the background image, up to 0.999 or down to zero, and writes it to
 * every graphic. Reaching zero deactivates the object, so enabling it again restarts the cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAction_UI_ActionSaved : MonoBehaviour
{
    [SerializeField] Image _ImageBg;
    [SerializeField] Image _ImagePanel;
    [SerializeField] Image _ImageNumberPanel;
    [SerializeField] Image _ImageButtonContinue;

    [SerializeField] Text _Text01;
    [SerializeField] Text _Text02;
    [SerializeField] Text _Text04;

    public float FadeSpeed = 2f;

    float _AlphaValue;
    bool _FadeIn;
    bool _FadeOut;

    void Update()
    {
        if(_FadeIn)
        {
            // The background alpha is the reference for every graphic. With FadeSpeed 2 the
            // fade-in takes about 0.5 s; at 60 fps the alpha rises about 0.033 per frame.
            float _alpha = _ImageBg.color.a + Time.deltaTime * FadeSpeed;
            // The alpha is capped just below 1 and the flag cleared, so the fade stops after the
            // frame that reaches the cap.
            if(_alpha > 0.999f)
            {
                _alpha = 0.999f;
                _FadeIn = false;
            }

            _ImageBg.color = new Color(_ImageBg.color.r, _ImageBg.color.g, _ImageBg.color.b, _alpha);
            _ImagePanel.color = new Color(_ImagePanel.color.r, _ImagePanel.color.g, _ImagePanel.color.b, _alpha);
            _ImageNumberPanel.color = new Color(_ImageNumberPanel.color.r, _ImageNumberPanel.color.g, _ImageNumberPanel.color.b, _alpha);
            _ImageButtonContinue.color = new Color(_ImageButtonContinue.color.r, _ImageButtonContinue.color.g, _ImageButtonContinue.color.b, _alpha);
            _Text01.color = new Color(_Text01.color.r, _Text01.color.g, _Text01.color.b, _alpha);
            _Text02.color = new Color(_Text02.color.r, _Text02.color.g, _Text02.color.b, _alpha);
            _Text04.color = new Color(_Text04.color.r, _Text04.color.g, _Text04.color.b, _alpha);

        }

        if (_FadeOut)
        {
            float _alpha = _ImageBg.color.a - Time.deltaTime * FadeSpeed;
            if (_alpha < 0f)
            {
                _alpha = 0f;
                _FadeOut = false;

                // Deactivating stops Update. The next SetActive(true), such as the one in
                // CreateAction_UI.OnSave, runs OnEnable and fades the panel in again.
                gameObject.SetActive(false);
            }

            _ImageBg.color = new Color(_ImageBg.color.r, _ImageBg.color.g, _ImageBg.color.b, _alpha);
            _ImagePanel.color = new Color(_ImagePanel.color.r, _ImagePanel.color.g, _ImagePanel.color.b, _alpha);
            _ImageNumberPanel.color = new Color(_ImageNumberPanel.color.r, _ImageNumberPanel.color.g, _ImageNumberPanel.color.b, _alpha);
            _ImageButtonContinue.color = new Color(_ImageButtonContinue.color.r, _ImageButtonContinue.color.g, _ImageButtonContinue.color.b, _alpha);
            _Text01.color = new Color(_Text01.color.r, _Text01.color.g, _Text01.color.b, _alpha);
            _Text02.color = new Color(_Text02.color.r, _Text02.color.g, _Text02.color.b, _alpha);
            _Text04.color = new Color(_Text04.color.r, _Text04.color.g, _Text04.color.b, _alpha);

        }
    }

    void OnDisable()
    {

    }

    void OnEnable()
    {
        _FadeIn = true;
        _FadeOut = false;

        float _alpha = 0f;

        _ImageBg.color = new Color(_ImageBg.color.r, _ImageBg.color.g, _ImageBg.color.b, _alpha);
        _ImagePanel.color = new Color(_ImagePanel.color.r, _ImagePanel.color.g, _ImagePanel.color.b, _alpha);
        _ImageNumberPanel.color = new Color(_ImageNumberPanel.color.r, _ImageNumberPanel.color.g, _ImageNumberPanel.color.b, _alpha);
        _ImageButtonContinue.color = new Color(_ImageButtonContinue.color.r, _ImageButtonContinue.color.g, _ImageButtonContinue.color.b, _alpha);
        _Text01.color = new Color(_Text01.color.r, _Text01.color.g, _Text01.color.b, _alpha);
        _Text02.color = new Color(_Text02.color.r, _Text02.color.g, _Text02.color.b, _alpha);
        _Text04.color = new Color(_Text04.color.r, _Text04.color.g, _Text04.color.b, _alpha);

        // Shows the scene's Index, which OnContinue raises by one after each saved action.
        _Text04.text = CreateAction_Scene.Instance.Index.ToString();
    }

    public void OnContinue()
    {
        CreateAction_Scene.Instance.PlayButtonEffect();

        // Clearing _FadeIn lets Continue interrupt a fade-in, and the fade-out starts from the
        // current alpha.
        _FadeIn = false;
        _FadeOut = true;

        CreateAction_Scene.Instance.Index++;
    }
}
