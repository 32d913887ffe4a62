/*
 * On the first Update, shows the back button and four buttons with their press callbacks; the back
 * button loads the "consolefound" scene. Pressing the first button hides the other three and
 * stamps lineup_timer.
 */
using UnityEngine;

public class IDRegistration_Scene : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (!first_update)
		{
			first_update = true;
			showButtons();
		}
		// Zero means no lineup is pending. Real time ignores timeScale, and the lineup appears
		// once more than 0.6 s has passed since the press.
		if (lineup_timer > 0f && Time.realtimeSinceStartup - lineup_timer > 0.6f)
		{
			lineup_timer = 0f;
			lineup.show();
		}
	}

	private void hideAllBut(int index)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			if (i != index)
			{
				buttons[i].hide();
			}
		}
	}

	private void showButtons()
	{
		backButton.show(delegate(bool bbr)
		{
			SceneService.LoadScene("consolefound");
		});
		buttons[0].show(delegate(bool b0)
		{
			lineup_timer = Time.realtimeSinceStartup;
			hideAllBut(0);
		});
		buttons[1].show(delegate(bool b1)
		{
		});
		buttons[2].show(delegate(bool b2)
		{
		});
		buttons[3].show(delegate(bool b3)
		{
		});
	}

	public GlobalButton backButton;

	public GlobalButton[] buttons;

	public IDRegLineup lineup;

	private bool first_update;

	private float lineup_timer;
}
