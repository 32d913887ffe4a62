// Engine stand-in: sound (AudioSource, AudioClip, AudioListener, mixers) as holders of what the code sets; nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = Math.Max(0, lengthSamples);
            clip.frequency = frequency;
            return clip;
        }
    }

    // Playing is a clock: a non-looping clip plays for clip.length seconds of Time.time after its
    // start (after the delay of PlayDelayed); a looping one plays until Stop or Pause.
    public class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        float m_Start;        // Time.time at which position 0 of the clip plays
        float m_PausedAt;     // position in the clip when paused

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Position { get { return m_Paused ? m_PausedAt : Time.time - m_Start; } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!isActiveAndEnabled) { m_Playing = false; return false; }
                if (!loop && (clip == null || Position >= clip.length)) { m_Playing = false; return false; }
                return true;
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Playing = true;
            m_Paused = false;
            m_Start = Time.time + Math.Max(0f, delay);
            Console.WriteLine("[audio] playing " + clip.name + " at volume " + volume);
        }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = Position;
            m_Paused = true;
        }
        public void UnPause()
        {
            if (!m_Playing || !m_Paused) return;
            m_Paused = false;
            m_Start = Time.time - m_PausedAt;
        }
    }
}

namespace UnityEngine.Audio
{
    // Keeps the snapshots by name, and the weights of the last transition.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public float[] lastTransitionWeights { get; private set; }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot s;
            if (!m_Snapshots.TryGetValue(name, out s))
            {
                s = new AudioMixerSnapshot { name = name };
                m_Snapshots[name] = s;
            }
            return s;
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            lastTransitionWeights = weights;
        }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
    }
}
