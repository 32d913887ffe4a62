using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "ScriptableObject/NewMissionType")]
public class MissionTypeSROBJ : ScriptableObject {
    /// <summary>
    /// BuildingList places the EventTiles list on the grid; TileGridManager has no rule for any
    /// other value.
    /// </summary>
    public enum MissionType{
        ClearAllEventTiles,
        BuildingList
    };

    /// <summary>
    /// The order of these values matters wherever they are matched against other data, so add new
    /// ones at the end.
    /// </summary>
    public enum MissionTileType {  //! #####These correspond to the ESROBJTileSet.cs  #####
        Building_SA,    //Shoot And Infltrate
        Building_S,     //Shoot
        Ship_SE,        //Shoot And Escape
        Ship_EA,        //Escape And Infltrate
        Ship_A,
        Ship_S,
        Equipment_SA,   //Shoot Abd Infiltrate
        Equipment_EA,    //Escape Abd Infiltrate
        Equipment_E,     //Escape
        Equipment_A
    }; //If we need to add a event to a specific mission type that uses specificly unique events, then this can be expanded upon, but in general we should be able to use the same mission events for about 80% of the mission types.
       //Mission types will define what type of missions we will build on the grid system, but that is also defined by the nondefault missions, ie in levelbuild if default mission we shuffle defaultmissions
       //        [] [] []
       //        [] [] []
       //        [] [] []
       // To decorate events in a specific arangement
    [Header("Mission Name")]
    public string MissionName;
    [Header("Mission Flavor Text")]
    [TextArea(1,3)]
    public string[] MissionSnippets;
    [Header("Mission Objective Text")]
    public string ObjectiveText;
    [Header("Event Tiles")]
    public List<MissionTileType> EventTiles;
    /// <summary>
    /// Entries line up with EventTiles by index; OnValidate keeps both lists the same length.
    /// </summary>
    [Header("Event Tile Override - Force a specific tile spawn")]
    public List<int> EventTileOverRide;
    [Header("Number of recon Tiles")]
    [Range(0,10)]
    public int ReconTiles = 3;

    public MissionType MyMissionType;

    //Keep one override entry per event tile, -1 means no override
    void OnValidate() {
        if (EventTiles.Count > EventTileOverRide.Count) {
            int missingCount = EventTiles.Count - EventTileOverRide.Count;
            for (int i = 0; i < missingCount; i++) {
                // Missing slots are filled with -1 so every event tile has an override entry.
                EventTileOverRide.Add(-1);
            }
        } else if (EventTiles.Count < EventTileOverRide.Count) {
            // Extra overrides past EventTiles.Count are dropped, and the earlier entries keep
            // their index.
            List<int> oldOverrides = EventTileOverRide;
            EventTileOverRide = new List<int>();
            for (int i = 0; i < EventTiles.Count; i++) {
                EventTileOverRide.Add(oldOverrides[i]);
            }
        }
    }
}
