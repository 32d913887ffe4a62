/*
 * Handles the action-creation screen's buttons and name field. It writes every choice into
 * CreateAction_Scene.Instance and passes the collected selection to ActionService for saving, or
 * to RobotDeviceCommand for a preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAction_UI : MonoBehaviour
{
    [SerializeField] InputField _InputField;
    [SerializeField] Text _TextNumber;

    [SerializeField] GameObject _NewActionSaved;

    void Start()
    {
        // ActionService.Next returns the number as text. int.Parse throws if it is not an integer,
        // and the parsed value becomes the number the saved-action panel shows.
        string _Number = ActionService.Next();
        _TextNumber.text = _Number;
        CreateAction_Scene.Instance.Index = int.Parse(_Number);
    }

    public void OnActionName()
    {
        // Names are kept in upper case, both in the field and in the scene.
        _InputField.text = _InputField.text.ToUpper();

        CreateAction_Scene.Instance.ActionName = _InputField.text;
    }

    public void OnAction()
    {
        CreateAction_Scene.Instance.PlayButtonEffect();

        // Each category button sets the category first, since UpdateAudioList reads it to pick the
        // list to rebuild.
        CreateAction_Scene.Instance.AudioCategorySellected = ActionService.AudioCategory.ACTION;
        CreateAction_Scene.Instance.UpdateAudioList();
    }

    public void OnRecon()
    {
        CreateAction_Scene.Instance.PlayButtonEffect();

        CreateAction_Scene.Instance.AudioCategorySellected = ActionService.AudioCategory.SCOUT;
        CreateAction_Scene.Instance.UpdateAudioList();
    }

    public void OnSecurity()
    {
        CreateAction_Scene.Instance.PlayButtonEffect();

        CreateAction_Scene.Instance.AudioCategorySellected = ActionService.AudioCategory.SECURITY;
        CreateAction_Scene.Instance.UpdateAudioList();
    }

    public void OnGeneral()
    {
        CreateAction_Scene.Instance.PlayButtonEffect();

        CreateAction_Scene.Instance.AudioCategorySellected = ActionService.AudioCategory.GENERAL;
        CreateAction_Scene.Instance.UpdateAudioList();
    }

    public void OnBack()
    {
        CreateAction_Scene.Instance.PlayButtonEffect();

        SceneService.LoadScene("training");
    }

    public void OnSave()
    {
        // Saving needs a name, a centred action and a centred audio line. If any is missing the
        // method returns silently, without the button sound.
        if (CreateAction_Scene.Instance.ActionName == string.Empty) {return;}
        if (CreateAction_Scene.Instance.ActionItem == null) {return;}
        if (CreateAction_Scene.Instance.AudioKeySellected == string.Empty) {return;}
        if (CreateAction_Scene.Instance.AudioStringSellected == string.Empty) {return;}

        CreateAction_Scene.Instance.PlayButtonEffect();

        // Save's return value replaces the number shown.
        _TextNumber.text = ActionService.Save(_TextNumber.text, CreateAction_Scene.Instance.ActionName, CreateAction_Scene.Instance.ActionItem, CreateAction_Scene.Instance.AudioKeySellected, CreateAction_Scene.Instance.AudioCategorySellected);

        // Clearing the name means a new one must be entered before the next save.
        CreateAction_Scene.Instance.ActionName = _InputField.text = string.Empty;

        _NewActionSaved.SetActive(true);
    }

    public void OnPlayActionDown()
    {
        ActionService.CustomActionItem _item = new ActionService.CustomActionItem();
        _item.action = CreateAction_Scene.Instance.ActionItem;
        _item.cat = CreateAction_Scene.Instance.AudioCategorySellected;
        _item.audio_key = CreateAction_Scene.Instance.AudioKeySellected;

        // Plays the current selection on the robot without saving it.
        RobotDeviceCommand.PlayCustomAction(_item);
    }
}
