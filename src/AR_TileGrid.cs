/*
 * At start, builds the tile board from ARMissionContainer data and first initializes the container
 * with a random seed if it isn't set up. Each frame it polls the mobile input and passes the
 * active touch to the TouchCaster. Touched tiles call UpdateActiveTile through their TouchCatcher,
 * which moves the highlight. LoadARScene stores the highlighted tile's index in the container and
 * switches scene.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using ZalleRia;

public class AR_TileGrid : MonoBehaviour
{
    #region Member Variables

    public GameObject[] AR_Tiles;

    public Transform GridAnchor;

    public ARMissionContainer MissionContainer;

    public int GridSizeX = 5, GridSizeY = 5;
    public MobileInputSO ControlerInput;

    public TouchCaster MyCaster;

    public GameObject activeARTile;

    public GameObject BorderOBJ;
    public GameObject GridOBJ;

    public List<GameObject> Tiles;

    #endregion

    #region Unity Functions

    void Start()
    {
        if (!MissionContainer.setUp)
        {
            // The seed is drawn from the whole int range; the upper bound is exclusive.
            MissionContainer.initialize(AR_Tiles, Random.Range(int.MinValue, int.MaxValue), GridSizeX, GridSizeY);
        }

        GenerateGrid();
    }

    void Update()
    {
        ControlerInput.UpdateController();
        if (ControlerInput.TouchCount > 0)
        {
            MyCaster.Cast(ControlerInput.ActiveTouch);
        }
    }

    #endregion

    #region Other Functions

    public void UpdateActiveTile(TouchCatcher.TouchState touchState, GameObject go)
    {
        Debug.Log("Hit GO = " + go.name);

        if (activeARTile == go)
            return;

        // Needs activeARTile to be set already, which GenerateGrid does only when some tile's type
        // equals ActiveIndex.
        activeARTile.GetComponent<AR_Tile>().TurnOff();
        activeARTile = go;
        activeARTile.GetComponent<AR_Tile>().TurnOn();
    }

    public void LoadARScene()
    {
        // The Index comes from GridTileType, so a start cell gives -1: it holds no mission tile,
        // so there is nothing to open.
        int index = activeARTile.GetComponent<AR_Tile>().Index;
        if (index < 0)
            return;
        MissionContainer.ActiveIndex = index;
        SceneManager.LoadScene("AR_MissionTileAR");
    }

    private void GenerateGrid()
    {
        int actualGridSizeX = MissionContainer.actualGridSizeX;
        float halfX = ((float)(actualGridSizeX) / 2.0f);
        float halfY = ((float)(MissionContainer.actualGridSizeY) / 2.0f);
        Tiles = new List<GameObject>();
        for (int i = 0; i < MissionContainer.GridTiles.Length; ++i)
        {
            bool ActiveTile = false;
            // Row-major layout: with actualGridSizeX 7, i = 15 gives x 1 and y 2.
            int x = i % actualGridSizeX;
            int y = i / actualGridSizeX;
            GameObject Object = null;

            Debug.Log("X = " + x + " Y = " + y + "I =" + MissionContainer.GridTiles[i]);
            // -3 marks a border cell, which gets the non-touchable BorderOBJ.
            if (MissionContainer.GridTiles[i] == -3)
            {
                Object = BorderOBJ;
            }
            else
            {
                // -2 is an empty interior cell and gets no object; -1 (the start) and mission
                // indices 0 and up get GridOBJ.
                if (MissionContainer.GridTileType[i] > -2)
                {
                    Object = GridOBJ;
                    AR_Tile tempTile = Object.GetComponent<AR_Tile>();
                    // Index is written on the GridOBJ prefab itself before Instantiate, so the
                    // clone carries the value of this cell.
                    tempTile.Index = MissionContainer.GridTileType[i];
                    if(MissionContainer.ActiveIndex == MissionContainer.GridTileType[i])
                    {
                        ActiveTile = true;
                    }
                }
            }

            // One unit per cell, shifted by half the size: a width of 7 gives halfX 3.5, so x runs
            // from -3.5 to 2.5.
            Vector3 spawnPOS = new Vector3(-halfX + x, 0, -halfY + y);

            if (Object != null)
            {
                Tiles.Add(Instantiate(Object, spawnPOS, Quaternion.identity, GridAnchor));
                if (Object != BorderOBJ)
                {
                    // Only non-border tiles report touches back to UpdateActiveTile.
                    Tiles[Tiles.Count - 1].GetComponent<TouchCatcher>().UseSystemAction(UpdateActiveTile);
                    if (ActiveTile)
                    {
                        activeARTile = Tiles[Tiles.Count - 1];
                        activeARTile.GetComponent<AR_Tile>().TurnOn();
                    }
                }
            }
        }
    }

    #endregion
}
