/*
 * Tests drive a sound service, an audio player component, a timeline audio clip and a mixer
 * snapshot blender through a simulated frame loop. Each test builds its objects with shared setup
 * helpers, advances time with FrameLoop, then checks playback state, volumes, clip names or mixer
 * weights.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Playables;
using Xunit;
using ZalleRia;
using static Game.Tests.ScreenParts;

namespace Game.Tests
{
    public class SoundTests : Stage
    {
        [Fact]
        public void SoundServicePlaysNamedSoundsAtTheStoredVolumesKeepsMusicExclusiveAndDropsSceneSoundsOnLoad()
        {
            PlayerPrefs.SetFloat("music_volume", 0.5f);
            PlayerPrefs.SetFloat("sfx_volume", 0.4f);
            SoundService(new[] { Clip("SWTheme", 60f), Clip("Battle", 60f) }, new[] { Clip("GenericButton", 0.2f) });
            new GameObject("SceneService").AddComponent<SceneService>();

            Assert.True(SoundService.Play("SWTheme"));
            // The lower-case name still plays, so lookup is expected to ignore case.
            Assert.True(SoundService.Play("genericbutton"));
            // Expected volumes are the squares of the stored settings: music 0.5 gives 0.25 and
            // effects 0.4 give 0.16.
            Assert.Equal(0.25f, SoundService.AudioSourceGet("SWTheme").volume, 4);
            Assert.Equal(0.16f, SoundService.AudioSourceGet("GenericButton").volume, 4);
            AudioSource laser = new GameObject("laser").AddComponent<AudioSource>();
            laser.clip = Clip("Laser", 30f);
            // A source built outside the service is registered at runtime and can then be looped
            // by its clip name.
            Assert.True(SoundService.Add(laser));
            Assert.True(SoundService.Loop("Laser"));

            // Starting a second music track should stop the first within a few frames, while the
            // looping effect keeps playing.
            Assert.True(SoundService.Play("Battle"));
            FrameLoop.Run(0.3f);
            Assert.False(SoundService.Playing("SWTheme"));
            Assert.True(SoundService.Playing("Battle"));
            Assert.True(SoundService.Playing("Laser"));

            // After the scene load, the music carries over at the same volume, but the
            // runtime-added Laser source is gone.
            SceneService.LoadScene("next");
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "next", 2f));
            Assert.True(SoundService.Playing("Battle"));
            Assert.Equal(0.25f, SoundService.AudioSourceGet("Battle").volume, 4);
            Assert.Null(SoundService.AudioSourceGet("Laser"));
        }

        [Fact]
        public void FadeStopLowersTheVolumeOverTheFadeThenStopsAndTheNextPlayIsHeardAgain()
        {
            // An empty effect list gives a service with music only.
            SoundService(new[] { Clip("SWTheme", 60f) }, new AudioClip[0]);
            SoundService.Play("SWTheme");
            Assert.True(SoundService.FadeStop("SWTheme", 1f));
            FrameLoop.Run(0.5f);
            // Halfway through a one-second fade the volume should be near half, and the sound is
            // still playing.
            Assert.InRange(SoundService.Volume("SWTheme"), 0.45f, 0.55f);
            Assert.True(SoundService.Playing("SWTheme"));
            // The two runs total 1.05 seconds, just past the fade, so playback has stopped.
            FrameLoop.Run(0.55f);
            Assert.False(SoundService.Playing("SWTheme"));

            Assert.True(SoundService.Play("SWTheme"));
            // Playing again starts at full volume rather than at the faded level.
            Assert.Equal(1f, SoundService.AudioSourceGet("SWTheme").volume);
            // A zero-length fade stops the sound at once, with no frame stepping.
            Assert.True(SoundService.FadeStop("SWTheme", 0f));
            Assert.False(SoundService.Playing("SWTheme"));
        }

        [Fact]
        public void VolumesAreClampedAndKept()
        {
            SoundService(Clip("GenericButton", 0.2f));
            // Out-of-range values are clamped to 0..1 before they are stored in PlayerPrefs.
            SoundService.MusicVolume = 1.4f;
            SoundService.SfxVolume = -0.2f;
            Assert.Equal(1f, PlayerPrefs.GetFloat("music_volume"));
            Assert.Equal(0f, PlayerPrefs.GetFloat("sfx_volume"));
            SoundService.Play("GenericButton");
            // With the effect volume clamped to 0, the played effect is silent.
            Assert.Equal(0f, SoundService.AudioSourceGet("GenericButton").volume);
        }

        [Fact]
        public void AnEffectPlayedAgainOverlapsButMusicDoesNot()
        {
            SoundService(new[] { Clip("SWTheme", 60f) }, new[] { Clip("GenericButton", 1f) });
            Assert.True(SoundService.Play("GenericButton"));
            Assert.True(SoundService.Play("GenericButton"));
            Assert.True(SoundService.Play("SWTheme"));
            Assert.False(SoundService.Play("SWTheme"));
            // Three sources: each play of the effect adds one, and the rejected second music play
            // adds none.
            Assert.Equal(3, Object.FindObjectOfType<SoundService>().GetComponents<AudioSource>().Length);
        }

        /// <summary>
        /// Builds a player with its own AudioSource and a clip container holding the given clips in
        /// order.
        /// </summary>
        static COREAudioPlayer Player(GameObject go, params AudioClip[] clips)
        {
            COREAudioPlayer player = go.AddComponent<COREAudioPlayer>();
            player.myAudioSource = go.AddComponent<AudioSource>();
            player.MyClips = ScriptableObject.CreateInstance<SOAudioClipContainer>();
            player.MyClips.MyAudioClips = clips;
            return player;
        }

        [Fact]
        public void AudioPlayerPlaysItsClipAndRaisesTheFinishedEvent()
        {
            GameObject root = Root("speaker");
            COREAudioPlayer player = Player(root, Clip("a", 0.5f), Clip("b", 0.5f), Clip("c", 0.5f));
            player.PlayOnAwake = true;
            // Index 2 selects clip "c".
            player.ClipIndex = 2;
            player.OnFinishedPlaying = ScriptableObject.CreateInstance<GameEvent>();
            GameEventListener listener = root.AddComponent<GameEventListener>();
            listener.myEvent = player.OnFinishedPlaying;
            listener.Response = new UnityEvent();
            int finished = 0;
            listener.Response.AddListener(() => finished++);
            Activate(root);
            // One frame after activation lets PlayOnAwake start the clip.
            FrameLoop.Step();

            Assert.Equal("c", player.myAudioSource.clip.name);
            Assert.True(player.isPlaying);
            // 0.6 seconds outlasts the 0.5-second clip, so the finished event fires exactly once.
            FrameLoop.Run(0.6f);
            Assert.Equal(1, finished);

            // PlayNext wraps from index 2 to 0 ("a"); the two PlayLast calls step back 0 to 2
            // ("c"), then 2 to 1 ("b").
            player.PlayNext();
            Assert.Equal("a", player.myAudioSource.clip.name);
            player.PlayLast();
            player.PlayLast();
            Assert.Equal("b", player.myAudioSource.clip.name);
        }

        [Theory]
        [InlineData("b", 0, true, "b")]
        [InlineData("", 0, true, "a")]
        public void TimelineAudioClipPlaysByNameElseByIndex(string name, int index, bool random, string played)
        {
            COREAudioPlayer player = Player(new GameObject("speaker"), Clip("a", 1f), Clip("b", 1f));
            FrameLoop.Step();
            PlayAudio clip = ScriptableObject.CreateInstance<PlayAudio>();
            clip.clipName = name;
            clip.clipIndex = index;
            clip.randomClip = random;
            clip.OnValidate();
            // The player is set as the default value of the exposed reference, so the playable
            // resolves it without a resolver.
            clip.sendMsgTo.defaultValue = player;

            PlayableGraph graph = PlayableGraph.Create("timeline");
            clip.CreatePlayable(graph, player.gameObject);
            graph.Play();
            // The clip is checked right after graph.Play, with no frame step.
            Assert.Equal(played, player.myAudioSource.clip.name);
            Assert.True(player.isPlaying);
        }

        [Fact]
        public void AudioSystemBlendsTheMasterSnapshotsEveryFrame()
        {
            AudioMixer mixer = new AudioMixer();
            SOAudioSnapShotBlender blender = ScriptableObject.CreateInstance<SOAudioSnapShotBlender>();
            blender.myAudiomixer = mixer;
            blender.PlayOnAwake = true;
            // The private snapshot array is set by reflection: Quiet first, Loud second.
            SetField(blender, "snapshots", new[] { mixer.FindSnapshot("Quiet"), mixer.FindSnapshot("Loud") });
            blender.BlendValue = new FloatReference();
            blender.BlendValue.Value = 0.3f;
            GameObject root = Root("audio");
            root.AddComponent<AudioSystem>().MasterAudioVolume = blender;
            Activate(root);

            FrameLoop.Step();
            // A blend value of 0.3 gives weights 1 - 0.3 = 0.7 for Quiet and 0.3 for Loud.
            Assert.Equal(new[] { 0.7f, 0.3f }, mixer.lastTransitionWeights);

            blender.BlendValue.Value = 1.5f;
            FrameLoop.Step();
            // 1.5 is clamped to 1, so Quiet gets 0 and Loud gets 1.
            Assert.Equal(new[] { 0f, 1f }, mixer.lastTransitionWeights);
        }
    }
}
