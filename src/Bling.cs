/*
 * Runs a small line-based animation script, held in Commands, on its GameObject, driving position,
 * scale, alpha, rotation, colour, sprite animations, sounds, scene loads and other blings. Awake
 * inlines macro files, reads the optional start values (x0, y0, s0, sx0, sy0, r0, a0) and splits
 * the lines into timed packets at each "t=" line. Start applies those start values to the
 * transform and renderers. Update then runs one packet at a time: parsePacket executes its
 * commands and adds tween components, and the next packet begins once the packet's duration has
 * elapsed in real time.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Bling : MonoBehaviour {

	public bool PlayOnAwake;
	public bool Loop;
	public string ID;

	/// <summary>
	/// Script lines such as "x=1.5" or "t=2". Awake replaces this array with the macro-expanded,
	/// space-stripped lines, and every later parse reads that expanded form.
	/// </summary>
	public string[] Commands = null;

	/// <summary>
	/// The packet now running. Update replaces it from listPackets, and parsePacket stamps its
	/// start time.
	/// </summary>
	private BlingPacket packet = null;
	private bool bPlaying = false;
	/// <summary>
	/// Set only by destroyBling. Once set, play and stopBling refuse and Update does nothing.
	/// </summary>
	private bool bDead = false;
	/// <summary>
	/// -1 means "before the first packet", so the next Update picks packet 0. play resets it to -1
	/// so playback always restarts from the top.
	/// </summary>
	private int iPacketIndex = -1;
	private List<BlingPacket> listPackets = new List<BlingPacket> ();
	/// <summary>
	/// Transform and alpha captured in Awake, before Start can overwrite them; the "xe", "ye",
	/// "se", "re", "ae" commands return to these values.
	/// </summary>
	private BlingInfo biEditor = new BlingInfo();
	/// <summary>
	/// Start values from the x0/y0/s0/sx0/sy0/r0/a0 lines. Fields not given hold fDummy.
	/// </summary>
	private BlingInfo biStart = new BlingInfo();
	/// <summary>
	/// Sentinel for "no start value given", compared with exact float equality in Start.
	/// </summary>
	private float fDummy = -666.666f;
	/// <summary>
	/// Name of the last "anim" played, so a later "framestop" knows which animation to freeze.
	/// </summary>
	private string strAnimPrev = string.Empty;
	private BlingTrigger trigger = new BlingTrigger();
	public string TriggerName { get { return trigger.name; } }

	/// <summary>
	/// Returns false if already playing or destroyed. Otherwise it rewinds to before the first
	/// packet; the first packet is parsed on the next Update.
	/// </summary>
	public bool play() {
		if (bPlaying) {
			return false;
		}
		if (bDead) {
			return false;
		}
		bPlaying = true;
		iPacketIndex = -1;
		return true;
	}

	/// <summary>
	/// Pauses Update without resetting iPacketIndex. Tween components already added by parsePacket
	/// are not touched here.
	/// </summary>
	public bool stopBling() {
		if (!bPlaying) {
			return false;
		}
		if (bDead) {
			return false;
		}
		bPlaying = false;
		return true;
	}

	/// <summary>
	/// Destroys this component, not its GameObject, after marking it dead so no further Update runs
	/// the script.
	/// </summary>
	public bool destroyBling() {
		bPlaying = false;
		bDead = true;
		DestroyObject (this);
		return true;
	}

	/// <summary>
	/// The order matters: the editor transform is captured before anything moves it, macros are
	/// expanded before pullStartInfo and parse read Commands, and the start values are read here so
	/// Start can apply them. With no Commands the component stays idle even if PlayOnAwake is set.
	/// </summary>
	void Awake() {
		pullInfoFromEditor ();
		if (Commands == null) {
			return;
		}
		List<string> strLines = expandMacros ();
		if (strLines == null) {
			return;
		}
		Commands = strLines.ToArray ();
		pullStartInfo ();
		parse ();
		if (PlayOnAwake) {
			bPlaying = true;
		}
	}

	/// <summary>
	/// Alpha comes from this object's SpriteRenderer, else from the first SpriteRenderer among its
	/// children. A CanvasGroup is used only if no sprite was found, first on this object and then
	/// among the children. With neither found, biEditor.a keeps its initial value.
	/// </summary>
	void pullInfoFromEditor() {
		biEditor.x = transform.localPosition.x;
		biEditor.y = transform.localPosition.y;
		biEditor.sx = transform.localScale.x;
		biEditor.sy = transform.localScale.y;
		biEditor.r = transform.localEulerAngles.z;

		bool bFoundSprite = false;
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if (sr == null) {
			SpriteRenderer[] SpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
			if (SpriteRenderers != null) {
				if (SpriteRenderers.Length > 0) {
					sr = SpriteRenderers [0];
					bFoundSprite = true;
				}
			}
		}
		CanvasGroup cg = gameObject.GetComponent<CanvasGroup> ();
		if (!bFoundSprite && cg == null) {
			CanvasGroup[] CanvasGroups = gameObject.GetComponentsInChildren<CanvasGroup>();
			if (CanvasGroups != null) {
				if (CanvasGroups.Length > 0) {
					cg = CanvasGroups [0];
					bFoundSprite = true;
				}
			}
		}
		if (bFoundSprite || sr != null || cg != null) {
			if (sr != null) {
				biEditor.a = sr.color.a;
			} else if (cg != null) {
				biEditor.a = cg.alpha;
			}
		}
	}

	/// <summary>
	/// Each value is the first matching "name=value" line. sx0 and sy0 are read after s0, so "s0=2"
	/// plus "sx0=3" gives sx 3 and sy 2. A name with no line, or one whose value fails to parse, is
	/// left at fDummy.
	/// </summary>
	void pullStartInfo() {
		float f = 0f;
		if (getStartParam ("x0", out f)) {
			biStart.x = f;
		} else {
			biStart.x = fDummy;
		}
		if (getStartParam ("y0", out f)) {
			biStart.y = f;
		} else {
			biStart.y = fDummy;
		}
		biStart.sx = fDummy;
		biStart.sy = fDummy;
		if (getStartParam ("s0", out f)) {
			biStart.sx = f;
			biStart.sy = f;
		}
		if (getStartParam ("sx0", out f)) {
			biStart.sx = f;
		} if (getStartParam ("sy0", out f)) {
			biStart.sy = f;
		}
		if (getStartParam ("r0", out f)) {
			biStart.r = f;
		} else {
			biStart.r = fDummy;
		}
		if (getStartParam ("a0", out f)) {
			biStart.a = f;
		} else {
			biStart.a = fDummy;
		}
	}

	/// <summary>
	/// Matches the command id case-insensitively and stops at the first line with that id. If that
	/// line's value does not parse, it returns false rather than looking further.
	/// </summary>
	bool getStartParam(string strName, out float fParam) {
		fParam = 0f;
		for (int i = 0; i < Commands.Length; i++) {
			string strLine = Commands [i];
			string strClean = clean (strLine);
			if (string.IsNullOrEmpty (strClean)) {
				continue;
			}
			string strCommandId = getCommandId (strClean);
			if (string.IsNullOrEmpty (strCommandId)) {
				continue;
			}
			string str = strCommandId.ToLower ();
			if (str != strName) {
				continue;
			}
			bool bParse = getParamFloat (strClean, out fParam);
			if (!bParse) {
				Debug.Log ("Failed to get Start parameter: " + strName);
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies each start value that was given, keeping the current transform component for any
	/// that was not. Because Awake runs first, biStart is already filled in here.
	/// </summary>
	void Start() {
		BlingMaster.AddDynamic (gameObject);
		float x = transform.localPosition.x;
		if (biStart.x != fDummy) {
			x = biStart.x;
		}
		float y = transform.localPosition.y;
		if (biStart.y != fDummy) {
			y = biStart.y;
		}
		transform.localPosition = new Vector3 (x, y, transform.localPosition.z);
		if (biStart.sx != fDummy || biStart.sy != fDummy) {
			float sx = (biStart.sx != fDummy) ? biStart.sx : transform.localScale.x;
			float sy = (biStart.sy != fDummy) ? biStart.sy : transform.localScale.y;
			transform.localScale = new Vector3 (sx, sy, transform.localScale.z);
		}
		if (biStart.r != fDummy) {
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, biStart.r);
		}
		if (biStart.a != fDummy) {
			// Alpha goes to every SpriteRenderer in the hierarchy, and a renderer is disabled when
			// alpha is 0 or below. Every CanvasGroup gets the same alpha.
			SpriteRenderer[] SpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
			if (SpriteRenderers != null) {
				foreach (SpriteRenderer sr in SpriteRenderers) {
					if (sr != null) {
						Color color = sr.color;
						color.a = biStart.a;
						sr.color = color;
						sr.enabled = (biStart.a > 0f);
					}
				}
			}
			CanvasGroup[] CanvasGroups = gameObject.GetComponentsInChildren<CanvasGroup>();
			if (CanvasGroups != null) {
				foreach (CanvasGroup cg in CanvasGroups) {
					cg.alpha = biStart.a;
				}
			}
		}
	}

	/// <summary>
	/// Called every frame. Each packet occupies at least one frame, since the next packet is only
	/// chosen on the Update after the current one expires. With Loop, the index wraps to 0 after
	/// the last packet. Without Loop, playback stops there, and a later play restarts from the top.
	/// </summary>
	void Update() {
		if (bDead) {
			return;
		}
		if (!bPlaying) {
			return;
		}
		bool bNextPacket = false;
		if (iPacketIndex == -1) {
			bNextPacket = true;
		} else {
			bool bUpdateNext = updatePacket ();
			bNextPacket = !bUpdateNext;
		}
		if (!bNextPacket) {
			return;
		}
		iPacketIndex++;
		if (iPacketIndex == 0) {
			if (BlingMaster.ShowDebugOutput) {
				Debug.Log ("BLING: " + gameObject.name + " is starting " + ID + " at time = " + Time.realtimeSinceStartup);
			}
		}
		if (iPacketIndex >= listPackets.Count) {
			if (Loop) {
				iPacketIndex = 0;
			} else {
				bPlaying = false;
				return;
			}
		}
		packet = listPackets [iPacketIndex];
		parsePacket ();
	}

	/// <summary>
	/// True while the packet's real-time duration has not yet elapsed. Durations are in seconds of
	/// Time.realtimeSinceStartup, so time scale and pausing do not affect them.
	/// </summary>
	bool updatePacket() {
		if (packet == null) {
			return false;
		}
		float fElapsed = Time.realtimeSinceStartup - packet.timeStart;
		if (fElapsed >= packet.duration) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Logs the name, clears the stored trigger name whatever was passed, and always returns true.
	/// </summary>
	public bool gotTrigger(string strTriggerName) {
		Debug.Log ("gotTrigger " + strTriggerName);
		trigger.name = string.Empty;
		return true;
	}

	/// <summary>
	/// Splits the asset text on '\n' and strips '\r', so files with either line ending give the
	/// same lines. The lines are returned as they are, spaces included.
	/// </summary>
	List<string> getMacroLines(TextAsset ta) {
		List<string> ls = new List<string> ();
		if (ta == null) {
			return ls;
		}
		char[] nl = "\n".ToCharArray ();
		string[] strings = ta.text.Split (nl[0]);
		for (int i = 0; i < strings.Length; i++) {
			string str = strings [i].Replace ("\n", string.Empty);
			str = str.Replace ("\r", string.Empty);
			ls.Add (str);
		}
		return ls;
	}

	/// <summary>
	/// Each "macro=Name" line is replaced by the lines of the TextAsset at Resources path
	/// "Bling/Name". Macro lines are inserted as read, so a "macro" line inside a macro file is not
	/// expanded. Other lines are kept space-stripped, and a line whose id is empty (for example
	/// "=5") is dropped. A missing name or a missing asset is logged, and that line is dropped.
	/// </summary>
	List<string> expandMacros() {
		if (Commands == null) {
			return null;
		}
		List<string> strLines = new List<string> ();
		for (int i = 0; i < Commands.Length; i++) {
			string strLine = Commands [i];
			string strClean = clean (strLine);
			if (string.IsNullOrEmpty (strClean)) {
				continue;
			}
			string strCommandId = getCommandId (strClean);
			if (string.IsNullOrEmpty (strCommandId)) {
				continue;
			}
			string str = strCommandId.ToLower ();
			if (str != "macro") {
				if (strClean.Length > 0) {
					strLines.Add (strClean);
				}
				continue;
			}
			string strMacroName = string.Empty;
			bool bParse = getParamString (strClean, out strMacroName);
			if (!bParse) {
				Debug.Log ("Unable to get macro name in Bling: " + strLine);
			} else {
				TextAsset ta = Resources.Load ("Bling/" + strMacroName) as TextAsset;
				if (ta == null) {
					Debug.Log ("Bling was unable to load macro: " + strLine);
				} else {
					List<string> ls = getMacroLines (ta);
					for (int j = 0; j < ls.Count; j++) {
						if (ls[j].Length > 0) {
							strLines.Add (ls [j]);
						}
					}
				}
			}
		}
		return strLines;
	}

	/// <summary>
	/// Each "t=" line ends the packet being built, if it has any commands, and sets the duration of
	/// the following packet. For "x=1", "t=2", "y=3", "t=1": packet 1 holds x=1, packet 2 holds y=3
	/// with duration 2, and the last "t=1" opens an empty packet that is never added. A leading
	/// "t=" just sets the first packet's duration. A "t" value that fails to parse aborts parsing,
	/// losing the packet being built and everything after it.
	/// </summary>
	void parse() {
		bool bLastWasTime = false;
		packet = new BlingPacket ();
		for (int i = 0; i < Commands.Length; i++) {
			string strLine = Commands [i];
			string strClean = clean (strLine);
			if (string.IsNullOrEmpty (strClean)) {
				continue;
			}
			string strCommandId = getCommandId (strClean);
			if (string.IsNullOrEmpty (strCommandId)) {
				continue;
			}
			string str = strCommandId.ToLower ();
			if (str == "t") {
				if (packet.listCommands.Count > 0) {
					bLastWasTime = true;
					listPackets.Add (packet);
					packet = new BlingPacket ();
				}
				float fParam = 0f;
				bool bParse = getParamFloat (strClean, out fParam);
				if (!bParse) {
					Debug.Log ("Bling failed to get parameter for command: " + strLine);
					return;
				}
				packet.duration = fParam;
			} else {
				packet.listCommands.Add (strClean);
				bLastWasTime = false;
			}
		}
		if (!bLastWasTime) {
			listPackets.Add (packet);
		}
	}

	/// <summary>
	/// Runs one packet. A single pass over its commands runs the instant actions (sounds, anims,
	/// scene loads, messages, activation) and records tween targets; the tween components are added
	/// after the loop. So "interp" affects every tween in the packet wherever it appears, while
	/// "volume" only affects sound lines after it. Ids are compared without lowering here, and ids
	/// not listed are ignored.
	/// </summary>
	void parsePacket() {
		float fParam = 0f;
		int iParam = 0;
		string strParam = string.Empty;
		bool bUpdatePos = false;
		// Targets start at the current transform, so a packet that sets only "x" keeps the current
		// y.
		Vector2 vPosTarget = new Vector2 (transform.localPosition.x, transform.localPosition.y);
		Vector2 vVel = Vector2.zero;
		bool bUpdateScale = false;
		Vector2 vScaleTarget = new Vector2 (transform.localScale.x, transform.localScale.y);
		bool bUpdateAlpha = false;
		float fAlphaTarget = 1f;
		bool bUpdaterotateTo = false;
		float fRotateTarget = 0f;
		float fRotateSpeed = 0f;
		// -1 means no frame requested. "frame" and "framestop" must come before "anim" for that
		// anim to use them, and anim resets both afterwards.
		int iPlayFrame = -1;
		int iStopFrame = -1;
		bool bCrossFade = false;
		string strCrossFadeAnimName = string.Empty;
		int iCrossFadeFrameFrom = 0;
		int iCrossFadeFrameTo = 0;
		bool bColor = false;
		// -1 marks a channel not given, which keeps its current value when the tint is applied.
		float fRed = -1f;
		float fGreen = -1f;
		float fBlue = -1f;
		InterpMode imInterp = InterpMode.LINEAR;
		bool bDie = false;
		packet.timeStart = Time.realtimeSinceStartup;
		float fVolume = 1f;
		if (packet.listCommands == null) {
			return;
		}
		for (int i = 0; i < packet.listCommands.Count; i++) {
			string strLine = packet.listCommands [i];
			string strCommandId = getCommandId (strLine);
			if (strCommandId == "rem") {
				Debug.Log ("Skipping REM command");
				continue;
			} else if (strCommandId == "p") {
				continue;
			} else if (strCommandId == "x") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bUpdatePos = true;
					vPosTarget.x = fParam;
				} else {
					Debug.Log ("Bling failed to get x position for: " + strLine);
				}
			} else if (strCommandId == "xadd") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bUpdatePos = true;
					// Relative to the position when the packet starts. For example, "xadd=2" at x
					// = 3 targets x = 5.
					vPosTarget.x = fParam + transform.localPosition.x;
				} else {
					Debug.Log ("Bling failed to get xadd value for: " + strLine);
				}
			} else if (strCommandId == "y") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bUpdatePos = true;
					vPosTarget.y = fParam;
				} else {
					Debug.Log ("Bling failed to get y position for: " + strLine);
				}
			} else if (strCommandId == "yadd") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bUpdatePos = true;
					vPosTarget.y = fParam + transform.localPosition.y;
				} else {
					Debug.Log ("Bling failed to get yadd value for: " + strLine);
				}
			} else if (strCommandId == "vx") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bUpdatePos = true;
					vVel.x = fParam;
				} else {
					Debug.Log ("Bling failed to get vx for: " + strLine);
				}
			} else if (strCommandId == "vy") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bUpdatePos = true;
					vVel.y = fParam;
				} else {
					Debug.Log ("Bling failed to get vy for: " + strLine);
				}
			} else if (strCommandId == "s") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					if (bUpdateScale) {
						Debug.Log ("Warning: setting scale multiple times in Bling " + ID);
					}
					bUpdateScale = true;
					vScaleTarget.x = fParam;
					vScaleTarget.y = fParam;
				} else {
					Debug.Log ("Bling failed to get scale for: " + strLine );
				}
			} else if (strCommandId == "sx") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					if (bUpdateScale) {
						Debug.Log ("Warning: setting scale x multiple times in Bling " + ID);
					}
					bUpdateScale = true;
					vScaleTarget.x = fParam;
				} else {
					Debug.Log ("Bling failed to get scale x for: " + strLine );
				}
			} else if (strCommandId == "sy") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					if (bUpdateScale) {
						Debug.Log ("Warning: setting scale y multiple times in Bling " + ID);
					}
					bUpdateScale = true;
					vScaleTarget.y = fParam;
				} else {
					Debug.Log ("Bling failed to get scale y for: " + strLine );
				}
			} else if (strCommandId == "a") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					if (bUpdateAlpha) {
						Debug.Log ("Warning: setting alpha multiple times in Bling " + ID);
					}
					bUpdateAlpha = true;
					fAlphaTarget = fParam;
				} else {
					Debug.Log ("Bling failed to get alpha for: " + strLine );						
				}
			} else if (strCommandId == "r") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					if (bUpdaterotateTo) {
						Debug.Log ("Warning: setting rotate multiple times in Bling " + ID);
					}
					bUpdaterotateTo = true;
					fRotateTarget = fParam;
				} else {
					Debug.Log ("Bling failed to get rotate for: " + strLine );						
				}
			} else if (strCommandId == "vr") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					if (bUpdaterotateTo) {
						Debug.Log ("Warning: setting rotate multiple times in Bling " + ID);
					}
					bUpdaterotateTo = true;
					fRotateSpeed = fParam;
				} else {
					Debug.Log ("Bling failed to get rotate speed for: " + strLine );						
				}
			} else if (strCommandId == "die") {
				if (i < packet.listCommands.Count - 1) {
					Debug.Log ("Warning: 'die' is not last command in " + ID);
				}
				bDie = true;
			} else if (strCommandId == "anim") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					strAnimPrev = strParam;
					// The animation is looked up on this GameObject first, then by name alone.
					SpriteAnimation sa = BlingMaster.GetAnim (strParam, gameObject);
					if (sa == null) {
						sa = BlingMaster.GetAnim (strParam);

					}
					if (sa != null) {
						if (iPlayFrame != -1) {
							if (iStopFrame != -1 && iPlayFrame != iStopFrame) {
								Debug.Log ("Warning: specified different start and stop frames for animation " + sa.AnimName);
							}
							sa.play (iPlayFrame);
						} else {
							sa.play ();
						}
						if (iStopFrame != -1) {
							sa.frame (iStopFrame);
						}
					}
					iPlayFrame = -1;
					iStopFrame = -1;
				} else {
					Debug.Log ("Bling failed to get anim name for: " + strLine );
				}
			} else if (strCommandId == "stop") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					bool bStopping = BlingMaster.StopAnim (strParam);
				} else {
					Debug.Log ("Bling failed to get stop name for: " + strLine );
				}
			} else if (strCommandId == "frame") {
				bool bParse = getParamInt (strLine, out iParam);
				if (bParse) {
					iPlayFrame = iParam;
				} else {
					Debug.Log ("Bling failed to get frame for: " + strLine );
				}
			} else if (strCommandId == "framestop") {
				bool bParse = getParamInt (strLine, out iParam);
				if (bParse) {
					iStopFrame = iParam;
					if (!string.IsNullOrEmpty (strAnimPrev)) {
						// With a previously played anim name, a SpriteAnimation on this object
						// with that name (case-insensitive) is frozen at the frame. If none
						// matches, BlingMaster.StopAnim is asked by name. With no prior anim, the
						// object's own SpriteAnimation is used.
						SpriteAnimation[] sas = gameObject.GetComponents<SpriteAnimation>();
						if (sas == null) {
							BlingMaster.StopAnim (strAnimPrev, iStopFrame);
						} else {
							string sz = strAnimPrev.ToLower ();
							bool bFound = false;
							for (int j = 0; j < sas.Length; j++) {
								if (sas [j].AnimName.ToLower () == sz) {
									sas [j].frame (iStopFrame);
									bFound = true;
									break;
								}
							}
							if (!bFound) {
								BlingMaster.StopAnim (strAnimPrev, iStopFrame);
							}
						}
						iStopFrame = -1;
					} else {
						SpriteAnimation sa = gameObject.GetComponent<SpriteAnimation> ();
						if (sa == null) {
							Debug.Log ("Bling framestop should be called after playing an animation or on a gameObject with an animation");
						} else {
							sa.frame (iStopFrame);
							iStopFrame = -1;
						}
					}
				} else {
					Debug.Log ("Bling failed to get stop frame for: " + strLine );
				}
			} else if (strCommandId == "bling") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					// Tries the named bling on this GameObject first, then by name alone, and logs
					// only if both fail.
					bParse = BlingMaster.PlayBling (strParam, gameObject);
					if (!bParse) {
						bParse = BlingMaster.PlayBling (strParam);
						if (!bParse) {
							Debug.Log ("Unable to play bling: " + strParam + " (GameObject = " + gameObject.name + ")");
						}
					}
				} else {
					Debug.Log ("Bling failed to get bling name for: " + strLine );
				}
			} else if (strCommandId == "stopbling") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					bParse = BlingMaster.StopBling (strParam);
				} else {
					Debug.Log ("Bling failed to get bling name for: " + strLine );
				}
			} else if (strCommandId == "destroybling") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					bParse = BlingMaster.DestroyBling (strParam);
				} else {
					Debug.Log ("Bling failed to get bling name for: " + strLine );
				}
			} else if (strCommandId == "sound") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					// fVolume is reset to 1 for every packet, so a volume only holds for later
					// sound lines in the same packet.
					SoundService.Volume (strParam, fVolume);
					bParse = SoundService.Play (strParam);
				} else {
					Debug.Log ("Bling failed to get sound name for: " + strLine );
				}
			} else if (strCommandId == "soundloop") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					SoundService.Volume (strParam, fVolume);
					bParse = SoundService.Loop (strParam);
				} else {
					Debug.Log ("Bling failed to get soundloop name for: " + strLine );
				}
			} else if (strCommandId == "volume") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					fVolume = fParam;
				} else {
					Debug.Log ("Bling failed to get volume name for: " + strLine );
				}
			} else if (strCommandId == "soundstop") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					bParse = SoundService.Stop (strParam);
				} else {
					Debug.Log ("Bling failed to get soundstop name for: " + strLine );
				}
			} else if (strCommandId == "fadestop") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					bParse = SoundService.FadeStop (strParam, 0.5f);
				} else {
					Debug.Log ("Bling failed to get fadestop name for: " + strLine );
				}
			} else if (strCommandId == "interp") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					if (strParam == "linear") {
						imInterp = InterpMode.LINEAR;
					} else if (strParam == "fs") {
						imInterp = InterpMode.FAST_SLOW;
					} else if (strParam == "sf") {
						imInterp = InterpMode.SLOW_FAST;
					} else if (strParam == "sfs") {
						imInterp = InterpMode.SLOW_FAST_SLOW;
					} else if (strParam == "fsf") {
						imInterp = InterpMode.FAST_SLOW_FAST;
					} else {
						Debug.Log ("Unrecognized interp mode: " + strParam);
					}
				} else {
					Debug.Log ("Bling failed to get interp mode for: " + strLine );				
				}
			} else if (strCommandId == "xfadeanim") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					bCrossFade = true;
					strCrossFadeAnimName = strParam;
				}  else {
					Debug.Log ("Bling failed to get cross fade animation name for: " + strLine );				
				}
			} else if (strCommandId == "color_r") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bColor = true;
					fRed = fParam;
				} else {
					Debug.Log ("Bling failed to get red color for: " + strLine );	
				}
			} else if (strCommandId == "color_g") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bColor = true;
					fGreen = fParam;
				} else {
					Debug.Log ("Bling failed to get green color for: " + strLine );	
				}
			} else if (strCommandId == "color_b") {
				bool bParse = getParamFloat (strLine, out fParam);
				if (bParse) {
					bColor = true;
					fBlue = fParam;
				} else {
					Debug.Log ("Bling failed to get blue color for: " + strLine );	
				}
			} else if (strCommandId == "xfade1") {
				bool bParse = getParamInt (strLine, out iParam);
				if (bParse) {
					iCrossFadeFrameFrom = iParam;
				} else {
					Debug.Log ("Bling failed to get cross fade start frame (xfade1) for: " + strLine );					
				}
			} else if (strCommandId == "xfade2") {
				bool bParse = getParamInt (strLine, out iParam);
				if (bParse) {
					iCrossFadeFrameTo = iParam;
				} else {
					Debug.Log ("Bling failed to get cross fade end frame (xfade2) for: " + strLine );										
				}
			} else if (strCommandId == "scene") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					SceneService.LoadScene (strParam);
				} else {
					Debug.Log ("Bling failed to get scene name for: " + strLine );					
				}
			} else if (strCommandId == "x0") {
				// "x0=5" is a start-value line already used by pullStartInfo, so a line with a
				// value is skipped. A bare "x0" tweens back to the stored start value. The
				// following *0 and *e cases work the same way, using biStart or biEditor.
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdatePos = true;
				vPosTarget.x = biStart.x;
			} else if (strCommandId == "y0") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdatePos = true;
				vPosTarget.y = biStart.y;
			} else if (strCommandId == "s0") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateScale = true;
				vScaleTarget.x = biStart.sx;
				vScaleTarget.y = biStart.sy;
			} else if (strCommandId == "sx0") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateScale = true;
				vScaleTarget.x = biStart.sx;
			} else if (strCommandId == "sy0") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateScale = true;
				vScaleTarget.y = biStart.sy;
			} else if (strCommandId == "r0") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdaterotateTo = true;
				fRotateTarget = biStart.r;
			} else if (strCommandId == "a0") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateAlpha = true;
				fAlphaTarget = biStart.a;
			} else if (strCommandId == "xe") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdatePos = true;
				vPosTarget.x = biEditor.x;
			} else if (strCommandId == "ye") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdatePos = true;
				vPosTarget.y = biEditor.y;
			} else if (strCommandId == "se") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateScale = true;
				vScaleTarget.x = biEditor.sx;
				vScaleTarget.y = biEditor.sy;
			} else if (strCommandId == "sxe") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateScale = true;
				vScaleTarget.x = biEditor.sx;
			} else if (strCommandId == "sye") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateScale = true;
				vScaleTarget.y = biEditor.sy;
			} else if (strCommandId == "re") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdaterotateTo = true;
				fRotateTarget = biEditor.r;
			} else if (strCommandId == "ae") {
				if (getParamString (strLine, out strParam)) {
					continue;
				}
				bUpdateAlpha = true;
				fAlphaTarget = biEditor.a;
			} else if (strCommandId == "call") {
				bool bParse = getParamString (strLine, out strParam);
				if (!bParse) {
					Debug.Log ("Failed to find function name for 'call' in Bling script.");
				} else {
					gameObject.SendMessage (strParam, SendMessageOptions.DontRequireReceiver);
				}
			} else if (strCommandId == "push") {
				bool bParse = getParamString (strLine, out strParam);
				if (!bParse) {
					Debug.Log ("Failed to find push id in Bling script.");
				}
			}
			else if (strCommandId == "activate")
			{
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					// The named object is searched among this transform's children first, then
					// anywhere.
					Transform t = FindTransform.findChild(this.transform, strParam);
					if (t == null) {
						t = FindTransform.findAnywhere (strParam);
					}
					if (t == null) {
						Debug.Log ("Bling failed to find activate object name in hierarchy: " + strLine);							
					} else {
						(t.gameObject).SetActive (true);
					}
				} else {
					Debug.Log ("Bling failed to get activate object name: " + strLine );										
				}
			} else if (strCommandId == "deactivate") {
				bool bParse = getParamString (strLine, out strParam);
				if (bParse) {
					Transform t = FindTransform.findChild(this.transform, strParam);
					if (t == null) {
						t = FindTransform.findAnywhere (strParam);
					}
					if (t == null) {
						Debug.Log ("Bling failed to find deactivate object name in hierarchy: " + strLine);							
					} else {
						(t.gameObject).SetActive (false);
					}
				} else {
					Debug.Log ("Bling failed to get deactivate object name: " + strLine );										
				}
			}
		}
		// Each flagged tween gets a newly added component carrying this packet's start time,
		// duration and interp mode. Position gets both a target and a velocity, and an unset
		// velocity stays zero.
		if (bUpdatePos) {
			BlingMover bm = gameObject.AddComponent<BlingMover> ();
			bm.timeStart = Time.realtimeSinceStartup;
			bm.duration = packet.duration;
			bm.posTarget = vPosTarget;
			bm.velocty = vVel;
			bm.interpMode = imInterp;
		}
		if (bUpdateScale) {
			BlingScaler bs = gameObject.AddComponent<BlingScaler> ();
			bs.timeStart = Time.realtimeSinceStartup;
			bs.duration = packet.duration;
			bs.scaleTarget = vScaleTarget;
			bs.interpMode = imInterp;
		}
		if (bUpdateAlpha) {
			BlingFader bf = gameObject.AddComponent<BlingFader> ();
			bf.timeStart = Time.realtimeSinceStartup;
			bf.duration = packet.duration;
			bf.alphaTarget = fAlphaTarget;
			bf.alphaStart0 = -1f;
			bf.interpMode = imInterp;
		}
		if (bUpdaterotateTo) {
			// Unlike the other tweens, the rotater is reused if present. A non-zero "vr" speed
			// takes precedence over an "r" target in the same packet.
			BlingRotater br = gameObject.GetComponent<BlingRotater> ();
			if (br == null) {
				br = gameObject.AddComponent<BlingRotater> ();
			}
			if (fRotateSpeed != 0f) {
				br.setConstantSpeed (fRotateSpeed);
			} else {
				br.seek (fRotateTarget, packet.duration);
			}
		}
		if (bCrossFade) {
			BlingCrossFader bc = gameObject.AddComponent<BlingCrossFader> ();
			bc.timeStart = Time.realtimeSinceStartup;
			bc.duration = packet.duration;
			bc.AnimName = strCrossFadeAnimName;
			bc.AnimFrameFrom = iCrossFadeFrameFrom;
			bc.AnimFrameTo = iCrossFadeFrameTo;
		}
		// Colour is applied at once, not tweened, and alpha is kept. The current tint comes from
		// the SpriteRenderer, or else from a UI Text. For example, "color_r=1" alone on a grey
		// (0.5, 0.5, 0.5) sprite gives (1, 0.5, 0.5).
		if (bColor) {
			Color tintNow = Color.white;
			SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer> ();
			Text txt = gameObject.GetComponent<Text> ();
			if (sr == null) {
				if (txt != null) {
					tintNow = txt.color;
				}
			} else {
				tintNow = sr.color;
			}
			if (fRed == -1f) {
				fRed = tintNow.r;
			}
			if (fGreen == -1f) {
				fGreen = tintNow.g;
			}
			if (fBlue == -1f) {
				fBlue = tintNow.b;
			}
			if (sr != null) {
				sr.color = new Color(fRed, fGreen, fBlue, sr.color.a);
			} else if (txt != null) {
				txt.color = new Color (fRed, fGreen, fBlue, txt.color.a);
			} else {
				Debug.Log ("Bling cannot color object without SpriteRenderer or Text component: " + gameObject.name);
			}
		}
		// The killer gets the packet's duration, so "die" takes effect through that component, not
		// immediately here.
		if (bDie) {
			BlingKiller bk = gameObject.AddComponent<BlingKiller> ();
			bk.timeStart = Time.realtimeSinceStartup;
			bk.duration = packet.duration;
		}
	}

	/// <summary>
	/// Removes spaces only, so "x = 1.5" becomes "x=1.5". Tabs and other whitespace remain.
	/// </summary>
	private string clean(string strLine) {
		if (string.IsNullOrEmpty (strLine)) {
			return string.Empty;
		}
		return strLine.Replace (" ", string.Empty);
	}

	/// <summary>
	/// Returns the text before the first '=', or the whole line when there is none. "t=2" gives "t"
	/// and "die" gives "die".
	/// </summary>
	private string getCommandId(string strLine) {
		if (string.IsNullOrEmpty (strLine)) {
			return string.Empty;
		}
		if (strLine.Length <= 1) {
			return strLine;
		}
		int iEqual = strLine.IndexOf ("=");
		if (iEqual == -1) {
			return strLine;
		}
		return strLine.Substring (0, iEqual);
	}

	/// <summary>
	/// Parses everything after the first '=' with the invariant culture, so "1.5" reads as 1.5 in
	/// any locale and "1,000" as 1000. An empty value after '=' returns false.
	/// </summary>
	private bool getParamFloat(string strLine, out float param) {
		param = 0f;
		int iEqual = strLine.IndexOf ("=");
		if (iEqual == -1) {
			return false;
		}
		if (iEqual >= strLine.Length) {
			return false;
		}
		string strParam = strLine.Substring (iEqual + 1);
		if (string.IsNullOrEmpty (strParam)) {
			return false;
		}
		return float.TryParse (strParam, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out param);
	}

	/// <summary>
	/// Unlike getParamFloat, this parses with the current culture's default integer rules.
	/// </summary>
	private bool getParamInt(string strLine, out int param) {
		param = 0;
		int iEqual = strLine.IndexOf ("=");
		if (iEqual == -1) {
			return false;
		}
		if (iEqual >= strLine.Length) {
			return false;
		}
		string strParam = strLine.Substring (iEqual + 1);
		if (string.IsNullOrEmpty (strParam)) {
			return false;
		}
		return int.TryParse(strParam, out param);
	}

	/// <summary>
	/// Succeeds whenever an '=' exists, even with nothing after it. So "x0=" counts as having a
	/// value, and the *0 and *e handlers skip it.
	/// </summary>
	private bool getParamString(string strLine, out string param) {
		param = string.Empty;
		int iEqual = strLine.IndexOf ("=");
		if (iEqual == -1) {
			return false;
		}
		if (iEqual >= strLine.Length) {
			return false;
		}
		param = strLine.Substring (iEqual + 1);
		return true;
	}
		
	
}
