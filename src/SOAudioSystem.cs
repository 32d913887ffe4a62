using UnityEngine;
using UnityEngine.Audio;
/// <summary>
/// Initializes all five blenders. Each one blends immediately only if its own PlayOnAwake flag is
/// set.
/// </summary>
public class SOAudioSystem : MonoBehaviour
{
    public SOAudioSnapShotBlender MasterAudioVolume;
    //reference to the mixer group for bgm
    public SOAudioSnapShotBlender MusicAudioVolume;
    //reference to the mixer group for sfx
    public SOAudioSnapShotBlender SFXAudioVolume;
    //reference to the mixer group for vocals
    public SOAudioSnapShotBlender NPCVoiceAudioVolume;
    public SOAudioSnapShotBlender AmbientAudioVolume;
    public void Initialize()
    {
        MasterAudioVolume.Initialize();
        MusicAudioVolume.Initialize();
        SFXAudioVolume.Initialize();
        NPCVoiceAudioVolume.Initialize();
        AmbientAudioVolume.Initialize();
    }
}
