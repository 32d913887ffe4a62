/*
 * Plays clips from an SOAudioClipContainer through one AudioSource, chosen by index, name, next,
 * previous or random. Each play call stops the source and any running watcher coroutine, assigns
 * the container's clip and starts it. When the clip does not loop and OnFinishedPlaying is set, it
 * also starts the Playing coroutine, which raises that event once the source stops. Initialize has
 * to run before OnEnable will trigger playback. Start runs it unless another component already
 * has, as COREMainCameraAudio does after assigning the source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalleRia
{
    public class COREAudioPlayer : MonoBehaviour
    {
        public int ClipIndex;
        /// <summary>
        /// Set by Initialize; gates playback in OnEnable and keeps Start from initializing a second
        /// time.
        /// </summary>
        bool initialize;
        public bool Loop;
        public bool PlayOnAwake;
        public bool PlayOnEnable;
        public AudioSource myAudioSource;

        public SOAudioClipContainer MyClips;
        public GameEvent OnFinishedPlaying;
        public bool isPlaying
        {
            get
            {
                return myAudioSource.isPlaying;
            }
        }
        private void Start()
        {
            // Skipped when an owner such as COREMainCameraAudio already called Initialize from its
            // Awake.
            if (!initialize)
            {
                Initialize();
            }
        }
        public void Initialize()
        {
            initialize = true;
            if (MyClips == null)
            {
                Debug.LogError(transform.name + " SOAudioClipContaniner is null!!!");
            }
            if (myAudioSource != null)
            {
                myAudioSource.loop = Loop;
                if (PlayOnAwake)
                {
                    // playOnAwake is copied only when true; playback here is started directly
                    // through Play rather than by the source's own flag.
                    myAudioSource.playOnAwake = PlayOnAwake;
                    Play(ClipIndex);
                }
            }
            else
            {
                Debug.LogError(transform.name + " Audio Source is missing!!!!");
            }
        }
        private void OnEnable()
        {
            // On the first enable OnEnable runs before Start, so unless another component already
            // called Initialize nothing plays here; PlayOnAwake covers that first start.
            if (initialize && PlayOnEnable)
            {
                Play(ClipIndex);
            }
        }
        public void Play(int Index)
        {
            // Stopping the source and all coroutines first keeps an older watcher from raising
            // OnFinishedPlaying for a clip that was replaced.
            myAudioSource.Stop();
            StopAllCoroutines();
            // If the container returns null for a bad index, the source is left with no clip.
            myAudioSource.clip = MyClips.ReturnAudioClip(Index);
            myAudioSource.Play();
            // Loop is applied after Play and read back for the watcher check, so looping clips
            // never raise the finished event.
            myAudioSource.loop = Loop;
            if (OnFinishedPlaying != null && !myAudioSource.loop)
            {
                StartCoroutine(Playing());
            }
        }
        public void Play(string Name)
        {
            myAudioSource.Stop();
            StopAllCoroutines();
            myAudioSource.clip = MyClips.ReturnAudioClip(Name);
            myAudioSource.Play();
            myAudioSource.loop = Loop;
            if (OnFinishedPlaying != null && !myAudioSource.loop)
            {
                StartCoroutine(Playing());
            }
        }
        public void PlayNext()
        {
            myAudioSource.Stop();
            StopAllCoroutines();
            myAudioSource.clip = MyClips.PlayAudioClipNext();
            myAudioSource.Play();
            myAudioSource.loop = Loop;
            if (OnFinishedPlaying != null && !myAudioSource.loop)
            {
                StartCoroutine(Playing());
            }
        }
        public void PlayLast()
        {
            myAudioSource.Stop();
            StopAllCoroutines();
            myAudioSource.clip = MyClips.PlayAudioClipLast();
            myAudioSource.Play();
            myAudioSource.loop = Loop;
            if (OnFinishedPlaying != null && !myAudioSource.loop)
            {
                StartCoroutine(Playing());
            }
        }
        public void PlayRandom()
        {
            myAudioSource.Stop();
            StopAllCoroutines();
            myAudioSource.clip = MyClips.ReturnRandomClip();
            myAudioSource.Play();
            myAudioSource.loop = Loop;
            if (OnFinishedPlaying != null && !myAudioSource.loop)
            {
                StartCoroutine(Playing());
            }
        }
        /// <summary>
        /// Polls once per frame until the source stops. A manual Stop also ends the loop and raises
        /// the event. Starting a new clip stops any watcher already running, so only the newest
        /// clip raises the event.
        /// </summary>
        IEnumerator Playing()
        {
            while (myAudioSource.isPlaying)
            {
                yield return null;
            }
            if (OnFinishedPlaying != null)
            {
                Debug.Log(transform.name + " On finished Called");
                OnFinishedPlaying.Raise();
            }
        }
        public void Stop()
        {
            myAudioSource.Stop();
        }
        public float Volume
        {
            set
            {
                // Written straight to the source with no clamping here.
                myAudioSource.volume = value ;
            }
            get
            {
                return myAudioSource.volume;
            }
        }
    }
}
