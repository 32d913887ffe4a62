/*
 * Loads the action definitions and the audio keys for each category from two JSON text assets at
 * startup, and serves them through static methods that forward to one persistent instance. Each
 * ActionItem holds a title, a key made from that title and a list of command lines; each AudioCat
 * groups audio keys under one AudioCategory. A custom action pairs an action, an audio key, a name
 * and a category under a numeric string id. Custom actions come from ProfileService.Actions once
 * ProfileReady is called, and each delete, rename, category change or save assigns the list back
 * to ProfileService.Actions. Every static method dereferences instance, so Awake must have run
 * first.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

// This script parses the exported editor json files.

// Custom actions are read from and persisted to the ProfileService here.

public class ActionService : MonoBehaviour
{
    /// <summary>
    /// Only next() writes this, and it restarts at 1 on every call, so no value carries over
    /// between calls.
    /// </summary>
    private int sequence = 0;

    public enum AudioCategory
    {
        ACTION,
        GENERAL,
        SCOUT,
        SECURITY
    }
    /// <summary>
    /// One predefined action: a display title, an underscore key that find matches on, and the
    /// command lines it runs.
    /// </summary>
    public class ActionItem
    {
        public bool anim = false;
        public string key = string.Empty;
        public string title = string.Empty;
        public List<string> cmd_list = new List<string>();

        /// <summary>
        /// Builds the title from the key by turning underscores into spaces, so "Look_Left" gets
        /// the title "Look Left".
        /// </summary>
        public ActionItem(string key_)
        {
            key = key_;
            title = key.Replace("_", " ");
        }
        /// <summary>
        /// Works the other way from the string constructor: the title is read from JSON and the key
        /// replaces spaces with underscores, so "Look Left" becomes the key "Look_Left". A missing
        /// anim field reads as false.
        /// </summary>
        public ActionItem(JSONNode n)
        {
            string title_ = n["title"];
            title = title_;
            key = title_.Replace(" ", "_");
            anim = n["anim"].AsBool;
            JSONNode cmd_list_ = n["cmd_list"];
            for (int i = 0; i < cmd_list_.Count; ++i)
            {
                cmd_list.Add(cmd_list_[i]);
            }
        }

        /// <summary>
        /// Debug text: the key, then each command on its own line, indented by three spaces.
        /// </summary>
        public string print()
        {
            string rv = key + "\n";
            for (int i = 0; i < cmd_list.Count; ++i)
            {
                rv += "   " + cmd_list[i] + "\n";
            }
            return rv;
        }
        /// <summary>
        /// All commands joined with a newline after each one, including the last; an action with no
        /// commands gives an empty string.
        /// </summary>
        public string content
        {
            get
            {
                string rv = string.Empty;
                for(int i = 0; i < cmd_list.Count; ++i)
                {
                    rv += cmd_list[i];
                    rv += "\n";
                }
                return rv;
            }
        }
    }
    private List<ActionItem> actions = new List<ActionItem>();

    /// <summary>
    /// Audio keys grouped under one category; parseAudio fills one of these for each entry in the
    /// audio export.
    /// </summary>
    public class AudioCat
    {
        public AudioCategory cat;
        public List<string> keys = new List<string>();

        public string print()
        {
            string rv = string.Empty;
            rv += cat.ToString() + " " + keys.Count.ToString() + "\n";
            for (int i = 0; i < keys.Count; ++i)
            {
                rv += keys[i] + "\n";
            }
            return rv;
        }
    }
    private List<AudioCat> cats = new List<AudioCat>();

    // Customs
    public class CustomActionItem
    {
        public string id = string.Empty;
        public ActionItem action;
        public string audio_key = string.Empty;
        public string name = string.Empty;
        public AudioCategory cat;

        /// <summary>
        /// Maps the names that node() writes back to enum values; any other string, including
        /// "ACTION" and null, falls back to ACTION.
        /// </summary>
        private AudioCategory catFromString(string s)
        {
            if (s == "GENERAL")
                return AudioCategory.GENERAL;
            if (s == "SCOUT")
                return AudioCategory.SCOUT;
            if (s == "SECURITY")
                return AudioCategory.SECURITY;
            return AudioCategory.ACTION;
        }

        /// <summary>
        /// Writes a flat JSON object that stores the action only by its key, which parse resolves
        /// again through ActionService.Find. Throws if action is null.
        /// </summary>
        public JSONNode node()
        {
            JSONNode n = JSON.Parse("{}");
            n["id"] = id;
            n["audio_key"] = audio_key;
            n["name"] = name;
            n["cat"] = cat.ToString();
            n["action"] = action.key;
            return n;
        }

        /// <summary>
        /// Reads the fields that node() writes. The action lookup goes through the static Find, so
        /// the service instance and its loaded actions must already exist; an unknown key gives the
        /// first loaded action rather than null.
        /// </summary>
        public void parse(JSONNode n)
        {
            id = n["id"];
            audio_key = n["audio_key"];
            name = n["name"];
            string c = n["cat"];
            cat = catFromString(c);
            string a = n["action"];
            action = ActionService.Find(a);
        }
    }
    /// <summary>
    /// profileReady replaces this whole list with the ProfileService list; it stays empty until
    /// then.
    /// </summary>
    private List<CustomActionItem> custom_actions = new List<CustomActionItem>();

    private static ActionService instance = null;

    /// <summary>
    /// Keeps the first instance alive across scene loads and loads the data once; any later copy
    /// destroys its own game object, so instance never changes after it is set.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            init();
        }
        else
        {
            DestroyObject(gameObject);
        }
    }

    private void init()
    {
        // actions
        TextAsset text = Resources.Load("stormtrooper-editor-actions-export") as TextAsset;
        // The actions export must be a top-level JSON array of action objects; if the asset is
        // missing, text is null and this line throws.
        JSONNode al = JSON.Parse(text.text);
        int to = al.Count;
        for (int i = 0; i < to; ++i)
        {
            JSONNode a = al[i];
            ActionItem ai = new ActionItem(a);
            actions.Add(ai);
        }

        // audio
        text = Resources.Load("stormtrooper-editor-audio-export") as TextAsset;
        JSONNode m = JSON.Parse(text.text);
        // The audio export is an object whose "audio" array holds one entry per category.
        al = m["audio"];

        to = al.Count;
        Debug.Log("audio count = " + to.ToString());
        for (int i = 0; i < to; ++i)
        {
            parseAudio(al[i]);
        }
    }

    /// <summary>
    /// Each entry should hold one of the keys action, general, scout or security, checked in that
    /// order; the first key found picks both the array that is read and the category that is
    /// stored.
    /// </summary>
    private void parseAudio(JSONNode n)
    {
        string which = string.Empty;
        AudioCategory ac = AudioCategory.ACTION;
        if (n["action"] != null)
        {
            which = "action";
            ac = AudioCategory.ACTION;
        }
        else if (n["general"] != null)
        {
            which = "general";
            ac = AudioCategory.GENERAL;
        }
        else if (n["scout"] != null)
        {
            which = "scout";
            ac = AudioCategory.SCOUT;
        }
        else if (n["security"] != null)
        {
            which = "security";
            ac = AudioCategory.SECURITY;
        }
        JSONNode c = n[which];
        int to = c.Count;
        AudioCat acat = new AudioCat();
        acat.cat = ac;
        for (int i = 0; i < to; ++i)
        {
            acat.keys.Add(c[i]);
        }
        cats.Add(acat);
    }

    private static void Print()
    {
        instance.print();
    }
    private void print()
    {
        string rv = "Actions:\n";
        for (int k = 0; k < actions.Count; ++k)
        {
            rv += "\n";
            rv += actions[k].print();
        }
        Debug.Log(rv);
        rv = "Audio:\n";
        for (int k = 0; k < cats.Count; ++k)
        {
            rv += "\n";
            rv += cats[k].print();
        }
        Debug.Log(rv);
    }

    public static List<string> GetAudioList(AudioCategory cat)
    {
        return instance.getAudioList(cat);
    }
    /// <summary>
    /// Returns the category's own list, not a copy, so a caller's changes show up in later calls; a
    /// category absent from the export gets a new empty list.
    /// </summary>
    private List<string> getAudioList(AudioCategory cat)
    {
        for (int k = 0; k < cats.Count; ++k)
        {
            if (cats[k].cat == cat)
                return cats[k].keys;
        }
        return new List<string>();
    }

    public static ActionItem Find(string key)
    {
        return instance.find(key);
    }
    /// <summary>
    /// Linear search by key. An unknown key returns the first action instead of null, so callers
    /// always get an item, but the call throws if no actions were loaded.
    /// </summary>
    private ActionItem find(string key)
    {
        for (int k = 0; k < actions.Count; ++k)
        {
            if (actions[k].key == key)
                return actions[k];
        }
        return actions[0];
    }

    public static List<ActionItem> GetActionList()
    {
        return instance.getActionList();
    }
    private List<ActionItem> getActionList()
    {
        return actions;
    }

    public static CustomActionItem FindCustom(string id)
    {
        return instance.findCustom(id);
    }
    private CustomActionItem findCustom(string id)
    {
        for (int k = 0; k < custom_actions.Count; ++k)
        {
            if (id == custom_actions[k].id)
                return custom_actions[k];
        }
        return null;
    }

    public static List<CustomActionItem> GetCustomActions(AudioCategory cat)
    {
        return instance.getCustomActions(cat);
    }
    /// <summary>
    /// Builds a new filtered list on every call and keeps the order of the source list.
    /// </summary>
    private List<CustomActionItem> getCustomActions(AudioCategory cat)
    {
        List<CustomActionItem> rv = new List<CustomActionItem>();
        for (int k = 0; k < custom_actions.Count; ++k)
        {
            if (cat == custom_actions[k].cat)
                rv.Add(custom_actions[k]);
        }
        return rv;
    }

    public static void ProfileReady()
    {
        instance.profileReady();
    }
    /// <summary>
    /// Must be called after ProfileService has loaded; until then FindCustom, Next and the edit
    /// methods all see an empty list.
    /// </summary>
    private void profileReady()
    {
        custom_actions = ProfileService.Actions;
    }

    public static string Next()
    {
        return instance.next();
    }
    /// <summary>
    /// Finds the smallest positive id not in use: it counts up from 1 and scans every custom action
    /// for each candidate. With ids "1", "2" and "4" it returns "3"; with no custom actions it
    /// returns "1". Every id must parse as an integer, or int.Parse throws.
    /// </summary>
    private string next()
    {
        int to = custom_actions.Count;
        sequence = 1;
        while (true)
        {
            bool found = false;
            for (int k = 0; k < to; ++k)
            {
                int t = int.Parse(custom_actions[k].id);
                if (t == sequence)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                break;
            ++sequence;
        }
        return sequence.ToString();
    }

    public static bool DeleteCustomAction(string id_)
    {
        return instance.deleteCustomAction(id_);
    }
    private bool deleteCustomAction(string id_)
    {
        for (int k = 0; k < custom_actions.Count; ++k)
        {
            if (custom_actions[k].id == id_)
            {
                custom_actions.RemoveAt(k);
                // Removes only the first matching entry, then writes the shorter list back to the
                // profile.
                ProfileService.Actions = custom_actions;//persist
                return true;
            }
        }
        return false;
    }

    public static bool RenameCustomAction(string id_, string new_name)
    {
        return instance.renameCustomAction(id_, new_name);
    }
    private bool renameCustomAction(string id_, string new_name)
    {
        // For an unknown id this returns false and leaves the profile untouched.
        CustomActionItem cai = findCustom(id_);
        if (cai == null)
            return false;
        cai.name = new_name;
        ProfileService.Actions = custom_actions;
        return true;
    }

    public static bool ChangeCategoryCustomAction(string id_, AudioCategory new_cat)
    {
        return instance.changeCategoryCustomAction(id_, new_cat);

    }
    private bool changeCategoryCustomAction(string id_, AudioCategory new_cat)
    {
        CustomActionItem cai = findCustom(id_);
        if (cai == null)
            return false;
        cai.cat = new_cat;
        ProfileService.Actions = custom_actions;
        return true;
    }

    public static string Save(string id_, string name_, ActionItem action, string audio_key, AudioCategory cat)
    {
        return instance.save(id_, name_, action, audio_key, cat);
    }
    /// <summary>
    /// Appends without looking for an entry with the same id, then returns the next free id after
    /// the add so the caller can use it for the following save.
    /// </summary>
    private string save(string id_, string name_, ActionItem action, string audio_key, AudioCategory cat)
    {
        CustomActionItem cai = new CustomActionItem();
        cai.name = name_;
        cai.action = action;
        cai.audio_key = audio_key;
        cai.cat = cat;
        cai.id = id_;
        custom_actions.Add(cai);
        ProfileService.Actions = custom_actions;//persist
        return next();
    }

    public static void Export(string path)
    {
        instance.export(path);
    }
    private void export(string path)
    {

    }
}
