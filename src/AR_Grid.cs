/*
 * Builds a square GridSize by GridSize set of child objects when the object starts, taking prefabs
 * from GridPrefabs in order and starting over from the first when the list runs out. GetGridPrefab
 * finds a cell's object by its child index, so it depends on the children being created z row by z
 * row with x inner.
 */
using System.Collections.Generic;
using UnityEngine;

public class AR_Grid : MonoBehaviour
{
    [SerializeField] int GridSize;
    [SerializeField] float GridCellSize;
    [SerializeField] List<GameObject> GridPrefabs;
    // Start is called before the first frame update

    void Start()
    {
        GridSetup();
    }

    void GridSetup()
    {
        int PrefabINDEX = 0;
        float xPos = 0;
        // Integer division: GridSize 5 starts at -2 cells and ends at +2, but GridSize 4 runs from
        // -2 to +1 and sits off centre.
        float zPos = -(GridSize / 2) * GridCellSize;

        for (int i = 0; i < GridSize; i++)
        {
            xPos = -(GridSize / 2) * GridCellSize;

            for (int j = 0; j < GridSize; j++)
            {
                GameObject TempOBJ = Instantiate(GridPrefabs[PrefabINDEX]);
                PrefabINDEX++;

                if(PrefabINDEX >= GridPrefabs.Count)
                {
                    PrefabINDEX = 0;
                }

                TempOBJ.transform.parent = transform;
                TempOBJ.transform.localPosition = new Vector3(xPos, 0, zPos);
                xPos += GridCellSize;
            }

            zPos += GridCellSize;
        }
    }

    public GameObject GetGridPrefab(int _posx, int _posz)
    {
        if (_posx < 0 || _posz < 0) return null;
        if (_posx >= GridSize || _posz >=GridSize) return null;
        // Row-major index: with GridSize 5, cell (x 1, z 2) is child 11.
        return transform.GetChild((_posz * GridSize) + _posx).gameObject;
    }

    public int GetGridSize()
    {
        return GridSize;
    }

    public float GetCellSize()
    {
        return GridCellSize;
    }

}
