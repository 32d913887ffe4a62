/*
 * Runs three TacticalButton widgets (left, gaze and action) from small state enums: each press
 * moves a state on and redraws that button's icon. Presses arrive through the callbacks that each
 * ...ImageUpdate method registers with TacticalButton.show. The handlers change MyGazeButtonState
 * or MyActionButtonState, call into TileGridInputHandler, TrooperLook or MicroActionController,
 * and then redraw. MicroActionController also pushes order and progress numbers into GazeContex,
 * which picks the gaze icon for that step. Start must run first, because it finds the scene
 * objects the handlers use and subscribes to that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextualMenuBilngcontroller : MonoBehaviour
{
	public RobotSoundOverride RobotSound;

	public HelpControl HelpDisplay;
    /// <summary>
    /// Set to true by DisplayARFullScreen and to false by DisplayARSmallWindow, so it follows
    /// MyTrooperCamState.
    /// </summary>
    public bool isDisplayedFull = false;

    public bool HelpDisplayed = false;

    public bool inTrasnist = false;
    /// <summary>
    /// While true, LeftButtonAction and ActionButtonAction ignore presses; CheckStates sets it back
    /// to false before it presses the action button itself.
    /// </summary>
    public bool Moving = false;

    public TileGridInputHandler MyTileGridInputHandler;
	/// <summary>
	/// Found in Start, which also subscribes GazeContex to its GazeContextCallback.
	/// </summary>
	MicroActionController MAC;

	public GazeDistanceDisplay GazeDisplay;

	public TacticalButton LeftButton;
	public TacticalButton GazeButton;
	public TacticalButton ActionButton;
    /// <summary>
    /// ActionButtonAction cycles Help, then On, then Off, then back to Help; QuitAction hands the
    /// press to MAC, and None makes ActionButtonImageUpdate draw whatever icon it was passed.
    /// </summary>
    public enum ActionButtonState { Help,On,Off, QuitAction,None}
    /// <summary>
    /// The ghost states draw the same icon as Move and Stop but unpulsed, and GazeButtonAction
    /// ignores presses in them; only RightAction and None let a passed icon through in
    /// GazeButtonImageUpdate.
    /// </summary>
    public enum GazeButtonState {Move,MoveGhost,Stop,StopGhost,Map,RightAction,None}

    System.Action<bool> LeftButtonActionCallBack;
    public enum LeftButtonState { Off, LeftAction }
    /// <summary>
    /// Only LeftAction lets a left press reach MAC.LeftActionButtonPress.
    /// </summary>
    public LeftButtonState MyLeftButton = LeftButtonState.Off;

    public enum TrooperCamState { Small, FullScreen}
    public TrooperCamState MyTrooperCamState = TrooperCamState.Small;
	public enum HelpButtonState {Gaze,CommandView,TrooperView,Identify,Attack,Destroy,Strike,Hack,Recon,Off}
    public ActionButtonState MyActionButtonState;
    public GazeButtonState MyGazeButtonState = GazeButtonState.MoveGhost;
	public HelpButtonState MyHelpButtonState = HelpButtonState.Off;
	public TrooperLook MyTrooperLook;

    [Header("Help Text")]
    public UnityEngine.UI.Text GazeHelpTitle;
	public UnityEngine.UI.Text GazeHelpText;
    /// <summary>
    /// Title and text pairs given to HelpDisplay.UpdateHelpText: SetUpMicroActionButtons uses one
    /// pair per order, and ResetHelpToDefault uses the DEFAULT pair.
    /// </summary>
    [Header("I HELP TEXT AND TITLES")]
    public string I_HELP_IDENTIFY_TITLE;
    public string I_HELP_IDENTIFY_TEXT;
    public string I_HELP_ACCESS_TITLE;
    public string I_HELP_ACCESS_TEXT;
    public string I_HELP_ENGAGE_TITLE;
    public string I_HELP_ENGAGE_TEXT;
    public string I_HELP_STRIKE_TITLE;
    public string I_HELP_STRIKE_TEXT;
    public string I_HELP_RECON_TITLE;
    public string I_HELP_RECON_TEXT;
    public string I_HELP_DEFAULT_TITLE;
    public string I_HELP_DEFAULT_TEXT;


    [Header("Button Textures")]

    [Header("Left Button")]
    public Sprite LeftSprite;
    public Sprite LeftHack;
    public Sprite LeftAttack;
    [Header("Gaze Button")]
    Sprite GazeSprite;
    public Sprite GazeHelp;
    public Sprite GazeOn;
    public Sprite GazeOff;
    public Sprite GazeActionDone;
    public Sprite GazeID;
    public Sprite GazeHackStop;
    public Sprite GazeHackStart;
    public Sprite GazeAttack;
 
    [Header("Action Button")]
    Sprite ActionSprite;
    public Sprite Move;
    public Sprite MoveGhosted;
    public Sprite Stop;
    public Sprite StopGhosted;
    public Sprite Map;
    public Sprite Quit;
    [Header("Help Button")]
    public UnityEngine.UI.Image HelpImage;
    public Sprite HelpDefaultTexture;
    public Sprite HelpIDTexture;
    public Sprite HelpAccessTexture;
    public Sprite HelpEngageTexture;
    public Sprite HelpStrikeTexture;
    public Sprite HelpReconTexture;

    [Header("Viewport Controler")]
    public bool UseCameraViewport=true;
    public ViewportScaling _ViewportScaling;

    [Header("Identify Text")]
    public UnityEngine.UI.Text IdentifyTimerText;

    /// <summary>
    /// These title and text pairs are passed through LocalService.Text by ActionButtonAction when
    /// it fills the gaze help panel for the active tile.
    /// </summary>
    public string IDENTIFY_Title_String = "ready to target IDENTIFY icon";
    public string IDENTIFY_String = "ready to target IDENTIFY icon";

    public string ACCESS_String = "ready to target ACCESS icon";
    public string ACCESS_Title_String = "ready to target ACCESS icon";

    public string ENGAGE_String = "ready to target ENGAGE icon";
    public string ENGAGE_Title_String = "ready to target ENGAGE icon";

    public string STRIKE_String = "ready to target STRIKE icon";
    public string STRIKE_Title_String = "ready to target STRIKE icon";

    public string RECON_String = "ready to RECON the area";
    public string RECON_Title_String = "ready to RECON the area";

    /// <summary>
    /// Used for tiles of type empty.
    /// </summary>
    public string DEFAULT_String = " ";
    public string DEFAULT_Title_String = " ";

    // Use this for initialization
    void Start()
	{
        // An inspector reference wins; the lookup runs only when none was set, and HelpDisplay
        // must exist before ResetHelpToDefault uses it below.
        if (HelpDisplay == null)
        {
            HelpDisplay = FindObjectOfType<HelpControl>();
        }
        ResetHelpToDefault();
        GazeSprite = MoveGhosted;
		ActionSprite = GazeHelp;
		LeftSprite = null;
		// Each lookup takes a matching object from the scene; later handlers call most of these
		// directly, so each one must exist.
		_ViewportScaling=FindObjectOfType<ViewportScaling> ();
		MyTrooperLook = FindObjectOfType<TrooperLook>();

		MyTileGridInputHandler = FindObjectOfType<TileGridInputHandler>();
        MAC = FindObjectOfType<MicroActionController>();
        GazeDisplay = FindObjectOfType<GazeDistanceDisplay> ();
        // From here on, every GazeContextCallback invocation reaches GazeContex with an order
        // number and a state.
        MAC.GazeContextCallback += GazeContex;

        
        if (MyTrooperLook == null)
        {
            Debug.Log("Trooper Look is null !!!");
        }
        // First draw: MyActionButtonState is never initialised, so it holds Help, the first enum
        // value, and the action button shows GAZE_HELP; the gaze button in MoveGhost shows MOVE
        // and resets the help text; the left button shows NONE.
        updateButtonImages(TacticalButton.Icon.NONE, TacticalButton.Icon.NONE, TacticalButton.Icon.NONE);
	}

    /// <summary>
    /// Enlarges the trooper view. With UseCameraViewport, it clears the inset camera's render
    /// texture so the camera draws straight to the screen, then moves the viewport to the centre.
    /// Otherwise the Full_TrooperView bling makes the change.
    /// </summary>
    public void DisplayARFullScreen()
    {
        inTrasnist = true;
        if (UseCameraViewport)
        {
            if (_ViewportScaling.InsetCamera.targetTexture != null)
            {
                _ViewportScaling.InsetCamera.targetTexture = null;                
            }
            _ViewportScaling.MoveToCenter();
        }
        else
        {
            BlingMaster.PlayBling("Full_TrooperView");
        }
		MyTrooperCamState = TrooperCamState.FullScreen;
        isDisplayedFull = true;
    }

    /// <summary>
    /// The small-window counterpart of DisplayARFullScreen. It also drops the gaze button back to
    /// MoveGhost and redraws it, which resets the help panel to its default text.
    /// </summary>
    public void DisplayARSmallWindow()
    {
        inTrasnist = true;
        if (UseCameraViewport)
        {
            if (_ViewportScaling.InsetCamera.targetTexture != null)
            {
                _ViewportScaling.InsetCamera.targetTexture = null;
            }
            _ViewportScaling.MoveToCorner(true);
        }
        else
        {
            BlingMaster.PlayBling("ArInsetSmall");
        }
        MyTrooperCamState = TrooperCamState.Small;
		MyGazeButtonState = GazeButtonState.MoveGhost;

        isDisplayedFull = false;
        GazeButtonImageUpdate ();
    }

    /// <summary>
    /// Target of MAC.GazeContextCallback; it logs the pair and forwards it.
    /// </summary>
    public void GazeContex(int LastOrder, int State)
    {
        Debug.Log("Gaze contex values = " + LastOrder + " " + State);

        GazeContexSorter(LastOrder, State);
    }

    /// <summary>
    /// Maps an order number and its progress state to a gaze icon, then redraws with it. The icon
    /// only survives when MyGazeButtonState is RightAction or None, because GazeButtonImageUpdate
    /// overwrites it in every other state. For example, order 3 with state 1 gives STOP_RING. Order
    /// 3 with state 2 gives CONTINUE, pulses the gaze button and blanks the action button.
    /// </summary>
    void GazeContexSorter(int LastOrder, int State)
    {
        TacticalButton.Icon PacssedIcon = TacticalButton.Icon.NONE;
        switch (LastOrder)
        {
            case (0):
                switch (State)
                {
                    case (0):
                        PacssedIcon = TacticalButton.Icon.FIRE;
                        break;
                    // A finished step: the action state becomes None, so ActionButtonImageUpdate
                    // draws the NONE it receives by default.
                    case (2):
                        PacssedIcon = TacticalButton.Icon.CONTINUE;
                        GazeButton.pulse();
                        MyActionButtonState = ActionButtonState.None;
                        ActionButtonImageUpdate();
                        break;
                    default:
                        Debug.Log("Hack gaze button not found!!");
                        GazeSprite = GazeHackStart;
                        break;
                }
                break;
            // Orders 1, 2 and 5, and any unlisted number, leave the icon at NONE.
            case (1):
                break;

            case (2):
                PacssedIcon = TacticalButton.Icon.NONE;
                break;

            case (3):
                switch (State)
                {
                    case (0):
                        GazeSprite = GazeHackStart;
                        PacssedIcon = TacticalButton.Icon.START_RING;
                        break;

                    case (1):
                        GazeSprite = GazeHackStop;
                        PacssedIcon = TacticalButton.Icon.STOP_RING;
                        break;

                    case (2):
                        GazeSprite = GazeActionDone;
                        PacssedIcon = TacticalButton.Icon.CONTINUE;
                        GazeButton.pulse();
                        MyActionButtonState = ActionButtonState.None;
                        ActionButtonImageUpdate();
                        break;
                    default:
                        Debug.Log("Hack gaze button not found!!");
                        GazeSprite = GazeHackStart;
                        break;
                }
                break;

            case (4):
                GazeSprite = GazeActionDone;
                PacssedIcon = TacticalButton.Icon.CONTINUE;
                GazeButton.pulse(); 
                MyActionButtonState = ActionButtonState.None;
                ActionButtonImageUpdate();
                break;

            case (5):
                break;

            case (6):
                switch (State)
                {
                    case (1):
                        GazeSprite = GazeActionDone;
                        PacssedIcon = TacticalButton.Icon.CONTINUE;
                        GazeButton.pulse(); 
                        MyActionButtonState = ActionButtonState.None;
                        ActionButtonImageUpdate();
                        break;
					// State -1 goes back to the MOVE icon and returns the action button to Help;
					// in that state ActionButtonImageUpdate draws GAZE_HELP whatever icon it is
					// given.
					case (-1):
						GazeSprite = GazeActionDone;
						PacssedIcon = TacticalButton.Icon.MOVE;
						MyActionButtonState = ActionButtonState.Help;
						ActionButtonImageUpdate(TacticalButton.Icon.NO_GAZE);
						break;
                    default:
                        Debug.Log("Id gaze button not found!!");
                        GazeSprite = GazeID;
                        break;
                }
                break;

            case (7):
                switch (State)
                {

                    case (1):
                        GazeSprite = GazeActionDone;
                        PacssedIcon = TacticalButton.Icon.CONTINUE;
                        GazeButton.pulse();
                        MyActionButtonState = ActionButtonState.None;
                        ActionButtonImageUpdate();
                        break;
                    default:
                        Debug.Log("Id gaze button not found!!");
                        GazeSprite = GazeID;
                        break;
                }
                    break;


            default:
                break;
        }
        GazeButtonImageUpdate(PacssedIcon);
    }

	/// <summary>
	/// Has the same shape as GazeContex, for the left button; it logs the pair and forwards it.
	/// </summary>
	public void LeftContex(int LastOrder, int State)
	{
		Debug.Log ("Left contex values = " + LastOrder + " " + State);

		LeftContexSorter (LastOrder, State);
	}

	void LeftContexSorter(int LastOrder, int State)
	{
		TacticalButton.Icon PacssedIcon = TacticalButton.Icon.NONE;

		switch(LastOrder)
		{

		case(0):
			break;
		case(1):
			break;		
		case(2):
			break;
		// Only order 3 changes anything here: the left button's sprite becomes LeftHack.
		case(3):
                Debug.Log("Hack gaze button not found!!");
                LeftSprite = LeftHack;
                PacssedIcon = TacticalButton.Icon.NEXT_RING;
                break;	

		case(4):
                break;
            	
		case(5):
			break;
		case(6):
			break;

		default:
			break;
		}
	}

    /// <summary>
    /// Ignored while Moving. In the LeftAction state a press goes to MAC.LeftActionButtonPress. In
    /// every state the button is then redrawn with its current icon and handed this same method
    /// again as its callback.
    /// </summary>
    public void LeftButtonAction()
    {
        if(!Moving)
        { 
            Debug.Log("Left Action");
            switch(MyLeftButton)
            {
                case LeftButtonState.LeftAction:
                MAC.LeftActionButtonPress();
                break;
            }
            LeftButton.show (LeftButton.current, (bool r) => {
                    LeftButtonAction ();
                    }, false);
        }
    }

	/// <summary>
	/// Press handler that GazeButtonImageUpdate registers. It advances MyGazeButtonState and
	/// redraws: Move becomes Stop, Stop becomes StopGhost, and Map becomes MoveGhost.
	/// </summary>
	public void GazeButtonAction()
	{
        GazeButton.unpulse();
        Debug.Log ("Gaze Button Action " + MyGazeButtonState.ToString());
		switch (MyGazeButtonState)
		{
			case GazeButtonState.MoveGhost:
				break;
			// Move enlarges the trooper view, starts walking the planned path and turns the button
			// into Stop.
			case GazeButtonState.Move:
				inTrasnist = true;
                DisplayARFullScreen();
                MyTileGridInputHandler.StartWalkPath();
                MyGazeButtonState = GazeButtonState.Stop;
                GazeButtonImageUpdate();
                break;

			// Stop halts the walk; StopGhost then ignores presses until another method sets a new
			// state.
			case GazeButtonState.Stop:
				MyTileGridInputHandler.StopWalkPath();
				MyGazeButtonState = GazeButtonState.StopGhost;
				GazeButtonImageUpdate();
                break;
			case GazeButtonState.StopGhost:
				break;
			// Map returns to planning: small view, reset look, action button back to Help, path
			// cleared and help hidden. The gaze redraw in MoveGhost shows MOVE.
			case GazeButtonState.Map:
				inTrasnist = true;
                DisplayARSmallWindow();
                MyTrooperLook.ResetLookRecon(false);
                MyGazeButtonState = GazeButtonState.MoveGhost;
				MyActionButtonState = ActionButtonState.Help;
				ActionButtonImageUpdate();
                MyTileGridInputHandler.ClearPath();
                HideGazeHelp();
				GazeButtonImageUpdate();
                break;
            // RightAction forwards to MAC, then redraws with the icon the button already shows,
            // which this state keeps.
            case GazeButtonState.RightAction:
                 MAC.RightActionButtonPress();
				GazeButtonImageUpdate(GazeButton.current);
                break;
            default:
                break;
		}
	}

    /// <summary>
    /// Marks a transition and plays the hide animation; showDone or hideDone clear the flag
    /// afterwards.
    /// </summary>
    public void HideGazeHelp()
    {
        inTrasnist = true;
        BlingMaster.PlayBling("HideGazeHelp");
    }

    /// <summary>
    /// Ignored while Moving. It steps the action button through Help, On, Off and back to Help, and
    /// redraws the button after any state.
    /// </summary>
    public void ActionButtonAction()
	{
        if (!Moving)
        {
            ActionButton.unpulse();
            Debug.Log("Action Button Action " + MyActionButtonState.ToString());
            switch (MyActionButtonState)
            {
                // Help goes full screen, turns the gaze button into Map, and fills the help panel
                // from the active tile. Recon and unidentified tiles get their own text; other
                // tile states pick text by tile type.
                case ActionButtonState.Help:
					inTrasnist = true;
					
					if (MyTrooperCamState != TrooperCamState.FullScreen) 
						{ 
							DisplayARFullScreen (); 
						}

					TurnOnMap ();

					// A tile type with no case here leaves the panel's previous title, text and
					// image in place.
					if (MAC.ActiveTileInfo.myTileState != TileInfo.tileState.unidentified
						&& MAC.ActiveTileInfo.myTileState != TileInfo.tileState.Recon) 
					{
						switch (MAC.ActiveTileInfo.myTileType) 
						{
                            case TileInfo.TileType.empty:
                                Debug.Log("Empty Tile");
                                GazeHelpTitle.text = LocalService.Text(DEFAULT_Title_String);
                                GazeHelpText.text = LocalService.Text(DEFAULT_String);
                                HelpImage.sprite = HelpDefaultTexture;
                                break;

                            case TileInfo.TileType.ACCESS:
								GazeHelpTitle.text = LocalService.Text(ACCESS_Title_String);
								GazeHelpText.text = LocalService.Text (ACCESS_String);
								HelpImage.sprite = HelpAccessTexture;
								break;

							case TileInfo.TileType.ENGAGE:
								GazeHelpTitle.text = LocalService.Text(ENGAGE_Title_String);
								GazeHelpText.text = LocalService.Text (ENGAGE_String);
								HelpImage.sprite = HelpEngageTexture;
								break;

							case TileInfo.TileType.STRIKE:
								GazeHelpTitle.text = LocalService.Text(STRIKE_Title_String);
								GazeHelpText.text = LocalService.Text (STRIKE_String);
								HelpImage.sprite = HelpStrikeTexture;
								break;
                        }
                    }
					else if(MAC.ActiveTileInfo.myTileState == TileInfo.tileState.Recon)
					{
						GazeHelpTitle.text = LocalService.Text(RECON_Title_String);
						GazeHelpText.text = LocalService.Text(RECON_String);
						HelpImage.sprite = HelpReconTexture;
					}
					else if (MAC.ActiveTileInfo.myTileState == TileInfo.tileState.unidentified) 
					{
						GazeHelpTitle.text = LocalService.Text(IDENTIFY_Title_String);
						GazeHelpText.text = LocalService.Text (IDENTIFY_String);
						HelpImage.sprite = HelpIDTexture;
					}
					BlingMaster.PlayBling ("ShowGazeHelp");

                    MyActionButtonState = ActionButtonState.On;
                    break;

                // On hides the panel and switches TrooperLook into its recon look.
                case ActionButtonState.On:
                    HideGazeHelp();
					MyTrooperLook.EnableLookRecon();
                    MyActionButtonState = ActionButtonState.Off;
                    break;

                // Off resets the look and returns to Help, ready to open the panel again.
                case ActionButtonState.Off:
                    inTrasnist = true;
					MyTrooperLook.ResetLookRecon(false);
                    MyActionButtonState = ActionButtonState.Help;
                    break;

                // QuitAction hands the press to MAC and keeps the same state.
                case ActionButtonState.QuitAction:
                    MAC.QuitButtonPress();
                    break;

                default:
                    break;
			}
            ActionButtonImageUpdate();
        }

	}

	/// <summary>
	/// Draws the left button with the given icon and registers LeftButtonAction as its press
	/// callback.
	/// </summary>
	void LeftButtonImageUpdate(TacticalButton.Icon PassedIcon = TacticalButton.Icon.NONE)
	{
		LeftButton.show (PassedIcon, (bool r) => {
			LeftButtonAction ();
		}, false);
	}

	/// <summary>
	/// Picks the action icon from MyActionButtonState and ignores PassedIcon except in None, where
	/// it draws the passed icon, NONE by default. Help hides the gaze distance display, Off shows
	/// it, and only On pulses the button.
	/// </summary>
	void ActionButtonImageUpdate(TacticalButton.Icon PassedIcon = TacticalButton.Icon.NONE)
	{
		switch (MyActionButtonState)
		{
			case ActionButtonState.Help:
				if (GazeDisplay != null) 
				{
					GazeDisplay.SetVisible (false);
				}

				ActionButton.unpulse(); 
				PassedIcon = TacticalButton.Icon.GAZE_HELP;

				break;

			case ActionButtonState.Off:
				GazeDisplay.SetVisible (true);
				PassedIcon = TacticalButton.Icon.NO_GAZE;
				ActionButton.unpulse();
                ActionSprite = GazeOff;
				break;

			case ActionButtonState.On:
				PassedIcon = TacticalButton.Icon.GAZE;
				ActionButton.pulse();
                ActionSprite = GazeOn;
                break;
            case ActionButtonState.QuitAction:
                PassedIcon = TacticalButton.Icon.STOP;
                ActionButton.unpulse();
                ActionSprite = Quit;
                break;

        }
		ActionButton.show (PassedIcon, (bool r) => {
			ActionButtonAction ();
		}, false);
	}

	/// <summary>
	/// Picks the gaze icon from MyGazeButtonState; only RightAction and None keep PassedIcon. So
	/// after GazeContex(3, 1), STOP_RING is drawn in RightAction but MAP in Map. MoveGhost and Map
	/// also reset the help panel.
	/// </summary>
	void GazeButtonImageUpdate(TacticalButton.Icon PassedIcon = TacticalButton.Icon.NONE)
	{
        Debug.Log("Gaze Passed Icon " + PassedIcon.ToString());
		switch (MyGazeButtonState)
		{
			case GazeButtonState.MoveGhost:
				PassedIcon = TacticalButton.Icon.MOVE;
                ResetHelpToDefault();
				GazeButton.unpulse();
				break;
			case GazeButtonState.Move:
				PassedIcon = TacticalButton.Icon.MOVE;
				GazeButton.pulse();
				break;
			case GazeButtonState.StopGhost:
				PassedIcon = TacticalButton.Icon.STOP;
				GazeButton.unpulse();
				GazeSprite = StopGhosted;
				break;
			case GazeButtonState.Stop:
				PassedIcon = TacticalButton.Icon.STOP;
				GazeSprite = Stop;
				break;
			case GazeButtonState.Map:
				PassedIcon = TacticalButton.Icon.MAP;
                ResetHelpToDefault();
                GazeButton.unpulse();
				GazeSprite = Map;
				break;	
		}
		GazeButton.show (PassedIcon, (bool r) => {
			GazeButtonAction ();
		}, false);
	}

	/// <summary>
	/// Move if a path exists, MoveGhost if not; Map is left as it is. The button is redrawn either
	/// way.
	/// </summary>
	public void HaveValidWalkPath(bool HavePath = true)
	{
		if (MyGazeButtonState != GazeButtonState.Map)
		{
			if (HavePath)
			{
				MyGazeButtonState = GazeButtonState.Move;
			}
			else
			{
				MyGazeButtonState = GazeButtonState.MoveGhost;
			}
		}

		GazeButtonImageUpdate ();
	}

    public void TurnOnMap()
	{
        Debug.Log("Turn On map");
        MyGazeButtonState = GazeButtonState.Map;
		GazeButtonImageUpdate ();
    }

	/// <summary>
	/// Redraws all three buttons, but a passed icon only shows where that button's state lets it
	/// through: gaze in RightAction or None, action in None, and left always.
	/// </summary>
	public void updateButtonImages(TacticalButton.Icon Right = TacticalButton.Icon.NONE, TacticalButton.Icon Action = TacticalButton.Icon.NONE, TacticalButton.Icon Left = TacticalButton.Icon.NONE)
	{
        Debug.Log(Right.ToString() + " ISSUE!!!!!!!!!");
		GazeButtonImageUpdate (Right);
		ActionButtonImageUpdate (Action);
		LeftButtonImageUpdate (Left);
	}

	/// <summary>
	/// Command view: gaze is Map, action is Help and left is Off. The redraw replaces the NONE
	/// icons with MAP and GAZE_HELP, and the left button shows NONE.
	/// </summary>
	public void SetUpCommanderButtons()
	{
        MyGazeButtonState = GazeButtonState.Map;

		MyActionButtonState = ActionButtonState.Help;
        MyLeftButton = LeftButtonState.Off;

        updateButtonImages(TacticalButton.Icon.NONE, TacticalButton.Icon.NONE, TacticalButton.Icon.NONE);
    }

    /// <summary>
    /// Sets up the buttons for an order number: help text, gaze in RightAction so its passed icon
    /// shows, and usually the action button in QuitAction showing STOP; then it redraws all three.
    /// Orders 1 and 5 and unknown numbers only hide the distance display and redraw the current
    /// states with NONE icons.
    /// </summary>
    public void SetUpMicroActionButtons(int OrderNumber)
    {
        TacticalButton.Icon PassedActionIcon = TacticalButton.Icon.NONE;
        TacticalButton.Icon PassedGazeIcon = TacticalButton.Icon.NONE;
        TacticalButton.Icon PassedLeftIcon = TacticalButton.Icon.NONE;

        GazeDisplay.SetVisible (false);
        switch (OrderNumber)
        {
            case (0):
                {
                    Debug.Log("Attack Setup");
                    HelpDisplay.UpdateHelpText(I_HELP_ENGAGE_TITLE, I_HELP_ENGAGE_TEXT);
                    MyGazeButtonState = GazeButtonState.RightAction;
                    GazeSprite = GazeAttack;
                    PassedGazeIcon = TacticalButton.Icon.FIRE;
                    MyActionButtonState = ActionButtonState.QuitAction;
                    ActionSprite = Quit;
                    PassedActionIcon = TacticalButton.Icon.STOP;
                    break;
                }
            case (1):
                {
                    break;
                }

          case (2):
                {
                    Debug.Log("Strike Setup");
                    GazeHelpText.text = "Strike Setup";
                    HelpDisplay.UpdateHelpText(I_HELP_STRIKE_TITLE, I_HELP_STRIKE_TEXT);
                    MyGazeButtonState = GazeButtonState.RightAction;
                    PassedGazeIcon = TacticalButton.Icon.FIRE;
                    MyActionButtonState = ActionButtonState.QuitAction;
                    PassedActionIcon = TacticalButton.Icon.STOP;
                    break;
                }
            case (3):
                {
                    Debug.Log("Hack Setup");
                    HelpDisplay.UpdateHelpText(I_HELP_ACCESS_TITLE, I_HELP_ACCESS_TEXT);
                    // Only order 3 turns the left button on; in this class only
                    // SetUpCommanderButtons sets it back to Off.
                    MyLeftButton = LeftButtonState.LeftAction;
                    MyGazeButtonState = GazeButtonState.RightAction;
                    MyActionButtonState = ActionButtonState.QuitAction;
                    PassedLeftIcon = TacticalButton.Icon.NEXT_RING;
                    PassedGazeIcon = TacticalButton.Icon.STOP_RING;
                    PassedActionIcon = TacticalButton.Icon.STOP;
                    break;
                }
			// With the action state None, the action button draws the NONE it is passed, while the
			// gaze button pulses with CONTINUE.
			case (4):
				{
					MyGazeButtonState = GazeButtonState.RightAction;
					MyActionButtonState = ActionButtonState.None;
					PassedGazeIcon = TacticalButton.Icon.CONTINUE;
					GazeButton.pulse ();
					break;
				}
            case (5):
                {
                    break;
                }
            case (6):
                {//identify order
                    HelpDisplay.UpdateHelpText(I_HELP_IDENTIFY_TITLE, I_HELP_IDENTIFY_TEXT);
                    MyGazeButtonState = GazeButtonState.RightAction;
                    MyActionButtonState = ActionButtonState.QuitAction;
                    PassedGazeIcon = TacticalButton.Icon.IDENTIFY;
                    PassedActionIcon = TacticalButton.Icon.STOP;
                    break;
                }
            // No gaze icon is set, so the gaze button in RightAction shows NONE.
            case (7):
                {
                    MyGazeButtonState = GazeButtonState.RightAction;
                    MyActionButtonState = ActionButtonState.QuitAction;
                    PassedActionIcon = TacticalButton.Icon.STOP;
                    
                    Debug.Log("HIT StrikeII");
                    break;
                }
            default:
                {
                    Debug.Log("Error Order Not Found!!!");
                    break;
                }
        }
        updateButtonImages(PassedGazeIcon, PassedActionIcon, PassedLeftIcon);

    }

    /// <summary>
    /// Moving must be cleared first, or the ActionButtonAction call below would be ignored. For
    /// tiles neither unidentified nor completed, forcing Help and pressing the button opens the
    /// tile's help panel full screen and leaves the state at On. Other tiles go to
    /// MAC.EmptyTileStop.
    /// </summary>
    public void CheckStates()
    {
        Debug.Log("CheckStates()");
        Moving = false;
        if (MAC.ActiveTileInfo.myTileState != TileInfo.tileState.unidentified &&
             MAC.ActiveTileInfo.myTileState != TileInfo.tileState.completed)
        {
            MyActionButtonState = ActionButtonState.Help;
            ActionButtonAction();
            TurnOnMap();
		}
		else
		{
			Debug.Log ("MAC.EmptyTileStop");
			MAC.EmptyTileStop ();
		}
    }
    public void ResetHelpToDefault()
    {
        HelpDisplay.UpdateHelpText(I_HELP_DEFAULT_TITLE, I_HELP_DEFAULT_TEXT);
    }

    /// <summary>
    /// showDone and hideDone both clear inTrasnist, ending a transition that a display or help
    /// method started.
    /// </summary>
    public void showDone()
	{
		inTrasnist = false;
	}

	public void hideDone()
	{
		inTrasnist = false;
	}
}
