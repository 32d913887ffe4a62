/*
 * A tile of a grid on which the user builds a patrol route by tapping. Route tiles form a doubly
 * linked chain through PrevDirection and NextDirection. The shared patrolRouteGrid holds the first
 * tile (StartGrid), the last tile (CurrentGrid), the AddPath mode flag and the tile whose help is
 * shown (SellectedGrid). With AddPath on, tapping an empty tile beside the last tile appends it,
 * and tapping a route tile cycles it through pause and action or turns the last tile's arrow. With
 * AddPath off, tapping a route tile removes it and every tile after it, and Update redraws icons
 * and colours each frame from Directions.
 */
using UnityEngine;

//This script is to have controll of the patrol mode of the APP.
public enum PatrolDirection
{
	EMPTY = 0,
	START = 1,
	UP = 2,
	DOWN = 3,
	LEFT = 4,
	RIGHT = 5,
	/// <summary>
	/// PAUSE and ACTION stand in for a tile's arrow heading, which SetToPause and SetToAction keep
	/// in BackupDirection until they are switched off.
	/// </summary>
	PAUSE = 6,
	ACTION = 7
}

public class PatrolGridButton : MonoBehaviour
{
	#region Variables
	public enum Neighbor
	{
		EMPTY,
		N,
		S,
		E,
		W,
	}

	public ActionService.AudioCategory ActionCategory_1;
	public ActionSelectorData ActionSelected_1;
	public ActionService.AudioCategory ActionCategory_2;
	public ActionSelectorData ActionSelected_2;
	public ActionService.AudioCategory ActionCategory_3;
	public ActionSelectorData ActionSelected_3;
	public PatrolDirection Directions;
	/// <summary>
	/// Links of the route chain: PrevDirection is the tile this one was appended after, and
	/// NextDirection is the tile appended after it; the removal paths set both to null.
	/// </summary>
	public PatrolGridButton NextDirection;
	public PatrolGridButton PrevDirection;

	public Color StartColor;
	public Color EndColor;
	public Color DefaultColor;
	public Sprite ArrowSprite;

	public GameObject ArrowIcon;
	public GameObject PauseIcon;
	public GameObject StartIcon;
	public GameObject ActionIcon;

	/// <summary>
	/// Arrow renderer whose z rotation encodes the heading: 0 is up, -90 right, 180 down and 90
	/// left.
	/// </summary>
	public SpriteRenderer IconRenderer;

	public int Row;
	public int Col;
	/// <summary>
	/// Adjacent tiles in the grid; a null one marks a grid edge, and CheckCreate_* returns false
	/// for that side.
	/// </summary>
	public PatrolGridButton N;
	public PatrolGridButton S;
	public PatrolGridButton E;
	public PatrolGridButton W;

	private BoxCollider bc;

	/// <summary>
	/// Heading saved while the tile shows PAUSE or ACTION, and written back to Directions when
	/// either is switched off.
	/// </summary>
	public PatrolDirection BackupDirection;
	public PatrolRouteGrid patrolRouteGrid;

	[SerializeField]
	private GameObject Help_Empty;
	[SerializeField]
	private GameObject Help_Path;
	[SerializeField]
	private GameObject Help_Password;
	[SerializeField]
	private GameObject Help_Action;
	[SerializeField]
	private GameObject Help_FirstElement;
	[SerializeField]
	private GameObject Password_Panel;
	[SerializeField]
	private GameObject Action_Panel;
	#endregion

	#region Methods
	// Use this for initialization
	private void Awake()
	{
		// The collider stays off until show() enables it, and hide() turns it off again.
		bc = GetComponent<BoxCollider>();
		bc.enabled = false;
	}

	private void Start()
	{
		// The sprite placed on the renderer in the scene is cached as the arrow and then cleared,
		// so tiles start blank and regain it only when they join the route.
		ArrowSprite = IconRenderer.sprite;
		IconRenderer.sprite = null;
	}

	void Update()
	{
		// Off-route tiles drop any pause or action icon; SetToPause(false) and SetToAction(false)
		// also copy BackupDirection into Directions, which the removal paths reset to EMPTY.
		if(Directions == PatrolDirection.EMPTY)
		{
			SetToPause(false);
			SetToAction(false);
			return;
		}

		// The first tile shows the start icon instead of an arrow, the last tile is tinted
		// EndColor, and all others are tinted DefaultColor.
		if(patrolRouteGrid.StartGrid == this)
		{
			StartIcon.SetActive(true);
			ArrowIcon.SetActive(false);
		}
		else if(patrolRouteGrid.CurrentGrid == this)
		{
			IconRenderer.color = EndColor;
		}
		else
		{
			IconRenderer.color = DefaultColor;
		}
	}

	public void show()
	{
		bc.enabled = true;

		BlingMaster.PlayBling("PatrolGridButtonShow",this.gameObject);
	}

	public void hide()
	{
		bc.enabled = false;
				
		BlingMaster.PlayBling("PatrolGridButtonHide",this.gameObject);
	}

	public void tapped()
	{
		// With no route yet and adding enabled, the tapped tile becomes both first and last tile
		// and gets the arrow sprite, while its heading is START.
		if(patrolRouteGrid.StartGrid == null && patrolRouteGrid.AddPath == true)
		{
			patrolRouteGrid.StartGrid = this;
			patrolRouteGrid.CurrentGrid = this;
			Directions = PatrolDirection.START;
			IconRenderer.sprite = ArrowSprite;
			SetFirstElementHelp();
		}
		else
		{
			// Empty tiles can only be added, so with AddPath off a tap on one does nothing; filled
			// tiles go to UpdateNotEmptyTile in both modes.
			if(Directions == PatrolDirection.EMPTY)
			{
				if(patrolRouteGrid.AddPath == true)
				{
					UpdateEmptyTile();
				}
			}
			else
			{
				UpdateNotEmptyTile();
			}
		}
	}

	private void UpdateEmptyTile()
	{			
		// Only a tile orthogonally next to the current last tile can be appended; a tap anywhere
		// else changes nothing.
		if(CheckForPrevTile() == false)
			return;

		SetPathHelp();
		ArrowIcon.SetActive(true);

		// First try to keep going straight away from the last tile (coming from the south means
		// heading up, from the west right, and so on), then try up, right, down and left in turn.
		// The first CheckCreate_* that finds an empty neighbour links this tile and returns true.
		// For example, with the last tile to the south and N already on the route, UP fails, so
		// RIGHT is tried next.
		if(patrolRouteGrid.CurrentGrid == S && CheckCreate_Up() == true)
		{
			return;
		}
		else if(patrolRouteGrid.CurrentGrid == W && CheckCreate_Right() == true)
		{
			return;
		}
		else if(patrolRouteGrid.CurrentGrid == N && CheckCreate_Down() == true)
		{
			return;
		}
		else if(patrolRouteGrid.CurrentGrid == E && CheckCreate_Left() == true)
		{
			return;
		}
		else if(CheckCreate_Up() == true)
		{
			return;
		}
		else if(CheckCreate_Right() == true)
		{
			return;
		}
		else if(CheckCreate_Down() == true)
		{
			return;
		}
		else if(CheckCreate_Left() == true)
		{
			return;
		}
		
		// When no neighbour is free, the tile is still appended and copies the last tile's
		// heading.
		Create(patrolRouteGrid.CurrentGrid.Directions);
	}

	/// <summary>
	/// Points this tile up and links it after the last tile only when N exists and is empty, so the
	/// arrow leads to an open tile. Otherwise it returns false and leaves a provisional heading,
	/// which a later check or Create overwrites.
	/// </summary>
	private bool CheckCreate_Up()
	{
		if (N == null)
		{
			Directions = PatrolDirection.UP;
		}
		else
		{
			if ( N.Directions != PatrolDirection.EMPTY )
			{
				Directions = PatrolDirection.UP;
			}
			else
			{
				Directions = PatrolDirection.UP;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,0);
				IconRenderer.sprite = ArrowSprite;
				// Linking order: the old last tile becomes this tile's predecessor and gets this
				// tile as its successor, and only then is this tile made the last one.
				// FixPrevDirection then turns the predecessor's arrow toward it.
				PrevDirection = patrolRouteGrid.CurrentGrid;
				PrevDirection.NextDirection = this;
				patrolRouteGrid.CurrentGrid = this;
				FixPrevDirection();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same steps as CheckCreate_Up for the south neighbour, with the arrow turned 180 degrees.
	/// </summary>
	private bool CheckCreate_Down()
	{
		if (S == null)
		{
			Directions = PatrolDirection.DOWN;
		}
		else
		{
			if ( S.Directions != PatrolDirection.EMPTY )
			{
				Directions = PatrolDirection.RIGHT;
			}
			else
			{
				Directions = PatrolDirection.DOWN;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,180);
				IconRenderer.sprite = ArrowSprite;
				PrevDirection = patrolRouteGrid.CurrentGrid;
				PrevDirection.NextDirection = this;
				patrolRouteGrid.CurrentGrid = this;
				FixPrevDirection();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same steps as CheckCreate_Up for the east neighbour, with the arrow turned -90 degrees.
	/// </summary>
	private bool CheckCreate_Right()
	{
		if (E == null)
		{
			Directions = PatrolDirection.RIGHT;
		}
		else
		{
			if ( E.Directions != PatrolDirection.EMPTY )
			{
				Directions = PatrolDirection.RIGHT;
			}
			else
			{
				Directions = PatrolDirection.RIGHT;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,-90);
				IconRenderer.sprite = ArrowSprite;
				PrevDirection = patrolRouteGrid.CurrentGrid;
				PrevDirection.NextDirection = this;
				patrolRouteGrid.CurrentGrid = this;
				FixPrevDirection();
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same steps as CheckCreate_Up for the west neighbour, with the arrow turned 90 degrees.
	/// </summary>
	private bool CheckCreate_Left()
	{
		if (W == null)
		{
			Directions = PatrolDirection.LEFT;
		}
		else
		{
			if ( W.Directions != PatrolDirection.EMPTY )
			{
				Directions = PatrolDirection.LEFT;
			}
			else
			{
				Directions = PatrolDirection.LEFT;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,90);
				IconRenderer.sprite = ArrowSprite;
				PrevDirection = patrolRouteGrid.CurrentGrid;
				PrevDirection.NextDirection = this;
				patrolRouteGrid.CurrentGrid = this;
				FixPrevDirection();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the given heading and its matching rotation, then links this tile after the last tile
	/// in the same way as the CheckCreate_* methods.
	/// </summary>
	private void Create(PatrolDirection _direction)
	{
		Directions = _direction;
		if(Directions == PatrolDirection.UP)
		{
			IconRenderer.transform.rotation = Quaternion.Euler(0,0,0);
		}

		if(Directions == PatrolDirection.RIGHT)
		{
			IconRenderer.transform.rotation = Quaternion.Euler(0,0,-90);
		}
		
		if(Directions == PatrolDirection.DOWN)
		{
			IconRenderer.transform.rotation = Quaternion.Euler(0,0,180);
		}
		
		if(Directions == PatrolDirection.LEFT)
		{
			IconRenderer.transform.rotation = Quaternion.Euler(0,0,90);
		}
		
		IconRenderer.sprite = ArrowSprite;
		PrevDirection = patrolRouteGrid.CurrentGrid;
		PrevDirection.NextDirection = this;
		patrolRouteGrid.CurrentGrid = this;
		FixPrevDirection();
	}

	private void UpdateNotEmptyTile()
	{
		// With AddPath off, tapping any route tile removes it and everything after it.
		if(patrolRouteGrid.AddPath == false)
		{
			HideTile();
			return;
		}

		// A route tile that is not the last one cycles on each tap: arrow, then PAUSE, then
		// ACTION, then back to arrow, while the start tile only reopens its help. Example: a RIGHT
		// tile tapped once becomes PAUSE with RIGHT in BackupDirection. Tapped again, RIGHT is
		// restored and saved again as the tile becomes ACTION, and a third tap restores RIGHT and
		// shows the arrow.
		if(patrolRouteGrid.CurrentGrid != this)
		{
			if(Directions == PatrolDirection.START)
			{
				SetFirstElementHelp();
				return;
			}

			if(Directions != PatrolDirection.PAUSE && Directions != PatrolDirection.ACTION)
			{
				SetToPause(true);
				SetPasswordHelp();
			}
			else
			{
				if (Directions == PatrolDirection.PAUSE )
				{
					SetToPause(false);
					SetToAction(true);
					SetActionHelp();
				}
				else if (Directions == PatrolDirection.ACTION)
				{
					SetToAction(false);
					SetToPath();
					SetPathHelp();
				}
			}
			return;
		}

		// Tapping the last tile turns its arrow clockwise (up, right, down, left) and skips the
		// heading that faces the predecessor. When the next heading would face PrevDirection, the
		// code sets it without returning and falls into the following block to step once more. For
		// example, UP with the predecessor to the east passes RIGHT and ends at DOWN, and LEFT
		// with the predecessor to the north goes straight to RIGHT.
		SetPathHelp();
		ArrowIcon.SetActive(true);

		if(Directions == PatrolDirection.UP)
		{
			if(E != PrevDirection)
			{
				Directions = PatrolDirection.RIGHT;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,-90);
				return;
			}
			else
			{
				Directions = PatrolDirection.RIGHT;
			}
			
		}
		
		if(Directions == PatrolDirection.RIGHT)
		{
			if(S != PrevDirection)
			{
				Directions = PatrolDirection.DOWN;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,180);
				return;
			}
			else
			{
				Directions = PatrolDirection.DOWN;
			}
		}
		
		if(Directions == PatrolDirection.DOWN)
		{
			if(W != PrevDirection)
			{
				Directions = PatrolDirection.LEFT;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,90);
				return;
			}
			else
			{
				Directions = PatrolDirection.LEFT;
			}
		}
		
		if(Directions == PatrolDirection.LEFT)
		{
			if(N != PrevDirection)
			{
				Directions = PatrolDirection.UP;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,0);
				return;
			}
			else
			{
				Directions = PatrolDirection.RIGHT;
				IconRenderer.transform.rotation = Quaternion.Euler(0,0,-90);
			}
		}
	}

	/// <summary>
	/// Turns the predecessor's arrow to point at this tile; for example, a predecessor lying to the
	/// north gets DOWN. The start tile keeps START, and a predecessor that is not one of the four
	/// neighbours is left unchanged.
	/// </summary>
	private void FixPrevDirection()
	{	
		if(PrevDirection == null)
			return;
		
		if(PrevDirection.Directions == PatrolDirection.START)
			return;

		if(PrevDirection == N)
		{
			PrevDirection.Directions = PatrolDirection.DOWN;
			PrevDirection.IconRenderer.transform.rotation = Quaternion.Euler(0,0,180);
		}
		else if(PrevDirection == S)
		{
			PrevDirection.Directions = PatrolDirection.UP;
			PrevDirection.IconRenderer.transform.rotation = Quaternion.Euler(0,0,0);
		}
		else if(PrevDirection == E)
		{
			PrevDirection.Directions = PatrolDirection.LEFT;
			PrevDirection.IconRenderer.transform.rotation = Quaternion.Euler(0,0,90);
		}
		else if(PrevDirection == W)
		{
			PrevDirection.Directions = PatrolDirection.RIGHT;
			PrevDirection.IconRenderer.transform.rotation = Quaternion.Euler(0,0,-90);
		}
	}

	private bool CheckForPrevTile()
	{
		// True only when the last tile is one of the four neighbours and is on the route. For
		// example, with the last tile at W the W branch sets it, while a last tile two cells away
		// leaves it false.
		bool _check = false;

		if (N != null)
		{
			if (N.Directions != PatrolDirection.EMPTY)
			{
				if (patrolRouteGrid.CurrentGrid == N  )
				{
					_check = true;
				}
			}
		}

		if (S != null)
		{
			if (S.Directions != PatrolDirection.EMPTY)
			{
				if (patrolRouteGrid.CurrentGrid == S)
				{
					_check = true;
				}
			}
		}
		
		if (E != null)
		{
			if (E.Directions != PatrolDirection.EMPTY)
			{
				if (patrolRouteGrid.CurrentGrid == E)
				{
					_check = true;
				}
			}
		}
		
		if (W != null)
		{
			if (W.Directions != PatrolDirection.EMPTY)
			{
				if (patrolRouteGrid.CurrentGrid == W)
				{
					_check = true;
				}
			}
		}

		return _check;
	}

	private void HideTile()
	{
		// Removing the start tile clears the whole route, resets the grid's first and last tile
		// and shows the empty-grid help.
		if(patrolRouteGrid.StartGrid == this)
		{
			StartIcon.SetActive(false);
			IconRenderer.sprite = null;
			Directions = PatrolDirection.EMPTY;
			BackupDirection = PatrolDirection.EMPTY;
			PrevDirection = null;
			patrolRouteGrid.StartGrid = null;
			patrolRouteGrid.CurrentGrid = null;
			
			if(NextDirection != null)
			{
				NextDirection.HideNextTile();
			}
			NextDirection = null;
			SetEmptyGridHelp();
		}
		else
		{
			// Removing any other tile makes its predecessor the new last tile, and a pause or
			// action there is cancelled so its arrow returns. Then this tile and every tile after
			// it are emptied; every non-start route tile got a PrevDirection when it was appended.
			if(PrevDirection.Directions == PatrolDirection.PAUSE)
			{
				PrevDirection.SetToPause(false);
				PrevDirection.SetToPath();
			}

			if(PrevDirection.Directions == PatrolDirection.ACTION)
			{
				PrevDirection.SetToAction(false);
				PrevDirection.SetToPath();
			}

			patrolRouteGrid.CurrentGrid = PrevDirection;
			patrolRouteGrid.CurrentGrid.NextDirection = null;
			Directions = PatrolDirection.EMPTY;
			BackupDirection = PatrolDirection.EMPTY;
			IconRenderer.sprite = null;
			if(NextDirection != null)
			{
				NextDirection.HideNextTile();
			}

			PrevDirection = null;
			NextDirection = null;
		}
	}
	
	/// <summary>
	/// Empties this tile and recurses down NextDirection, so the recursion depth equals the number
	/// of tiles after the removed one; links are cut after the recursion returns.
	/// </summary>
	private void HideNextTile()
	{	
		BackupDirection = PatrolDirection.EMPTY;
		Directions = PatrolDirection.EMPTY;

		if(IconRenderer != null)
		{
			if(IconRenderer.sprite != null)
				IconRenderer.sprite = null;
		}

		if(NextDirection != null)
		{
			NextDirection.HideNextTile();
		}
		
		PrevDirection = null;
		NextDirection = null;
	}

	public void SetToPause(bool _pause)
	{
		// The start tile cannot pause. Turning pause on saves the current heading in
		// BackupDirection, and turning it off writes BackupDirection back, whatever Directions is
		// at that moment.
		if(Directions == PatrolDirection.START)
		{
			return;
		}

		if (_pause == true )
		{
			PauseIcon.SetActive(true);
			ArrowIcon.SetActive(false);
			ActionIcon.SetActive(false);
			BackupDirection = Directions;
			Directions = PatrolDirection.PAUSE;
		}
		else
		{
			PauseIcon.SetActive(false);
			Directions = BackupDirection;
		}
	}

	/// <summary>
	/// Mirrors SetToPause. Both share BackupDirection, so pause must be turned off before action is
	/// turned on, as UpdateNotEmptyTile does; otherwise the saved heading would be PAUSE.
	/// </summary>
	public void SetToAction(bool _action)
	{
		if(Directions == PatrolDirection.START)
		{
			return;
		}

		if (_action == true )
		{
			PauseIcon.SetActive(false);
			ArrowIcon.SetActive(false);
			ActionIcon.SetActive(true);
			BackupDirection = Directions;
			Directions = PatrolDirection.ACTION;
		}
		else
		{
			ActionIcon.SetActive(false);
			Directions = BackupDirection;
		}
	}

	/// <summary>
	/// Shows only the arrow icon and leaves Directions unchanged.
	/// </summary>
	public void SetToPath()
	{
		PauseIcon.SetActive(false);
		ArrowIcon.SetActive(true);
		ActionIcon.SetActive(false);
	}

	/// <summary>
	/// Each Set*Help method shows exactly one help object and hides the others. The empty-grid case
	/// also closes both panels and clears SellectedGrid, while the others make this tile the
	/// selected one. The password panel opens for the first tile and for pause, and the action
	/// panel opens for action.
	/// </summary>
	private void SetEmptyGridHelp()
	{
		Help_Empty.SetActive(true);
		Help_FirstElement.SetActive(false);
		Help_Path.SetActive(false);
		Help_Password.SetActive(false);
		Help_Action.SetActive(false);
		Password_Panel.SetActive(false);
		Action_Panel.SetActive(false);
		patrolRouteGrid.SellectedGrid = null;
	}

	private void SetFirstElementHelp()
	{
		Help_Empty.SetActive(false);
		Help_FirstElement.SetActive(true);
		Help_Path.SetActive(false);
		Help_Password.SetActive(false);
		Help_Action.SetActive(false);
		Password_Panel.SetActive(true);
		Action_Panel.SetActive(false);
		patrolRouteGrid.SellectedGrid = this;
	}

	private void SetPathHelp()
	{
		Help_Empty.SetActive(false);
		Help_FirstElement.SetActive(false);
		Help_Path.SetActive(true);
		Help_Password.SetActive(false);
		Help_Action.SetActive(false);
		Password_Panel.SetActive(false);
		Action_Panel.SetActive(false);
		patrolRouteGrid.SellectedGrid = this;
	}

	private void SetPasswordHelp()
	{
		Help_Empty.SetActive(false);
		Help_FirstElement.SetActive(false);
		Help_Path.SetActive(false);
		Help_Password.SetActive(true);
		Help_Action.SetActive(false);
		Password_Panel.SetActive(true);
		Action_Panel.SetActive(false);
		patrolRouteGrid.SellectedGrid = this;
	}
	
	private void SetActionHelp()
	{
		Help_Empty.SetActive(false);
		Help_FirstElement.SetActive(false);
		Help_Path.SetActive(false);
		Help_Password.SetActive(false);
		Help_Action.SetActive(true);
		Password_Panel.SetActive(false);
		Action_Panel.SetActive(true);
		patrolRouteGrid.SellectedGrid = this;
	}
	#endregion
}
