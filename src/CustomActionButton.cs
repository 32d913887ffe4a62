/*
 * Shows a key label with a Play button and a Remove button for one ActionSelectorData. It reports
 * which button was pressed through a single delegate, passing true for Play and false for Remove;
 * hide plays the back's hide animation and hides both buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CustomActionButton : MonoBehaviour 
{
	public GameObject back;
	public GlobalButton playButton;
	public GlobalButton removeButton;

	public Text key;

	private Action<Boolean> callback = null;

	private ActionSelectorData data;

	public void show(ActionSelectorData data_, Action<Boolean> callback_)
	{
		callback = callback_;
		data = data_;

		key.text = data.iconKey;

		BlingMaster.PlayBling ("CustomActionButtonBackShow", back);

		playButton.show (delegate(bool r) {
			callback (true);
		});

		removeButton.show (delegate(bool r) {
			callback (false);
		});
	}

	public void hide()
	{
		BlingMaster.PlayBling ("CustomActionButtonBackHide", back);

		playButton.hide ();

		removeButton.hide ();
	}
}
