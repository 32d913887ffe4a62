/*
 * Represents one robot action in the scrolling action list. Each frame it checks its world height.
 * Inside ±0.85 it becomes the scene's current action and reports its offset for snapping. Inside
 * ±4 it borrows one of the shared preview sets and hands it its command list, and it returns the
 * set when it leaves that band. LoadAnimData turns the action's cmd_list strings into a
 * RobotCommandList once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAction_UI_ActionButton : MonoBehaviour
{
    [SerializeField] Text _Text;
    [SerializeField] GameObject _RenderTextire1;
    [SerializeField] GameObject _RenderTextire2;
    [SerializeField] GameObject _RenderTextire3;

    public ActionService.ActionItem ActionItem;
    public Vector3 Position;

    public RobotCommandList RobotCommandList;

    /// <summary>
    /// Last scene selection this button has seen, compared each frame to detect a change.
    /// </summary>
    ActionService.ActionItem _ActionSellected;

    public Color Active = new Color(200f, 200f, 200f);
    public Color Unactive = new Color(150f, 150f, 150f);

    /// <summary>
    /// Preview set borrowed from CreateAction_Scene.Sets, or null while this button holds none.
    /// </summary>
    public GameObject _Set;

    void Start()
    {
        _Text.text = LocalService.Text(ActionItem.key);

        LoadAnimData();
    }

    void Update()
    {
        // The button inside this band overwrites the shared selection and the snap offset every
        // frame it stays there.
        if(transform.position.y <= 0.85f && transform.position.y >= -0.85f)
        {
            CreateAction_Scene.Instance.ActionDeltaPosY = transform.position.y;
            CreateAction_Scene.Instance.ActionItem = ActionItem;
            _Text.color = Active;
        }
        else
        {
            _Text.color = Unactive;
        }

        // Every button runs this check, so all of them see a change in the same frame.
        // PlaySellectionEffect skips the call while the tick is already playing.
        if(_ActionSellected != CreateAction_Scene.Instance.ActionItem)
        {
            _ActionSellected = CreateAction_Scene.Instance.ActionItem;
            CreateAction_Scene.Instance.PlaySellectionEffect();
        }

        if (transform.position.y >= -4f && transform.position.y <= 4f)
        {
            if(_Set == null)
            {
                // There are only three sets. A button that enters the band while all are taken
                // gets none and retries each frame until one is enqueued back.
                if (CreateAction_Scene.Instance.Sets.Count > 0)
                {
                    _Set = CreateAction_Scene.Instance.Sets.Dequeue();

                    CreateAction_UI_Set _set = _Set.GetComponent<CreateAction_UI_Set>();
                    if (_set != null)
                    {
                        // Shows only the render-texture object matching the set's index; an index
                        // outside 1 to 3 leaves all three as they were.
                        switch (_set.SetIndex)
                        {
                            case (1):

                                _RenderTextire1.SetActive(true);
                                _RenderTextire2.SetActive(false);
                                _RenderTextire3.SetActive(false);

                                break;

                            case (2):

                                _RenderTextire1.SetActive(false);
                                _RenderTextire2.SetActive(true);
                                _RenderTextire3.SetActive(false);

                                break;

                            case (3):

                                _RenderTextire1.SetActive(false);
                                _RenderTextire2.SetActive(false);
                                _RenderTextire3.SetActive(true);

                                break;
                        }
                    }

                    // Giving the set's robot manager this list is what makes the set preview this
                    // action.
                    _set.RobotManager.RobotCommandList = this.RobotCommandList;
                }
            }
        }
        else
        {
            if(_Set != null)
            {
                CreateAction_UI_Set _set = _Set.GetComponent<CreateAction_UI_Set>();
                if (_set != null)
                {
                    // The list is cleared before the set goes back to the queue, so the set no
                    // longer previews this action.
                    _set.RobotManager.RobotCommandList = null;
                }
                CreateAction_Scene.Instance.Sets.Enqueue(_Set);
                _Set = null;
            }
        }

        Position = transform.position;
    }

    public void LoadAnimData()
    {
        // Each cmd_list entry is a string of space-separated words. "MOVE_MOTOR HEAD_LR 50 200"
        // gives motor HEAD_LR, position 50 and time 200. "DELAY 500" gives time 500. "ELBOW UP"
        // gives the right forearm at position 100 with time 0, and "ELBOW DOWN" gives position 0.
        // "WAIT_MOTORS" takes no values.
        this.RobotCommandList = new RobotCommandList();
        this.RobotCommandList.Name = ActionItem.title;

        for (int i = 0; i < ActionItem.cmd_list.Count; i++)
        {
            string _cmd = ActionItem.cmd_list[i];

            string[] _sep = _cmd.Split(" "[0]);

            RobotCommand _action = new RobotCommand();

            // An unlisted first word leaves the command with RobotCommand's defaults, and it is
            // still added to the list.
            switch (_sep[0])
            {
                case ("MOVE_MOTOR"):
                    _action.CommandType = CommandType.MOVE_MOTOR;
                break;

                case ("WAIT_MOTORS"):
                    _action.CommandType = CommandType.WAIT_MOTORS;
                break;

                case ("DELAY"):
                    _action.CommandType = CommandType.DELAY;
                break;

                case ("ELBOW"):
                    _action.CommandType = CommandType.MOVE_MOTOR;
                    _action.MotorId = MotorID.RIGHT_FOREARM;
                break;
            }

            // ELBOW is told apart from a plain MOVE_MOTOR by its RIGHT_FOREARM motor id. A second
            // word other than UP or DOWN leaves position and time unset.
            if(_action.CommandType == CommandType.MOVE_MOTOR && _action.MotorId == MotorID.RIGHT_FOREARM)
            {
                if(_sep[1] == "UP")
                {
                    _action.Position = 100;
                    _action.Time = 0;
                }
                if (_sep[1] == "DOWN")
                {
                    _action.Position = 0;
                    _action.Time = 0;
                }
            }

            if(_action.CommandType == CommandType.MOVE_MOTOR && _action.MotorId != MotorID.RIGHT_FOREARM)
            {
                // An unknown motor name keeps the current motor id but still reads position and
                // time. int.Parse throws on a non-numeric value, and a missing word throws an
                // index error.
                switch (_sep[1])
                {
                    case ("HEAD_LR"):
                        _action.MotorId = MotorID.HEAD_LR;
                        break;

                    case ("HEAD_UD"):
                        _action.MotorId = MotorID.HEAD_UD;
                        break;

                    case ("RIGHT_ARM"):
                        _action.MotorId = MotorID.RIGHT_ARM;
                        break;

                    case ("LEFT_ARM"):
                        _action.MotorId = MotorID.LEFT_ARM;
                        break;

                    case ("RIGHT_LEG"):
                        _action.MotorId = MotorID.RIGHT_LEG;
                        break;

                    case ("LEFT_LEG"):
                        _action.MotorId = MotorID.LEFT_LEG;
                        break;
                }

                _action.Position = int.Parse(_sep[2]);
                _action.Time = int.Parse(_sep[3]);
            }

            if(_action.CommandType == CommandType.DELAY)
            {
                _action.Time = int.Parse(_sep[1]);
            }

            this.RobotCommandList.CommandList.Add(_action);
        }
    }
}
