/*
 * Fades the popup's image and text in over one second, holds them for three seconds, then fades
 * them out over one second and deactivates the object. OnEnable resets all timers and flags, so
 * each activation replays the full sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class IDReg_ScanPopupFail : MonoBehaviour
{
	private void OnEnable()
	{
		lifeSpanTimer = 0f;
		fadeTimer = 0f;
		fadeIn = true;
		fadeOut = false;
	}

	private void Update()
	{
		if (fadeIn)
		{
			fadeTimer += Time.deltaTime;
			if (fadeTimer >= 1f)
			{
				fadeIn = false;
			}
			// Alpha tracks fadeTimer directly: half a second in gives alpha 0.5.
			_ImagePanel.color = new Color(_ImagePanel.color.r, _ImagePanel.color.g, _ImagePanel.color.b, fadeTimer);
			_TextPanel.color = new Color(_TextPanel.color.r, _TextPanel.color.g, _TextPanel.color.b, fadeTimer);
		}
		else if (fadeOut)
		{
			fadeTimer -= Time.deltaTime;
			if (fadeTimer <= 0f)
			{
				gameObject.SetActive(false);
			}
			_ImagePanel.color = new Color(_ImagePanel.color.r, _ImagePanel.color.g, _ImagePanel.color.b, fadeTimer);
			_TextPanel.color = new Color(_TextPanel.color.r, _TextPanel.color.g, _TextPanel.color.b, fadeTimer);
		}
		else
		{
			lifeSpanTimer += Time.deltaTime;
			if (lifeSpanTimer >= 3f)
			{
				// Restarts fadeTimer at 1 so the fade-out begins fully opaque.
				fadeTimer = 1f;
				fadeOut = true;
			}
		}
	}

	[SerializeField]
	private Image _ImagePanel;

	[SerializeField]
	private Text _TextPanel;

	public float lifeSpanTimer;

	private float fadeTimer;

	private bool fadeIn;

	private bool fadeOut;
}
