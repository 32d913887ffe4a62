/*
 * Wraps a tile prefab; ARMissionContainer.initialize reads its Tile field.
 */
using ZalleRia;
using UnityEngine;

public class AR_TileContainer : MonoBehaviour
{
    public GameObject Tile;
    public AR_TileElement.Info TileInfo;
}
