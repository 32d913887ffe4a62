using UnityEngine;

/// <summary>
/// THIS CONTAINS INFO TO GET US TO THE LEVEL  AND TO GENERATE IT
/// </summary>

public class PersistentLevelData : MonoBehaviour {

    public MissionInfo MyMissionInfo;
    public MissionTypeSROBJ ActiveMissionType;
    public WorldTileSetSROBJ ActiveWorldTileSet;

    public bool GameOver;


    /// <summary>
    /// A new MissionInfo is made each time the component is enabled, which drops any mission state
    /// built so far.
    /// </summary>
    void OnEnable () {
        MyMissionInfo = new MissionInfo();
    }

    void Start() {
        // Survives scene loads so the mission setup reaches the level scene.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Only the fields set here are filled in; recon counts and event tile lists are left
    /// untouched.
    /// </summary>
    public void setInfo(WorldTileSetSROBJ worldTileSet, MissionTypeSROBJ missionType, int startingDiffaculty, int GridX, int GridY, int seed) {

        MyMissionInfo.Seed = seed;
        MyMissionInfo.World = worldTileSet;
        MyMissionInfo.Mission = missionType;
        MyMissionInfo.StartingDifficulty = startingDiffaculty; //IE this is a easy mission, this is a hard mission, choose your honor
        MyMissionInfo.GridXMax = GridX;
        MyMissionInfo.GridYMax = GridY;


        ActiveMissionType = missionType;
        ActiveWorldTileSet = worldTileSet;
    }
}
