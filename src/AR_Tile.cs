/*
 * Switches a highlight object on and off and keeps at most one spawned object under TileObjectPOS;
 * a new spawn destroys the old one.
 */
using UnityEngine;

public class AR_Tile : MonoBehaviour
{
    public GameObject GridEffect;
    public Transform TileObjectPOS;

    public int Index = -1;

    private GameObject GO;

    public void TurnOn()
    {
        GridEffect.SetActive(true);
    }

    public void TurnOff()
    {
        GridEffect.SetActive(false);
    }

    public void SpawnTileOBJ(GameObject _GO)
    {
        if (GO != null)
        {
            Destroy(GO);
        }

        GO = Instantiate(_GO, TileObjectPOS);
    }

    public void RemoveTileOBJ()
    {
        if (GO != null)
        {
            Destroy(GO);
        }
    }
}
