/*
 * Holds the tile catalogue for one world as a project asset: for each tile category, a folder path
 * under Resources and the names of the prefabs inside it. In the editor, setting GrabTiles makes
 * OnValidate rebuild every name list from its folder and clear the flag. At runtime each
 * Get…TileObject method joins folder, "/" and a name, then loads that prefab with Resources.Load;
 * it picks a random name for the default -1 and the name at the given index otherwise. Ambient
 * tiles work differently: LoadAmbientTiles loads a whole randomly chosen subfolder into
 * AmbientTileObjects, GetAmbientTileObject picks from those loaded objects, and OnDestroy unloads
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds a ScriptableObject/NewWorldTileSet entry to the asset Create menu, so tile sets are made as
/// assets in the project.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/NewWorldTileSet")]
[ExecuteInEditMode]
public class WorldTileSetSROBJ : ScriptableObject
{
    /// <summary>
    /// Acts as a one-shot trigger: OnValidate scans the folders only while this is true and sets it
    /// back to false straight away.
    /// </summary>
    public bool GrabTiles;

    public bool InAssetPackage;


    [Header("Lighting Info")]
    public Light PlanetDirectionalLight;

    /// <summary>
    /// Each category pairs a Resources path with prefab names found under it; the getters join them
    /// as path + "/" + name, so "Tiles/Buildings" and "Tower01" load "Tiles/Buildings/Tower01".
    /// </summary>
    [Header("Tile Info")]
    [Header("Building SA Tiles")]
    public string                       Building_SA_TilesBundleName;
    /// <summary>
    /// OnValidate fills this in the order Resources.LoadAll returned the folder's GameObjects, and
    /// a TileIndex passed to the matching getter selects by that order.
    /// </summary>
    public List<string>                 Building_SA_TilesNames;


    [Header("Building S Tiles")]
    public string                       Building_S_TilesBundleName;
    public List<string>                 Building_S_TilesNames;


    [Header("Ship SE Tiles")]
    public string                       Ship_SE_TilesBundleName;
    public List<string>                 Ship_SE_TilesNames;


    [Header("Ship EA Tiles")]
    public string                       Ship_EA_TilesBundleName;
    public List<string>                 Ship_EA_TilesNames;


    [Header("Ship A Tiles")]
    public string                       Ship_A_TilesBundleName;
    public List<string>                 Ship_A_TilesNames;


    [Header("Ship S Tiles")]
    public string                       Ship_S_TilesBundleName;
    public List<string>                 Ship_S_TilesNames;



    [Header("Equipment SA Tiles")]
    public string                       Equipment_SA_TilesBundleName;
    public List<string>                 Equipment_SA_TilesNames;


    [Header("Equipment EA Tiles")]
    public string                       Equipment_EA_TilesBundleName;
    public List<string>                 Equipment_EA_TilesNames;


    [Header("Equipment E Tiles")]
    public string                       Equipment_E_TilesBundleName;
    public List<string>                 Equipment_E_TilesNames;


    [Header("Equipment A Tiles")]
    public string                       Equipment_A_TilesBundleName;
    public List<string>                 Equipment_A_TilesNames;


    [Header("Ambient Tiles")]
    //Space Grass Low Around Tiles
    public List<GameObject>     AmbientTileObjects;
    /// <summary>
    /// Base Resources path for ambient tiles; one entry of AmbientTileBundleSets is appended, so
    /// "Ambient" becomes "Ambient/SetA" or "Ambient/SetB".
    /// </summary>
    public string               AmbientTileAssetPathName;
    public List<string>         AmbientTileNames;

    /// <summary>
    /// Each suffix starts with "/" so it attaches directly to AmbientTileAssetPathName; adding an
    /// entry adds one more equally likely folder.
    /// </summary>
    public string[] AmbientTileBundleSets = new string[]{"/SetA", "/SetB" }; 


    [Header("Text Info")]
    public string WorldName = "TestOne";
    public string WorldAssetName = "jakku";


    /// <summary>
    /// Chooses one ambient set at random and loads every asset in that folder into
    /// AmbientTileObjects; GetAmbientTileObject reads only from that list, so it depends on this
    /// call having run.
    /// </summary>
    public void LoadAmbientTiles()
    {
         AmbientTileNames = new List<string>();

        // The int overload of Random.Range excludes its maximum, so with two sets the index is 0
        // or 1; an empty array gives Range(0, 0) = 0, and indexing it throws.
        string BundleSuffix = AmbientTileBundleSets[UnityEngine.Random.Range(0, AmbientTileBundleSets.Length)];
        // The suffix is joined into a local path, so the serialized path stays the same between
        // calls.
        string AmbientTilePath = AmbientTileAssetPathName + BundleSuffix;

        // The untyped LoadAll returns every asset at the path, and the as cast below turns any
        // asset that is not a GameObject into null before it is added.
        UnityEngine.Object[] loadedObjects = Resources.LoadAll(AmbientTilePath);

        Debug.Log( " Count = " + loadedObjects.Length );

        for (int i = 0; i < loadedObjects.Length; i++)
        {
            AmbientTileObjects.Add( loadedObjects[i] as GameObject );
        }

     }


     /// <summary>
     /// Loads one Building SA prefab: the default -1 chooses a random name, any other value uses
     /// the name at TileIndex, and an index at or past the list size logs and returns null.
     /// </summary>
     public GameObject GetBuilding_SA_TileObject(int TileIndex = -1)
     {
        if (TileIndex == -1)
        {
            // With Count 4 this yields 0 to 3; an empty list gives Range(0, 0) = 0, and the
            // indexer then throws ArgumentOutOfRangeException.
            int randTileIndex = UnityEngine.Random.Range(0, Building_SA_TilesNames.Count);

            Debug.Log(" Load Asset - " + Building_SA_TilesNames[randTileIndex]);
            // Resources.Load returns null when no GameObject exists at the joined path, for
            // example after the folder changed since GrabTiles last ran, so callers can get null
            // from either branch.
            return Resources.Load<GameObject>(Building_SA_TilesBundleName + "/" + Building_SA_TilesNames[randTileIndex]);
        }
        else
        {
            // Only the upper bound is compared here, so a negative value other than -1, such as
            // -2, passes and reaches the list indexer, which throws.
            if (TileIndex < Building_SA_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Building_SA_TilesBundleName + "/" + Building_SA_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Building_SA_TilesBundleName + "/" + Building_SA_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }
        }
    }


    /// <summary>
    /// Same random-or-indexed lookup as GetBuilding_SA_TileObject, using the Building S folder and
    /// name list.
    /// </summary>
    public GameObject GetBuilding_S_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Building_S_TilesNames.Count);

            Debug.Log(" Load Asset - " + Building_S_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Building_S_TilesBundleName + "/" + Building_S_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Building_S_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Building_S_TilesBundleName + "/" + Building_S_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Building_S_TilesBundleName + "/" + Building_S_TilesNames[TileIndex]);
            }
            else {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }
        }

    }




    /// <summary>
    /// Same lookup over the Ship SE folder and names; out-of-range indexes log and return null.
    /// </summary>
    public GameObject GetShip_SE_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Ship_SE_TilesNames.Count);

            Debug.Log(" Load Asset - " + Ship_SE_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Ship_SE_TilesBundleName + "/" + Ship_SE_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Ship_SE_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Ship_SE_TilesBundleName + "/" + Ship_SE_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Ship_SE_TilesBundleName + "/" + Ship_SE_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }
    }


    /// <summary>
    /// Same lookup over the Ship EA folder and names.
    /// </summary>
    public GameObject GetShip_EA_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Ship_EA_TilesNames.Count);

            Debug.Log(" Load Asset - " + Ship_EA_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Ship_EA_TilesBundleName + "/" + Ship_EA_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Ship_EA_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Ship_EA_TilesBundleName + "/" + Ship_EA_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Ship_EA_TilesBundleName + "/" + Ship_EA_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }
    }


    /// <summary>
    /// Same lookup over the Ship A folder and names, logging the full joined path in both branches.
    /// </summary>
    public GameObject GetShip_A_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Ship_A_TilesNames.Count);

            Debug.Log(" Load Asset - " + Ship_A_TilesBundleName + "/" + Ship_A_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Ship_A_TilesBundleName + "/" + Ship_A_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Ship_A_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Ship_A_TilesBundleName + "/" + Ship_A_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Ship_A_TilesBundleName + "/" + Ship_A_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }
    }


    /// <summary>
    /// Same lookup over the Ship S folder and names.
    /// </summary>
    public GameObject GetShip_S_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Ship_S_TilesNames.Count);

            Debug.Log(" Load Asset - " + Ship_S_TilesBundleName + "/" + Ship_S_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Ship_S_TilesBundleName + "/" + Ship_S_TilesNames[randTileIndex]);
        }
        else {
            if (TileIndex < Ship_S_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Ship_S_TilesBundleName + "/" + Ship_S_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Ship_S_TilesBundleName + "/" + Ship_S_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }
    }


    /// <summary>
    /// Same lookup over the Equipment SA folder and names.
    /// </summary>
    public GameObject GetEquipment_SA_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Equipment_SA_TilesNames.Count);

            Debug.Log(" Load Asset - " + Equipment_SA_TilesBundleName + "/" + Equipment_SA_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Equipment_SA_TilesBundleName + "/" + Equipment_SA_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Equipment_SA_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Equipment_SA_TilesBundleName + "/" + Equipment_SA_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Equipment_SA_TilesBundleName + "/" + Equipment_SA_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }
    }


    /// <summary>
    /// Same lookup over the Equipment EA folder and names.
    /// </summary>
    public GameObject GetEquipment_EA_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Equipment_EA_TilesNames.Count);

            Debug.Log(" Load Asset - " + Equipment_EA_TilesBundleName + "/" + Equipment_EA_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Equipment_EA_TilesBundleName + "/" + Equipment_EA_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Equipment_EA_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Equipment_EA_TilesBundleName + "/" + Equipment_EA_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Equipment_EA_TilesBundleName + "/" + Equipment_EA_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }
    }


    /// <summary>
    /// Same lookup over the Equipment E folder and names.
    /// </summary>
    public GameObject GetEquipment_E_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Equipment_E_TilesNames.Count);

            Debug.Log(" Load Asset - " + Equipment_E_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Equipment_E_TilesBundleName + "/" + Equipment_E_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Equipment_E_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Equipment_E_TilesBundleName + "/" + Equipment_E_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Equipment_E_TilesBundleName + "/" + Equipment_E_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }

        }

    }



    /// <summary>
    /// Same lookup over the Equipment A folder and names.
    /// </summary>
    public GameObject GetEquipment_A_TileObject(int TileIndex = -1)
    {
        if (TileIndex == -1)
        {
            int randTileIndex = UnityEngine.Random.Range(0, Equipment_A_TilesNames.Count);

            Debug.Log(" Load Asset - " + Equipment_A_TilesNames[randTileIndex]);
            return Resources.Load<GameObject>(Equipment_A_TilesBundleName + "/" + Equipment_A_TilesNames[randTileIndex]);
        } else {
            if (TileIndex < Equipment_A_TilesNames.Count)
            {
                Debug.Log(" Load Asset - " + Equipment_A_TilesBundleName + "/" + Equipment_A_TilesNames[TileIndex]);
                return Resources.Load<GameObject>(Equipment_A_TilesBundleName + "/" + Equipment_A_TilesNames[TileIndex]);
            }
            else
            {
                Debug.Log("OVERRIDE OUT OF RANGE!!");
                return null;
            }
       }
    }


    /// <summary>
    /// Returns an already loaded object, not a fresh Resources.Load, so LoadAmbientTiles must have
    /// filled the list first; an empty list throws as in the tile getters, and an entry may be null
    /// because of the cast in LoadAmbientTiles.
    /// </summary>
    public GameObject GetAmbientTileObject()
    {
        int randTileIndex = UnityEngine.Random.Range(0, AmbientTileObjects.Count);

        return AmbientTileObjects[randTileIndex];
    }


    //Unloads the LoadAll Objects.
    void OnDestroy()
    {
        // Hands each entry that LoadAmbientTiles added to Resources.UnloadAsset when this asset is
        // destroyed.
        for(int i=0; i<AmbientTileObjects.Count; i++)
        {
            Resources.UnloadAsset( AmbientTileObjects[i] );
        }
    }

    /// <summary>
    /// Unity calls this in the editor when the asset loads or an Inspector value changes; only when
    /// GrabTiles is set does it rebuild all ten name lists from their folders.
    /// </summary>
    void OnValidate()
    {
        if (GrabTiles)
        {
            // Cleared before scanning so that one tick of the box triggers a single scan rather
            // than one on every later validation.
            GrabTiles = false;

            // Building_SA Info
            GameObject[] test = Resources.LoadAll<GameObject>(Building_SA_TilesBundleName);
            // The list is replaced, not appended to, so names of prefabs removed from the folder
            // drop out, and the new order is the one TileIndex selects.
            if (test != null)
            {
                Building_SA_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    // Only the name is kept, because the getters rebuild the path from the folder
                    // field and load the prefab again on demand.
                    Building_SA_TilesNames.Add(test[i].name);  
                }
            }

            // Building_S Info
            test = Resources.LoadAll<GameObject>(Building_S_TilesBundleName);
            // Same rebuild for Building S; the test array is reused for each category in turn.
            if (test != null)
            {
                Building_S_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Building_S_TilesNames.Add(test[i].name);
                }
            }




            // Ship_SE Info
            test = Resources.LoadAll<GameObject>(Ship_SE_TilesBundleName);
            // Ship categories follow the same replace-then-fill pattern, each from its own folder
            // field.
            if (test != null)
            {
                Ship_SE_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Ship_SE_TilesNames.Add(test[i].name);
                }
            }



            // Ship_EA Info
            test = Resources.LoadAll<GameObject>(Ship_EA_TilesBundleName);
            if (test != null)
            {
                Ship_EA_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Ship_EA_TilesNames.Add(test[i].name);
                }
            }




            // Ship_A Info
            test = Resources.LoadAll<GameObject>(Ship_A_TilesBundleName);
            if (test != null)
            {
                Ship_A_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Ship_A_TilesNames.Add(test[i].name);
                }
            }





            // Ship_S Info
            test = Resources.LoadAll<GameObject>(Ship_S_TilesBundleName);
            if (test != null)
            {
                Ship_S_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Ship_S_TilesNames.Add(test[i].name);
                }
            }




            // Equipment_SA Info
            test = Resources.LoadAll<GameObject>(Equipment_SA_TilesBundleName);
            // Equipment categories repeat the pattern; a folder with no GameObjects leaves its
            // name list empty, and the matching random getter then throws.
            if (test != null)
            {
                Equipment_SA_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Equipment_SA_TilesNames.Add(test[i].name);
                }
            }




            // Equipment_EA Info
            test = Resources.LoadAll<GameObject>(Equipment_EA_TilesBundleName);
            if (test != null)
            {
                Equipment_EA_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Equipment_EA_TilesNames.Add(test[i].name);
                }
            }





            // Equipment_E Info
            test = Resources.LoadAll<GameObject>(Equipment_E_TilesBundleName);
            if (test != null)
            {
                Equipment_E_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    Equipment_E_TilesNames.Add(test[i].name);
                }
            }




            // Equipment_A Info
            test = Resources.LoadAll<GameObject>(Equipment_A_TilesBundleName);
            if (test != null)
            {
                Equipment_A_TilesNames = new List<string>();

                for (int i = 0; i < test.Length; i++)
                {
                    // After the last category all ten lists reflect the current folders, and
                    // GrabTiles stays false until it is set again.
                    Equipment_A_TilesNames.Add(test[i].name);
                }
            }
        }
    }

}
