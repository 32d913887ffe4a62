/*
 * Asset that holds a seeded mission grid. SetUp adds a one-cell border around the requested size
 * and marks border cells -3 in GridTiles. It gives the start cell type -1 and the other interior
 * cells -2, then places each AR_Tiles index on a random empty interior cell. Reset clears only the
 * isSetUp flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AR/MissionMode/GridObjects/TileGrid")]
public class SO_ARMissionGrid : ScriptableObject
{
    public bool isSetUp = false;

    public int Seed;

    public int gridSizeX = 5;
    
    public int gridSizeY = 5;

    public int startIndex;
    
    public int actualGridSizeX;
    
    public int actualGridSizeY;

    public float CellSize = 1.0f;

    public float halfcell;

    public int[] GridTiles;
    public int[] GridTileType;

    public WorldTileSetSROBJ TileSet;
    
    public ARMissionContainer myARMissionContainer;

    public void Reset()
    {
        isSetUp = false;
    }

    public void SetUp(int newSeed, int GridX, int GridY)
    {
        gridSizeX = GridX;
        gridSizeY = GridY;

        Seed = newSeed;

        isSetUp = true;

        actualGridSizeX = gridSizeX + 2;
        actualGridSizeY = gridSizeY + 2;
        halfcell = CellSize / 2;
        // Seeding makes the placement repeat for the same seed, size and tile count.
        UnityEngine.Random.InitState(Seed);

        GridTiles = new int[(actualGridSizeX * actualGridSizeY)];
        GridTileType = new int[(actualGridSizeX * actualGridSizeY)];
        float halfX = ((float)(actualGridSizeX) / 2.0f);
        float halfY = ((float)(actualGridSizeY) / 2.0f);
        for (int y = 0; y < actualGridSizeY; y++)
        {
            for (int x = 0; x < actualGridSizeX; x++)
            {
                // Border cells keep GridTileType 0, the same as mission 0, so GridTiles has to be
                // checked first.
                if (x == 0 || y == 0 || x == actualGridSizeX - 1 || y == actualGridSizeY - 1) GridTiles[(y * actualGridSizeX) + x] = -3;
                else
                {
                    // The start is the middle column of the first interior row: width 7 gives x 3,
                    // y 1 and index 10.
                    if (x == actualGridSizeX / 2 && y == 1)
                    {
                        startIndex = (y * actualGridSizeX) + x;
                        GridTileType[(y * actualGridSizeX) + x] = -1;
                    }
                    else
                    {
                        GridTileType[(y * actualGridSizeX) + x] = -2;
                    }
                }
            }
        }
        myARMissionContainer.ActiveIndex = -1;

        for (int i = 0; i < myARMissionContainer.AR_Tiles.Length; ++i)
        {
            bool placeComplete = false;

            // Retries until it finds an empty cell; it ends only if there are at most gridSizeX *
            // gridSizeY - 1 tiles.
            while (!placeComplete)
            {
                // The upper bound is exclusive, so only interior cells are chosen.
                int x = UnityEngine.Random.Range(1, actualGridSizeX - 1);
                int y = UnityEngine.Random.Range(1, actualGridSizeY - 1);

                if (GridTileType[(y * actualGridSizeX) + x] == -2)
                {
                    GridTileType[(y * actualGridSizeX) + x] = i;
                    placeComplete = true;
                }
            }
        }
    }
}
