/*
 * Debug screen for ActionService: make exports actions to the folder typed in pfield, and the
 * other public methods each dump one list into ofield. Each dump replaces ofield with a header
 * line, then appends one line per entry, so an empty list leaves only the header. Audio lists
 * print keys, animations print titles, and custom actions print name, id, audio key, category and
 * action key separated by single spaces.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ZalleRia;


public class JSONActions_Scene : MonoBehaviour {
    public InputField pfield;
    public InputField ofield;
    public Text status;
    /// <summary>
    /// Default export folder, copied into pfield at Start; make reads pfield, so an edited value
    /// wins.
    /// </summary>
    string path = "/project/audio-packer/data/action/json/";
    // Use this for initialization
    void Start () {
        pfield.text = path;
    }
   
    // Update is called once per frame
    void Update () {
		
    }
    void _make() {
        ActionService.Export( pfield.text);
        status.text = "Export completed!";
    }

    public void make() {
        status.text = "making actions...";
        // The export runs in the timer callback 1.5 seconds later, so "making actions..." stays
        // shown until _make overwrites it with the completion text.
        TimerService.Add( 1.5f, delegate(bool r) {
            _make();
        });
    }

    public void action() {
        List<string> keys = ActionService.GetAudioList(ActionService.AudioCategory.ACTION);
        ofield.text = "action\n";
        for(int i = 0; i< keys.Count; i++)  {
            ofield.text += keys[i] + "\n";
        }
    }

    public void security() {
        List<string> keys = ActionService.GetAudioList(ActionService.AudioCategory.SECURITY);
        ofield.text = "security\n";
        for (int i = 0; i < keys.Count; i++) {
            ofield.text += keys[i] + "\n";
        }
    }
    public void general() {
        List<string> keys = ActionService.GetAudioList(ActionService.AudioCategory.GENERAL);
        ofield.text = "general\n";
        for (int i = 0; i < keys.Count; i++) {
            ofield.text += keys[i] + "\n";
        }
    }

    public void scout() {
        List<string> keys = ActionService.GetAudioList(ActionService.AudioCategory.SCOUT);
        ofield.text = "scout\n";
        for (int i = 0; i < keys.Count; i++) {
            ofield.text += keys[i] + "\n";
        }
    }
    public void animated() {
        // Reads the animation list rather than an audio category and prints only each item's
        // title.
        List<ActionService.ActionItem>  ani = ActionService.GetActionList();
        ofield.text = "Animations\n";
        for (int i = 0; i < ani.Count; i++) {
            ofield.text += ani[i].title + "\n";
        }
    }

    public void custom_action() {
        List<ActionService.CustomActionItem> i = ActionService.GetCustomActions( ActionService.AudioCategory.ACTION);
        ofield.text = "custom action\n";
        for(int p = 0; p< i.Count; p++) {
            // cat is printed by its enum name through ToString, and action.key reads through
            // action, so each item needs a non-null action.
            ofield.text += i[p].name + " " + i[p].id+ " " + i[p].audio_key + " " + i[p].cat.ToString() + " "+i[p].action.key + "\n";
        }
    }

    public void custom_security() {
        List<ActionService.CustomActionItem> i = ActionService.GetCustomActions(ActionService.AudioCategory.SECURITY);
        ofield.text = "custom  security\n";
        for (int p = 0; p < i.Count; p++) {
            ofield.text += i[p].name + " " + i[p].id + " " + i[p].audio_key + " " + i[p].cat.ToString() + " " + i[p].action.key + "\n";
        }
    }
    public void custom_general() {
        List<ActionService.CustomActionItem> i = ActionService.GetCustomActions(ActionService.AudioCategory.GENERAL);
        ofield.text = "custom general\n";
        for (int p = 0; p < i.Count; p++) {
            ofield.text += i[p].name + " " + i[p].id + " " + i[p].audio_key + " " + i[p].cat.ToString() + " " + i[p].action.key + "\n";
        }
    }

    public void custom_scout() {
        List<ActionService.CustomActionItem> i = ActionService.GetCustomActions(ActionService.AudioCategory.SCOUT);
        ofield.text = "custom  scout\n";
        for (int p = 0; p < i.Count; p++) {
            ofield.text += i[p].name + " " + i[p].id + " " + i[p].audio_key + " " + i[p].cat.ToString() + " " + i[p].action.key + "\n";
        }
    }
}
