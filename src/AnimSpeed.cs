/*
 * Loads per-animation frame rates from the "AnimSpeeds" JSON resource into a scene singleton and
 * answers lookups by name, ignoring case, with 15 fps as the default. Names and speeds sit in two
 * parallel lists, each sorted by name, so the index a binary search finds in the name list also
 * picks the matching speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class AnimSpeeds : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy their own GameObject, so every lookup uses one
    /// loaded table.
    /// </summary>
    static AnimSpeeds instance;
    List<AnimSpeed> listSpeeds = new List<AnimSpeed>();
    List<string> listNames = new List<string>();
    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            loadJSON();
        }
        else
        {
            DestroyObject(this.gameObject);
            return;
        }
    }

    private void loadJSON()
    {
        // Starts both lists empty so a reload does not keep old entries.
        if (listSpeeds != null)
        {
            listSpeeds = new List<AnimSpeed>();
            listNames = new List<string>();
        }

        TextAsset targetFile = Resources.Load("AnimSpeeds") as TextAsset;
        var N = JSON.Parse(targetFile.text);

        var arr = N["speeds"].AsArray;
        for (int i = 0; i < arr.Count; i++)
        {
            var O = arr[i];

            AnimSpeed anim = new AnimSpeed();
            anim.animName = (string)O["anim"];
            anim.animName = anim.animName.ToLower();
            anim.fps = O["fps"].AsFloat;
            listSpeeds.Add(anim);
            listNames.Add(anim.animName);

        }
        // Both lists must end in the same order, so that index i of listNames points at
        // listSpeeds[i]; the sorter and List<string>.Sort both use the default string comparison.
        AnimSpeedSorter animSort = new AnimSpeedSorter();
        listSpeeds.Sort(animSort);
        listNames.Sort();
    }

    public static float GetFPS(string strAnimName)
    {
        if (instance == null)
        {
            return 15;
        }
        return instance.getFPS(strAnimName);
    }

    private float getFPS(string strAnimName)
    {
        string bName = strAnimName.ToLower();
        // A negative result means the lowered name is absent and falls back to 15 fps.
        int index = listNames.BinarySearch(bName);
        if (index < 0)
        {
            return 15f;
        }
        else
        {
            AnimSpeed anim = listSpeeds[index];
            return anim.fps;
        }
    }
}

class AnimSpeedSorter : IComparer<AnimSpeed>
{

    public int Compare(AnimSpeed spo1, AnimSpeed spo2)
    {
        return System.String.Compare(spo1.animName, spo2.animName);
    }
} // End AnimSpeedSorter

public class AnimSpeed
{
    public string animName;
    public float fps = 15.0f;
}
