/*
 * Builds a mission-results screen from a PersistentLevelData object found in the scene. It lights
 * up to three action slots and up to five data-tape icons, then moves on to the mode-selection
 * scene. Start does all the work in one pass, and the win text shown through PhasmaHelp carries a
 * callback to LoadNextScene. Where each action lands depends on CompleatedActions, a running count
 * shared by the Access, Engage and Strike steps, so the order of those steps matters.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionEndLogic : MonoBehaviour {

	PersistentLevelData LevelData;
	/// <summary>
	/// Running count of action slots already lit. Each later category starts filling at the slot
	/// after this count.
	/// </summary>
	int CompleatedActions;


	[Header("On Access")]
	public GameObject AccessOneON;
	public GameObject AccessTwoON;
	public GameObject AccessThreeON;

	[Header("On Strike")]
	public GameObject StrikeOneON;
	public GameObject StrikeTwoON;
	public GameObject StrikeThreeON;

	[Header("On Engage")]
	public GameObject EngageOneON;
	public GameObject EngageTwoON;
	public GameObject EngageThreeON;

	[Header("On Tapes")]
	public GameObject DataTapeOneON;
	public GameObject DataTapeTwoON;
	public GameObject DataTapeThreeON;
	public GameObject DataTapeFourON;
	public GameObject DataTapeFiveON;

	[Header("Off Tapes")]
	public GameObject DataTapeOneOFF;
	public GameObject DataTapeTwoOFF;
	public GameObject DataTapeThreeOFF;
	public GameObject DataTapeFourOFF;
	public GameObject DataTapeFiveOFF;

    public string[] MissionWinTexts;
	public Text DataTapeText;
	public string noTapes;

    public string phasmaText = string.Empty;
	// Use this for initialization
	void Start () {

        SoundService.Loop("Music_Menus");

        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length-1 can be picked. When the dialog reports back, the callback leaves through
        // LoadNextScene and ignores the bool.
        PhasmaHelp.ShowWithPhasma(MissionWinTexts[UnityEngine.Random.Range(0, MissionWinTexts.Length)], (bool r) =>
        {
            LoadNextScene();
        });

        LevelData = FindObjectOfType<PersistentLevelData> ();
		CompleatedActions = 0;
		// Access is placed first and starts at slot one, so its count seeds CompleatedActions
		// directly. Values outside 0 to 3 light nothing.
		switch (LevelData.MyMissionInfo.CompletedAccess)
		{
		case 0:
			break;
		case 1:
			AccessOneON.SetActive(true);
			CompleatedActions = 1;
			break;
		case 2:
			AccessOneON.SetActive (true);
			AccessTwoON.SetActive (true);
			CompleatedActions = 2;
			break;
		case 3:
			AccessOneON.SetActive (true);
			AccessTwoON.SetActive (true);
			AccessThreeON.SetActive (true);
			CompleatedActions = 3;
			break;
		default:
			break;
		}




		// Engage with one tick takes the first free slot. For example, Access 1 gives a count of
		// 1, so Engage 1 lights EngageTwoON and raises the count to 2. With two ticks it lights
		// slots one and two when the count is 0, and slots two and three otherwise.
		switch (LevelData.MyMissionInfo.CompletedEngage)
		{
		case 0:
			break;
		case 1:
			if (CompleatedActions < 1)
				EngageOneON.SetActive (true);
			else if (CompleatedActions == 1)
				EngageTwoON.SetActive (true);
			else
				EngageThreeON.SetActive (true);
			CompleatedActions++;
			break;
		case 2:
			if (CompleatedActions < 1)
			{
				EngageOneON.SetActive (true);
				EngageTwoON.SetActive (true);
			} else {
				EngageTwoON.SetActive (true);
				EngageThreeON.SetActive (true);
			}
			CompleatedActions += 2;
			break;
		case 3:
			CompleatedActions += 3;
			EngageOneON.SetActive (true);
			EngageTwoON.SetActive (true);
			EngageThreeON.SetActive (true);
			break;
			default:
			break;
		}

		// Strike uses the same placement as Engage, starting from the count left by Access and
		// Engage. For example, Access 1 plus Engage 1 leaves 2, so Strike 1 lights StrikeThreeON.
		switch (LevelData.MyMissionInfo.CompletedStrike)
		{
		case 0:
			break;
		case 1:
			if (CompleatedActions < 1)
				StrikeOneON.SetActive (true);
			else if (CompleatedActions == 1)
				StrikeTwoON.SetActive (true);
			else
				StrikeThreeON.SetActive (true);
			CompleatedActions++;
			break;
		case 2:
			if (CompleatedActions < 1)
			{
				StrikeOneON.SetActive (true);
				StrikeTwoON.SetActive (true);
			} else {
				StrikeTwoON.SetActive (true);
				StrikeThreeON.SetActive (true);
			}
			CompleatedActions += 2;
			break;
		case 3:
			CompleatedActions += 3;
			StrikeOneON.SetActive (true);
			StrikeTwoON.SetActive (true);
			StrikeThreeON.SetActive (true);
			break;
			default:
			break;
		}

		// Each category has only three slot objects, so a total above three is logged and nothing
		// extra is shown.
		if (CompleatedActions > 3)
			Debug.Log (" Too many Comped Actions");
		// Counts 0 through 5 all set the label to noTapes. Any other count only logs and leaves
		// the label unchanged.
		switch (LevelData.MyMissionInfo.ReconFoundCount)
		{
		case 0:
			DataTapeText.text = noTapes;
			break;
		case 1:
			DataTapeText.text = noTapes;
			break;
		case 2:
			DataTapeText.text = noTapes;
			break;
		case 3:
			DataTapeText.text = noTapes;
			break;
		case 4:
			DataTapeText.text = noTapes;
			break;
		case 5:
			DataTapeText.text = noTapes;
			break;
		default:
			Debug.Log ("Data tape issue!!");
			break;


		}

		// Walks the tape slots the mission has: found tapes show their ON object and the rest show
		// their OFF object. For example, ReconCount 4 with ReconFoundCount 2 turns on tapes one
		// and two as ON and three and four as OFF, and leaves tape five untouched. Indices past 4
		// only log.
		for (int i = 0; i < LevelData.MyMissionInfo.ReconCount; i++)
		{
			if (i < LevelData.MyMissionInfo.ReconFoundCount)
			{
				switch (i)
				{
				case 0:
					DataTapeOneON.SetActive (true);
					break;
				case 1:
					DataTapeTwoON.SetActive (true);
					break;
				case 2:
					DataTapeThreeON.SetActive (true);
					break;
				case 3:
					DataTapeFourON.SetActive (true);
					break;
				case 4:
					DataTapeFiveON.SetActive (true);
					break;
				default:
					Debug.Log ("Data tape gameobject on issue!!");
					break;
				}
			}
			else
			{
				switch (i)
				{
				case 0:
					DataTapeOneOFF.SetActive (true);
					break;
				case 1:
					DataTapeTwoOFF.SetActive (true);
					break;
				case 2:
					DataTapeThreeOFF.SetActive (true);
					break;
				case 3:
					DataTapeFourOFF.SetActive (true);
					break;
				case 4:
					DataTapeFiveOFF.SetActive (true);
					break;
				default:
					Debug.Log ("Data tape gameobject on issue!!");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Destroys the level-data object, if one was found, before loading ModeSelection, so that
	/// object is gone once that scene is running.
	/// </summary>
	public void LoadNextScene()
	{
		if (LevelData != null)
			Destroy (LevelData.gameObject);
		SceneService.LoadScene ("ModeSelection");
	}
	
}
