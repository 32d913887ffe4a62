/*
 * Builds a mission's tile board as two linked grids: a command grid of tiles centred on one
 * anchor, and a trooper grid of scene tiles placed at an offset and kept hidden. Start picks the
 * world tile set and mission rules, seeds Unity's random generator, then runs lighting,
 * GenerateGridTiles and PopulateGrids in that order. GenerateGridTiles fills the integer array
 * GridTiles with cell codes (-1 border, -999 start, -3 recon, 0 empty, 1 and up objective
 * numbers), and MissionListSort loads each objective prefab into TileHolderList, so objective n
 * lives at TileHolderList[n - 1]. PopulateGrids turns those codes into tile objects. The public
 * methods then map between inner play coordinates, which leave out the one-cell border, and the
 * tile lists and world positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene component that owns both grids; the lists and GridTiles stay empty until Start has run, so
/// the public lookups assume Start has already finished.
/// </summary>
public class TileGridManager : MonoBehaviour
{
    /// <summary>
    /// Scene object found in Start; when present, its MyMissionInfo and seed replace the inspector
    /// values.
    /// </summary>
    PersistentLevelData MyPLData;
    RobotSoundOverride RobotSound;
    InsetCameraPostProcesing InsetCameraLighting;
    /// <summary>
    /// When true, TryPlaceInGridTile places objectives only in array column 3 and checks only the
    /// cells above and below, instead of all eight neighbours.
    /// </summary>
    public bool OverRideRandomTile = false;
    /// <summary>
    /// Used only when no PersistentLevelData is found; the same seed gives the same random
    /// placements.
    /// </summary>
    public int Seed = 513251999;
    /// <summary>
    /// Added to every trooper tile position, so the trooper grid sits apart from the command grid
    /// in world space.
    /// </summary>
    public Vector3 TrooperViewOffset = new Vector3(0, 0, 1000.0f);

    /// <summary>
    /// Playable cells per axis, not counting the border ring that Start adds.
    /// </summary>
    public int gridSizeX = 5;
    public int gridSizeY = 5;
    public float CellSize = 50.0f;
    /// <summary>
    /// Spacing of trooper tiles; Start recomputes TrooperHalfCell from it, so the inspector value
    /// of TrooperHalfCell is overwritten.
    /// </summary>
    public float TrooperCellSize = 50.0f;
    public float TrooperHalfCell = 25.0f;
    private float uniformScale = 1.0f;

    /// <summary>
    /// Half of CellSize, recomputed in Start and used to centre the command grid on its anchor.
    /// </summary>
    private float halfcell = 25.0f;
    /// <summary>
    /// Running objective number; after each add in MissionListSort it equals the number of
    /// objective prefabs in TileHolderList.
    /// </summary>
    private int ObjectiveCount = 0;
    /// <summary>
    /// Start cell in inner coordinates, overwritten in PopulateGrids from the -999 marker. With
    /// gridSizeX 5 the marker sits at array (3,1), which gives (2,0).
    /// </summary>
    public IntVector2 StartPOS = new IntVector2(2, 0);

    [Header ("TESTING VARS - TO BE REMOVED")]
    public String TestWorldString = "DesertWorldSet";
    public int TestStartingDifficulty = 0;
    public String TestMission = "TRIBULUS";
    [Header("END OF TEST VARS")]
    public Transform TrooperTileGridAnchor;
    public Transform CommandTileGridAnchor;
    [SerializeField] public MissionInfo MyMissionInfo;
    private TileGridInputHandler GridInput;

    public Text DebugDisplay;
    /// <summary>
    /// Grid size including one border cell on each side, e.g. 5 becomes 7.
    /// </summary>
    int actualGridSizeX;
    int actualGridSizeY;


    public GameObject AR_CommanderTile;
    public GameObject AR_TrooperTile;
    public GameObject AR_GoalTile;
    /// <summary>
    /// Source of every ambient and objective tile prefab; Start replaces it from MissionInfo or
    /// from a Resources load.
    /// </summary>
    public WorldTileSetSROBJ TileSet;
    public MissionTypeSROBJ MissionRules;
    public GameObject[] TrooperTileObjects;

    /// <summary>
    /// One command tile for every array cell, border included, in row-major order, so cell (x, y)
    /// is at y * actualGridSizeX + x.
    /// </summary>
    List<GameObject> CommandTiles;
    /// <summary>
    /// Trooper tiles for interior cells only, in row-major order, so inner cell (x, y) is at y *
    /// gridSizeX + x.
    /// </summary>
    List<GameObject> TrooperTiles;

    [Header("Grid Textures")]
    public Texture2D GridBasline;
    public Texture2D GridEdgeA;
    public Texture2D GridEdgeB;
    public Texture2D GridEdgeC;
    public Texture2D GridEdgeD;
    public Texture2D GridEdgeE;
    public Texture2D GridEdgeF;

    /// <summary>
    /// World position of the centre of array cell (0,0) on the command grid; set in PopulateGrids
    /// and read by GridCordFromWorldCord.
    /// </summary>
    public Vector3 Offset;
    /// <summary>
    /// Cell codes indexed [x, y] over the bordered array. PopulateGrids resets start and recon
    /// cells to 0.
    /// </summary>
    private int[,] GridTiles;
    /// <summary>
    /// Objective prefabs in the order MissionListSort fetched them; objective number n refers to
    /// entry n - 1.
    /// </summary>
    private List<GameObject> TileHolderList;

    /// <summary>
    /// Unloads each fetched objective prefab and empties the list; the list is created in
    /// GenerateGridTiles.
    /// </summary>
    public void OnDestroy()
    {
        for (int i = 0; i < TileHolderList.Count; i++)
        {
            Resources.UnloadAsset(TileHolderList[i]);
        }
        TileHolderList.Clear();
    }
    // Use this for initialization
    public void Start()
    {

        RobotSound = FindObjectOfType<RobotSoundOverride>();

        MyPLData = FindObjectOfType<PersistentLevelData>();
        InsetCameraLighting = FindObjectOfType<InsetCameraPostProcesing>();
        // Persistent data, when present, overrides the inspector MissionInfo and seed.
        if(MyPLData != null)
        {
            MyMissionInfo = MyPLData.MyMissionInfo;
            Seed = MyMissionInfo.Seed;
        }

        // Chooses between the mission data and the test resources below.
        bool LoadPersistantData = true;
        if (MyMissionInfo == null) { LoadPersistantData = false; }
        if (MyMissionInfo == null) { LoadPersistantData = false; }
        if (MyMissionInfo == null) { LoadPersistantData = false; }

    
        if (LoadPersistantData == true)
        {
            TileSet = MyMissionInfo.World;
            // LoadAmbientTiles is called here, before PopulateGrids asks the tile set for ambient
            // tiles; the test branch does not call it.
            TileSet.LoadAmbientTiles();
            MissionRules = MyMissionInfo.Mission;
        }
        else
        {

            // Instantiate makes a runtime copy of each loaded asset, so changes made during play
            // do not touch the stored assets.
            TileSet = Instantiate(Resources.Load("WorldTileSets/" + TestWorldString, typeof(WorldTileSetSROBJ))) as WorldTileSetSROBJ;
            MissionRules = Instantiate(Resources.Load("MissionTypes/" + TestMission, typeof(MissionTypeSROBJ))) as MissionTypeSROBJ;

        }

        GridInput = FindObjectOfType<TileGridInputHandler>();

        // Adds one border cell on each side; a 5 by 5 play area gives a 7 by 7 array.
        actualGridSizeX = gridSizeX + 2;
        actualGridSizeY = gridSizeY + 2;
        // Set here because PopulateGrids uses halfcell to compute Offset.
        halfcell = CellSize / 2.0f;
        TrooperHalfCell = TrooperCellSize / 2.0f;

        Debug.Log("Uesing Seed " + Seed.ToString());
        // Seeding before any placement makes the random picks in GenerateGridTiles repeat for the
        // same seed; adding Random calls ahead of them changes every layout.
        UnityEngine.Random.InitState(Seed);


        // Order matters: GenerateGridTiles must fill GridTiles and TileHolderList before
        // PopulateGrids reads them, and input setup comes after the tiles exist.
        SetUpLighting();

        GenerateGridTiles();
        PopulateGrids();

        GridInput.SetUp(0);

        // Optional; the load button's collider is switched on only after the board is built.
        LoadbuttonToggle MyLoadButton = FindObjectOfType<LoadbuttonToggle>();
        if(MyLoadButton != null)
         {
             MyLoadButton.turnOnCollider();
         }
    }

    /// <summary>
    /// Copies the tile set's directional light to the pose of the object tagged WorldLight; if no
    /// object has that tag, no light is created.
    /// </summary>
    private void SetUpLighting()
    {
        //DirectionalLight
        GameObject test = GameObject.FindGameObjectWithTag("WorldLight");
        if (test != null)
        {
            Light.Instantiate(TileSet.PlanetDirectionalLight, test.transform.position, test.transform.rotation);
        }
    }
    /// <summary>
    /// Fills GridTiles in three passes: border and start markers, then mission objectives, then
    /// recon cells. Objectives go first, so recon cells can only take cells that are still 0 after
    /// them.
    /// </summary>
    void GenerateGridTiles()
    {
        TileHolderList = new List<GameObject>();
        int MaxTrys = 100;
        // A new int array is 0 everywhere, which is the empty code.
        GridTiles = new int[actualGridSizeX, actualGridSizeY];
        Debug.Log("AX = " + actualGridSizeX);
        Debug.Log("AY = " + actualGridSizeY);
        for (int y = 0; y < actualGridSizeY; y++)
        {
            for (int x = 0; x < actualGridSizeX; x++)
            {
                // The outer ring of the array is border (-1).
                if ((x == 0) || (y == 0) || (x == actualGridSizeX - 1) || (y == actualGridSizeY - 1))
                {
                    //1 Grid edges
                    GridTiles[x, y] = -1;
                }
                // The start is in the middle column of the first interior row; with integer
                // division, actualGridSizeX 7 gives x 3 and 8 gives x 4.
                if (x == actualGridSizeX / 2 && y == 1)
                {
                    MonoBehaviour.print("Start point = " + x + "," + y);
                    GridTiles[x, y] = -999;
                                            //START POINT
                }
            }
        }


        MonoBehaviour.print(" Mission Type = " + MissionRules.MyMissionType.ToString());
        // Only BuildingList missions place objectives; any other type logs a message and leaves
        // the grid without objectives, though recon cells are still placed.
        switch (MissionRules.MyMissionType)
        {
            case (MissionTypeSROBJ.MissionType.BuildingList):
                {
                    // A Count of -1 never reaches 0 in MissionListSort, so the whole list is
                    // processed.
                    MissionListSort(MissionRules.EventTiles, MissionRules.EventTileOverRide, -1);
                    break;
                }
            default:
                {
                    MonoBehaviour.print("Mission rule switch Failed");
                    break;
                }
        }

        // The recon count from the mission rules is written into MissionInfo.
        MyMissionInfo.ReconCount = MissionRules.ReconTiles;
        for (int RC = 0; RC < MyMissionInfo.ReconCount; RC++)
        {
            // Each recon gets up to 100 random tries; if every try fails, that recon is skipped
            // with no log.
            int Temp = 100;

            bool PlaceFound = false;
            while (PlaceFound == false && Temp > 0)
            {
                // Random.Range with ints excludes the upper bound, so rx runs from 1 to
                // actualGridSizeX - 2 and the neighbour reads below stay inside the array.
                int rx = UnityEngine.Random.Range(1, actualGridSizeX - 1);
                int ry = UnityEngine.Random.Range(1, actualGridSizeY - 1);

                if (GridTiles[rx, ry] == 0)
                {
                    // Rejects a cell whose up, down, left or right neighbour is below -1, that is
                    // the start (-999) or another recon (-3); border (-1) and objective (positive)
                    // neighbours are allowed.
                    if (GridTiles[rx, ry + 1] < -1 || GridTiles[rx, ry - 1] < -1 || GridTiles[rx + 1, ry] < -1 || GridTiles[rx - 1, ry] < -1)
                    {
                    }
                    else
                    {
                        GridTiles[rx, ry] = -3;
                        PlaceFound = true;
                    }
                }

                Temp--;
            }
        }

    }




    /// <summary>
    /// Fetches one prefab from TileSet per mission tile type, adds it to TileHolderList and places
    /// its number on the grid. OverrideList is read at the same index j as the type list, so it
    /// needs at least as many entries; -1 takes the tile set's default pick, and any other value is
    /// passed to the getter. Count limits how many entries run: 2 stops after two, while -1 goes to
    /// -2, -3 and never reaches 0.
    /// </summary>
    void MissionListSort(
          List < MissionTypeSROBJ.MissionTileType > MissionTileTypeList,
          List<int> OverrideList = null,
          int Count = -1,
          bool AddToMissionIndexs = true)
    {

        Debug.Log("MissionListSort");
        // A null or empty list places no objectives.
        if (MissionTileTypeList == null || MissionTileTypeList.Count == 0)
        {
            Debug.Log("Quick Return");
            return;
        }
        else
        {
            Debug.Log("MissionTileTypeList.Count = " + MissionTileTypeList.Count.ToString());
        }


        for (int j = 0; j < MissionTileTypeList.Count; j++)
        {
            Debug.Log("MissionTileTypeList[" + j + "] = " + MissionTileTypeList[j].ToString());
            switch (MissionTileTypeList[j])
            {
                case (MissionTypeSROBJ.MissionTileType.Building_SA):
                    {


                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetBuilding_SA_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetBuilding_SA_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetBuilding_SA_TileObject());
                        }
                        // The increment follows the add, so the number written to the grid is the
                        // prefab's index in TileHolderList plus one. If placement fails, the
                        // prefab and the mission index are still kept, but no grid cell holds the
                        // number.
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Building_S):
                    {


                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetBuilding_S_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetBuilding_S_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetBuilding_S_TileObject());
                        }
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }


                case (MissionTypeSROBJ.MissionTileType.Ship_SE):
                    {

                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetShip_SE_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetShip_SE_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetShip_SE_TileObject());
                        }
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Ship_EA):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetShip_EA_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetShip_EA_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetShip_EA_TileObject());
                        }
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Ship_A):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetShip_A_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetShip_A_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetShip_A_TileObject());
                        }
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Ship_S):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetShip_S_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetShip_S_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetShip_S_TileObject());
                        }
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }

                case (MissionTypeSROBJ.MissionTileType.Equipment_SA):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetEquipment_SA_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetEquipment_SA_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetEquipment_SA_TileObject());
                        }
                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Equipment_EA):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetEquipment_EA_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetEquipment_EA_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetEquipment_EA_TileObject());
                        }

                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Equipment_E):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetEquipment_E_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetEquipment_E_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetEquipment_E_TileObject());
                        }

                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                case (MissionTypeSROBJ.MissionTileType.Equipment_A):
                    {
                        if (OverrideList != null)
                        {
                            if (OverrideList[j] == -1)
                            {
                                TileHolderList.Add(TileSet.GetEquipment_A_TileObject());
                            }
                            else
                            {
                                TileHolderList.Add(TileSet.GetEquipment_A_TileObject(OverrideList[j]));
                            }
                        }
                        else
                        {
                            TileHolderList.Add(TileSet.GetEquipment_A_TileObject());
                        }

                        ObjectiveCount++;
                        TryPlaceInGridTile(ObjectiveCount);
                        if (AddToMissionIndexs) { MyMissionInfo.AddMissionTileIndex(ObjectiveCount); }
                        break;
                    }
                // Unknown types add no prefab and do not advance ObjectiveCount, so later numbers
                // stay in step with TileHolderList, but they still use up Count.
                default:
                    {
                        Debug.Log("Tile Not Found");
                        break;
                    }
            }
            Count -= 1;
            if (Count == 0)
            {
                return;
            }

        }
    }

    /// <summary>
    /// Writes number into a random empty interior cell, with up to 100 tries, and logs a message if
    /// no cell fits.
    /// </summary>
    void TryPlaceInGridTile(int number)
    {
        int Temp = 100;
        int i = 0;
        if (OverRideRandomTile == false)
        {
            for (i = 0; i < Temp; i++)
            {
                {
                    int rx = UnityEngine.Random.Range(1, actualGridSizeX - 1);
                    int ry = UnityEngine.Random.Range(1, actualGridSizeY - 1);

                    if (GridTiles[rx, ry] == 0)
                    {

                        // All eight neighbours must hold a code from -10 to 0: empty, border or
                        // recon cells pass, but the start (-999) and other objectives (positive)
                        // do not. So objectives never touch each other or the start, even
                        // diagonally.
                        if (GridTiles[rx, ry + 1] >= -10 && GridTiles[rx, ry + 1] <= 0 &&
                            GridTiles[rx, ry - 1] >= -10 && GridTiles[rx, ry - 1] <= 0 &&
                            GridTiles[rx + 1, ry] >= -10 && GridTiles[rx + 1, ry] <= 0 &&
                            GridTiles[rx - 1, ry] >= -10 && GridTiles[rx - 1, ry] <= 0 &&
                            GridTiles[rx + 1, ry + 1] >= -10 && GridTiles[rx + 1, ry + 1] <= 0 &&
                            GridTiles[rx - 1, ry - 1] >= -10 && GridTiles[rx - 1, ry - 1] <= 0 &&
                            GridTiles[rx + 1, ry - 1] >= -10 && GridTiles[rx + 1, ry - 1] <= 0 &&
                            GridTiles[rx - 1, ry + 1] >= -10 && GridTiles[rx - 1, ry + 1] <= 0)
                        {//IF THE SPACE IS CLEAR
                            // Returning here skips the failure log at the end.
                            GridTiles[rx, ry] = number; return;
                        }
                    }
                }

            }
        }
        else
        {
            Debug.Log("Tile Random Override!!");
            for (i = 0; i < Temp; i++)
            {
                {
                    // Array column 3 is fixed, which is the start column when actualGridSizeX is 6
                    // or 7. Only the cells above and below are checked, and any value at or below
                    // 0 passes, so a cell next to the start or beside another objective can be
                    // picked.
                    int rx = 3;
                    int ry = UnityEngine.Random.Range(1, actualGridSizeY - 1);

                    if (GridTiles[rx, ry] == 0)
                    {

                        if (
                            GridTiles[rx, ry + 1] <= 0 &&
                            GridTiles[rx, ry - 1] <= 0)
                        {//IF THE SPACE IS CLEAR
                            GridTiles[rx, ry] = number; return;
                        }
                    }
                }

            }

        }

        UnityEngine.Debug.Log("Object Number " + number.ToString() + " Not Placed!!!!");
    }

    /// <summary>
    /// Walks the array row by row, creating one command tile per cell and one trooper tile per
    /// interior cell, and gives each command tile its grid data. Both lists fill in the same
    /// row-major order, which is what makes the index formulas in the lookup methods below line up.
    /// It also resets the start and recon codes to 0.
    /// </summary>
    void PopulateGrids()
    {
        CommandTiles = new List<GameObject>();
        TrooperTiles = new List<GameObject>();


        Vector3 TrooperPos = new Vector3(0, 0, 0);
        // Centres the command grid on its anchor: with actualGridSizeX 7 and CellSize 50 the shift
        // is 7 / 2.0 * 50 - 25 = 150, so column 0 sits 150 below the anchor's x and column 6 sits
        // 150 above it.
        Offset = new Vector3(
            CommandTileGridAnchor.position.x - (actualGridSizeX / 2.0f * CellSize - halfcell),
            CommandTileGridAnchor.position.y,
            CommandTileGridAnchor.position.z - (actualGridSizeY / 2.0f * CellSize - halfcell));

        // Index counts every cell, border included, so it equals y * actualGridSizeX + x.
        int Index = 0;
        for (int y = 0; y < actualGridSizeY; y++)
        {
            for (int x = 0; x < actualGridSizeX; x++)
            {

                GameObject TempTile = Instantiate(AR_CommanderTile, new Vector3(Offset.x + x * CellSize, Offset.y, Offset.z + y * CellSize), Quaternion.identity, CommandTileGridAnchor);
                CommandTiles.Add(TempTile);
                // Border cells get an edge texture and rotation by position, and no trooper tile.
                // The else-if order matters: the x == 0 checks take the whole of column 0, then
                // the y == 0 checks take the rest of row 0, before the last column and top row are
                // tried.
                if (GridTiles[x, y] == -1)
                {
                    // Corner (0,0) uses edge A at 90; the other corners use A at 180, 0 and 270,
                    // and the cells next to corners use B to E.
                    if (x == 0 && y == 0) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeA, 90, null); }
                    else if (x == 0 && y == 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeB, 90, null); }
                    else if (x == 0 && y == 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeC, 90, null); }
                    else if (x == 0 && y == actualGridSizeY - 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeA, 180, null); }
                    else if (x == 0 && y == actualGridSizeY - 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeD, 180, null); }
                    else if (x == 0 && y == actualGridSizeY - 3) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeE, 180, null); }
                    else if (x == 0) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeF, 180, null); }
                    else if (y == 0 && x == 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeD, 90, null); }
                    else if (y == 0 && x == 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeE, 90, null); }
                    else if (y == 0 && x == actualGridSizeX - 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeA, 0, null); }
                    else if (y == 0 && x == actualGridSizeX - 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeB, 0, null); }
                    else if (y == 0 && x == actualGridSizeX - 3) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeC, 0, null); }
                    else if (y == 0) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeF, 90, null); }
                    else if (x == actualGridSizeX - 1 && y == actualGridSizeY - 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeA, 270, null); }
                    else if (x == actualGridSizeX - 1 && y == actualGridSizeY - 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeB, 270, null); }
                    else if (x == actualGridSizeX - 1 && y == actualGridSizeY - 3) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeC, 270, null); }
                    else if (x == actualGridSizeX - 1 && y == 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeD, 0, null); }
                    else if (x == actualGridSizeX - 1 && y == 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeE, 0, null); }
                    else if (x == actualGridSizeX - 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeF, 0, null); }
                    else if (y == actualGridSizeY - 1 && x == 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeB, 180, null); }
                    else if (y == actualGridSizeY - 1 && x == 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeC, 180, null); }
                    else if (y == actualGridSizeY - 1 && x == actualGridSizeX - 2) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeD, 270, null); }
                    else if (y == actualGridSizeY - 1 && x == actualGridSizeX - 3) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeE, 270, null); }
                    else if (y == actualGridSizeY - 1) { TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridEdgeF, 270, null); }


                }
                else
                {
                    // Trooper positions use array coordinates, so the first interior cell is one
                    // TrooperCellSize in from TrooperViewOffset.
                    TrooperPos.x = TrooperCellSize * x;
                    TrooperPos.z = TrooperCellSize * y;

                    // Shifting by one sorts the codes into cases: empty 0 gives -1, start -999
                    // gives -1000, recon -3 gives -4, and objective n gives n - 1, its index in
                    // TileHolderList.
                    int TrooperTileRef = GridTiles[x, y] - 1;
                    Quaternion InitialiseRotation = Quaternion.identity;

                    // Empty, start and recon cells all get an ambient tile.
                    if (TrooperTileRef <0 ) //0 - 1
                    {
                            InitialiseRotation = Quaternion.Euler(0, 0, 0);
                        GameObject TempAmbient = Instantiate(TileSet.GetAmbientTileObject(), TrooperViewOffset + TrooperPos, InitialiseRotation);
                        TempAmbient.transform.name = "TrooperTile(" + x + "," + y + ") " + TempAmbient.name;
                        TempAmbient.transform.parent = TrooperTileGridAnchor;                 
                        TrooperTiles.Add(TempAmbient);

                        // For the start cell: records StartPOS in inner coordinates, resets the
                        // code to 0 before ApplyGridData so the command tile gets 0, and makes
                        // this command tile the MicroActionController's active tile.
                        if (TrooperTileRef == -1000)
                        { 
                            TempAmbient.transform.name = "TrooperTile(" + x + "," + y + ")S " + TempAmbient.name;
                            StartPOS.x = x - 1;
                            StartPOS.y = y - 1;
                            GridTiles[x, y] = 0;
                            FindObjectOfType<MicroActionController>().ActiveTileInfo = TempTile.GetComponent<TileInfo>();
                        }
                        TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y],GridBasline,0,null);
                        // Trooper tiles are created hidden; TurnOnTrooperTile makes them visible.
                        TempAmbient.SetActive(false);

                        // The recon step runs after ApplyGridData, so the command tile receives -3
                        // while GridTiles is then reset to 0 and reads as empty from then on.
                        if (TrooperTileRef == -4)
                        {
                            TempTile.GetComponent<TileInfo>().MakeRecon(TempAmbient.GetComponent<ObjectiveInfo>());
                            TempAmbient.transform.name = "TrooperTile(" + x + "," + y + ") R " + TempAmbient.name;
                            GridTiles[x, y] = 0;
                        }
                    }
                    else if (TrooperTileRef >= 0) //0 - ?
                    {

                        // The objective is placed unrotated; TurnOnTrooperTile sets its facing.
                        GameObject TempObjective = Instantiate(TileHolderList[TrooperTileRef], TrooperViewOffset + TrooperPos, InitialiseRotation);//JustMoveIt
                        TempObjective.transform.name = "TrooperTile(" + x + "," + y + ")   Goal " + TempObjective.name;

                        TempObjective.transform.parent = TrooperTileGridAnchor;
                        TrooperTiles.Add(TempObjective);

                        // Registered under its objective number, the same value MissionListSort
                        // passed to AddMissionTileIndex.
                        MyMissionInfo.AddMissionTileInfo(TrooperTileRef + 1, TempTile.GetComponent<TileInfo>());

                        TempTile.GetComponent<TileInfo>().ApplyGridData(x, y, Index, GridTiles[x, y], GridBasline, 0, TempObjective.GetComponent<ObjectiveInfo>());
                        TempObjective.SetActive(false);
                    }
                }
                // The name shows the code after any reset, so start and recon tiles read 0.
                TempTile.name = "Tile " + x + "," + y + " = " + GridTiles[x, y];
                Index++;
            }
        }
    }


    /// <summary>
    /// Replaces the trooper tile at list index _index with a new ambient tile at the same position,
    /// links it to _TileInfo and destroys the old one. The list slot is reused so every other index
    /// stays valid. GridTiles is not changed, so a swapped objective cell keeps its positive code
    /// and TurnOnTrooperTile still rotates it.
    /// </summary>
    public void SwapTileToAmbiente(int x, int y, int _index, TileInfo _TileInfo)
    {
        GameObject TempAmbient = Instantiate(TileSet.GetAmbientTileObject(), TrooperTiles[_index].transform.position, Quaternion.identity);
        TempAmbient.transform.name = "TrooperTile(" + x + "," + y + ") Replace";
        TempAmbient.transform.parent = TrooperTileGridAnchor;
        TempAmbient.GetComponent<ObjectiveInfo>().SetTileInfo(_TileInfo);
        GameObject Disposable = TrooperTiles[_index];
        Destroy(Disposable);
        TrooperTiles[_index] = TempAmbient;
        TempAmbient.SetActive(false);
    }

    /// <summary>
    /// Converts a world point to inner coordinates. Offset is the centre of array cell 0, so a
    /// point at Offset.x + 2 * CellSize gives 2, and subtracting 1 for the border gives x 1. The
    /// int cast truncates toward zero and results are not clamped; IsTileInBounds can check them.
    /// </summary>
    public IntVector2 GridCordFromWorldCord(Vector3 Pos)
    {
        int X = (int)((Pos.x - Offset.x) / CellSize) - 1;
        int Y = (int)((Pos.z - Offset.z) / CellSize) - 1;
        return new IntVector2(X, Y);
    }

    /// <summary>
    /// Takes inner coordinates and reads the bordered array; after PopulateGrids it returns 0 for
    /// empty, start and recon cells, the objective number for objectives, or -1 for a border cell.
    /// </summary>
    public int TileTypeFromGridCord(int x, int y)
    {
        Debug.Log("Checking grid cell " + (x + 1) + " , " + (y + 1) + " = " + GridTiles[x + 1, y + 1]);
        return GridTiles[x + 1, y + 1];
    }

    /// <summary>
    /// Inner x must be 0 to gridSizeX - 1 and y 0 to gridSizeY - 1, the range the lookups below
    /// index safely.
    /// </summary>
    public bool IsTileInBounds(int x, int y)
    {
        if (x < 0) { return false; }
        else if (y < 0) { return false; }
        else if (y >= gridSizeY) { return false; }
        else if (x >= gridSizeX) { return false; }
        return true;
    }

    public void ActivateTile(int x, int y, int Rot)
    {
        // Inner (x, y) plus one for the border, row-major: with actualGridSizeX 7, inner (0,0) is
        // index 8.
        CommandTiles[((y + 1) * actualGridSizeX) + (x + 1)].GetComponent<TileInfo>().UpdateCommandTileDisplay(Rot);
    }

    public void ResetTile(int x, int y)
    {
        CommandTiles[((y + 1) * actualGridSizeX) + (x + 1)].GetComponent<TileInfo>().ResetCommandTileDisplay();
    }

    public TileInfo GetTileInfo(int x, int y)
    {
        return CommandTiles[((y + 1) * actualGridSizeX) + (x + 1)].GetComponent<TileInfo>();
    }

    /// <summary>
    /// TrooperTiles has no border, so inner coordinates index it directly. Only objective cells
    /// (positive code) are turned to CurrentFacing * 90 degrees about Y; ambient tiles keep their
    /// rotation.
    /// </summary>
    public void TurnOnTrooperTile(int x, int y, int CurrentFacing)
    {
        GameObject TrooperTile = TrooperTiles[(y * gridSizeX) + x];
        TrooperTile.SetActive(true);

        if (GridTiles[x + 1, y + 1] > 0)
        {

            TrooperTile.transform.rotation = Quaternion.Euler(0, CurrentFacing * 90, 0);
        }
    }

    public void TurnOffTrooperTile(int x, int y, int facing)
    {

        // Moves one cell from (x, y): facing 0 lowers y, 1 lowers x, 2 raises y and 3 raises x;
        // any other value leaves the cell as given.
        switch (facing)
        {
            case 0:
                {
                    y--;
                    break;
                }
            case 1:
                {
                    x--;
                    break;
                }
            case 2:
                {
                    y++;
                    break;
                }
            case 3:
                {
                    x++;
                    break;
                }
        }

        // Cells that fall outside the play area are skipped instead of indexing the list.
        if (x >= 0 && x < gridSizeX && y >= 0 && y < gridSizeY)
        {
            Debug.Log("TURNing OFF TILE X = " + x + " Y = " + y);
            GameObject TrooperTile = TrooperTiles[(y * gridSizeX) + x];
            TrooperTile.SetActive(false);
        }
    }

    /// <summary>
    /// Shifts inner coordinates past the border and returns that command tile's world position.
    /// </summary>
    public Vector3 WorldCordFromCommandGridCord(int x, int y)
    {
        x++;y++;
        return CommandTiles[(y * actualGridSizeX) + x].transform.position;
    }

    /// <summary>
    /// Uses inner coordinates with no shift, matching the borderless TrooperTiles layout; there is
    /// no bounds check.
    /// </summary>
    public Vector3 WorldCordFromTrooperGridCord(int x, int y)
    {
        return TrooperTiles[(y * gridSizeX) + x].transform.position;
    }

}
