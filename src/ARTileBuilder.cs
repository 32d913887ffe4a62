/*
 * Applies a tile's saved Info to the tile's own children. Objects the state marks as gone are
 * destroyed. Surviving data tapes get their index and the Info, so collecting one writes back into
 * the shared state.
 */
using ZalleRia;
using UnityEngine;

public class ARTileBuilder : MonoBehaviour
{
    public AR_TileElement.Info TileInfo;
    public GameObject[] AR_Identifies;
    public GameObject[] DataTapes;

    public void buildTile()
    {
        if(AR_Identifies.Length > 0)
        {
            // Once the objective is identified, every identify object goes; before that, only
            // those flagged inactive. Both loops index AR_Identifies by IDActive's length, so the
            // two arrays must match.
            if (!TileInfo.ObjectiveIdentified)
            {
                for (int i = 0; i < TileInfo.IDActive.Length; i++)
                {
                    if (!TileInfo.IDActive[i])
                    {
                        Destroy(AR_Identifies[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < TileInfo.IDActive.Length; i++)
                {
                    Destroy(AR_Identifies[i]);
                }
            }
        }
        
        if(DataTapes.Length > 0)
        {
            for (int i = 0; i < TileInfo.DataTapesActive.Length; i++)
            {
                if (!TileInfo.DataTapesActive[i])
                {
                    Destroy(DataTapes[i]);
                }
                else
                {
                    DataTapes[i].GetComponent<AR_DataTape>().SetUp(i, TileInfo);
                }
            }
        }
        else
        {
            Debug.Log(transform.name + " Has No Data Tapes Set!!!");
        }
        Debug.Log("Info = " + TileInfo.ToString());
    }
}
