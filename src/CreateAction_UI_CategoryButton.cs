/*
 * Shows which category button is chosen. Every frame it compares its own category with the scene's
 * selected category. On a match it uses the selected sprite at 1.3x scale, otherwise the normal
 * sprite at 1x.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAction_UI_CategoryButton : MonoBehaviour
{
    public ActionService.AudioCategory AudioCategorySellected;
    [SerializeField] private Sprite Normal;
    [SerializeField] private Sprite Sellected;
	// Use this for initialization
	void Start ()
    {
        // Start must run before the first Update, because UpdateButtonImage reads _Button.
        _Button = this.GetComponent<Button>();
        UpdateButtonImage();
	}

    private void Update()
    {
        UpdateButtonImage();
    }


    private void UpdateButtonImage()
    {
        if (AudioCategorySellected == CreateAction_Scene.Instance.AudioCategorySellected)
        {
            _Button.image.sprite = Sellected;
            _Button.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        }
        else
        {
            _Button.image.sprite = Normal;
            _Button.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    private Button _Button;

}
