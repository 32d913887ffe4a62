/*
 * Shows one quoted audio line in the scrolling audio list. Each frame, when its world height is
 * within ±0.45, it becomes the scene's selected line and writes its key, text and snap offset. It
 * plays the tick whenever the shared key changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAction_UI_AudioButton : MonoBehaviour
{
    [SerializeField] Text _Text;

    public string Key;
    public Vector3 Position;

    public Color Active = new Color(200f, 200f, 200f);
    public Color Unactive = new Color(150f, 150f, 150f);

    string _KeySellected;

    public void SetText(string _audioText)
    {
        _Text.text = "\"" + _audioText + "\"";
    }

    public void OnSellection()
    {
    }

    void Update()
    {
        if(transform.position.y <= 0.45f && transform.position.y >= -0.45f)
        {
            CreateAction_Scene.Instance.DialogDeltaPosY = transform.position.y;
            CreateAction_Scene.Instance.AudioKeySellected = Key;
            // GetAudioText uses the current category, which matches this button because
            // CreateAction_UI rebuilds the list whenever it changes the category.
            CreateAction_Scene.Instance.AudioStringSellected = CreateAction_Scene.Instance.GetAudioText(Key);
            _Text.color = Active;
        }
        else
        {
            _Text.color = Unactive;
        }

        if (_KeySellected != CreateAction_Scene.Instance.AudioKeySellected)
        {
            _KeySellected = CreateAction_Scene.Instance.AudioKeySellected;
            CreateAction_Scene.Instance.PlaySellectionEffect();
        }

        Position = transform.position;
    }
}
