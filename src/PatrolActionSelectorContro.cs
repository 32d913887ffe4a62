/*
 * Runs a scrolling list for picking a custom action, grouped by category. A tapped category loads
 * that category's actions and rebuilds the list, copying a hidden template once per item. Tapping
 * an item selects and highlights it. Depending on SingleClickCallback, the pick is reported at
 * once or on a second tap of the same item. The report goes to the delegate given to show, or, if
 * there is none or IgnoreCallback is set, to callbackObject by SendMessage. Category changes use
 * that same route, but through callbackCategorySelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using IBM.Watson.DataModels.FullFidelity;

public class PatrolActionSelectorContro : MonoBehaviour
{
    // The GameObject that the callbackMethod will be called on
    [Header("Callback Object and Method")]
    public GameObject callbackObject = null;
    public string callbackMethod = null;
    public string callbackCategorySelected = null;
    // The Controller to the Scroller
    public ScrollerController scrollerController = null;
    // The prefab we're using in the scroller UI
    public GameObject scrollItemTemplate = null;
    public GameObject scrim = null;
    public GameObject help = null;
    public bool IgnoreCallback = false;
    /// <summary>
    /// When false, the first tap selects an item and a second tap on the same item reports it. When
    /// true, every tap selects and reports.
    /// </summary>
    public bool SingleClickCallback = false;
    private List<ActionSelectorData> listASD = null;
    private GameObject goSelected = null;
    public ActionSelectorData asdSelected = null;
    public ActionService.AudioCategory selectedCategory;
    private Action<ActionSelectorData> callback = null;
    /// <summary>
    /// Ensures only the first show call loads the ACTION category. Later calls keep whatever list
    /// was last loaded.
    /// </summary>
    private bool shown_first_time = false;

    [HideInInspector]
    // Set this to TRUE if you have multiple actions you may need to take 
    // your devices through
    public bool stay_visible = false;
    [HideInInspector]
    public bool hide_help = false;


    void Start()
    {

        // debugging flag
        if (Application.isEditor)
        {
            // In the editor, with no previous scene, the menu opens by itself once the profile
            // loads, so the scene can be tested on its own.
            string prev_scene = SceneService.Previous();
            if (string.IsNullOrEmpty(prev_scene))
            {
                ProfileService.Load((bool r) =>
                {
                    // start with the menu open 
                    showScroller(true);
                }
                );
            }
        }
    }

    public void disableScrim()
    {
        scrim.SetActive(false);
    }

    public void show(Action<ActionSelectorData> callback_)
    {
        if (hide_help)
        {
            // initial settings
            help.SetActive(false);
        }

        callback = callback_;

        // Loading ACTION here fills the list before the scroller animates in.
        if (!shown_first_time)
        {
            // force show first action on screen
            tappedCategoryAction();
            shown_first_time = true;
        }

        showScroller(true);
    }

    public void hide()
    {
        showScroller(false);
    }



    public void showScroller(bool bShow)
    {
        Transform tran = scrollerController.transform.parent;

        if (bShow)
            BlingMaster.PlayBling("Show", tran.gameObject);
        else
            BlingMaster.PlayBling("Hide", tran.gameObject);
    }

    /// <summary>
    /// Rebuilds the list from listData. A null listData gives an empty list, but the scroller
    /// limits are still reset and the view jumps to index 0.
    /// </summary>
    public void populateScroller(List<ActionService.CustomActionItem> listData)
    {
        // toggle ON - enabled flag to ensure the sizeDelta layout is calculated
        scrollItemTemplate.SetActive(true);

        // Old items are destroyed and any selection is dropped, so asdSelected is null after a
        // reload.
        clearScrollerItems();

        // create list data
        listASD = new List<ActionSelectorData>();

        int i;
        // Items start at the template's own position and go downward by one lockDistance each. For
        // example, with y at 0 and lockDistance at 100, three items sit at 0, -100 and -200.
        float x = scrollItemTemplate.transform.localPosition.x;
        float y = scrollItemTemplate.transform.localPosition.y;

        if (listData != null)
        {
            for (i = 0; i < listData.Count; i++)
            {
                ActionSelectorData asd = new ActionSelectorData();

                asd.iconKey = listData[i].id;
                asd.iconName = listData[i].name;

                asd.goIcon = GameObject.Instantiate(scrollItemTemplate);
                asd.goIcon.transform.SetParent(scrollerController.transform);
                // Position and scale are set after reparenting, so they are in the scroller's
                // local space and match the template's.
                asd.goIcon.transform.localPosition = new Vector3(x, y);
                asd.goIcon.transform.localScale = scrollItemTemplate.transform.localScale;

                asd.goIcon.name = asd.iconName;

                // index and icon key
                Transform tmp = FindTransform.findChild(asd.goIcon.transform, "IconKey");
                Text t = tmp.gameObject.GetComponent<Text>();
                t.text = asd.iconKey;

                // icon name
                tmp = FindTransform.findChild(asd.goIcon.transform, "IconName");
                t = tmp.gameObject.GetComponent<Text>();
                t.text = asd.iconName;

                // Each goIcon is kept alongside its data, so tappedListItem can match a tapped
                // object back to its entry.
                listASD.Add(asd);

                // next item position
                y -= scrollerController.lockDistance;
            }
        }
        // toggle OFF - disabled flag to ensure the scrollItemTemplate does NOT show 
        scrollItemTemplate.SetActive(false);

        // Limits and position are reset after the template is deactivated, so the hidden template
        // does not count as an item.
        scrollerController.AutoLimit(0, -1);
        scrollerController.jumpToIndex(0);
    }

    private void clearScrollerItems()
    {
        // On the first load there is no list yet. loadCategory clears before populateScroller
        // clears again, so the second pass finds an empty list.
        if (listASD == null)
            return;

        if (goSelected != null)
        {
            highlight(goSelected, false);

            goSelected = null;
            asdSelected = null;
        }

        for (int i = 0; i < listASD.Count; ++i)
        {
            // Destroys each item at once instead of at the end of the frame, so old and new items
            // never exist together while the list is rebuilt.
            DestroyImmediate(listASD[i].goIcon);
        }
        listASD.Clear();
    }

    public void tappedBackButton()
    {
        if (callback != null)
        {
            // Passes null to the delegate so the receiver can tell a back press from a real pick.
            callback(null);
        }

        showScroller(false);
    }

    public void tappedCategoryAction()
    {
        List<ActionService.CustomActionItem> customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.ACTION);

        loadCategory(customActionItems);
        categorySelected(ActionService.AudioCategory.ACTION);
    }

    public void tappedCategoryRecon()
    {
        List<ActionService.CustomActionItem> customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);

        loadCategory(customActionItems);
        categorySelected(ActionService.AudioCategory.SCOUT);
    }

    public void tappedCategorySecurity()
    {
        List<ActionService.CustomActionItem> customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);

        loadCategory(customActionItems);
        categorySelected(ActionService.AudioCategory.SECURITY);
    }

    public void tappedCategoryGeneral()
    {
        List<ActionService.CustomActionItem> customActionItems = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);

        loadCategory(customActionItems);
        categorySelected(ActionService.AudioCategory.GENERAL);
    }

    private void loadCategory(List<ActionService.CustomActionItem> listCAI)
    {
        clearScrollerItems();

        populateScroller(listCAI);
    }


    // this is called from ScrollerController when the scrollerController.selectedIndex has been changed
    public void scrollerIndexChanged()
    {

    }

    // Change the TickBox background when an option is selected
    private void highlight(GameObject goParent, bool bShow)
    {

        // Each list item must have a child named Highlight for this lookup.
        Transform tran = FindTransform.findChild(goParent.transform, "Highlight");


        if (bShow)
            BlingMaster.PlayBling("Show", tran.gameObject);
        else
        {
            // Stops a running Show animation before playing Hide, so the two do not play at once.
            BlingMaster.StopBling("Show", tran.gameObject);
            BlingMaster.PlayBling("Hide", tran.gameObject);
        }
    }

    
    private void tappedListItemDoCallback()
    {
        // The delegate takes priority; SendMessage is the fallback when no delegate is set or
        // IgnoreCallback is on.
        if (callback != null && !IgnoreCallback)
        {
            callback(asdSelected);
        }
        else
        {
            // If no callback object or method is set, this returns early, so the scroller stays
            // open whatever stay_visible says.
            if (callbackObject == null)
            {
                Debug.Log("Please add a callback object to ActionSelectorControl.");
                return;
            }

            if (callbackMethod == null)
            {
                Debug.Log("Please add a callback method to ActionSelectorControl.");
                return;
            }

            // Send the callback back to the object
            callbackObject.SendMessage(callbackMethod, asdSelected);
        }

        // Stop further actions from the use until this is closed internally unless the stay_visible is set to TRUE
        if (!stay_visible)
            showScroller(false);
    }

    public void tappedListItem(GameObject goItem)
    {
        // is it a double tap
        if (!SingleClickCallback && goItem == goSelected)
        {
            // A second tap on the already selected item only reports it. The selection and
            // highlight stay as they are.
            tappedListItemDoCallback();
            return;
        }

        // Searches listASD for the tapped object and scrolls to its index. An object that is not
        // in the list is ignored without changing the selection.
        int i;
        ActionSelectorData asdTapped = null;

        // get the ActionSelectorData
        for (i = 0; i < listASD.Count; i++)
        {
            if (listASD[i].goIcon == goItem)
            {
                // get the data & stop
                asdTapped = listASD[i];

                // move to position
                scrollerController.autoscrollToIndex(i);

                break;
            }
        }
        if (asdTapped == null)
            return;

        Debug.Log("Tapped: " + asdTapped.iconKey);

        // toggle an icon selected
        if (goSelected != null)
        {
            highlight(goSelected, false);
        }

        // selected icon
        goSelected = goItem;
        asdSelected = asdTapped;

        // toggle an icon selected
        highlight(goSelected, true);

        // In single-click mode the report follows the highlight, so the receiver sees the new
        // asdSelected.
        if (SingleClickCallback)
            tappedListItemDoCallback();
    }

    public void categorySelected(ActionService.AudioCategory cat)
    {
        selectedCategory = cat;

        // Special case where there's a different callback function for category change
        if (callback != null && !IgnoreCallback)
        {
        }
        else
        {

            // selectedCategory is recorded before these checks, so it is updated even when no
            // message can be sent.
            if (callbackObject == null)
            {
                Debug.Log("Please add a callback object to ActionSelectorControl.");
                return;
            }

            // A missing category method name is not reported, unlike the missing object above.
            if (callbackCategorySelected == null)
            {
                return;
            }

            callbackObject.SendMessage(callbackCategorySelected, cat);
        }
    }





}
