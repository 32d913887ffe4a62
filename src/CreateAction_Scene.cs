/*
 * Builds and runs the action-creation screen: two vertical scroll lists, one of localized audio
 * lines for the chosen category and one of robot actions, each snapping so that the entry nearest
 * the centre becomes the current choice. Start loads the profile, fills four key-to-text
 * dictionaries, and lays out the audio buttons and then the action buttons. Update then eases each
 * list's content by the offset its buttons report. The spawned buttons and the other screen
 * scripts read and write the public selection fields (category, audio key and text, action item,
 * name, index) through the static Instance. Action buttons also borrow the three preview sets from
 * the shared Sets queue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CreateAction_Scene : MonoBehaviour
{
    [SerializeField] GameObject _AudioButtonsRoot;
    [SerializeField] GameObject _AudioButtonPrefab;
    [SerializeField] GameObject _AudioScrollArea;
    [SerializeField] ScrollRect _AudioScrollRect;

    [SerializeField] GameObject _ActionButtonsRoot;
    [SerializeField] GameObject _ActionButtonPrefab;
    [SerializeField] GameObject _ActionScrollArea;
    [SerializeField] ScrollRect _ActionScrollRect;

    [SerializeField] Text _DebugText;

    [SerializeField] AudioSource _AudioSellectionEffect;
    [SerializeField] AudioSource _AudioButtonEffect;

    public bool DebugMode;

    public string ActionName;

    public string AudioKeySellected;
    public string AudioStringSellected;

    /// <summary>
    /// Chooses which dictionary UpdateAudioList and GetAudioText use; CreateAction_UI's category
    /// buttons set it before they rebuild the list.
    /// </summary>
    public ActionService.AudioCategory AudioCategorySellected;
    public ActionService.ActionItem ActionItem;
    public int Index;

    /// <summary>
    /// Each category keeps a key list, which fixes the button order, and a dictionary from key to
    /// localized text; both are filled once in Start.
    /// </summary>
    List<string> _DialogActionList;
    Dictionary<string, string> _DialogActions;

    List<string> _DialogReconList;
    Dictionary<string, string> _DialogRecons;

    List<string> _DialogSecurityList;
    Dictionary<string, string> _DialogSecurities;

    List<string> _DialogGeneralList;
    Dictionary<string, string> _DialogGenerals;

    List<ActionService.ActionItem> _ActionList;

    /// <summary>
    /// Offsets are written each frame by the button whose world y falls inside its selection band.
    /// Update moves the matching content down by this amount to centre that button. When no button
    /// is in the band, the last written value stays.
    /// </summary>
    [HideInInspector] public float DialogDeltaPosY;
    [HideInInspector] public float ActionDeltaPosY;

    public bool dontDestroyOnLoad;

    RectTransform _DialogRectTransform;
    RectTransform _ActionRectTransform;

    /// <summary>
    /// A list counts as settled and starts snapping once its scroll speed, in either direction, is
    /// below this value.
    /// </summary>
    public float SpeedSnapTolerance = 100f;

    void Start()
    {
        // Loads the profile first, ahead of every list and text lookup in Start.
        ProfileService.Load();

        // The three preview sets start in the queue. Action buttons dequeue one when they come
        // near the centre and enqueue it back when they leave, so at most three buttons hold a set
        // at once.
        Sets = new Queue<GameObject>(3);
        Sets.Enqueue(_Set1);
        Sets.Enqueue(_Set2);
        Sets.Enqueue(_Set3);

        // Must be fetched before UpdateAudioList, which resizes this rect.
        _DialogRectTransform = _AudioScrollArea.GetComponent<RectTransform>();

        // Dictionary.Add throws on a repeated key, so each category list must hold distinct keys.
        _DialogActions = new Dictionary<string, string>();
        _DialogActionList = ActionService.GetAudioList(ActionService.AudioCategory.ACTION);
        for (int i = 0; i < _DialogActionList.Count; i++)
        {
            _DialogActions.Add(_DialogActionList[i], LocalService.Text(_DialogActionList[i]));
        }

        _DialogRecons = new Dictionary<string, string>();
        _DialogReconList = ActionService.GetAudioList(ActionService.AudioCategory.SCOUT);
        for (int i = 0; i < _DialogReconList.Count; i++)
        {
            _DialogRecons.Add(_DialogReconList[i], LocalService.Text(_DialogReconList[i]));
        }

        _DialogSecurities = new Dictionary<string, string>();
        _DialogSecurityList = ActionService.GetAudioList(ActionService.AudioCategory.SECURITY);
        for (int i = 0; i < _DialogSecurityList.Count; i++)
        {
            _DialogSecurities.Add(_DialogSecurityList[i], LocalService.Text(_DialogSecurityList[i]));
        }

        _DialogGenerals = new Dictionary<string, string>();
        _DialogGeneralList = ActionService.GetAudioList(ActionService.AudioCategory.GENERAL);
        for (int i = 0; i < _DialogGeneralList.Count; i++)
        {
            _DialogGenerals.Add(_DialogGeneralList[i], LocalService.Text(_DialogGeneralList[i]));
        }

        // Runs only after all four dictionaries are filled, since the Load methods read the button
        // text from them.
        UpdateAudioList();

        // Starting offset: Update keeps easing the action content down by this amount until an
        // action button enters its band and writes its own y.
        ActionDeltaPosY = 100f;

        Index = 1;

        LoadActionList();
    }

    /// <summary>
    /// Queue of free preview sets, shared with every CreateAction_UI_ActionButton.
    /// </summary>
    public Queue<GameObject> Sets;

    [SerializeField] GameObject _Set1;
    [SerializeField] GameObject _Set2;
    [SerializeField] GameObject _Set3;

    void Update()
    {
        if(DebugMode)
        {
            // Rebuilt from scratch each frame while DebugMode is on.
            _DebugText.text = "Debug:\n";
            _DebugText.text += AudioKeySellected + "\n";
            _DebugText.text += AudioStringSellected + "\n";
            if(ActionItem != null)
            {
                _DebugText.text += ActionItem.title;
            }
        }

        // Snapping starts only once a drag or fling has slowed below the tolerance. StopMovement
        // then cancels the remaining inertia so the ScrollRect does not fight the lerp.
        if (_AudioScrollRect.velocity.y < SpeedSnapTolerance && _AudioScrollRect.velocity.y > -SpeedSnapTolerance)
        {
            _AudioScrollRect.StopMovement();

            // Each frame this moves a fraction Time.deltaTime*10 of the remaining offset, about
            // 17% at 60 fps. A button 1 unit above centre reports y = 1, so the content moves down
            // about 0.17, and the step shrinks as the reported y nears 0.
            _DialogRectTransform.position = Vector3.Lerp(_DialogRectTransform.position, new Vector3(_DialogRectTransform.position.x, _DialogRectTransform.position.y - DialogDeltaPosY, _DialogRectTransform.position.z), Time.deltaTime * 10f);
        }

        if (_ActionScrollRect.velocity.y < SpeedSnapTolerance && _ActionScrollRect.velocity.y > -SpeedSnapTolerance)
        {
            _ActionScrollRect.StopMovement();

            // Same easing for the action list, using the offset the action buttons report.
            _ActionRectTransform.position = Vector3.Lerp(_ActionRectTransform.position, new Vector3(_ActionRectTransform.position.x, _ActionRectTransform.position.y - ActionDeltaPosY, _ActionRectTransform.position.z), Time.deltaTime * 10f);
        }
    }

    /// <summary>
    /// Destroys the current audio buttons and rebuilds them for AudioCategorySellected; a category
    /// without a case leaves the list empty.
    /// </summary>
    public void UpdateAudioList()
    {
        ClearAudioList();

        switch(AudioCategorySellected)
        {
            case (ActionService.AudioCategory.ACTION):

                LoadDialogActionList();

            break;

            case (ActionService.AudioCategory.GENERAL):

                LoadDialogGeneralList();

            break;

            case (ActionService.AudioCategory.SCOUT):

                LoadDialogReconList();

            break;

            case (ActionService.AudioCategory.SECURITY):

                LoadDialogSecurityList();

            break;
        }
    }

    void ClearAudioList()
    {
        // Detaching first is required because Destroy only takes effect at the end of the frame;
        // without it childCount would never drop and the loop would not end.
        while(_AudioButtonsRoot.transform.childCount > 0)
        {
            Transform _Child = _AudioButtonsRoot.transform.GetChild(0);
            _Child.transform.parent = null;
            Destroy(_Child.gameObject);
        }
    }

    void LoadDialogActionList()
    {
        // Three empty 150-unit rows are kept above and below the entries. With 4 entries the
        // height is (4+6)*150 = 1500, the first centre is 750 - 75 - 450 = 225, and the rest
        // follow at 75, -75 and -225.
        float _Height = (_DialogActionList.Count + 6) * 150;
        _DialogRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _Height);

        float _PosY = (_Height / 2f) - (0.5f * 150f) - (3f * 150f);

        for (int a = 0; a < _DialogActionList.Count; a++)
        {
            GameObject _go = GameObject.Instantiate(_AudioButtonPrefab);

            _go.GetComponent<CreateAction_UI_AudioButton>().Key = _DialogActionList[a];
            _go.GetComponent<CreateAction_UI_AudioButton>().SetText(_DialogActions[_DialogActionList[a]]);
            _go.transform.SetParent(_AudioButtonsRoot.transform);
            // Local position and scale are set after parenting, because parenting keeps the world
            // position and so changes these local values.
            _go.transform.localPosition = new Vector3(0f, _PosY, 0f);
            _go.transform.localScale = new Vector3(1f, 1f, 1f);

            _PosY -= 150f;
        }
    }

    void LoadDialogGeneralList()
    {
        // Same layout as LoadDialogActionList: 150 units per row plus three padding rows at each
        // end.
        float _Height = (_DialogGeneralList.Count + 6) * 150;
        _DialogRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _Height);

        float _PosY = (_Height / 2f) - (0.5f * 150f) - (3f * 150f);

        for (int a = 0; a < _DialogGeneralList.Count; a++)
        {
            GameObject _go = GameObject.Instantiate(_AudioButtonPrefab);

            _go.GetComponent<CreateAction_UI_AudioButton>().Key = _DialogGeneralList[a];
            _go.GetComponent<CreateAction_UI_AudioButton>().SetText(_DialogGenerals[_DialogGeneralList[a]]);
            _go.transform.parent = _AudioButtonsRoot.transform;
            _go.transform.localPosition = new Vector3(0f, _PosY, 0f);
            _go.transform.localScale = new Vector3(1f, 1f, 1f);

            _PosY -= 150f;
        }
    }

    void LoadDialogReconList()
    {
        float _Height = (_DialogReconList.Count + 6) * 150;
        _DialogRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _Height);

        float _PosY = (_Height / 2f) - (0.5f * 150f) - (3f * 150f);

        for (int a = 0; a < _DialogReconList.Count; a++)
        {
            GameObject _go = GameObject.Instantiate(_AudioButtonPrefab);

            _go.GetComponent<CreateAction_UI_AudioButton>().Key = _DialogReconList[a];
            _go.GetComponent<CreateAction_UI_AudioButton>().SetText(_DialogRecons[_DialogReconList[a]]);
            _go.transform.parent = _AudioButtonsRoot.transform;
            _go.transform.localPosition = new Vector3(0f, _PosY, 0f);
            _go.transform.localScale = new Vector3(1f, 1f, 1f);

            _PosY -= 150f;
        }
    }

    void LoadDialogSecurityList()
    {
        float _Height = (_DialogSecurityList.Count + 6) * 150;
        _DialogRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _Height);

        float _PosY = (_Height / 2f) - (0.5f * 150f) - (3f * 150f);

        for (int a = 0; a < _DialogSecurityList.Count; a++)
        {
            GameObject _go = GameObject.Instantiate(_AudioButtonPrefab);

            _go.GetComponent<CreateAction_UI_AudioButton>().Key = _DialogSecurityList[a];
            _go.GetComponent<CreateAction_UI_AudioButton>().SetText(_DialogSecurities[_DialogSecurityList[a]]);
            _go.transform.parent = _AudioButtonsRoot.transform;
            _go.transform.localPosition = new Vector3(0f, _PosY, 0f);
            _go.transform.localScale = new Vector3(1f, 1f, 1f);

            _PosY -= 150f;
        }
    }

    void LoadActionList()
    {
        // Action rows are 450 units apart, with 550 units of space at each end. With 2 actions the
        // height is 2*450 + 650 = 1550, and the centres are 775 - 550 = 225 and -225.
        _ActionList = ActionService.GetActionList();

        // Fetched here rather than in Start; Update relies on it being set by the time it runs.
        _ActionRectTransform = _ActionScrollArea.GetComponent<RectTransform>();

        float _Height = (_ActionList.Count * 450) + 450 + 200;
        _ActionRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _Height);

        float _PosY = (_Height / 2f) - 450f - 100f;

        if(_ActionList != null)
        {
            for (int a = 0; a < _ActionList.Count; a++)
            {
                GameObject _go = GameObject.Instantiate(_ActionButtonPrefab);

                _go.transform.SetParent(_ActionButtonsRoot.transform);
                _go.transform.localPosition = new Vector3(0f, _PosY, 0f);
                _go.transform.localScale = new Vector3(1f, 1f, 1f);

                _PosY -= 450f;

                CreateAction_UI_ActionButton _ui = _go.GetComponent<CreateAction_UI_ActionButton>();
                // The button's own Start reads ActionItem to set its label and build its command
                // list, and Start runs only after this assignment.
                _ui.ActionItem = _ActionList[a];
            }
        }
    }

    /// <summary>
    /// Looks the key up in the current category's dictionary. A key missing from that dictionary
    /// throws KeyNotFoundException, and a category without a case returns an empty string.
    /// </summary>
    public string GetAudioText(string _key)
    {
        switch (AudioCategorySellected)
        {
            case (ActionService.AudioCategory.ACTION):

                return _DialogActions[_key];

            case (ActionService.AudioCategory.GENERAL):

                return _DialogGenerals[_key];

            case (ActionService.AudioCategory.SCOUT):

                return _DialogRecons[_key];

            case (ActionService.AudioCategory.SECURITY):

                return _DialogSecurities[_key];
        }

        return string.Empty;
    }

    /// <summary>
    /// Skips the call while the tick is still playing, so several buttons reporting the same
    /// change, or changes in quick succession, do not stack sounds.
    /// </summary>
    public void PlaySellectionEffect()
    {
        if (!SoundService.Playing("ActionTicker"))
        {
            SoundService.Play("ActionTicker");
        }
    }

    public void PlayButtonEffect()
    {
        if (!SoundService.Playing("GenericButton"))
        {
            SoundService.Play("GenericButton");
        }
    }

    #region Singleton
    /// <summary>
    /// Global access for the buttons and the other screen scripts, which call it from Start and
    /// Update; both run after this Awake.
    /// </summary>
    public static CreateAction_Scene Instance { get { return instance; } }
    static CreateAction_Scene instance = null;

    void Awake()
    {
        // If several instances exist, the last one to wake wins.
        instance = this;
    }

    void OnDestroy()
    {
        // Cleared so that calls after this object is destroyed get null instead of a destroyed
        // object.
        instance = null;
    }
    #endregion
}
