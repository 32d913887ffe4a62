// Engine stand-in: sound (AudioSource, AudioClip, AudioListener, mixers) as holders of what the code sets; nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        float[] m_Data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public bool preloadAudioData { get { return true; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = Math.Max(0, lengthSamples);
            clip.channels = Math.Max(1, channels);
            clip.frequency = frequency;
            clip.m_Data = new float[clip.samples * clip.channels];
            return clip;
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            AudioClip clip = Create(name, lengthSamples, channels, frequency, stream);
            if (pcmreadercallback != null) pcmreadercallback(clip.m_Data);
            return clip;
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            return Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback);
        }

        // Copies samples (interleaved by channel) starting at the given sample frame.
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++)
                data[i] = m_Data.Length == 0 ? 0f : m_Data[(start + i) % m_Data.Length];
            return true;
        }
        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length && m_Data.Length > 0; i++)
                m_Data[(start + i) % m_Data.Length] = data[i];
            return true;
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
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // For tests: the clips given to PlayOneShot, in order.
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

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

        public float time
        {
            get
            {
                if (!m_Playing || clip == null) return 0f;
                float p = Math.Max(0f, Position);
                if (loop && clip.length > 0f) p %= clip.length;
                return Math.Min(p, clip.length);
            }
            set
            {
                if (m_Paused) m_PausedAt = value;
                else m_Start = Time.time - value;
            }
        }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { if (clip != null && clip.frequency > 0) time = (float)value / clip.frequency; }
        }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(clip == null || clip.frequency == 0 ? 0f : (float)delay / clip.frequency); }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Playing = true;
            m_Paused = false;
            m_Start = Time.time + Math.Max(0f, delay);
            Console.WriteLine("[audio] playing " + clip.name + " at volume " + volume);
        }
        public void PlayScheduled(double time) { PlayDelayed(0f); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShots.Add(clip); }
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

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    // Keeps the exposed parameters that are set, and the snapshot last moved to.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
        public AudioMixerSnapshot[] lastTransitionSnapshots { get; private set; }
        public float[] lastTransitionWeights { get; private set; }

        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Values.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_Values.Remove(name); }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot s;
            if (!m_Snapshots.TryGetValue(name, out s))
            {
                s = new AudioMixerSnapshot { name = name, audioMixer = this };
                m_Snapshots[name] = s;
            }
            return s;
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = subPath ?? "";
            AudioMixerGroup g;
            if (!m_Groups.TryGetValue(key, out g))
            {
                g = new AudioMixerGroup { name = key == "" ? "Master" : key, audioMixer = this };
                m_Groups[key] = g;
            }
            return new[] { g };
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            lastTransitionSnapshots = snapshots;
            lastTransitionWeights = weights;
            if (snapshots == null || weights == null || snapshots.Length == 0) return;
            int best = 0;
            for (int i = 1; i < snapshots.Length && i < weights.Length; i++) if (weights[i] > weights[best]) best = i;
            currentSnapshot = snapshots[best];
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.currentSnapshot = this; }
    }
}
