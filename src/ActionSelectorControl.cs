/*
 * Shows a scrolling list of custom actions for one audio category and reports which item the user
 * picks. A category tap fetches items from ActionService, rebuilds the list by cloning a template
 * row, and reports the category. Item taps go through a select-then-confirm cycle. The confirmed
 * ActionSelectorData goes either to a delegate passed to show or, by SendMessage, to
 * callbackObject. The row list, the current selection and the delegate are shared by these
 * methods, so a list must be populated before taps can resolve to an item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionSelectorControl : MonoBehaviour
{
	// Set these fields accordingly
	[Header("Callback Object and Method")]
	public GameObject callbackObject;
	public String callbackMethod;

	public String callbackCategorySelected;
	
	// Public Members
	public ScrollerController scrollerController;
	public GameObject scrollItemTemplate; // Scroller item template
	public GameObject scrim;
	public GameObject help;

	/// <summary>
	/// When true, item confirmations and category changes go to callbackObject by SendMessage even
	/// if show was given a delegate.
	/// </summary>
	public Boolean IgnoreCallback; // Overrides callbackObject and callbackMethod calls
	/// <summary>
	/// When true, the first tap on an item confirms it; otherwise the same item must be tapped
	/// twice.
	/// </summary>
	public Boolean SingleClickCallback;

	// Private Members
	private List<ActionSelectorData> listASD;
	/// <summary>
	/// Clone of the currently highlighted row; tappedListItem compares it by reference to detect a
	/// second tap on the same row.
	/// </summary>
	private GameObject goSelected;
	public ActionSelectorData asdSelected;

	public ActionService.AudioCategory selectedCategory;

	/*
	 * Callback handler provides direct callback with data object for external elements of the UI
	 * e.g. callback = delegate(ActionSelectorData data) {  your_code_here; };
	 * To show, call: actionSelectorControl.show(callback);
	 */
	private Action<ActionSelectorData> callback = null;
	
	/// <summary>
	/// Makes the first show load the ACTION category; later shows keep whatever list is already
	/// loaded.
	/// </summary>
	private Boolean shown_first_time = false;

	/// <summary>
	/// When true, confirming an item leaves the scroller on screen.
	/// </summary>
	[HideInInspector]
	public Boolean stay_visible = false;

	[HideInInspector]
	public Boolean hide_help = false;

	// Initialization
	void Start()
	{
		// In the editor, when SceneService.Previous is null or empty, loads the profile and then
		// shows the scroller.
		if (Application.isEditor) {
			string previous = SceneService.Previous ();
			if (string.IsNullOrEmpty (previous)) {
				ProfileService.Load(delegate(bool r) {
					showScroller (true);
				});
			}
		}
	}

	public void disableScrim()
	{
		scrim.SetActive(false);
	}


	public void show(Action<ActionSelectorData> callback_)
	{
		if (hide_help) {
			help.SetActive (false);
		}

		// Stored before the category load below, so categorySelected already sees the delegate and
		// skips the SendMessage path.
		callback = callback_;
		
		if (shown_first_time == false) {
			tappedCategoryAction();
			
			shown_first_time = true;
		}
		
		showScroller(true);
	}
	
	public void hide()
	{
		showScroller(false);
	}
	
	public void showScroller(Boolean bShow)
	{
		// The show and hide animations target the scroller's parent, so the whole panel moves
		// rather than only the list.
		Transform t = scrollerController.transform.parent;
		
		if (bShow) {
			BlingMaster.PlayBling("Show",t.gameObject);
		} else {
			BlingMaster.PlayBling("Hide",t.gameObject);
		}
	}
	
	public void populateScroller(List<ActionService.CustomActionItem> listData)
	{
		// The template is switched on while cloning so every clone starts active, and it is
		// switched off again at the end so it never appears as a row of its own.
		scrollItemTemplate.SetActive(true);
		
		clearScrollerItems();
		
		listASD = new List<ActionSelectorData>();
		
		// Create item prefabs
		
		Int32 i;
		
		// Instantiate item GameObject
		float curPosX = scrollItemTemplate.transform.localPosition.x;
		// Rows stack downward from the template's position, one lockDistance apart: with the
		// template at y = 0 and lockDistance 100, three items land at 0, -100 and -200.
		float curPosY = scrollItemTemplate.transform.localPosition.y;

		// A null list leaves the scroller empty, but the limits and position are still reset
		// below.
		if (listData != null) {
			for (i = 0; i < listData.Count; i++) {
				ActionSelectorData asd = new ActionSelectorData ();
		
				asd.iconKey = listData [i].id;
				asd.iconName = listData [i].name;
		
		
				// Instantiate the prefab object
				asd.goIcon = Instantiate (scrollItemTemplate);
				asd.goIcon.transform.SetParent (scrollerController.transform);
				asd.goIcon.transform.localPosition = new Vector3 (curPosX, curPosY);
				asd.goIcon.transform.localScale = scrollItemTemplate.transform.localScale;
		
				asd.goIcon.name = asd.iconName;
		
				// Each clone must have children named IconKey and IconName that carry Text
				// components; the key text shows the item's id.
				Transform tfrmKey = FindTransform.findChild (asd.goIcon.transform, "IconKey");
				Text guitextKey = tfrmKey.gameObject.GetComponent<Text> ();
				guitextKey.text = asd.iconKey;
		
				Transform tfrmName = FindTransform.findChild (asd.goIcon.transform, "IconName");
				Text guitextName = tfrmName.gameObject.GetComponent<Text> ();
				guitextName.text = asd.iconName;
		
				listASD.Add (asd);
				
				curPosY -= scrollerController.lockDistance;
			}
		}
		
		scrollItemTemplate.SetActive(false);
		
	    // Recomputes the scroll limits for the new rows before jumping back to the first row.
	    scrollerController.AutoLimit(0, -1);
	
		scrollerController.jumpToIndex(0);
	}
	
	public void jumpToIndex(int i)
	{
		scrollerController.jumpToIndex(i);
	}
	
	void clearScrollerItems()
	{
		// Nothing to remove before the first populate.
		if (listASD == null) {
			return;
		}
		
		// Drops the highlight and the selection first, because the selected row is about to be
		// destroyed.
		if (goSelected != null) {
			highlight(goSelected,false);
			goSelected = null;
			asdSelected = null;
		}

		for (int i = 0; i < listASD.Count; i++) {
			// DestroyImmediate removes the rows now rather than at the end of the frame, before
			// new rows are cloned.
			DestroyImmediate(listASD[i].goIcon);
		}
		
		listASD.Clear();
	}
	
	public void tappedBackButton()
	{
		// A null argument tells the delegate that the selector was closed with no choice made.
		if (callback != null) {
			callback(null);
		}

		showScroller(false);
	}
	
	public void tappedCategoryAction()
	{
		// Each category handler rebuilds the list from ActionService and then reports the
		// category; the four handlers differ only in the category they pass.
		List<ActionService.CustomActionItem> list = ActionService.GetCustomActions (ActionService.AudioCategory.ACTION);

		loadCategory(list);

		categorySelected (ActionService.AudioCategory.ACTION);
	}
	
	public void tappedCategoryRecon()
	{
		List<ActionService.CustomActionItem> list = ActionService.GetCustomActions (ActionService.AudioCategory.SCOUT);


		loadCategory(list);

		categorySelected (ActionService.AudioCategory.SCOUT);
	}
	
	public void tappedCategorySecurity()
	{
		List<ActionService.CustomActionItem> list = ActionService.GetCustomActions (ActionService.AudioCategory.SECURITY);

		loadCategory(list);

		categorySelected (ActionService.AudioCategory.SECURITY);
	}
	
	public void tappedCategoryGeneral()
	{
		List<ActionService.CustomActionItem> list = ActionService.GetCustomActions (ActionService.AudioCategory.GENERAL);

		loadCategory(list);

		categorySelected (ActionService.AudioCategory.GENERAL);
	}
	
	void loadCategory(List<ActionService.CustomActionItem> listCAI)
	{
		clearScrollerItems();
		populateScroller(listCAI);
	}

	public void scrollerIndexChanged()
	{
	}
	
	void highlight(GameObject goParent, Boolean bShow)
	{
		// Each row needs a child named Highlight. Deselecting stops any running Show animation
		// before playing Hide.
		Transform t = FindTransform.findChild(goParent.transform, "Highlight");
		
		if (bShow) {
			BlingMaster.PlayBling("Show", t.gameObject);
		} else {
			BlingMaster.StopBling("Show", t.gameObject);
			BlingMaster.PlayBling("Hide", t.gameObject);
		}
	}

	void tappedListItemDoCallback()
	{
		// The delegate is used unless IgnoreCallback is set. The SendMessage path needs both
		// callbackObject and callbackMethod; if either is missing it returns early and the
		// scroller is not hidden.
		if (callback != null && IgnoreCallback == false) {
			callback (asdSelected);
		} else {
			if (callbackObject == null) {
				Debug.Log ("Please add a callback object to ActionSelectorControl.");
				return;
			}
			
			if (callbackMethod == null) {
				Debug.Log ("Please add a callback method to ActionSelectorControl.");
				return;
			}
			
			// Send the callback to the GameObject
			callbackObject.SendMessage (callbackMethod, asdSelected);
		}

		if (stay_visible == false) {
			showScroller (false);
		}
	}
	
	public void tappedListItem(GameObject goItem)
	{		
		// We are assuming the item has to be tapped twice to proceed
		if ((SingleClickCallback == false) && (goItem == goSelected)) {
			tappedListItemDoCallback();
			return;
		}

		// First tap. Let's highlight the icon and save the data
		// Find out which item was tapped
		
		Int32 i;
		ActionSelectorData asd = null;
		
		// Searches the rows by reference for the tapped clone, and its index drives the
		// autoscroll. A GameObject that is not in the list is ignored.
		for (i = 0; i < listASD.Count; i++) {
			if (listASD[i].goIcon == goItem) {
				asd = listASD[i];
				scrollerController.autoscrollToIndex(i);
				break;
			}
		}
		
		if (asd == null) {
			return;
		}
		
		Debug.Log ("Tapped: " + asd.iconKey);
		
		// Only one row is highlighted at a time, so the previous row is unhighlighted first.
		if (goSelected != null) {
			highlight(goSelected, false);
		}
		
		goSelected = goItem;
		asdSelected = asd;
		
		highlight(goSelected, true);
		
		if (SingleClickCallback) {
			tappedListItemDoCallback();
		}
	}

	public void categorySelected(ActionService.AudioCategory cat)
	{
		selectedCategory = cat;

		// With an active delegate the category is only recorded. The SendMessage to callbackObject
		// happens only on the other path, and only when callbackCategorySelected is set.
		if (callback != null && IgnoreCallback == false) {

		}
		else{

			if (callbackObject == null) {
				Debug.Log ("Please add a callback object to ActionSelectorControl.");
				return;
			}
			
			if (callbackCategorySelected == null) {
				return;
			}

			callbackObject.SendMessage(callbackCategorySelected,cat);
		}
	}
}

/// <summary>
/// One row of the list: the action's id, its display name and the cloned row object.
/// </summary>
public class ActionSelectorData
{
	public String iconKey = "key";
	public String iconName = "action icon name";
	public GameObject goIcon = null;
	
	public ActionSelectorData()
	{}
	
	/// <summary>
	/// Copies the name and the row object only; iconKey keeps its own value.
	/// </summary>
	public void copy(ActionSelectorData other)
	{
		iconName = other.iconName;
		goIcon = other.goIcon;
	}
}
