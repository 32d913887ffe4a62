/*
 * Plain record for one managed sound: its AudioSource, its kind, whether it survives clearing, its
 * name and volume, and fade settings. The fade settings are a start and target volume, a start
 * time, a duration and whether to stop once the fade ends.
 */
using UnityEngine;

public class SoundInfo 
{
    public  enum        SoundType    { SFX, MUSIC };
    public  AudioSource                         asrc;
    public  SoundType                           soundType;
    public  bool                                bDontDestroy;
    public  bool                                bFading;
    public  float                               fadeVolumeStart;
    public  float                               fadeVolumeTarget;
    public  float                               fadeTimeStart;
    public  float                               fadeDuration;
    public  bool                                bStopAfterFade;

    public  string                              name        = string.Empty;
    /// <summary>
    /// Default full volume, with 1.0 as the top of the AudioSource volume range.
    /// </summary>
    public  float                               volume      = 1.0f;
    public  int                                 maxInstances= 16;        // Max number of instances, when there are a certain max amount of sounds skip.
}
