/*
 * Drives a screen for editing custom robot actions while showing the robot's video feed. Start
 * sets up the stream and toggle button, then, once the profile loads, opens the selector; a pick
 * plays that action and a null pick stops streaming and leaves the scene. OnCategoryChange and
 * OnItemSellected track the listed category and the chosen item. The category buttons only change
 * selectedCategory, which Update reflects by lighting one button. OnApply and OnDelete then act on
 * the chosen item in the listed category, and reload that category in the selector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using IBM.Watson.DataModels.FullFidelity;

public class ManageActionControl : MonoBehaviour
{
    /// <summary>
    /// Points at the live instance between Awake and OnDestroy and is null otherwise, so a stale
    /// reference is not kept after the scene unloads.
    /// </summary>
    public static ManageActionControl instance = null;

    public ActionSelectorControl selector;
    private Texture2D video_tex;
    private Vector2 pivot = new Vector2(0.5f, 0.5f);
    private Sprite video_sprite;

    public RawImage rawimage;
    public Image arimage;

    public Text sensorText;
    public Text sensorOutText;
    public UInt16 range;

    public GlobalSwitchButton streamButton;

    [SerializeField] GameObject _ActionButton;
    [SerializeField] GameObject _ReconButton;
    [SerializeField] GameObject _SecurityButton;
    [SerializeField] GameObject _CustomButton;

    [SerializeField] UnityEngine.UI.InputField _ActionName;


    private ActionService.AudioCategory currentCategory;
    private ActionService.AudioCategory selectedCategory;

    private ActionSelectorData currentActionSelectorData;

    /// <summary>
    /// These selector flags are set in Awake so they are already in place when Start calls
    /// selector.show.
    /// </summary>
    private void Awake()
    {
        instance = this;
        selector.disableScrim();
        selector.stay_visible = true;
        selector.hide_help = true;
        
    }

    private void OnDestroy()
    {
        instance = null; // clear static instance in case user returns to this screen
    }

    // Use this for initialization
    void Start()
    {
        getStream();
        

        showButtons();

        ProfileService.Load((bool r) =>
                {
                    selector.show((ActionSelectorData a) =>
                        {
                            // A null pick means the user backed out, so streaming is switched off
                            // on both the robot and the video service before the scene changes.
                            if (a == null)
                            { // no selection made, so cancel
                                RobotDeviceCommand.Stream(false);
                                VideoService.StopStreamCallback();
                                SceneService.LoadScene("training");
                            }
                            else
                            {
                                // Only custom actions found by the picked iconKey are played; if
                                // none matches, the pick does nothing.
                                ActionService.CustomActionItem action = ActionService.FindCustom(a.iconKey);
                                if (action != null)
                                {
                                    RobotDeviceCommand.PlayCustomAction(action);
                                }
                            }
                        }
                    );
                }
        );
    }
    

    private void Update()
    {
        // With nothing chosen, every category button is hidden and the name field is cleared on
        // each frame. Any text typed before picking an item is therefore wiped.
        if(currentActionSelectorData == null)
        {
            _ActionButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
            _ReconButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
            _SecurityButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
            _CustomButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
            _ActionName.text = string.Empty;
        }
        else
        {
            // Exactly one button is lit, and it follows selectedCategory rather than the listed
            // category. The mapping is ACTION to _ActionButton, GENERAL to _CustomButton, SCOUT to
            // _ReconButton, and SECURITY to _SecurityButton.
            switch(selectedCategory)
            {
                case ActionService.AudioCategory.ACTION:
                    {
                        _ActionButton.GetComponent<UnityEngine.UI.Image>().enabled = true;
                        _ReconButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _SecurityButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _CustomButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                    }
                    break;

                case ActionService.AudioCategory.GENERAL:
                    {
                        _ActionButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _ReconButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _SecurityButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _CustomButton.GetComponent<UnityEngine.UI.Image>().enabled = true;
                    }
                    break;
                case ActionService.AudioCategory.SCOUT:
                    {
                        _ActionButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _ReconButton.GetComponent<UnityEngine.UI.Image>().enabled = true;
                        _SecurityButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _CustomButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                    }
                    break;

                case ActionService.AudioCategory.SECURITY:
                    {
                        _ActionButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _ReconButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                        _SecurityButton.GetComponent<UnityEngine.UI.Image>().enabled = true;
                        _CustomButton.GetComponent<UnityEngine.UI.Image>().enabled = false;
                    }
                    break;
            }
        }
    }

    void getStream()
    {
        // The callback gets a texture for each frame and wraps it in a full-size sprite with a
        // centred pivot at 1 pixel per unit.
        VideoService.Stream((Texture2D t) =>
        {
            video_tex = t;
            Rect tmp = new Rect(0, 0, (float)video_tex.width, (float)video_tex.height);
            // The previous sprite is destroyed before a new one is made, so one Sprite object is
            // not left behind per video frame.
            if (video_sprite != null)
                Destroy(video_sprite);
            video_sprite = Sprite.Create(video_tex, tmp, pivot, 1.0f);
            arimage.sprite = video_sprite;
        }
        );
    }

    void showButtons()
    {
        // The toggle starts off, and each change is sent straight to the robot as a stream on/off
        // command.
        streamButton.onstate(false, (bool r) =>
        {
            RobotDeviceCommand.Stream(r);
        }
        );
    }

    public void OnApply()
    {
        if (currentActionSelectorData == null)
            return;

        SoundService.Play("GenericButton");

        // The list is looked up by currentCategory, the category the item was listed under, not by
        // the category the user has just chosen.
        List<ActionService.CustomActionItem> customActionItems = null;

        if (currentCategory == ActionService.AudioCategory.ACTION)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.ACTION);

        if (currentCategory == ActionService.AudioCategory.GENERAL)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);

        if (currentCategory == ActionService.AudioCategory.SCOUT)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);

        if (currentCategory == ActionService.AudioCategory.SECURITY)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);


        // Each entry whose id equals the chosen iconKey is renamed to the field's text and moved
        // to selectedCategory. For example, an item listed under ACTION with SECURITY chosen ends
        // up in SECURITY.
        for (int i = 0; i < customActionItems.Count; ++i)
        {
            if(customActionItems[i].id == currentActionSelectorData.iconKey)
            {
                ActionService.RenameCustomAction(customActionItems[i].id, _ActionName.text);
                ActionService.ChangeCategoryCustomAction(customActionItems[i].id, selectedCategory);
            }
        }

        // Reloading the listed category refreshes the selector, so a moved item drops out of the
        // visible list.
        if (currentCategory == ActionService.AudioCategory.ACTION)
            selector.tappedCategoryAction();

        if (currentCategory == ActionService.AudioCategory.GENERAL)
            selector.tappedCategoryGeneral();

        if (currentCategory == ActionService.AudioCategory.SCOUT)
            selector.tappedCategoryRecon();

        if (currentCategory == ActionService.AudioCategory.SECURITY)
            selector.tappedCategorySecurity();
    }

    public void OnDelete()
    {
        if (currentActionSelectorData == null)
            return;

        SoundService.Play("GenericButton");

        List<ActionService.CustomActionItem> customActionItems = null;

        if (currentCategory == ActionService.AudioCategory.ACTION)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.ACTION);

        if (currentCategory == ActionService.AudioCategory.GENERAL)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);

        if (currentCategory == ActionService.AudioCategory.SCOUT)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);

        if (currentCategory == ActionService.AudioCategory.SECURITY)
            customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);

        // Deletes every entry in the listed category whose id matches the chosen iconKey, then
        // reloads that category below.
        for (int i = 0; i < customActionItems.Count; ++i)
        {
            if (customActionItems[i].id == currentActionSelectorData.iconKey)
                ActionService.DeleteCustomAction(customActionItems[i].id);
        }

        if (currentCategory == ActionService.AudioCategory.ACTION)
            selector.tappedCategoryAction();

        if (currentCategory == ActionService.AudioCategory.GENERAL)
            selector.tappedCategoryGeneral();

        if (currentCategory == ActionService.AudioCategory.SCOUT)
            selector.tappedCategoryRecon();

        if (currentCategory == ActionService.AudioCategory.SECURITY)
            selector.tappedCategorySecurity();
    }

    public void OnItemSellected(ActionSelectorData _actionSelectorData)
    {
        if (_actionSelectorData == null)
            return;

        currentActionSelectorData = _actionSelectorData;
        _ActionName.text = currentActionSelectorData.iconName;
        // The chosen category starts as the listed one, so Update first lights the button of the
        // category the item came from.
        selectedCategory = currentCategory;
    }

    public void OnCategoryChange(ActionService.AudioCategory _category)
    {
        currentCategory = _category;


        // Changing the listed category drops the chosen item, and on the next frame Update hides
        // the buttons and clears the name.
        currentActionSelectorData = null;
    }


    public void OnActionCategory()
    {
        if (currentActionSelectorData == null)
            return;

        SoundService.Play("GenericButton");

        // Each category button only records the choice, which takes effect when OnApply runs. All
        // four buttons do nothing until an item is chosen.
        selectedCategory = ActionService.AudioCategory.ACTION;
    }

    public void OnReconCategory()
    {
        if (currentActionSelectorData == null)
            return;

        SoundService.Play("GenericButton");

        selectedCategory = ActionService.AudioCategory.SCOUT;
    }

    public void OnSecurityCategory()
    {
        if (currentActionSelectorData == null)
            return;

        SoundService.Play("GenericButton");

        selectedCategory = ActionService.AudioCategory.SECURITY;
    }

    public void OnCustomCategory()
    {
        if (currentActionSelectorData == null)
            return;

        SoundService.Play("GenericButton");

        selectedCategory = ActionService.AudioCategory.GENERAL;
    }

    public void OnNameChanged()
    {
        // Forces names to upper case as they are typed, for example "patrol" becomes "PATROL".
        _ActionName.text = _ActionName.text.ToUpper();
    }
    
}
