/*
 * Holds an asset-level list of audio clips and hands them out by random pick, name, index, or by
 * stepping forward and backward, remembering the last chosen position in InternalIndex. Each
 * getter logs and returns null when the array is empty or nothing matches, so callers get null
 * rather than an exception in those cases. Because InternalIndex lives on the ScriptableObject
 * asset, every player that uses the same asset shares one cursor.
 */
using UnityEngine;
[CreateAssetMenu]
public class SOAudioClipContainer : ScriptableObject
{
    [TextArea(3, 10)]
    public string description = " Audio Clip Collection Description";

    /// <summary>
    /// Last position handed out; read through ClipIndex and moved by each successful getter.
    /// </summary>
    int InternalIndex;

    public AudioClip[] MyAudioClips;
    public int ClipIndex
    {
        get
        {
            return InternalIndex;
        }
    }
    public AudioClip ReturnRandomClip()
    {
        if (MyAudioClips.Length > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the result stays in
            // 0..Length-1.
            InternalIndex = Random.Range(0, MyAudioClips.Length);
            return MyAudioClips[InternalIndex];
        }
        else
        {
            Debug.Log("MyAudioClips array is empty!!!");
            return null;
        }

    }
    public AudioClip ReturnAudioClip(string Name)
    {
        if (MyAudioClips.Length > 0)
        {
            for (int i = 0; i < MyAudioClips.Length; i++)
            {
                // The first clip whose asset name matches exactly wins; a later clip with the same
                // name is never returned.
                if(MyAudioClips[i].name == Name)
                {
                    InternalIndex = i;
                    return MyAudioClips[i];
                }
            }

            Debug.Log("MyAudioClips Dose not Contain " + Name + "!!!");
            return null;
        }
        else
        {
            Debug.Log("MyAudioClips array is empty!!!");
            return null;
        }

    }
    public AudioClip ReturnAudioClip(int Index)
    {
        if (MyAudioClips.Length > 0)
        {
            // On an index past the end, InternalIndex keeps its previous value.
            if (Index < MyAudioClips.Length)
            {
                InternalIndex = Index;
                return MyAudioClips[Index];
            }
            else
            {
                Debug.Log("Index is Out of Range!!! Index = " + Index + " Range = " +MyAudioClips.Length);
                return null;
            }

        }
        else
        {
            Debug.Log("MyAudioClips array is empty!!!");
            return null;
        }

    }
    public AudioClip PlayAudioClipNext()
    {
        if (MyAudioClips.Length > 0)
        {
            // Wraps around: with 3 clips and InternalIndex 2, the next call goes to 0.
            if(InternalIndex+1 <= MyAudioClips.Length-1)
            {
                InternalIndex++;
                return MyAudioClips[InternalIndex];
            }
            else
            {
                InternalIndex = 0;
                return MyAudioClips[InternalIndex];
            }

        }
        else
        {
            Debug.Log("MyAudioClips array is empty!!!");
            return null;
        }

    }
    public AudioClip PlayAudioClipLast()
    {
        if (MyAudioClips.Length > 0)
        {
            // Mirror of the forward step: at index 0 it wraps to the last clip, e.g. index 2 of 3.
            if (InternalIndex > 0)
            {
                InternalIndex--;
                return MyAudioClips[InternalIndex];
            }
            else
            {
                InternalIndex = MyAudioClips.Length-1;
                return MyAudioClips[InternalIndex];
            }

        }
        else
        {
            Debug.Log("MyAudioClips array is empty!!!");
            return null;
        }

    }
}
