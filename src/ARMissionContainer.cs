/*
 * Stores a mission's tiles and lays them out on a seeded grid. initialize wraps each tile prefab
 * in an AR_TileInfo holding fresh saved state, then calls SetUpMissionGrid, which rebuilds the
 * grid arrays and places each tile index on a free interior cell. The AR scene reads
 * AR_Tiles[ActiveIndex], so ActiveIndex must be set to a valid tile before that scene starts.
 */
using ZalleRia;
using UnityEngine;

[CreateAssetMenu(menuName = "AR/Mission/MissionContainer")]
public class ARMissionContainer : ScriptableObject
{
    public bool setUp = false;
    public int ActiveIndex = 0;
    public AR_TileInfo[] AR_Tiles;
    public int[] GridTiles;
    public int[] GridTileType;
    public int startIndex;
    public int Seed;


    public int actualGridSizeX;
    public int actualGridSizeY;

    public void Reset()
    {
        AR_Tiles = null;
    }

    public void initialize(GameObject[] NewTiles, int NewSeed,int GridX, int GridY)
    {
        // Each entry must carry an AR_TileContainer whose Tile has an ARTileBuilder; the Info
        // built from it starts with every identify object and data tape marked active.
        AR_Tiles = new AR_TileInfo[NewTiles.Length];
        for(int i =0;i < NewTiles.Length; i++)
        {
            AR_Tiles[i] = ScriptableObject.CreateInstance<AR_TileInfo>();
            AR_Tiles[i].tilePrefab = NewTiles[i].GetComponent<AR_TileContainer>().Tile;
            AR_Tiles[i].TileInfo = new AR_TileElement.Info(AR_Tiles[i].tilePrefab.GetComponent<ARTileBuilder>());
        }
        ActiveIndex = -1;
        setUp = false;
        SetUpMissionGrid(NewSeed, GridX, GridY);
    }

    public void SetUpMissionGrid(int newSeed, int GridX, int GridY)
    {
        int sizeX = GridX;
        int sizeY = GridY;
        Seed = newSeed;
        setUp = true;

        // A one-cell border is added on each side: GridX 3 and GridY 3 give a 5 by 5 grid of 25
        // cells, 9 of them interior.
        actualGridSizeX = sizeX + 2;
        actualGridSizeY = sizeY + 2;

        float waterTile = 0.5f;

        // Seeding Unity's global generator makes a given seed reproduce the same layout, and it
        // also resets the sequence for every other Random caller.
        UnityEngine.Random.InitState(Seed);

        GridTiles = new int[actualGridSizeX * actualGridSizeY];
        GridTileType = new int[actualGridSizeX * actualGridSizeY];
        float halfX = (actualGridSizeX / 2f);
        float halfY = (actualGridSizeY / 2f);

        for (int y = 0; y < actualGridSizeY; y++)
        {
            for (int x = 0; x < actualGridSizeX; x++)
            {
                // Border cells get -3 in GridTiles; interior cells are classed in GridTileType as
                // -1 for the start cell and -2 for free.
                if (x == 0 || y == 0 || x == (actualGridSizeX - 1) || y == (actualGridSizeY - 1))
                {
                    GridTiles[(y * actualGridSizeX) + x] = -3;
                }
                else if (x == actualGridSizeX / 2 && y == 1)
                {
                    // The start sits in the middle column of the first interior row; in the 5 by 5
                    // example that is x 2, y 1, index 7.
                    startIndex = (y * actualGridSizeX) + x;
                    GridTileType[(y * actualGridSizeX) + x] = -1;
                }
                else
                {
                    GridTileType[(y * actualGridSizeX) + x] = -2;
                }
            }
        }
        ActiveIndex = -1;
        for (int i = 0; i < AR_Tiles.Length;i++)
        {
            var placedTile = false;
            while (!placedTile)
            {
                // Integer Random.Range excludes its upper bound, so only interior coordinates from
                // 1 to size minus 2 are drawn. The loop retries until it hits a free cell, so
                // there must be at least as many free interior cells as tiles.
                int randX = Random.Range(1, (actualGridSizeX - 1));
                int randY = Random.Range(1, (actualGridSizeY - 1));
                if (GridTileType[(randY * actualGridSizeX) + randX] == -2)
                {
                    GridTileType[(randY * actualGridSizeX) + randX] = i;
                    placedTile = true;
                }
            }


        }

    }

}
