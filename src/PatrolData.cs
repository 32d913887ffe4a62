/*
 * Turns a route drawn on a grid of linked PatrolGridButton cells into an ordered list of patrol
 * commands (WALK, TURN_LEFT, TURN_RIGHT, PAUSE, ACTION). It also converts that list to and from a
 * JSON object holding a "path" array. GenerateData follows the cells from StartGrid through
 * NextDirection. Each cell's handler compares its heading with the previous cell's heading and
 * appends the relative step that links them. PAUSE and ACTION cells carry their heading in
 * BackupDirection, so handlers read that field for them. Password is shared state: it is read from
 * the password grid, defaulted when empty and copied into PAUSE commands.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using Vuforia;

/// <summary>
/// One patrol command. The constructor used decides which extra field is set: Password for PAUSE
/// commands, CustomActionItem for ACTION commands, and neither for plain moves.
/// </summary>
public class PatrolDataClass
{
    public Patrol Patrol;
    public string Password;
    public  ActionService.CustomActionItem CustomActionItem;

    public PatrolDataClass(Patrol _patrol)
    {
        Patrol = _patrol;
    }

    public PatrolDataClass(Patrol _patrol, string _password)
    {
        Patrol = _patrol;
        Password = _password;
    }

    public PatrolDataClass(Patrol _patrol, ActionService.CustomActionItem _customActionItem)
    {
        Patrol = _patrol;
        CustomActionItem = _customActionItem;
    }
}
public class PatrolData : MonoBehaviour 
{
	/// <summary>
	/// Password written into PAUSE commands. It is overwritten by GenerateActions and
	/// GenerateOneAction, and by each PAUSE entry read in BuildFromJSON.
	/// </summary>
	public 	string					Password;
	/// <summary>
	/// Ordered command list. Each build clears it first, so a build replaces the previous result
	/// rather than extending it.
	/// </summary>
	public  List<PatrolDataClass>   PatrolDataList;
	
	
	/// <summary>
	/// Source of StartGrid, the head of the linked cell chain that GenerateData walks.
	/// </summary>
	[SerializeField] private PatrolRouteGrid 	_PatrolRouteGrid;
	/// <summary>
	/// Its filename is taken as the patrol password.
	/// </summary>
	[SerializeField] private PatrolPasswordGrid _PatrolPasswordGrid;
	
    /// <summary>
    /// Creates the list that every other method reads or fills, so those methods assume Start has
    /// already run.
    /// </summary>
    void Start()
    {
        PatrolDataList = new List<PatrolDataClass>();
        Password = string.Empty;
	}

    /// <summary>
    /// Logs Password, then each entry's ToString(), between separator lines.
    /// </summary>
    public void DebugData()
    {
        Debug.Log("----------------------------------------------------------------------------");
        Debug.Log(Password);
        Debug.Log("----------------------------------------------------------------------------");
        for (int i = 0; i < PatrolDataList.Count; i++)
        {
            Debug.Log(PatrolDataList[i].ToString());
        }
        Debug.Log("----------------------------------------------------------------------------");
    }
	

    /// <summary>
    /// Rebuilds the list from a JSON object whose "path" array holds one object per command, keyed
    /// by "patrol". A PAUSE entry also reads "password", and an ACTION entry reads "custom_id",
    /// "audio_key" and "action_key".
    /// </summary>
    public void BuildFromJSON(JSONNode n)
    {
        PatrolDataList.Clear();

        JSONNode pathList = n["path"];

        // An empty path array gives no iterations and leaves the list empty.
        for (int i = 0; i < pathList.Count; i++)
        {
            PatrolDataClass myData = null;
            string patrol = pathList[i]["patrol"];
			
            if (patrol == "WALK")
            {
                myData = new PatrolDataClass(Patrol.WALK);
            }
            else if (patrol == "TURN_RIGHT")
            {
                myData = new PatrolDataClass(Patrol.TURN_RIGHT);
            }
            else if (patrol == "TURN_LEFT")
            {
                myData = new PatrolDataClass(Patrol.TURN_LEFT);
            }
            else if (patrol == "PAUSE")
            {
                string pass = pathList[i]["password"];
				// Each PAUSE overwrites the shared Password, so after the loop it holds the
				// password of the last PAUSE in the path.
				Password = pass;
                myData = new PatrolDataClass(Patrol.PAUSE, pass);
            }
            else if (patrol == "ACTION")
            {
                ActionService.CustomActionItem customActionItem = new ActionService.CustomActionItem();
                customActionItem.id = pathList[i]["custom_id"];
                customActionItem.audio_key = pathList[i]["audio_key"];
                string action_key = pathList[i]["action_key"];
                // The action item is rebuilt from its key alone. The id and audio key come
                // straight from the JSON entry.
                customActionItem.action = new ActionService.ActionItem(action_key);

                myData = new PatrolDataClass(Patrol.ACTION, customActionItem);
            }

            // An unrecognised "patrol" value leaves myData null, and that null is still added. The
            // list length therefore always equals the path array length.
            PatrolDataList.Add(myData);
        }
    }
    /// <summary>
    /// Produces the layout BuildFromJSON reads: {"path":[{"patrol":...},...]}, with one object per
    /// list entry in list order.
    /// </summary>
    public JSONNode GenerateJSON()
    {
        JSONNode result = JSON.Parse ("{}");
		
		JSONArray pathList = new JSONArray();		
		for (int i = 0; i < PatrolDataList.Count; i++)
		{
            JSONNode pathnode = JSON.Parse("{}");
			// This name is what BuildFromJSON compares against, so its string cases must match the
			// names written here.
			pathnode["patrol"] = PatrolDataList[i].Patrol.ToString();
            // PAUSE entries add "password", and ACTION entries add "audio_key", "action_key" and
            // "custom_id". Moves carry only "patrol".
            if (PatrolDataList[i].Patrol == Patrol.PAUSE)
            {
                pathnode["password"] = PatrolDataList[i].Password;
            }
            else if (PatrolDataList[i].Patrol == Patrol.ACTION)
            {
                pathnode["audio_key"] = PatrolDataList[i].CustomActionItem.audio_key;
                pathnode["action_key"] = pathnode["action_key"] + PatrolDataList[i].CustomActionItem.action.key;
                pathnode["custom_id"] = pathnode["custom_id"] + PatrolDataList[i].CustomActionItem.id;
            }
			pathList[i] = pathnode;
		}
		
		result["path"] = pathList;
		
		string text = result.ToString();
		// The JSON text is logged before the node is returned.
		Debug.Log(text);
		
		return result;
    }

    /// <summary>
    /// Rebuilds the list from the current grid and is called from the scene's start button. An
    /// empty grid leaves the list empty, a lone start cell becomes a single PAUSE, and a longer
    /// chain is walked cell by cell.
    /// </summary>
    public void GenerateData()
    {
        // make sure our list is fresh
        PatrolDataList.Clear();
		
		PatrolGridButton startGrid = _PatrolRouteGrid.StartGrid;		
	 
		// it's possible the GRID has nothing!
		if (startGrid ==  null)
		{
			// Returning here leaves the list empty and Password unchanged.
			return;	
		}	
		
		// With no next cell there is nothing to walk, so only the starting pause is produced.
		if (startGrid.NextDirection == null)
		{
			GenerateOneAction();
		}
		else
		{
			GenerateActions();
		}
    }

    /// <summary>
    /// Handles a single-cell patrol. The list ends with exactly one PAUSE carrying the grid
    /// password, or the fixed fallback when the grid gives an empty string.
    /// </summary>
    private void GenerateOneAction()
    {
        PatrolDataList.Clear();

		// The password grid's filename becomes the password for the PAUSE command.
		Password = _PatrolPasswordGrid.filename;

        // default
        if (Password == string.Empty)
        {
            Password = "Password1";
        }

        PatrolGridButton startGrid = _PatrolRouteGrid.StartGrid;

        PatrolDataList.Add(new PatrolDataClass(Patrol.PAUSE, Password));
    }

    /// <summary>
    /// Handles a multi-cell patrol. It sets Password from the grid, then visits each cell in chain
    /// order and dispatches on its Directions. Unlike GenerateOneAction, the empty-password
    /// fallback is applied only when a START cell is reached, inside AddStart.
    /// </summary>
    private void GenerateActions()
    {				
		Password = _PatrolPasswordGrid.filename;
		
        // make sure our list is fresh
        PatrolDataList.Clear();
        // The loop relies on the chain ending with a cell whose NextDirection is null.
        for (PatrolGridButton gb = _PatrolRouteGrid.StartGrid; gb != null; gb = gb.NextDirection)
        {

            // just go ahead and take care of the start condition
            if (gb.Directions == PatrolDirection.START)
            {
                AddStart();
            }
            if (gb.Directions == PatrolDirection.PAUSE)
            {
                AddPause(gb);
            }
            if (gb.Directions == PatrolDirection.ACTION)
            {
                AddAction(gb);
            }

            // Any other value is taken as a move heading, so each cell goes to exactly one
            // handler.
            if (gb.Directions != PatrolDirection.START && gb.Directions != PatrolDirection.PAUSE &&
                gb.Directions != PatrolDirection.ACTION)
            {
                AddRegular(gb);
            }
        }
    }

    /// <summary>
    /// Handles the START cell by adding a PAUSE with the password followed by a WALK. A chain whose
    /// first cell is START therefore opens with these two commands.
    /// </summary>
    private void AddStart()
    {
        // default
        if (Password == string.Empty)
        {
            Password = "Password1";
        }

        PatrolDataList.Add(new PatrolDataClass(Patrol.PAUSE, Password));
        PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
    }

    /// <summary>
    /// Appends the step that enters a move cell. The previous heading comes from one of three
    /// places: after START, SpecialCase infers it; after PAUSE or ACTION, it is the previous cell's
    /// BackupDirection; otherwise it is the previous cell's Directions. The same heading gives
    /// WALK, a clockwise quarter turn gives TURN_RIGHT and the other way gives TURN_LEFT. A
    /// reversal, such as UP then DOWN, adds nothing.
    /// </summary>
    private void AddRegular(PatrolGridButton currentButton)
    {
        PatrolGridButton prevButton = currentButton.PrevDirection;

        // is the prev direction START
        if (prevButton.Directions == PatrolDirection.START)
        {
            // After SpecialCase, the else branch below finds START in prevButton.Directions,
            // matches no heading and adds nothing more.
            SpecialCase(currentButton);
        }

        // is the prev is Action or pause
        if (prevButton.Directions == PatrolDirection.PAUSE || prevButton.Directions == PatrolDirection.ACTION)
        {
            // Heading UP: a move to RIGHT is a right turn, LEFT is a left turn, and UP continues
            // straight.
            if (prevButton.BackupDirection == PatrolDirection.UP)
            {
                if (currentButton.Directions == PatrolDirection.RIGHT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.LEFT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.UP)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }

            // Heading DOWN swaps the sides. For example, DOWN then RIGHT appends TURN_LEFT.
            if (prevButton.BackupDirection == PatrolDirection.DOWN)
            {
                if (currentButton.Directions == PatrolDirection.RIGHT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.LEFT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.DOWN)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }

            // Heading LEFT: UP is a right turn and DOWN is a left turn.
            if (prevButton.BackupDirection == PatrolDirection.LEFT)
            {
                if (currentButton.Directions == PatrolDirection.UP)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.DOWN)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.LEFT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }

            // Heading RIGHT: UP is a left turn and DOWN is a right turn.
            if (prevButton.BackupDirection == PatrolDirection.RIGHT)
            {
                if (currentButton.Directions == PatrolDirection.UP)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.DOWN)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.RIGHT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }
        }
        else
        {
            // Same table as above, but keyed on the previous cell's own Directions, since an
            // ordinary move cell stores its heading there.
            if (prevButton.Directions == PatrolDirection.UP)
            {
                if (currentButton.Directions == PatrolDirection.RIGHT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.LEFT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.UP)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }

            if (prevButton.Directions == PatrolDirection.DOWN)
            {
                if (currentButton.Directions == PatrolDirection.RIGHT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.LEFT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.DOWN)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }

            if (prevButton.Directions == PatrolDirection.LEFT)
            {
                if (currentButton.Directions == PatrolDirection.UP)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.DOWN)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.LEFT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }

            if (prevButton.Directions == PatrolDirection.RIGHT)
            {
                if (currentButton.Directions == PatrolDirection.UP)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                }

                if (currentButton.Directions == PatrolDirection.DOWN)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                }

                if (currentButton.Directions == PatrolDirection.RIGHT)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
                }
            }


        }

    }

    /// <summary>
    /// Handles a PAUSE cell. It appends the PAUSE command with the shared Password first, then the
    /// step into this cell from the previous heading to this cell's BackupDirection. The three
    /// cases for the previous cell (PAUSE or ACTION, START, plain move) are mutually exclusive, so
    /// at most one step follows the pause.
    /// </summary>
    private void AddPause(PatrolGridButton currentButton)
    {


        // PrevDirection is read without a check, so a PAUSE cell is expected to follow another
        // cell in the chain.
        PatrolGridButton prevButton = currentButton.PrevDirection;

        // add pause
        PatrolDataList.Add(new PatrolDataClass(Patrol.PAUSE, Password));

        // A previous PAUSE or ACTION cell keeps its heading in BackupDirection.
        if (prevButton.Directions == PatrolDirection.PAUSE || prevButton.Directions == PatrolDirection.ACTION)
        {
            // AddStepBetween covers all four headings in one place, including reversals, which add
            // nothing.
            AddStepBetween(prevButton.BackupDirection, currentButton.BackupDirection);
        }

        // is the prev direction START
        if (prevButton.Directions == PatrolDirection.START)
        {
            // The START cell gives no heading, so SpecialCasePause infers the step from the
            // neighbour position instead.
            SpecialCasePause(currentButton);
        }


        // Ordinary previous cell: the same turn table as AddRegular, but compared with this cell's
        // BackupDirection because its Directions holds PAUSE.
        if (prevButton.Directions == PatrolDirection.UP)
        {
            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

        if (prevButton.Directions == PatrolDirection.DOWN)
        {
            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

        if (prevButton.Directions == PatrolDirection.LEFT)
        {
            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

        if (prevButton.Directions == PatrolDirection.RIGHT)
        {
            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }
    }

    /// <summary>
    /// Handles an ACTION cell like AddPause, except that the commands come from SaveAction. The
    /// selected actions are appended before the step that enters this cell.
    /// </summary>
    private void AddAction(PatrolGridButton currentButton)
    {
        PatrolGridButton prevButton = currentButton.PrevDirection;

        // add action
        SaveAction(currentButton);

        // A previous PAUSE or ACTION cell keeps its heading in BackupDirection.
        if (prevButton.Directions == PatrolDirection.PAUSE || prevButton.Directions == PatrolDirection.ACTION)
        {
            // Previous PAUSE or ACTION cell: both headings are taken from BackupDirection.
            AddStepBetween(prevButton.BackupDirection, currentButton.BackupDirection);
        }

        // is the prev direction START
        if (prevButton.Directions == PatrolDirection.START)
        {
            // A START predecessor is resolved by the same neighbour check used for pauses, which
            // reads BackupDirection.
            SpecialCasePause(currentButton);
        }


        // Ordinary previous cell. This cell's heading is in BackupDirection because its Directions
        // holds ACTION.
        if (prevButton.Directions == PatrolDirection.UP)
        {
            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

        if (prevButton.Directions == PatrolDirection.DOWN)
        {
            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

        if (prevButton.Directions == PatrolDirection.LEFT)
        {
            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

        if (prevButton.Directions == PatrolDirection.RIGHT)
        {
            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
            }

            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
            }
        }

    }

    /// <summary>
    /// Appends the single step that turns heading from into heading to. Taking the headings
    /// clockwise as UP, RIGHT, DOWN, LEFT, one place forward is TURN_RIGHT, one place back is
    /// TURN_LEFT, and equal headings give WALK. For example, LEFT to UP is one place forward, so
    /// TURN_RIGHT. Opposite headings, or a to value outside the four headings, match no branch and
    /// add nothing.
    /// </summary>
    private void AddStepBetween(PatrolDirection from, PatrolDirection to)
    {
        // A from value other than the four headings adds no step at all.
        if (from != PatrolDirection.UP && from != PatrolDirection.DOWN &&
            from != PatrolDirection.LEFT && from != PatrolDirection.RIGHT)
        {
            return;
        }

        // Equal headings mean the route continues straight on.
        if (from == to)
        {
            PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
        }
        else if ((from == PatrolDirection.UP && to == PatrolDirection.RIGHT) ||
                 (from == PatrolDirection.RIGHT && to == PatrolDirection.DOWN) ||
                 (from == PatrolDirection.DOWN && to == PatrolDirection.LEFT) ||
                 (from == PatrolDirection.LEFT && to == PatrolDirection.UP))
        {
            PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
        }
        else if ((from == PatrolDirection.UP && to == PatrolDirection.LEFT) ||
                 (from == PatrolDirection.LEFT && to == PatrolDirection.DOWN) ||
                 (from == PatrolDirection.DOWN && to == PatrolDirection.RIGHT) ||
                 (from == PatrolDirection.RIGHT && to == PatrolDirection.UP))
        {
            PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
        }
    }

    /// <summary>
    /// Picks the first step after the START cell, which has no heading of its own. It checks which
    /// of the current cell's W, E, S and N fields refers to the previous cell, then maps the
    /// current Directions to a turn. Each branch adds one command and returns. For example, if W is
    /// the previous cell and Directions is UP, TURN_LEFT is added.
    /// </summary>
    private void SpecialCase(PatrolGridButton currentButton)
    {
        PatrolGridButton prevButton = currentButton.PrevDirection;

        if (currentButton.W == prevButton)
        {
            if (currentButton.Directions == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }

            if (currentButton.Directions == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }
        }

        if (currentButton.E == prevButton)
        {
            if (currentButton.Directions == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }

            if (currentButton.Directions == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }
        }

        if (currentButton.S == prevButton)
        {
            if (currentButton.Directions == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }

            if (currentButton.Directions == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }
        }

        if (currentButton.N == prevButton)
        {
            if (currentButton.Directions == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }

            if (currentButton.Directions == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }
        }

        // Reached when no neighbour check matched or the heading goes straight on, so exactly one
        // command is added per call.
        PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
    }

    /// <summary>
    /// Same neighbour lookup as SpecialCase, for PAUSE and ACTION cells. It reads BackupDirection
    /// because their Directions holds the cell type. For example, if S is the previous cell and
    /// BackupDirection is RIGHT, TURN_RIGHT is added.
    /// </summary>
    private void SpecialCasePause(PatrolGridButton currentButton)
    {
        PatrolGridButton prevButton = currentButton.PrevDirection;

        if (currentButton.W == prevButton)
        {
            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }
        }

        if (currentButton.E == prevButton)
        {
            if (currentButton.BackupDirection == PatrolDirection.UP)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }

            if (currentButton.BackupDirection == PatrolDirection.DOWN)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }
        }

        if (currentButton.S == prevButton)
        {
            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }
        }

        if (currentButton.N == prevButton)
        {
            if (currentButton.BackupDirection == PatrolDirection.RIGHT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_LEFT));
                return;
            }

            if (currentButton.BackupDirection == PatrolDirection.LEFT)
            {
                PatrolDataList.Add(new PatrolDataClass(Patrol.TURN_RIGHT));
                return;
            }
        }


        // Fallback as in SpecialCase: one WALK when no branch above matched.
        PatrolDataList.Add(new PatrolDataClass(Patrol.WALK));
    }

    /// <summary>
    /// Appends ACTION commands for the cell's three action slots, slot 1 first. For each filled
    /// slot it loads the custom actions of that slot's category and adds one command per item whose
    /// id equals the selected iconKey. A slot therefore adds nothing when no id matches, and
    /// several commands when ids repeat.
    /// </summary>
    private void SaveAction(PatrolGridButton currentButton)
    {
        if (currentButton.ActionSelected_1 != null)
        {
            List<ActionService.CustomActionItem> results = null;
            // The slot's category chooses which custom action list is searched, among ACTION,
            // GENERAL, SCOUT and SECURITY.
            if (currentButton.ActionCategory_1 == ActionService.AudioCategory.ACTION)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.ACTION);
            if (currentButton.ActionCategory_1 == ActionService.AudioCategory.GENERAL)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);
            if (currentButton.ActionCategory_1 == ActionService.AudioCategory.SCOUT)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);
            if (currentButton.ActionCategory_1 == ActionService.AudioCategory.SECURITY)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);

            // The loop does not stop at the first match, so every matching item is added.
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].id == currentButton.ActionSelected_1.iconKey)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.ACTION, results[i]));

                }
            }
        }

        // Slot 2 uses the same lookup as slot 1, so its commands follow slot 1's.
        if (currentButton.ActionSelected_2 != null)
        {
            List<ActionService.CustomActionItem> results = null;
            if (currentButton.ActionCategory_2 == ActionService.AudioCategory.ACTION)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.ACTION);
            if (currentButton.ActionCategory_2 == ActionService.AudioCategory.GENERAL)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);
            if (currentButton.ActionCategory_2 == ActionService.AudioCategory.SCOUT)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);
            if (currentButton.ActionCategory_2 == ActionService.AudioCategory.SECURITY)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);

            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].id == currentButton.ActionSelected_2.iconKey)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.ACTION, results[i]));

                }
            }
        }

        // Slot 3 uses the same lookup and is appended last.
        if (currentButton.ActionSelected_3 != null)
        {
            List<ActionService.CustomActionItem> results = null;
            if (currentButton.ActionCategory_3 == ActionService.AudioCategory.ACTION)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.ACTION);
            if (currentButton.ActionCategory_3 == ActionService.AudioCategory.GENERAL)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);
            if (currentButton.ActionCategory_3 == ActionService.AudioCategory.SCOUT)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);
            if (currentButton.ActionCategory_3 == ActionService.AudioCategory.SECURITY)
                results = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);

            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].id == currentButton.ActionSelected_3.iconKey)
                {
                    PatrolDataList.Add(new PatrolDataClass(Patrol.ACTION, results[i]));

                }
            }
        }
    }
	
	/// <summary>
	/// Logs each entry's Patrol value, plus the password for PAUSE entries, between separator
	/// lines.
	/// </summary>
	public void DebugList()
	{
		Debug.Log("****************************************************");
		for (int i=0; i < PatrolDataList.Count; i++)
		{
			Debug.Log("Type = " + PatrolDataList[i].Patrol.ToString());
			if (PatrolDataList[i].Patrol == Patrol.PAUSE)
			{
				Debug.Log("Type = " + PatrolDataList[i].Password);
			}
		}
		Debug.Log("****************************************************");
	}
	
}
