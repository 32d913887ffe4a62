/*
 * Runs the mission setup screen. Start loads world and mission assets from Resources as
 * instantiated copies, the difficulty buttons set a recon bonus, and LoadMission begins the exit
 * sequence. Update acts as a small state machine: it speaks the waiting line once, and after
 * LoadMission sets TALKING it starts the LoadMiss coroutine exactly once. LoadMiss picks a seed
 * and a mission, shows flavour text through PhasmaHelp and waits for it, then passes world,
 * mission, difficulty, grid limits and seed to PersistentLevelData before loading SceneToLoad.
 * DebugSetUP can force a specific level mission from typed input.
 */
using System.Collections;
using System.Collections.Generic;
using ZalleRia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Holds and Loads Missions
public class MissionSetupPlaceholder : MonoBehaviour
{
    private enum State
    {
        IDLE,
        WAITING,
        TALKING,
        EXITING
    }

    public bool RandomSeed = true;

    [Header("DEBUG / TEST VARS")]
    public bool UesAllMissions;
    //Stepping Stone --> Temporary, use the inspector
    public int GridXMax = 5, GridYMax = 5;

    public bool OverideLevel = false;
    public int levelOverride = 0;
    public Text InputText;
    [Header("DEBUG END")]

    public GameObject LoadImage;
    public Transform PCanvas;

    // String Based varsS
    public Text FlavorText;
    public Text MissionObjectiveText;
    public Text PlanetName;
    public bool Load = false;
    public string SceneToLoad;
    public int seed = 0;
    public string ActiveWorldName = " ";
    public int worldIndex;
    public int missionIndex;
    public int diffaculty = 0;

    //0 = easy, 1 = medium, 2 = hard, plus ReconPlus increases recon amount
    public int ReconPlus;
    public ShortButton EasyButton;
    public ShortButton MidButton;
    public ShortButton HardButton;

    //Storing our Different Levels to Load
    public List<WorldTileSetSROBJ> WorldObjects;

    //Differeing Object Lists for Overload purposes 

    //Storing our Easy Mission Objects 
    public List<MissionTypeSROBJ> EasyMissionObjects;

    public List<MissionTypeSROBJ> LevelMissions;

    public List<MissionTypeSROBJ> MidMissionObjects;

    //Storing out Hard Mission Objects
    public List<MissionTypeSROBJ> HardMissionObjects;

    private State state = State.IDLE;

    // Use this for initialization
    void Start()
    {
        // Unloads unused assets and forces a garbage collection before this screen loads its own
        // assets.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        EasyButton.show((t) => { EasyButtonPress(); });
        MidButton.show((t) => { MidButtonPress(); });
        HardButton.show((t) => { HardButtonPress(); });

        // Runs before the lists are built, which works because it touches only the buttons and
        // ReconPlus.
        MidButtonPress();       //default Level difficulty

        //Setup World and Mission Lists
        WorldObjects = new List<WorldTileSetSROBJ>();
        // These lists are replaced with empty ones, dropping any inspector entries. LevelMissions
        // is not reset, so level missions loaded below are appended after whatever the inspector
        // holds.
        EasyMissionObjects = new List<MissionTypeSROBJ>();
        MidMissionObjects = new List<MissionTypeSROBJ>();
        HardMissionObjects = new List<MissionTypeSROBJ>();

        //World Population ... > Checks off the Scriptables found in the Assets/Resources/WorldTileSet/.... 
        //** Note Resource Dir is hardcoded in Unity.. 

        Object[] load = Resources.LoadAll("WorldTileSets/", typeof(WorldTileSetSROBJ));

        foreach (Object loadObj in load)
        {
            Debug.Log(loadObj.ToString());
            // Instantiate gives this screen its own copy of each asset, so later edits such as the
            // ReconTiles change do not alter the asset itself.
            WorldObjects.Add(Instantiate(loadObj as WorldTileSetSROBJ));
        }

        // The first loaded world names the Resources folder from which level missions are loaded,
        // as ActiveWorldName + "/Missions".
        if (WorldObjects[0] != null)
        {
            ActiveWorldName = WorldObjects[0].WorldAssetName;
        }
        else
        {
            Debug.Log("No World Objects Found");
        }

        //Neutral Missions -> WIP Not Fully called but will be placeholder for mission selction screen
        load = Resources.LoadAll("MissionTypes/Easy");
        foreach (Object loadObj in load)
        {
            EasyMissionObjects.Add(Instantiate(loadObj as MissionTypeSROBJ));
        }

        load = Resources.LoadAll(ActiveWorldName + "/Missions");
        foreach (Object loadObj in load)
        {
            LevelMissions.Add(Instantiate(loadObj as MissionTypeSROBJ));
        }

        //Level Missions -> WIP Not Fully called but will be placeholder for mission selction screen
        load = Resources.LoadAll("MissionTypes/Mid");
        foreach (Object loadObj in load)
        {
            MidMissionObjects.Add(Instantiate(loadObj as MissionTypeSROBJ));
        }

        load = Resources.LoadAll("MissionTypes/Hard");
        foreach (Object loadObj in load)
        {
            HardMissionObjects.Add(Instantiate(loadObj as MissionTypeSROBJ));
        }
    }


    void Update()
    {
        // IDLE lasts one frame: the waiting line is spoken once, and the state stays WAITING until
        // LoadMission sets TALKING.
        if (state == State.IDLE)
        {
            RobotDeviceCommand.Speak("SWS_SETUP_waiting_01");
            state = State.WAITING;
        }
        else if (state == State.TALKING)
        {
            // Switching to EXITING before starting the coroutine means it is started only once;
            // nothing in this class leaves EXITING.
            state = State.EXITING;
            StartCoroutine(LoadMiss());
        }
    }

    /// <summary>
    /// Easy, mid and hard set ReconPlus to 0, 1 and 2, and LoadMiss adds it to the chosen mission's
    /// ReconTiles.
    /// </summary>
    public void EasyButtonPress()
    {
        EasyButton.glow();
        MidButton.unglow();
        HardButton.unglow();
        ReconPlus = 0;
    }

    public void MidButtonPress()
    {
        EasyButton.unglow();
        MidButton.glow();
        HardButton.unglow();
        ReconPlus = 1;
    }

    public void HardButtonPress()
    {
        EasyButton.unglow();
        MidButton.unglow();
        HardButton.glow();
        ReconPlus = 2;
    }

    public void BackButton()
    {
        SceneService.LoadScene("ModeSelection");
    }

    public void LoadMission()
    {
        // Only sets the state; Update picks it up on the next frame and starts LoadMiss.
        state = State.TALKING;
        SoundService.FadeStop("Ambient_hum",0.5f);
        EasyButton.gameObject.SetActive(false);
        MidButton.gameObject.SetActive(false);
        HardButton.gameObject.SetActive(false);
    }

    //Moved this code to a coroutine so that the loading screen could fully display and sync with phasma
    IEnumerator LoadMiss()
    {
        //Random Level Set up    
        if (RandomSeed)
        {
            // UnityEngine.Random.Range with ints excludes the maximum, so int.MaxValue itself is
            // never drawn.
            seed = Random.Range(int.MinValue, int.MaxValue);
        }

        if (OverideLevel)
        {
            // Applied after the random seed, so an override always uses this fixed seed.
            seed = -775048949; //Easy seeds
        }

        if (UesAllMissions)
        {
            missionIndex = Random.Range(0, LevelMissions.Count);
        }


        string flavor_text = "F TEXT";


        // With neither flag set, the planet name, flavour text and objective come from
        // EasyMissionObjects at missionIndex, while the mission passed on below is picked by
        // diffaculty.
        if (!OverideLevel && !UesAllMissions)
        {

            PlanetName.text = WorldObjects[worldIndex].WorldName;
            flavor_text = EasyMissionObjects[missionIndex].MissionSnippets[Random.Range(0, EasyMissionObjects[missionIndex].MissionSnippets.Length)];
            MissionObjectiveText.text =  EasyMissionObjects[missionIndex].ObjectiveText;
        }
        else if (OverideLevel)
        {
            PlanetName.text = WorldObjects[worldIndex].WorldName;
            if (levelOverride < LevelMissions.Count)
            {
                flavor_text = LevelMissions[levelOverride].MissionSnippets[Random.Range(0, LevelMissions[levelOverride].MissionSnippets.Length)];
                MissionObjectiveText.text = LevelMissions[levelOverride].ObjectiveText;
            }
            else
            {
                Debug.LogError("LEVEL OVER RIDE OUT OF RANGE");
            }
        }
        else
        {
            // Random-mission mode leaves PlanetName unchanged.
            flavor_text = LevelMissions[missionIndex].MissionSnippets[Random.Range(0, LevelMissions[missionIndex].MissionSnippets.Length)];
            MissionObjectiveText.text = LevelMissions[missionIndex].ObjectiveText;
        }

        LoadImage.SetActive(true);
        PhasmaHelp.HideContinueButton();
        PhasmaHelp.ShowWithPhasma(flavor_text, (r) =>
        {
        });

        // Waits one second, then polls each frame until PhasmaHelp.instance.roll turns false.
        yield return new WaitForSeconds(1);
        while (PhasmaHelp.instance.roll)
        {
            yield return null;
        }

        PhasmaHelp.instance.gameObject.transform.SetParent(PCanvas);

        MissionTypeSROBJ Temp = new MissionTypeSROBJ();

        if (!OverideLevel && !UesAllMissions)
        {
            // A diffaculty outside 0-2 matches no branch and leaves Temp as the newly created
            // object.
            if (diffaculty == 0)
            {
                Temp = EasyMissionObjects[missionIndex];
            }

            if (diffaculty == 1)
            {
                Temp = MidMissionObjects[missionIndex];
            }

            if (diffaculty == 2)
            {
                Temp = HardMissionObjects[missionIndex];
            }
        }
        else if (OverideLevel)
        {
            Temp = LevelMissions[levelOverride];
        }
        else
        {
            Debug.Log("Loading Mission " + missionIndex);
            //Overide Random for true Mission Select Menu
            Temp = LevelMissions[missionIndex];
        }

        //Mission Difficulty Setting
        diffaculty = 0;

        //Recon Plus Changer Based on DIff Selection
        Temp.ReconTiles += ReconPlus;

        // diffaculty has already been reset to 0, so setInfo receives difficulty 0. Temp carries
        // ReconTiles raised by ReconPlus; for example, 3 becomes 4 on mid.
        Debug.Log("Loading Mission " + Temp.name);
        FindObjectOfType<PersistentLevelData>().setInfo(WorldObjects[worldIndex], Temp, diffaculty, GridXMax, GridYMax, seed);

        SceneService.LoadScene(SceneToLoad);
    }


    //Mission Seed Override so we can debug 
    public void DebugSetUP()
    {
        string InString = InputText.text;

        Debug.Log("DebugSetUp");
        if (!string.IsNullOrEmpty(InString))
        {
            // TryParse sets levelOverride to 0 and returns false on failure. The override is kept
            // only for an index from 0 to LevelMissions.Count - 1: with five level missions, "3"
            // enables it and "7" turns it off. Empty input leaves OverideLevel unchanged.
            OverideLevel = int.TryParse(InString, out levelOverride);

            if (OverideLevel == true && levelOverride >= 0 && levelOverride < LevelMissions.Count)
            {
                Debug.Log("Level loading = " + levelOverride);
            }
            else
            {
                OverideLevel = false;
            }
        }
    }
}
