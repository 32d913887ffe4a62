using UnityEngine;
using UnityEngine.Audio;
/// <summary>
/// Only the master blender is driven. It is re-blended every frame, so changes to its BlendValue
/// are picked up live over 0.1 s.
/// </summary>
public class AudioSystem : MonoBehaviour
{
    public bool Blend;
    public SOAudioSnapShotBlender MasterAudioVolume;
    //reference to the mixer group for bgm
    public SOAudioSnapShotBlender MusicAudioVolume;
    //reference to the mixer group for sfx
    public SOAudioSnapShotBlender SFXAudioVolume;
    //reference to the mixer group for vocals
    public SOAudioSnapShotBlender NPCVoiceAudioVolume;
    public SOAudioSnapShotBlender AmbientAudioVolume;
    void Start()
    {
        MasterAudioVolume.Initialize();
    }
    void Update()
    {
        MasterAudioVolume.Blend(MasterAudioVolume.BlendValue, .1f);
    }
}
