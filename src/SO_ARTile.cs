/*
 * Asset for one tile: its mission text, type, completion flag, and the model and grid objects
 * shown for it. RESET clears only the completion flag.
 */
using UnityEngine;

public class SO_ARTile : ScriptableObject {

    public string missionText;
    public bool complete;
    public TileType MyTileType;
    public enum TileType
    {
        Ambient,
        Recon,
        Strike,
        Access,
        Engage
    }
    public GameObject TileModel;
    public GameObject MissionGridOBJ;   //Objs for Grid UI Items
    public GameObject CompleteGridOBJ;

    public void RESET()
    {
        complete = false;
    }
}
