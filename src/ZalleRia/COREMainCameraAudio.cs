/*
 * Creates two AudioSources on this object at Awake and routes them to the music and ambient mixer
 * groups. It hands each source to its COREAudioPlayer and initializes that player, so the player
 * is ready before its own Start.
 */
using UnityEngine;
using UnityEngine.Audio;
namespace ZalleRia
{
    public class COREMainCameraAudio : MonoBehaviour
    {
        public COREAudioPlayer MusicPlayer;
        public COREAudioPlayer AmbientPlayer;
        [SerializeField]
        AudioMixerGroup MusicMixer;
        [SerializeField]
        AudioMixerGroup AmbientMixer;
        AudioSource MusicSource;
        AudioSource AmbientSource;
        void Awake()
        {
            MusicSource = gameObject.AddComponent<AudioSource>();

            MusicSource.outputAudioMixerGroup = MusicMixer;
            // The source has to be assigned before Initialize, which logs an error when
            // myAudioSource is null.
            MusicPlayer.myAudioSource = MusicSource;
            MusicPlayer.Initialize();

            AmbientSource = gameObject.AddComponent<AudioSource>();

            AmbientSource.outputAudioMixerGroup = AmbientMixer;
            AmbientPlayer.myAudioSource = AmbientSource;
            AmbientPlayer.Initialize();
        }
    }
}
