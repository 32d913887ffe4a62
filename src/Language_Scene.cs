/*
 * Lists twelve language buttons and a back button. Each language button sets the app language,
 * highlights itself and animates the title back in. The back button returns to settings or
 * continues to the connectivity scene. Buttons appear in a staggered sequence from Start. The
 * callbacks rely on the key captured in Awake and the from_settings flag set in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class Language_Scene : MonoBehaviour
{
	public GlobalButton
		backButton;

	public LongButton
		englishButton;

	public LongButton
		englishUKButton;

	public LongButton
		simpleChineseButton;

	public LongButton
		japaneseButton;

	public LongButton
		frenchButton;

	public LongButton
		spanishButton;

	public LongButton
		germanButton;

	public LongButton
		italianButton;

	public LongButton
		swedishButton;

	public LongButton
		norwegianButton;

	public LongButton
		danishButton;

	public LongButton
		finnishButton;

	/// <summary>
	/// True when the back button should return to settings; Start decides it once from the previous
	/// scene name.
	/// </summary>
	private bool
		from_settings;

	public Localize
		titleText;

	/// <summary>
	/// Holds the title text captured in Awake, before any language change; refresh writes it back
	/// after each switch.
	/// </summary>
	private string
		key = string.Empty;

	public Sprite
		backerGlow;

	private void Awake ()
	{
		this.key = this.titleText.text;
	}

	private void Start ()
	{
		this.from_settings = false;
		string last_level = SceneService.Previous ();
		// An empty previous scene, as when this scene is the first one opened, counts as coming
		// from settings, so back returns there.
		if (string.IsNullOrEmpty (last_level) || last_level == "settings") {
			this.from_settings = true;
		}
		this.showbuttons ();
	}

	private void Update ()
	{
	}

	private void refresh (string lang)
	{
		LocalService.CurrentLanguage = lang;
		BlingMaster.PlayBling ("HideTitle");
		// The title swap waits 0.5 seconds, so the hide animation runs before the text is reset
		// and shown again.
		TimerService.Add (0.5f, delegate (bool r) {
			this.titleText.text = this.key;
			BlingMaster.PlayBling ("ShowTitle");
		});
	}

	/// <summary>
	/// Clears the highlight on all twelve buttons so that only the one glowed next stays lit.
	/// </summary>
	private void unglowAll ()
	{
		this.englishButton.unglow ();
		this.englishUKButton.unglow ();
		this.simpleChineseButton.unglow ();
		this.japaneseButton.unglow ();
		this.frenchButton.unglow ();
		this.spanishButton.unglow ();
		this.germanButton.unglow ();
		this.italianButton.unglow ();
		this.swedishButton.unglow ();
		this.norwegianButton.unglow ();
		this.danishButton.unglow ();
		this.finnishButton.unglow ();
	}

	/// <summary>
	/// Every show method follows one pattern. It highlights the button at once if it is the current
	/// language. On a press it clears all highlights, highlights this button and switches language,
	/// then after 1.5 seconds calls itself to show the button again.
	/// </summary>
	private void showGerman ()
	{
		if (LocalService.CurrentLanguage == "german") {
			this.germanButton.glow (this.backerGlow);
		}
		this.germanButton.show (delegate (bool r) {
            this.unglowAll();
            this.germanButton.glow(this.backerGlow);
            this.refresh("german");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showGerman ();
			});
		});
	}

	private void showJapanese ()
	{
		if (LocalService.CurrentLanguage == "japanese") {
			this.japaneseButton.glow (this.backerGlow);
		}
		this.japaneseButton.show (delegate (bool r) {
			this.unglowAll ();
			this.japaneseButton.glow (this.backerGlow);
			this.refresh ("japanese");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showJapanese ();
			});
		});
	}

	private void showSimpleChinese ()
	{
		// Language identifiers are compared as exact strings, so each must match the value passed
		// to refresh, such as "chinese (simplified)".
		if (LocalService.CurrentLanguage == "chinese (simplified)") {
			this.simpleChineseButton.glow (this.backerGlow);
		}
		this.simpleChineseButton.show (delegate (bool r) {
			this.unglowAll ();
			this.simpleChineseButton.glow (this.backerGlow);
			this.refresh ("chinese (simplified)");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showSimpleChinese ();
			});
		});
	}

	private void showEnglish ()
	{
		if (LocalService.CurrentLanguage == "english") {
			this.englishButton.glow (this.backerGlow);
		}
		this.englishButton.show (delegate (bool r) {
			this.unglowAll ();
			this.englishButton.glow (this.backerGlow);
			this.refresh ("english");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showEnglish ();
			});
		});
	}

	private void showEnglishUK ()
	{
		if (LocalService.CurrentLanguage == "english (uk)") {
			this.englishUKButton.glow (this.backerGlow);
		}
		this.englishUKButton.show (delegate (bool r) {
			this.unglowAll ();
			this.englishUKButton.glow (this.backerGlow);
			this.refresh ("english (uk)");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showEnglishUK ();
			});
		});
	}

	private void showFrench ()
	{
		if (LocalService.CurrentLanguage == "french") {
			this.frenchButton.glow (this.backerGlow);
		}
		this.frenchButton.show (delegate (bool r) {
			this.unglowAll ();
			this.frenchButton.glow (this.backerGlow);
			this.refresh ("french");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showFrench ();
			});
		});
	}

	private void showSpanish ()
	{
		if (LocalService.CurrentLanguage == "spanish") {
			this.spanishButton.glow (this.backerGlow);
		}
		this.spanishButton.show (delegate (bool r) {
			this.unglowAll ();
			this.spanishButton.glow (this.backerGlow);
			this.refresh ("spanish");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showSpanish ();
			});
		});
	}

	private void showItalian ()
	{
		if (LocalService.CurrentLanguage == "italian") {
			this.italianButton.glow (this.backerGlow);
		}
		this.italianButton.show (delegate (bool r) {
			this.unglowAll ();
			this.italianButton.glow (this.backerGlow);
			this.refresh ("italian");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showItalian ();
			});
		});
	}

	private void showSwedish ()
	{
		if (LocalService.CurrentLanguage == "swedish") {
			this.swedishButton.glow (this.backerGlow);
		}
		this.swedishButton.show (delegate (bool r) {
			this.unglowAll ();
			this.swedishButton.glow (this.backerGlow);
			this.refresh ("swedish");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showSwedish ();
			});
		});
	}

	private void showNorwegian ()
	{
		if (LocalService.CurrentLanguage == "norwegian") {
			this.norwegianButton.glow (this.backerGlow);
		}
		this.norwegianButton.show (delegate (bool r) {
			this.unglowAll ();
			this.norwegianButton.glow (this.backerGlow);
			this.refresh ("norwegian");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showNorwegian ();
			});
		});
	}

	private void showDanish ()
	{
		if (LocalService.CurrentLanguage == "danish") {
			this.danishButton.glow (this.backerGlow);
		}
		this.danishButton.show (delegate (bool r) {
			this.unglowAll ();
			this.danishButton.glow (this.backerGlow);
			this.refresh ("danish");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showDanish ();
			});
		});
	}

	private void showFinnish ()
	{
		if (LocalService.CurrentLanguage == "finnish") {
			this.finnishButton.glow (this.backerGlow);
		}
		this.finnishButton.show (delegate (bool r) {
			this.unglowAll ();
			this.finnishButton.glow (this.backerGlow);
			this.refresh ("finnish");
			TimerService.Add (1.5f, delegate (bool r2) {
				this.showFinnish ();
			});
		});
	}

	/// <summary>
	/// When pressed, returns to settings if the user came from there; otherwise fades the theme
	/// music over 2 seconds and moves on to connectivity.
	/// </summary>
	private void showBackButton ()
	{
		this.backButton.show (delegate (bool r) {
			LocalService.CurrentLanguage = LocalService.CurrentLanguage;
			if (this.from_settings) {
				SceneService.LoadScene ("settings");
			} else {
				SoundService.FadeStop ("SWTheme", 2f);
				SceneService.LoadScene ("connectivity");
			}
		});
	}

	/// <summary>
	/// Staggers the entrance with nested 0.15-second timers: English at 0, English UK at 0.15,
	/// simplified Chinese at 0.30, the other nine languages together at 0.45, and the back button
	/// last at 0.60.
	/// </summary>
	private void showbuttons ()
	{
		this.showEnglish ();
		TimerService.Add (0.15f, delegate (bool r2) {
			this.showEnglishUK ();
			TimerService.Add (0.15f, delegate (bool r3) {
				this.showSimpleChinese ();
				TimerService.Add (0.15f, delegate (bool r4) {
					this.showJapanese ();
					this.showFrench ();
					this.showSpanish ();
					this.showGerman ();
					this.showItalian ();
					this.showSwedish ();
					this.showNorwegian ();
					this.showDanish ();
					this.showFinnish ();
					TimerService.Add (0.15f, delegate (bool r5) {
						this.showBackButton ();
					});
				});
			});
		});
	}
}
