using UnityEngine;

[System.Serializable]
public class AR_TileInfo : ScriptableObject
{
    public string name;

    public bool IsMission;

    public GameObject tilePrefab;
    public AR_TileElement.Info TileInfo;

    /// <summary>
    /// Builds a new Info and copies four flags into it from the ARTileBuilder on Tile.
    /// </summary>
    public AR_TileInfo(GameObject Tile)
    {
        tilePrefab = Tile;
        TileInfo = new AR_TileElement.Info();
        TileInfo.DataTapesActive = Tile.GetComponent<ARTileBuilder>().TileInfo.DataTapesActive;
        TileInfo.IDActive = Tile.GetComponent<ARTileBuilder>().TileInfo.IDActive;
        TileInfo.ObjectiveIdentified = Tile.GetComponent<ARTileBuilder>().TileInfo.ObjectiveIdentified;
        TileInfo.ObjectiveComplete = Tile.GetComponent<ARTileBuilder>().TileInfo.ObjectiveComplete;
    }

}
