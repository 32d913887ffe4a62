using UnityEngine;

public class AddAudio : MonoBehaviour
{
    public bool Music;
    // Use this for initialization
    void Start ()
    {
        // Music is passed through unchanged, so each object decides which group of clips it gets.
        SoundService.AddClips(this.gameObject, Music);
    }
}
