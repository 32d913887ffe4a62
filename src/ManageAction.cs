/*
 * Renames a chosen action. OnSelectAction stores the selector data and copies its name into the
 * input field. OnApply later writes the field's text back to the matching action list entry and to
 * the stored data. OnDelete only reloads the ManageActions scene.
 */
using IBM.Watson.DataModels.FullFidelity;
using UnityEngine;
using UnityEngine.UI;

public class ManageAction : MonoBehaviour
{
    public ScrollerController scrollerController;
    // The prefab we're using in the scroller UI
    public GameObject scrollItemTemplate;
    public GameObject scrim;
    public GameObject help;

    public void OnDelete()
    {
        SceneService.LoadScene("ManageActions");
    }

    public void OnApply()
    {
        // OnSelectAction must run before OnApply, since actionSelectorData is read here. Every
        // entry whose key equals the stored iconKey is renamed, not just the first.
        for(int i =0; i < ActionService.GetActionList().Count; i++)
        {
            if(ActionService.GetActionList()[i].key == actionSelectorData.iconKey)
            {
                ActionService.GetActionList()[i].title = _ActionName.text;
                actionSelectorData.iconName = _ActionName.text;
            }
        }
    }


    public void OnSelectAction(ActionSelectorData _actionSelectorData)
    {
        actionSelectorData = _actionSelectorData;
        _ActionName.text = _actionSelectorData.iconName;
    }

    public void OnNameChange()
    {
        
    }

    private ActionSelectorData actionSelectorData;
    [SerializeField] UnityEngine.UI.InputField _ActionName;


}
