/*
 * Holds one map tile's objective setup: which actions are allowed, the pools of identify rewards
 * at three tiers, and the scene objects that make up each of the tile's visual states. Start saves
 * the tile's first rotation and shows the state 0 objects. Each Pick*Award method finds the
 * scene's PersistentItemData on first use and keeps it. It draws an index from that object's
 * shared ItemRandom, grants the chosen reward to the player's items or power-up flags, and returns
 * it. SetUpObjects switches object visibility across all six objective groups, and RotateTile and
 * ResetTileRotation work from the rotation saved in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveInfo : MonoBehaviour
{
    private System.Random MyRandom;
    public TileInfo MyTileInfo; //Refrence tp TileInfo script
    /// <summary>
    /// PickTopAward turns each of these values into a +1 on one of the player's grenade or
    /// detonator counters.
    /// </summary>
    public enum TopTierIDAwards {
        StunGrenadePlus,
        IonGrenadePlus,
        ThermalDetonatorPlus,
    }
    /// <summary>
    /// PickMidAward turns each of these values into one true flag in armorUp or attackUp. The slot
    /// comes from the action: Attack 0, Destroy 1, Strike 2, Hack 3, which is not the order the
    /// values are declared in here.
    /// </summary>
    public enum MidTierIDAwards
    {
        AttackArmorUp,
        AttackAttackUp,
        StrikeArmorUp,
        StrikeAttackUp,
        HackArmorUp,
        HackAttackUp,
        DestroyArmorUp,
        DestroyAttackUp,
    }
    /// <summary>
    /// PickLowAward turns each of these values into one true flag in difficultyUp or
    /// difficultyDown, using the same slots as the mid tier: Attack 0, Destroy 1, Strike 2, Hack 3.
    /// </summary>
    public enum LowTierIDAwards
    {
        AttackDifficultyUp,
        AttackDifficultyDown,
        StrikeDifficultyUp,
        StrikeDifficultyDown,
        HackDifficultyUp,
        HackDifficultyDown,
        DestroyDifficultyUp,
        DestroyDifficultyDown,
    }
    /// <summary>
    /// Saved once in Start. RotateTile adds its yaw offset to this value, and ResetTileRotation
    /// writes it back unchanged.
    /// </summary>
    private Quaternion StartRot;
    /// <summary>
    /// SetRecon calls into this. Start logs a prefab warning when it is missing on a tile whose
    /// CanRecon is set.
    /// </summary>
    public TrueRecon ReConInfo;
    
    [Header("Objective Info")]

    [Header("Available Actions")]
    public bool CanAttack;
    public bool CanDestroy;
    public bool CanStrike;
    public bool CanHack;
    public bool CanRecon;
    /// <summary>
    /// This is the only action flag that starts enabled. The others stay false unless set in the
    /// Inspector.
    /// </summary>
    public bool CanFallBack = true;
    [Header("Available identify awards")]
    [Header("Top Tier")]
    public List<TopTierIDAwards> TopIDAwards;
    [Header("Mid Tier")]
    public List<MidTierIDAwards> MidIDAwards;
    [Header("Low Tier")]
    public List<LowTierIDAwards> LowIDAwards;

    [Header("Tile Objectives")]
    public ObjectiveObjectInfo IdentifyObjectiveObjectInfo;
    public ObjectiveObjectInfo AttackObjectiveObjectInfo;
    public ObjectiveObjectInfo DestroyObjectiveObjectInfo;
    public ObjectiveObjectInfo StrikeObjectiveObjectInfo;
    public ObjectiveObjectInfo HackObjectiveObjectInfo;
    public ObjectiveObjectInfo ReconObjectiveObjectInfo;

    [Header("Grid Objects")]
    public GameObject UnidentifyedGridOBJ; 
    public GameObject identifyedGridOBJ;  
    public GameObject DestroyedGridOBJ;

    [Header("MISC")]
    public string Type = "unknown";

    /// <summary>
    /// Filled lazily by the pick methods and then reused, so the scene is searched again only while
    /// it is still null.
    /// </summary>
    private PersistentItemData MyPID;

    private void OnDisable()
    {
    }

    void Start()
    {
        if (ReConInfo == null && CanRecon)
        {
            Debug.Log("Recon == null on tile " + transform.name + " FIX THE PREFAB!!!!");
        }

        // Saved before anything can rotate the tile, so this is the tile's authored orientation.
        StartRot = transform.rotation;

        // Every tile starts out showing its state 0 objects and hiding its state 1 and state 2
        // objects.
        SetUpObjects(0);
    }
     
    /// <summary>
    /// Links both ways, so the TileInfo can reach this component through myObjInfo.
    /// </summary>
    public void SetTileInfo(TileInfo _TileInfo)
    {
        MyTileInfo = _TileInfo;
        MyTileInfo.myObjInfo = this;
    }

    /// <summary>
    /// Grants a random top-tier award and returns it. TopIDAwards needs at least one entry, because
    /// index 0 is read even when no PersistentItemData exists.
    /// </summary>
    public TopTierIDAwards PickTopAward() {
        // FindObjectOfType searches the loaded scene. Caching the result avoids repeating that
        // search on later picks.
        if (MyPID == null) {
            MyPID = FindObjectOfType<PersistentItemData>();
        }
        int RandomInt = 0;
        // With no PersistentItemData in the scene, nothing is granted, RandomInt stays 0, and the
        // first entry of the list is returned.
        if (MyPID != null)
        {
            // The upper bound of Next is exclusive. With three entries, for example, the index is
            // 0, 1 or 2.
            RandomInt = MyPID.ItemRandom.Next(0, TopIDAwards.Count);
            switch (TopIDAwards[RandomInt])
            {
                case TopTierIDAwards.IonGrenadePlus:
                    MyPID.PlayersItems.ionGrenadeCount++;
                    break;
                case TopTierIDAwards.StunGrenadePlus:
                    MyPID.PlayersItems.stunGrenadeCount++;
                    break;
                case TopTierIDAwards.ThermalDetonatorPlus:
                    MyPID.PlayersItems.thermalDetonatorCount++;
                    break;
                // Reached only by a value outside the three declared members. The award is logged
                // by name and nothing is granted.
                default:
                    Debug.Log(" ID Award Case not handled!! "+ TopIDAwards[RandomInt].ToString());
                    break;
            }
        }
        return TopIDAwards[RandomInt];
    }
    /// <summary>
    /// Grants a random mid-tier power-up flag and returns the award picked. A flag that is already
    /// true just stays true.
    /// </summary>
    public MidTierIDAwards PickMidAward() {
        if (MyPID == null)
        {
            MyPID = FindObjectOfType<PersistentItemData>();
        }
        int RandomInt = 0;
        if (MyPID != null)
        {
            RandomInt = MyPID.ItemRandom.Next(0, MidIDAwards.Count);
            switch (MidIDAwards[RandomInt])
            {
                // The array slot follows the action, not the enum order: Attack 0, Destroy 1,
                // Strike 2, Hack 3.
                case MidTierIDAwards.AttackArmorUp:
                    MyPID.PlayersPowerUps.armorUp[0] = true;
                    break;
                case MidTierIDAwards.AttackAttackUp:
                    MyPID.PlayersPowerUps.attackUp[0] = true;
                    break;
                case MidTierIDAwards.DestroyArmorUp:
                    MyPID.PlayersPowerUps.armorUp[1] = true;
                    break;
                case MidTierIDAwards.DestroyAttackUp:
                    MyPID.PlayersPowerUps.attackUp[1] = true;
                    break;
                case MidTierIDAwards.StrikeArmorUp:
                    MyPID.PlayersPowerUps.armorUp[2] = true;
                    break;
                case MidTierIDAwards.StrikeAttackUp:
                    MyPID.PlayersPowerUps.attackUp[2] = true;
                    break;
                case MidTierIDAwards.HackArmorUp:
                    MyPID.PlayersPowerUps.armorUp[3] = true;
                    break;
                case MidTierIDAwards.HackAttackUp:
                    MyPID.PlayersPowerUps.attackUp[3] = true;
                    break;
                default:
                    Debug.Log(" ID Award Case not handled!! " + MidIDAwards[RandomInt].ToString());
                    break;
            }
        }
        // Without a PersistentItemData, RandomInt stays 0. In that case an empty list reaches the
        // range check below (0 >= 0) and returns the fallback instead of reading index 0.
        if(MidIDAwards == null)
        {
            Debug.LogWarning("MidIDAwards null in ObjectiveInfo!");
            return MidTierIDAwards.AttackArmorUp;
        }
        // The fallback AttackArmorUp is only what gets returned here; no flag is set for it.
        if(RandomInt < 0 || RandomInt >= MidIDAwards.Count)
        {
            Debug.LogWarning("MidIDAwards Index out of range ObjectiveInfo!");
            return MidTierIDAwards.AttackArmorUp;
        }
        return MidIDAwards[RandomInt];
    }
    /// <summary>
    /// Grants a random low-tier difficulty flag for one action and returns it. It uses the same
    /// lazy lookup and the same fallbacks as PickMidAward.
    /// </summary>
    public LowTierIDAwards PickLowAward() {
        if (MyPID == null)
        {
            MyPID = FindObjectOfType<PersistentItemData>();
        }
        int RandomInt = 0;
        if (MyPID != null)
        {
            RandomInt = MyPID.ItemRandom.Next(0, LowIDAwards.Count);
            switch (LowIDAwards[RandomInt])
            {
                // Same slots as the mid tier: Attack 0, Destroy 1, Strike 2, Hack 3. Setting a
                // Down flag does not clear the matching Up flag.
                case LowTierIDAwards.AttackDifficultyDown:
                    MyPID.PlayersPowerUps.difficultyDown[0] = true;
                    break;
                case LowTierIDAwards.AttackDifficultyUp:
                    MyPID.PlayersPowerUps.difficultyUp[0] = true;
                    break;
                case LowTierIDAwards.DestroyDifficultyDown:
                    MyPID.PlayersPowerUps.difficultyDown[1] = true;
                    break;
                case LowTierIDAwards.DestroyDifficultyUp:
                    MyPID.PlayersPowerUps.difficultyUp[1] = true;
                    break;
                case LowTierIDAwards.StrikeDifficultyDown:
                    MyPID.PlayersPowerUps.difficultyDown[2] = true;
                    break;
                case LowTierIDAwards.StrikeDifficultyUp:
                    MyPID.PlayersPowerUps.difficultyUp[2] = true;
                    break;
                case LowTierIDAwards.HackDifficultyDown:
                    MyPID.PlayersPowerUps.difficultyDown[3] = true;
                    break;
                case LowTierIDAwards.HackDifficultyUp:
                    MyPID.PlayersPowerUps.difficultyUp[3] = true;
                    break;
                default:
                    Debug.Log(" ID Award Case not handled!! " + LowIDAwards[RandomInt].ToString());
                    break;
            }
        }
        // As in PickMidAward: a null list, or an empty one when no PersistentItemData exists,
        // returns AttackDifficultyUp and grants nothing.
        if (LowIDAwards == null)
        {
            Debug.LogWarning("LowIDAwards null in ObjectiveInfo!");
            return LowTierIDAwards.AttackDifficultyUp;
        }
        if (RandomInt < 0 || RandomInt >= LowIDAwards.Count)
        {
            Debug.LogWarning("LowIDAwards Index out of range ObjectiveInfo!");
            return LowTierIDAwards.AttackDifficultyUp;
        }
        return LowIDAwards[RandomInt];
    }

    /// <summary>
    /// Shows one state's objects in all six groups and hides the rest: 0 shows the unidentified
    /// lists, 1 the identified lists, 2 the completed lists. Any other value, including the default
    /// -1, hides every list. For example, State 1 turns on each group's identifyedTileOBJs and
    /// turns off its UnidentifyedTileOBJs and CompletedTileOBJs.
    /// </summary>
    public void SetUpObjects(int State = -1)
    {
        // First pass: each group's unidentified objects, active only for state 0.
        if(IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs.Count; i++)
            {
                if (State == 0)
                {
                    IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    IdentifyObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (AttackObjectiveObjectInfo.UnidentifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < AttackObjectiveObjectInfo.UnidentifyedTileOBJs.Count; i++)
            {
                if (State == 0)
                {
                    AttackObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    AttackObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (DestroyObjectiveObjectInfo.UnidentifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < DestroyObjectiveObjectInfo.UnidentifyedTileOBJs.Count; i++)
            {
                if (State == 0)
                {
                    DestroyObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    DestroyObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (StrikeObjectiveObjectInfo.UnidentifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < StrikeObjectiveObjectInfo.UnidentifyedTileOBJs.Count; i++)
            {
                if (State == 0)
                {
                    StrikeObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    StrikeObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (HackObjectiveObjectInfo.UnidentifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < HackObjectiveObjectInfo.UnidentifyedTileOBJs.Count; i++)
            {
                if (State == 0)
                {
                    HackObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    HackObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (ReconObjectiveObjectInfo.UnidentifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < ReconObjectiveObjectInfo.UnidentifyedTileOBJs.Count; i++)
            {
                if (State == 0)
                {
                    ReconObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    ReconObjectiveObjectInfo.UnidentifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        // Second pass: each group's identified objects, active only for state 1.
        if (IdentifyObjectiveObjectInfo.identifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < IdentifyObjectiveObjectInfo.identifyedTileOBJs.Count; i++)
            {
                if (State == 1)
                {
                    IdentifyObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    IdentifyObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (AttackObjectiveObjectInfo.identifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < AttackObjectiveObjectInfo.identifyedTileOBJs.Count; i++)
            {
                if (State == 1)
                {
                    AttackObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    AttackObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (DestroyObjectiveObjectInfo.identifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < DestroyObjectiveObjectInfo.identifyedTileOBJs.Count; i++)
            {
                if (State == 1)
                {
                    DestroyObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    DestroyObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (StrikeObjectiveObjectInfo.identifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < StrikeObjectiveObjectInfo.identifyedTileOBJs.Count; i++)
            {
                if (State == 1)
                {
                    StrikeObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    StrikeObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (HackObjectiveObjectInfo.identifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < HackObjectiveObjectInfo.identifyedTileOBJs.Count; i++)
            {
                if (State == 1)
                {
                    HackObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    HackObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (ReconObjectiveObjectInfo.identifyedTileOBJs.Count > 0)
        {
            for (int i = 0; i < ReconObjectiveObjectInfo.identifyedTileOBJs.Count; i++)
            {
                if (State == 1)
                {
                    ReconObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    ReconObjectiveObjectInfo.identifyedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        // Third pass: each group's completed objects, active only for state 2.
        if (IdentifyObjectiveObjectInfo.CompletedTileOBJs.Count > 0)
        {
            for (int i = 0; i < IdentifyObjectiveObjectInfo.CompletedTileOBJs.Count; i++)
            {
                if (State == 2)
                {
                    IdentifyObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    IdentifyObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (AttackObjectiveObjectInfo.CompletedTileOBJs.Count > 0)
        {
            for (int i = 0; i < AttackObjectiveObjectInfo.CompletedTileOBJs.Count; i++)
            {
                if (State == 2)
                {
                    AttackObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    AttackObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (DestroyObjectiveObjectInfo.CompletedTileOBJs.Count > 0)
        {
            for (int i = 0; i < DestroyObjectiveObjectInfo.CompletedTileOBJs.Count; i++)
            {
                if (State == 2)
                {
                    DestroyObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    DestroyObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (StrikeObjectiveObjectInfo.CompletedTileOBJs.Count > 0)
        {
            for (int i = 0; i < StrikeObjectiveObjectInfo.CompletedTileOBJs.Count; i++)
            {
                if (State == 2)
                {
                    StrikeObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    StrikeObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (HackObjectiveObjectInfo.CompletedTileOBJs.Count > 0)
        {
            for (int i = 0; i < HackObjectiveObjectInfo.CompletedTileOBJs.Count; i++)
            {
                if (State == 2)
                {
                    HackObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    HackObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
        if (ReconObjectiveObjectInfo.CompletedTileOBJs.Count > 0)
        {
            for (int i = 0; i < ReconObjectiveObjectInfo.CompletedTileOBJs.Count; i++)
            {
                if (State == 2)
                {
                    ReconObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(true);
                }
                else
                {
                    ReconObjectiveObjectInfo.CompletedTileOBJs[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Named wrappers for the three states that SetUpObjects knows about.
    /// </summary>
    public void SetUnidentified()
    {
        SetUpObjects(0);
    }
    public void Setidentified()
    {
        SetUpObjects(1);
    }
    public void SetCompleted()
    {
        SetUpObjects(2);
    }

    /// <summary>
    /// Passes 0 to ActivateTrueRecon whatever Rot is. ReConInfo must be set here, and Start's
    /// warning points out prefabs where it is not.
    /// </summary>
    public void SetRecon(int Rot)
    {
        Debug.Log("Recon Setup ");

        ReConInfo.ActivateTrueRecon(0);
    }

    /// <summary>
    /// Yaw is set as an absolute offset from StartRot, so calls do not add up. For example, a start
    /// yaw of 30 with Rot 90 gives 120, and calling with 90 again still gives 120. Pitch and roll
    /// stay as they started.
    /// </summary>
    public void RotateTile(int Rot)
    {
        transform.rotation = Quaternion.Euler(StartRot.eulerAngles.x, StartRot.eulerAngles.y + Rot, StartRot.eulerAngles.z);
    }

    /// <summary>
    /// Puts back the exact rotation saved in Start, which undoes any RotateTile call.
    /// </summary>
    public void ResetTileRotation() {
        transform.rotation = StartRot;
    }
}

/// <summary>
/// Serializable so that each group can be edited inline in the Inspector on ObjectiveInfo. Its
/// three lists match the states 0, 1 and 2 used by SetUpObjects.
/// </summary>
[System.Serializable]
public class ObjectiveObjectInfo
{
    public Transform AnchorPoint; 
    public List<GameObject> UnidentifyedTileOBJs;
    public List<GameObject> identifyedTileOBJs;
    public List<GameObject> CompletedTileOBJs;
}
