/*
 * Keeps the player's profile for the whole app and syncs it with the cloud. The first
 * ProfileService to wake becomes the static instance, survives scene loads and creates the profile
 * parts; later copies destroy themselves. Static members read and write those parts through the
 * instance, and every setter except JustDidUpdate saves at once by sending the whole profile as
 * one JSON object through CloudService.SavePlayerProfile. Load fetches the profile, fills each
 * part, tells ActionService the profile is ready and then runs the optional callback. All static
 * members need Awake to have run first, because they use instance without a null check.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


public class ProfileService : MonoBehaviour
{
    /// <summary>
    /// A copy of the trooper number for viewing, refreshed each frame only while debug is set.
    /// </summary>
    public string TNUMBER = string.Empty;
    private static ProfileService instance = null;

    private ProfileTrooperNumber trooperNumber;

    private ProfileMission mission;

    private ProfileCustomAction customaction;

    private ProfileNetworks networks;

    private ProfilePatrol patrols;

    private ProfileSettings settings;

    public bool debug = false;
    /// <summary>
    /// Kept in memory only; _save does not write it.
    /// </summary>
    public bool just_did_firmware_update;

    private Action<bool> loaded_callback;




    public ProfileService()
    {
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(gameObject);

            init();
        }
        else {
            Destroy(gameObject);               
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    void init()
    {
        trooperNumber = new ProfileTrooperNumber();
        mission = new ProfileMission();
        customaction = new ProfileCustomAction();
        networks = new ProfileNetworks();
        patrols = new ProfilePatrol();
        settings = new ProfileSettings();
    }

    // Update is called once per frame
    void Update()
    {
        if (debug)
        {
            TNUMBER = trooperNumber.TrooperNumber;
        }
    }

    /// <summary>
    /// Replaces any callback still pending from an earlier Load. Each response calls whichever
    /// callback is stored when it arrives.
    /// </summary>
    public static void Load(Action<bool> cb)
    {        
        instance.loaded_callback = cb;
        instance._load();
    }

    /// <summary>
    /// Clears the stored callback, so a pending earlier Load's response will not call one either.
    /// </summary>
    public static void Load()
    {
        instance.loaded_callback = null;
        instance._load();
    }

    public static string AppGuid
    {
        get { return instance.trooperNumber.AppGuid; }
    }

    public static string TrooperNumber
    {
        set { instance.trooperNumber.TrooperNumber = value; instance._save(); }
        get { return instance.trooperNumber.TrooperNumber; }
    }

    public static int DataTapeCount
    {
        set { instance.mission.DataTapeCount = value; instance._save(); }
        get { return instance.mission.DataTapeCount; }
    }

    public static List<ActionService.CustomActionItem> Actions
    {
        set { instance.customaction.List = value; instance._save(); }
        get { return instance.customaction.List; }
    }

    /// <summary>
    /// Replaces the node in the slot and saves; the slot must be 0-3.
    /// </summary>
    public static void SavePatrol(int slot,JSONNode n)
    {
        instance.patrols.slot(slot, n);
        instance._save();
    }

    public static void RemovePatrol(int slot)
    {
        instance.patrols.removeslot(slot);
        instance._save();
    }

    public static JSONNode LoadPatrol(int slot)
    {
        return instance.patrols.getslot(slot) ;
    }

    public static bool HasPatrol(int slot)
    {
        return instance.patrols.hasslot(slot);
    }

    /// <summary>
    /// The response overwrites every profile part, including any change made since Load was called.
    /// ActionService.ProfileReady runs before the callback, and the callback only ever receives
    /// true here.
    /// </summary>
    void _load()
    {
        CloudService.GetPlayerProfile(delegate (JSONNode n) {
            Debug.Log(n.ToString());

            trooperNumber.TrooperNumber = (string)n["trooper_number"];
            mission.DataTapeCount = n["data_tape_count"].AsInt;
            customaction.json = n["custom_actions"];
            networks.json = n["networks"];
            patrols.json = n["patrols"];
            settings.json = n["settings"];

            ActionService.ProfileReady();

            if(loaded_callback != null)
            {
                loaded_callback(true);
                return;
            }

        });
    }

    public static void Save()
    {
        instance._save();
    }

    void _save()
    {
        // Starts from an empty object and writes every part, so each save sends the full profile.
        // "account" comes from CloudService.Email and is not read back by _load.
        var n = SimpleJSON.JSON.Parse("{}");
        n["trooper_number"] = trooperNumber.TrooperNumber;
        // Stored as a string and read back in _load with AsInt.
        n["data_tape_count"] = mission.DataTapeCount.ToString();
        n["custom_actions"] = customaction.json;
        n["account"] = CloudService.Email;
        n["networks"] = networks.json;
        n["patrols"] = patrols.json;
        n["settings"] = settings.json;

        String s = n.ToString();

        // The reply is not inspected.
        CloudService.SavePlayerProfile(s, delegate (JSONNode r) {
        });        
    }

    public static List<string> Networks
    {
        get
        {
            return instance.networks.networks;
        }
    }

    public static string LastNetwork
    {
        get {
            // The first stored network is treated as the last one used; an empty list gives an
            // empty string.
            List<string> l = instance.networks.networks;
            if (l.Count > 0)
            {
                return l[0];
            }
            else {
                return string.Empty;
            }
        }
    }

    public static void ParseNetworks(string s)
    {
        // The networks part parses the string, and the result is saved at once.
        instance.networks.parse(s);
        instance._save();
    }

    public static bool DirectConnected
    {
        get
        {
            return instance.settings.DirectConnected;
        }
        set
        {
            instance.settings.DirectConnected = value;
            instance._save();
        }
    }

    public static bool Music
    {
        get
        {
            return instance.settings.Music;
        }
        set
        {
            instance.settings.Music = value;
            instance._save();
        }
    }

    public static bool Sfx
    {
        get
        {
            return instance.settings.Sfx;
        }
        set
        {
            instance.settings.Sfx = value;
            instance._save();
        }
    }

    public static float RobotVolume
    {
        get
        {
            return instance.settings.RobotVolume;
        }
        set
        {
            instance.settings.RobotVolume = value;
            instance._save();
        }
    }

    public static string Language
    {
        get { return instance.settings.Language; }
        set {
            instance.settings.Language = value; instance._save(); }
    }

    public static bool JustDidUpdate {
        get { return instance.just_did_firmware_update; }
        set { instance.just_did_firmware_update = value; }
    }
}
