using UnityEngine;
using System.Collections.Generic;

/// DOCUMENTATION
/// Sound service is implemented as a singleton there should only ever be one
/// in any scene.
/// 
/// For keeping track of sounds it uses the "name" field in the audio source.
/// Ideally you should name all of your sources with their clip name so you can
/// make it easy to find for playing and stuff ///

public class SoundService : MonoBehaviour
{  
	// If you assign in AudioClps to this array, then they will be 
	// autoadded to the Soundsevice - even though they are from another scene.
	// These only apply to the global sound service
	public AudioClip[] GlobalSfx;
	public AudioClip[] GlobalMusic;

	// within a range 0..1 (silent..full)
    private float volumeSfx = 1.0f;

	// within a range 0..1 (silent..full)
	private float volumeMusic = 1.0f;

	private List<SoundInfo> listSounds = new List<SoundInfo>();
	private List<SoundInfo> listWork = new List<SoundInfo>();

    public SoundService()
    {
    }
        
    private void Awake()
    {
		// If someone has already created a sound service in this level
		// then nuke ourself immediately
        if (instance == null)
        {
            // The first service to wake becomes the instance and survives scene loads; every later
            // copy destroys its own game object, so sources placed under a duplicate are lost with
            // it.
            instance = this;
            DontDestroyOnLoad(gameObject);

			// Settings are loaded after instance is set because the volume setters call
			// instance.volumeRefresh(); loading earlier would dereference a null instance.
			this.loadLocalSettings();
        }
        else
        {
            // Only the duplicate's game object is destroyed here; the existing instance and its
            // sound list are left as they are.
            DestroyObject(gameObject);
        }
    }

	// Use this for initialization
	void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
		// Every copy forwards to the single instance, so fades advance once per frame per live
		// SoundService object.
		if (instance != null)
		{
			instance.updateFade();
		}
	}

	private void loadLocalSettings()
	{
		if (PlayerPrefs.HasKey("sfx_volume"))
		{
			// Going through the property clamps the stored value to 0..1, writes it back to
			// PlayerPrefs and refreshes every source.
			VolumeSfx = PlayerPrefs.GetFloat("sfx_volume");
		}

		if (PlayerPrefs.HasKey("music_volume"))
		{
			VolumeMusic = PlayerPrefs.GetFloat("music_volume");
		}
	}

	// get the global sfx volume being used by the sound service
	// this applies to any sound sources which are tagged as an sfx type
	public static float SfxVolume
	{
		get
		{
			// All static accessors go through instance and, unlike the static Add/Play helpers,
			// have no null check, so they throw if no service has woken yet.
			return instance.VolumeSfx;
		}

		set
		{
			instance.VolumeSfx = value;
		}
	}

	// get the global sfx volume being used by the sound sevice
	// this applies to any sound sources which are tagged as an sfx type
	public float VolumeSfx
	{
		get
		{
            return this.volumeSfx;
		}

		set
		{
			// The raw value is stored first and then clamped, e.g. 1.4 becomes 1 and -0.2 becomes
			// 0; the clamped value is what gets saved.
			this.volumeSfx = value;

			// Make sure that the volume comes in between 0 .. 1 to avoid
			// any wierd behaviour.
            if (this.volumeSfx < 0)
            {
                this.volumeSfx = 0;
            }
            else if (this.volumeSfx > 1)
            {
                this.volumeSfx = 1;
			}

            // Every set writes PlayerPrefs, so a slider dragged each frame saves each frame.
            PlayerPrefs.SetFloat("sfx_volume", this.volumeSfx);

            // This refreshes all tracked sources, including the global clips, which find() may
            // create on first use.
            instance.volumeRefresh();
		}
	}

	// get the global music volume being used by the sound service
	// this applies to any sound sources which are tagged as a music type
	public static float MusicVolume
	{
		get
		{
			return instance.VolumeMusic;
		}
		
		set
		{
			instance.VolumeMusic = value;
		}
	}

	// get the global music volume being used by the sound sevice
	// this applies to any sound sources which are tagged as a music type
	public float VolumeMusic
	{
		get
		{
			return this.volumeMusic;
		}
		
		set
		{
			this.volumeMusic = value;
			
			// Make sure that the volume comes in between 0 .. 1 to avoid
			// any wierd behaviour.
			if (this.volumeMusic < 0)
			{
				this.volumeMusic = 0;
			}
			else if (this.volumeMusic > 1)
			{
				this.volumeMusic = 1;
			}

            PlayerPrefs.SetFloat("music_volume", this.volumeMusic);

            instance.volumeRefresh();
		}
	}

	// Adding sounds
	// add the named sound with the following graph as a sound thats managed
	// by the SoundService.
	public static bool Add(string soundName, AudioSource asrc, SoundInfo.SoundType soundType)
    {
        if (instance == null)
        {
            return false;
        }

		return instance.add(soundName, asrc, soundType);
	}
	
	// Adding sounds
	// this will add the audio source as an sfx type sounds since no info
	// is available below to be able to tell which type it is
	public static bool Add(string soundName, AudioSource asrc)
	{
        if (instance == null)
        {
            return false;
        }

		return instance.add(soundName, asrc, SoundInfo.SoundType.SFX);
	}

	// Adding Sounds
	// this will add the named sound based on the name of the graph passed as 
	// the name for the "sound", this is the fastest way to add sounds and 
	// likely all you'll ever need unless you intend to have multiple sounds
	// with the same clip.
	public static bool Add(AudioSource asrc)
	{
		// The clip is checked before instance because its name becomes the sound's key.
		if (asrc.clip == null)
		{
			Debug.Log("AudioSource has no AudioClip to use for name.");
			return false;
		}

        if (instance == null)
        {
            return false;
        }

        return instance.add(asrc.clip.name, asrc, SoundInfo.SoundType.SFX);
	}

	// Add Sounds
	// this will add ALL audio sources of a specific type found in the gameobject
	public static bool Add(GameObject go, SoundInfo.SoundType soundType)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.add(go, soundType);
	}
	
	// Add Sounds
	// this will add ALL audio sources of type "sfx" found in the gameobject
	public static bool Add(GameObject go)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.add(go, SoundInfo.SoundType.SFX);
	}

	// Add all of the clips associated with the gameobject based
	// on the name of the clip
	// NOTE ASSUMPTIONS: the clip names are for sfx type and not music which
	// is changing the added sound clips and the way they are played.
	public static bool AddClips(GameObject go)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.addClips(go);
	}

	// Add all of the clips associated with the gameobject based
	// on the name of the clip
	public static bool AddClips(GameObject go, bool bMusic)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.addClips(go, bMusic);
	}

	// Add all of the clips associated with the gameobject based
	// on the name of the clip, also including all audio source
	// components that are in children to this gameobject
	// NOTE ASSUMPTIONS: the clip names are for sfx type and not music which
	// is changing the added sound clips and the way they are played.
	public static bool AddClipsChildren(GameObject go)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.addClipsChildren(go);
	}
	
	// Remove an existing sound playback item from the services
	public static bool Remove(string soundName)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.remove(soundName);
	}

	// Clear all sounds from the sound service
	// this will clear non global sounds
	// this will not clear the sound info associated with "background" sounds
	public static int Clear()
	{
        if (instance == null)
        {
            return 0;
        }

        return instance.clear();
	}
	
	// basic play
	// this will play an existing sound based on its name
	public static bool Play(string soundName)
    {
        if (instance == null)
        {
            return false;
        }

		return instance.play(soundName);
	}

	// basic play
	// this will play an existing sound based on its name
	public static bool Play(string soundName, bool bAllowMultipleMusic)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.play(soundName, bAllowMultipleMusic);
	}

	// volume + basic play
	// this will play an existing sound based on its name with the supplied volume level
	public static bool Play(string soundName, float volume)
    {
        if (instance == null)
        {
            return false;
        }

        bool fFound = instance.volume(soundName, volume);

        if (fFound == false)
        {
            return false;
        }

        return instance.play(soundName);
	}

	// volume + basic play
	// this will play an existing sound based on its name with the supplied volume level
	public static bool Play(string soundName, float volume, bool bAllowMultipleMusic)
	{
		if (instance == null)
		{
			return false;
		}
		
		bool fFound = instance.volume(soundName, volume);
		
		if (fFound == false)
		{
			return false;
		}
		
		return instance.play(soundName, bAllowMultipleMusic);
	}

	// check playing a sound
	// this returns true if the sound is playing
	public static bool Playing(string soundName)
	{
		if (instance == null)
		{
			return false;
		}
		
		return instance.playing(soundName);
	}

	// basic loop
	// this will loop an existing sound based on its name
	public static bool Loop(string soundName)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.loop(soundName);
	}

	// volume + basic loop
	// this will loop an existing sound based on its name with the supplied volume level
	public static bool Loop(string soundName, float volume)
    {
        if (instance == null)
        {
            return false;
        }

        bool fFound = instance.volume(soundName, volume);

        if (fFound == false)
        {
            return false;
        }

        return instance.loop(soundName);
	}
	
	// Stop/Pause/UnPause
	// this will stop an existing sound based on its name
	public static bool Stop(string soundName)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.stop(soundName);
	}

	// this will fade stop an existing sound based on its name
	public static bool FadeStop(string soundName, float fadeDuration)
	{
		if (instance == null)
		{
			return false;
		}
		
		return instance.fadeStop(soundName, fadeDuration);
	}
	
	// this will stop all of the music type sounds that are
	// currently playing
	public static bool FadeStopMusic(float fadeDuration)
	{
		if (instance == null)
		{
			return false;
		}
		
		return instance.fadeStopMusic(fadeDuration);
	}
	
	// this will pause an existing sound based on its name
	public static bool Pause(string soundName)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.pause(soundName);
	}

	// this will unpause an existing sound based on its name
	public static bool UnPause(string soundName)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.unPause(soundName);
	}

	// get access to the audio sources
	public static AudioSource AudioSourceGet(string soundName)
	{
        if (instance == null)
        {
            return null;
        }

        return instance.audioSourceGet(soundName);
	}
	
	// Controlling Levels
	// this will set the volume level of an existing sound, based on
	// its name. it also affects the overall level of the sound such
	// that scaling down the other audio volumes will be effected by
	// the passed in vol
	public static bool Volume(string soundName, float volume, float fadeDuration)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.volume(soundName, volume, fadeDuration);
	}

	// this will set the volume level of an existing sound, based on
	// its name. it also affects the overall level of the sound such
	// that scaling down the other audio volumes will be effected by
	// the passed in vol
	public static bool Volume(string soundName, float volume)
	{
        if (instance == null)
        {
            return false;
        }

        return instance.volume(soundName, volume);
	}

	// this will return the volume level of an existing sound, based on
	// its name.
	public static float Volume(string soundName)
	{
        if (instance == null)
        {
            return 0;
        }

        return instance.volume(soundName);
	}

	// this will fade all non-global sounds out
	public static bool VolumeFadeOutNonGlobal(float fadeDuration)
	{
		if (instance == null)
		{
			return false;
		}
		
		return instance.volumeFadeOutNonGlobal(fadeDuration);
	}

	// this returns true once all fading non-global sounds have reached silence
	public static bool VolumeFadeOutNonGlobalDone()
	{
		if (instance == null)
		{
			return false;
		}
		
		return instance.volumeFadeOutNonGlobalDone();
	}

	// this will set the pitch level of an existing sound, based on
	// its name
	public static bool Pitch(string soundName, float pitch)
    {
        if (instance == null)
        {
            return false;
        }

        return instance.pitch(soundName, pitch);
	}

	// this will return the total duration of the sound
	// if it exists, if not it will return 0
	public static float Duration(string soundName)
	{
        if (instance == null)
        {
            return 0;
        }

        return instance.duration(soundName);
	}

	        
	// instance implementation

	// Adding sounds
	public bool add(string soundName, AudioSource asrc, SoundInfo.SoundType soundType)
	{
		// sanity
		if (asrc == null)
		{
			return false;
		}

		// don't allow duplicates
		SoundInfo find = this.find(soundName);
		if (find != null)
		{
			Debug.Log("Source is already in the sound service: " + asrc.name);
			return false;
		}
		
		// create a sound info item for tracking it
		SoundInfo si = new SoundInfo();
		si.name = soundName;
		si.asrc = asrc;
		si.soundType = soundType;

		// by default all music sounds will be mapped to 1 instance
		if (soundType == SoundInfo.SoundType.MUSIC)
		{
			// Music is capped at one instance so findToPlay reuses the playing source instead of
			// stacking copies; SFX keep the SoundInfo default.
			si.maxInstances = 1;
		}

		// if the sound source is contained in the sound service then
		// assume its a global sound (i.e. don't clear it if we switch scenes)
		if (asrc.gameObject.name == "SoundService")
		{
			// Sources that live on the service object, or anywhere under it, follow it across
			// scenes, so they are marked to survive Clear() and non-global fade-outs.
			si.bDontDestroy = true;
		}
		else
		{
			// if the user makes up a game object under the sound service to
			// drive the sound, then we want to not destroy it also
			Transform transform = FindTransform.findParent(asrc.gameObject.transform, "SoundService");
			if (transform != null)
			{
				si.bDontDestroy = true;
			}
		}

		// add it to the list of sounds we are now handling
		this.listSounds.Add(si);

		return true;
	}

	// Adding sounds
	// the object "name" will be used as the name of the sound.
	// only the first audio source on the object is used
	public bool add(GameObject go, SoundInfo.SoundType soundType)
	{
		if (go == null)
		{
			return false;
		}

		// sanity
		AudioSource asrc = go.GetComponent<AudioSource>();
		if (asrc == null)
		{
            Debug.Log("SoundService cannot add sound for game object since it lacks an AudioSource: " + go.name);
			return false;
		}

		// The game object's name, not the clip name, becomes the key, and only the first
		// AudioSource on it is registered.
		return this.add(go.name, asrc, soundType);
	}

	// Add all of the clips associated with the gameobject based
	// on the name of the clip
	// NOTE ASSUMPTIONS: the clip names are for sfx type and not music which
	// is changing the added sound clips and the way they are played.
	public bool addClips(GameObject go)
	{
		// null passed in
		if (go == null)
		{
			return false;
		}

		bool ret = false;

		// only top level
		AudioSource[] asrcs = go.GetComponents<AudioSource>();
		foreach (AudioSource asrc in asrcs)
		{
			// must have audio source
			if (asrc == null)
			{
				continue;
			}

			// must have a clip
			if (asrc.clip == null)
			{
				Debug.Log("Audio source attached to " + go.name + " has no AudioClip.");
				continue;
			}

			// add it
			ret |= this.add(asrc.clip.name, asrc, SoundInfo.SoundType.SFX);
		}

		return ret;
	}

	public bool addClips(GameObject go, bool bMusic)
	{
		if (bMusic == false)
		{
			return this.addClips(go);
		}

		// null passed in
		if (go == null)
		{
			return false;
		}
		
		bool ret = false;
		
		// only top level
		AudioSource[] asrcs = go.GetComponents<AudioSource>();
		foreach (AudioSource asrc in asrcs)
		{
			// must have audio source
			if (asrc == null)
			{
				continue;
			}
			
			// must have a clip
			if (asrc.clip == null)
			{
				Debug.Log("Audio source attached to " + go.name + " has no AudioClip.");
				continue;
			}
			
			// add it
			ret |= this.add(asrc.clip.name, asrc, SoundInfo.SoundType.MUSIC);
		}
		
		return ret;
	}

	// Add all of the clips associated with the gameobject based
	// on the name of the clip
	// NOTE ASSUMPTIONS: the clip names are for sfx type and not music which
	// is changing the added sound clips and the way they are played.
	public bool addClipsChildren(GameObject go)
	{
		// null passed in
		if (go == null)
		{
			return false;
		}
		
		bool ret = false;
		
		// include children
		AudioSource[] asrcs = go.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource asrc in asrcs)
		{
			// must have audio source
			if (asrc == null)
			{
				continue;
			}
			
			// must have a clip
			if (asrc.clip == null)
			{
				Debug.Log("Audio source attached to " + go.name + " has no AudioClip.");
				continue;
			}
			
			// add it
			ret |= this.add(asrc.clip.name, asrc, SoundInfo.SoundType.SFX);
		}
		
		return ret;
	}

	// Remove an existing sound from the services
	public bool remove(string soundName)
	{
		int a;

		// Names are matched case-insensitively; only the first match is removed even if findToPlay
		// created duplicates under the same name.
		string keyName = soundName.ToUpper();
        
		for (a = 0; a < this.listSounds.Count; a++)
		{
			if (this.listSounds[a].name.ToUpper() == keyName)
            {
                this.listSounds.RemoveAt(a);
                return true;
            }
        }

		return false;
	}

	// Clear all sounds from the sound service
	public int clear()
	{
		int a;
		int iCnt = 0;

		// The loop runs backwards so RemoveAt does not shift entries that are still to be checked.
		for (a = this.listSounds.Count-1; a >= 0; a--)
		{
			if (this.listSounds[a].bDontDestroy)
			{
				continue;
			}

			this.listSounds.RemoveAt(a);
			iCnt++;
		}

		return iCnt;
	}

	private SoundInfo find(string strName)
	{
		// to map to music
		if (this.gameObject == null)
		{
			return null;
		}

		int a;
		string keyName = strName.ToUpper();

		for (a = 0; a < this.listSounds.Count; a++)
		{
            if (this.listSounds[a].name.ToUpper() == keyName)
			{
                // An entry whose AudioSource was destroyed, e.g. with its scene, is dropped on
                // lookup, and the call returns null rather than trying another match.
                if (this.listSounds[a].asrc == null)
                {
                    this.listSounds.RemoveAt(a);
                    return null;
                }

				return this.listSounds[a];
			}
		}

		// Global clips are registered lazily: the first lookup by clip name builds an AudioSource
		// on the service object and a permanent entry. Music is checked before SFX, so a name
		// found in both becomes music.
		for (a = 0; a < this.GlobalMusic.Length; a++)
		{
			AudioClip clip = this.GlobalMusic[a];
			if (clip.name.ToUpper() == keyName)
			{
				// build this audio source
				AudioSource asrc = this.gameObject.AddComponent<AudioSource>();
				asrc.clip = clip;
				asrc.playOnAwake = false;

				// build a sound info
				SoundInfo si = new SoundInfo();
				si.bDontDestroy = true;
				si.asrc = asrc;
				// The entry keeps the caller's spelling of the name, but later matches still
				// ignore case.
				si.name = strName;
                si.soundType = SoundInfo.SoundType.MUSIC;
				si.maxInstances = 1;

				// add and return
				this.listSounds.Add(si);
				return si;
			}
		}

		for (a = 0; a < this.GlobalSfx.Length; a++)
		{
			AudioClip clip = this.GlobalSfx[a];
			if (clip.name.ToUpper() == keyName)
			{
				// build this audio source
				AudioSource asrc = this.gameObject.AddComponent<AudioSource>();
				asrc.clip = clip;
				asrc.playOnAwake = false;
				
				// build a sound info
				SoundInfo si = new SoundInfo();
				si.bDontDestroy = true;
				si.asrc = asrc;
				si.name = strName;
                si.soundType = SoundInfo.SoundType.SFX;

				// add and return
				this.listSounds.Add(si);
				return si;
			}
		}

		return null;
	}

	private void findAll(string strName)
	{
		this.listWork.Clear();

		// to map to music
		if (this.gameObject == null)
		{
			return;
		}
		
		int a;
		string keyName = strName.ToUpper();
		
		// start at the end so we can remove/add to the list under
		for (a = this.listSounds.Count-1; a >= 0; a--)
		{
            if (this.listSounds[a].name.ToUpper() == keyName)
            {
                if (this.listSounds[a].asrc == null)
                {
                    this.listSounds.RemoveAt(a);
                }
                else
                {
                    this.listWork.Add(this.listSounds[a]);
                }
			}
		}

		// if any exist, then ignore all of the additional create below
		if (this.listWork.Count > 0)
		{
			return;
		}

		// create defaults
		for (a = 0; a < this.GlobalMusic.Length; a++)
		{
			AudioClip clip = this.GlobalMusic[a];
			if (clip.name.ToUpper() == keyName)
			{
				// build this audio source
				AudioSource asrc = this.gameObject.AddComponent<AudioSource>();
				asrc.clip = clip;
				asrc.playOnAwake = false;
				
				// build a sound info
				SoundInfo si = new SoundInfo();
				si.bDontDestroy = true;
				si.asrc = asrc;
				si.name = strName;
				si.soundType = SoundInfo.SoundType.MUSIC;
				si.maxInstances = 1;

				// add and return
				this.listSounds.Add(si);
				this.listWork.Add(si);
			}
		}
		
		for (a = 0; a < this.GlobalSfx.Length; a++)
		{
			AudioClip clip = this.GlobalSfx[a];
			if (clip.name.ToUpper() == keyName)
			{
				// build this audio source
				AudioSource asrc = this.gameObject.AddComponent<AudioSource>();
				asrc.clip = clip;
				asrc.playOnAwake = false;
				
				// build a sound info
				SoundInfo si = new SoundInfo();
				si.bDontDestroy = true;
				si.asrc = asrc;
				si.name = strName;
				si.soundType = SoundInfo.SoundType.SFX;
				
				// add and return
				this.listSounds.Add(si);
				this.listWork.Add(si);
			}
		}
	}

	// find the first instance of the sound thats not currently
	// playing. if one is found, it will be treated as the
	// primary instance of the sound, all others will be copies
	private SoundInfo findToPlay(string strName)
	{
		// find them
		this.findAll(strName);

		if (this.listWork.Count == 0)
		{
			return null;
		}

		// find the first unplayed sound in the list that can be played
		for (int a = 0; a < this.listWork.Count; a++)
		{
			// An idle instance is preferred, so repeated plays of an SFX reuse any source that has
			// finished.
			if (this.listWork[a].asrc.isPlaying == false)
			{
				return this.listWork[a];
			}
		}

		// not enough to need duplicates, just play it again
		if (this.listWork.Count >= this.listWork[0].maxInstances)
		{
			return this.listWork[0];
		}

        // create a duplicate sound for playback, same settings
        // one thats the same as the 1st one and add it to the list
        SoundInfo final = this.listWork[0];

		// build this audio source
        AudioSource asrc = this.gameObject.AddComponent<AudioSource>();
        asrc.clip = final.asrc.clip;
        asrc.playOnAwake = false;

        // build the duplicated sound info using the exiting one found
        SoundInfo si = new SoundInfo();
        si.bDontDestroy = final.bDontDestroy;
        si.asrc = asrc;
        si.name = strName;
        si.soundType = final.soundType;

        // add and return
        this.listSounds.Add(si);

        Debug.Log("Creating duplicate sound: " + strName);

        return si;
	}

	// Playback wrangling
	public bool play(string strName)
	{
		if (string.IsNullOrEmpty(strName))
		{
			Debug.Log("Attempted to play null sound");
			return false;
		}

		// make sure all sounds clips are created for the name
		this.findAll(strName);

		// try to limit the number of audio sources back to just one for
		// those that are already playing and would likely increase instances
		// of the same clip on top of each other if not managed
		SoundInfo si = this.findToPlay(strName);
		
		// make sure it was found
		if (si == null)
		{
            Debug.Log("Please add the sound (" + strName + ") to the SoundService before attempting to play it.");
			return false;
		}
		
		// make sure sound is stopped first
		if (si.asrc.isPlaying == true)
		{
			return false;
		}
		
		// if we are playing music then we want to stop any other music playing
		if (si.soundType == SoundInfo.SoundType.MUSIC)
		{
			// Other music is faded out over 0.25 s before the new track starts; the new track is
			// not playing yet, so the fade does not reach it.
			this.fadeStopMusic(0.25f);
		}

		// ensure the volume refreshed in case we are building it before
		// playing
		this.volumeRefresh(si);

		// play it
		si.bStopAfterFade = false;
		si.asrc.Play();
		
		return true;
	}
	
	// Playback wrangling
	public bool play(string strName, bool bAllowMultipleMusic)
	{
		if (string.IsNullOrEmpty(strName))
		{
			Debug.Log("Attempted to play null sound");
			return false;
		}
		
		// make sure all sounds clips are created for the name
		this.findAll(strName);

		// try to limit the number of audio sources back to just one for
		// those that are already playing and would likely increase instances
		// of the same clip on top of each other if not managed
		SoundInfo si = this.findToPlay(strName);
		
		// make sure it was found
		if (si == null)
		{
            Debug.Log("Please add the sound (" + strName + ") to the SoundService before attempting to play it.");
			return false;
		}
		
		// make sure sound is stopped first
		if (si.asrc.isPlaying == true)
		{
			return false;
		}
		
		// if we are playing music then we want to stop any other music playing
		// NOTE: the user can over-ride this
		if ((si.soundType == SoundInfo.SoundType.MUSIC) &&
			 (bAllowMultipleMusic == false))
		{
			this.fadeStopMusic(0.25f);
		}
		
		// ensure the volume refreshed in case we are building it before
		// playing
		this.volumeRefresh(si);
		
		// play it
		si.bStopAfterFade = false;
		si.asrc.Play();
		
		return true;
	}

	// Playback wrangling
	public bool loop(string strName)
	{
		if (string.IsNullOrEmpty(strName))
		{
			Debug.Log("Attempted to loop null sound");
			return false;
		}
		
		SoundInfo si = this.findToPlay(strName);
		
		// make sure it was found
		if (si == null)
		{
            Debug.Log("Please add the sound (" + strName + ") to the SoundService before attempting to play (loop) it.");
			return false;
		}
		
		// make sure sound is stopped first
		if (si.asrc.isPlaying == true)
		{
			return false;
		}
		
		// if we are playing music then we want to stop any other music playing
		if (si.soundType == SoundInfo.SoundType.MUSIC)
		{
			this.fadeStopMusic(0.25f);
		}

		// ensure the volume refreshed in case we are building it before
		// playing
		this.volumeRefresh(si);

		// play it
		si.bStopAfterFade = false;
		// Looping stays set on the source; a later play() on the same entry does not reset it.
		si.asrc.loop = true;
		si.asrc.Play();
		
		return true;
	}
	
	// Playback wrangling
	public bool loop(string strName, bool bAllowMultipleMusic)
	{
		if (string.IsNullOrEmpty(strName))
		{
			Debug.Log("Attempted to loop null sound");
			return false;
		}
		
		SoundInfo si = this.findToPlay(strName);
		
		// make sure it was found
		if (si == null)
		{
            Debug.Log("Please add the sound (" + strName + ") to the SoundService before attempting to play (loop) it.");
			return false;
		}
		
		// make sure sound is stopped first
		if (si.asrc.isPlaying == true)
		{
			return false;
		}
		
		// if we are playing music then we want to stop any other music playing
		// NOTE: the user can over-ride this
		if ((si.soundType == SoundInfo.SoundType.MUSIC) &&
			(bAllowMultipleMusic == false))
		{
			this.fadeStopMusic(0.25f);
		}
		
		// ensure the volume refreshed in case we are building it before
		// playing
		this.volumeRefresh(si);
		
		// play it
		si.bStopAfterFade = false;
		si.asrc.loop = true;
		si.asrc.Play();
		
		return true;
	}
	
	// check playing a song
	// this returns true if the sound is playing
	public bool playing(string strName)
	{
		if (string.IsNullOrEmpty(strName))
		{
			Debug.Log("Attempted to check playing for null sound");
			return false;
		}
		
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return false;
		}
		
		return si.asrc.isPlaying;
	}

	// stop the sound
	public bool stop(string strName)
	{
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return false;
		}
		
		// make sure sound is playing first
		if (si.asrc.isPlaying == false)
		{
			return false;
		}

		// This stops only the first matching entry; duplicate instances keep playing.
		si.asrc.Stop();

		return true;
	}

	// this will fade stop an existing sound based on its name
	public bool fadeStop(string strName, float fadeDuration)
    {
		if (this.gameObject == null)
		{
			return false;
		}
		
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return false;
		}

		// with no fade to wait for, stop it now
		if (fadeDuration <= 0 || si.volume == 0)
		{
			return this.stop(strName);
		}

		// fade to silence
		bool ret = this.volume(strName, 0, fadeDuration);
		si.bStopAfterFade = true;

		return ret;
	}
	
	// this will stop all of the music type sounds that are
	// currently playing
	public bool fadeStopMusic(float fadeDuration)
	{
		if (this.gameObject == null)
		{
			return false;
		}
		
		int a;
		bool ret = false;

		for (a = 0; a < this.listSounds.Count; a++)
		{
			SoundInfo si = this.listSounds[a];
			if (si.soundType != SoundInfo.SoundType.MUSIC)
			{
				continue;
			}
			
			if (si.asrc == null)
			{
				continue;
			}
			
			// fade out the sound
			if (si.asrc.isPlaying == true)
			{
				// fadeStop looks the sound up by name, so it always acts on the first entry with
				// that name, not necessarily this one.
				ret |= this.fadeStop(si.name, fadeDuration);
			}
		}

		return ret;
	}
	
	// this will pause a sound, don't call play on this it will
	// fail because its already "playing". use unpause to get it
	// running again
	public bool pause(string strName)
	{
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return false;
		}
		
		// make sure the sound service found it and its valid
		if (si.asrc == null)
		{
			return false;
		}
		
		// must be playing
		if (si.asrc.isPlaying == false)
		{
			return false;
		}
		
		// go
		si.asrc.Pause();
		return true;
	}

	// this will continue to playback from where a pause has occured
	// on a sound. this will fail if the sound is already playing.
	public bool unPause(string strName)
	{
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return false;
		}
		
		// make sure the sound service found it and its valid
		if (si.asrc == null)
		{
			return false;
		}
		
		// must be paused
		if (si.asrc.isPlaying == true)
		{
			return false;
		}
		
		// go
		si.asrc.UnPause();
        return true;
	}

	public AudioSource audioSourceGet(string strName)
	{
		SoundInfo si = this.find(strName);

		if (si == null)
		{
			return null;
		}

		return si.asrc;
	}
	
	// Controlling Levels
	// this will set the volume level of an existing sound, based on
	// its name. it also affects the overall level of the sound such
	// that scaling down the other audio volumes will be effected by
	// the passed in vol
	public bool volume(string strName, float vol)
	{
		SoundInfo si = this.find(strName);
		
		if (si == null)
		{
			return false;
		}
		
		// Make sure that the volume comes in between 0 .. 1 to avoid
		// any wierd behaviour.
		if (vol < 0)
		{
			vol = 0;
		}
		else if (vol > 1)
		{
			vol = 1;
		}
		
		// set the volume in the sound info
		si.volume = vol;

		// refresh which will cascade
		this.volumeRefresh(si);

		// setting the volume directly overrides a fade
		si.bFading = false;
		si.bStopAfterFade = false;

		return true;
	}

	// this will fade the volume of an existing sound to its target volume
	public bool volume(string strName, float vol, float fadeDuration)
	{
		// set the volume instantly
		if (fadeDuration <= 0)
		{
			return this.volume(strName, vol);
		}

		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return false;
		}
		
		// set the fade
		return this.volume(si, vol, fadeDuration);
	}

	// this will begin a volume fade using the volumeSfx and music defaults for target
	// during the course of this fade.
	private bool volume(SoundInfo si, float vol, float fadeDuration)
	{
		// Make sure that the volume comes in between 0 .. 1 to avoid any wierd behaviour.
		if (vol < 0)
		{
			vol = 0;
		}
		else if (vol > 1)
		{
			vol = 1;
		}

		// no fade needed, we're already aiming for this volume
		if (si.volume == vol)
		{
			return true;
		}

		// set this to fade
		si.bFading = true;
		si.fadeVolumeStart = si.volume;
		si.fadeVolumeTarget = vol;
		// Unscaled real time is used, so fades keep running when Time.timeScale is 0.
		si.fadeTimeStart = Time.realtimeSinceStartup;
		si.fadeDuration = fadeDuration;

		return true;
	}

	// this will set the pitch level of an existing sound, based on
	// its name
	public bool pitch(string strName, float pt)
	{
		SoundInfo si = this.find(strName);
		
		if (si == null)
		{
			return false;
		}

		// set the pitch
		si.asrc.pitch = pt;
		return true;
	}

	// this will return the total duration of the sound
	// if it exists, if not it will return 0
	public float duration(string strName)
	{
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return 0;
		}
		
		return si.asrc.clip.length;
	}

	// this will update fade process for the specific sound key name
	// if the sound is not currenlty fading, then it will return false
	// and do nothing. also to note if this is the last call then it
	// will set the volume of the final target, and delete the fade
	// operation
	private bool updateFade(SoundInfo si)
	{
		// nothing to fade
		if (si.bFading == false)
		{
			return false;
		}
		
		// Elapsed unscaled time since the fade began. With a start of 1, a target of 0 and a
		// duration of 2 s, 0.5 s in gives value 0.25 and a volume of 0.75.
		float toDate = Time.realtimeSinceStartup - si.fadeTimeStart;
		
		// fade is over
		if (toDate >= si.fadeDuration)
		{
			// done
			si.bFading = false;
			si.volume = si.fadeVolumeTarget;

			// impact the audio source now
			this.volumeRefresh(si);

			// if this fade is to finish at 0 volume (i.e. stop the sound
			// once its reached this level). then stop the sound
			if (si.bStopAfterFade == true)
			{
				// Stopping by name reaches the first entry found under this name, which may not be
				// this SoundInfo when duplicates exist. The volume from before the fade comes back
				// for the next play.
				this.stop(si.name);
				si.volume = si.fadeVolumeStart;
			}

			return false;
		}
		
		// interpolate based on relative time to fade duration
		float value = toDate / si.fadeDuration;
		// This is a linear blend from the start volume to the target; the square curve is applied
		// later in volumeRefresh.
		si.volume = ((1.0f - value) * si.fadeVolumeStart) + (value * si.fadeVolumeTarget);

		// force an impact now to the audio source based on current settings
		// NOTE: since the audio sources may well be dynamically added, we
		// cannot do the fading ourselves, they need to be no-op as far as
		// being somehow mgmt by the soundservice. we'll simply update the
		// volume each frame based on the item being faded until its done.
		this.volumeRefresh(si);
		
		return true;
	}

	// Updating Faded values
	public void updateFade()
	{
		// this must be called per frame for the volume fading to take
		// effect smoothly.
		for (int a = 0; a < this.listSounds.Count; a++)
		{
			if (this.listSounds[a].bFading == true)
			{
				this.updateFade(this.listSounds[a]);
			}
		}
	}

	// when the global sfx or music volume is set, refresh all
	private void volumeRefresh()
	{
		int a;

		// refresh all exiting sounds (bg,manual)
		for (a = 0; a < this.listSounds.Count; a++)
		{
			this.volumeRefresh(this.listSounds[a]);
		}

		// these sounds exist by default and can be
		// found via find()
		SoundInfo si;
		for (a = 0; a < this.GlobalMusic.Length; a++)
		{
			// Looking up every global clip creates entries for any that were never played, so
			// every global volume change builds their AudioSources.
			si = this.find(this.GlobalMusic[a].name);
			if (si != null)
			{
				this.volumeRefresh(si);
			}
		}

		for (a = 0; a < this.GlobalSfx.Length; a++)
		{
			si = this.find(this.GlobalSfx[a].name);
			if (si != null)
			{
				this.volumeRefresh(si);
			}
		}
	}

    // when the global sfx or music volume is set, refresh the volume settings
    // of the audio source for this sound
    private void volumeRefresh(SoundInfo si)
	{
		// refresh based on the type
		float mul = this.VolumeSfx;

		// update the audio volume level based on type
		if (si.soundType == SoundInfo.SoundType.MUSIC)
		{
			mul = this.VolumeMusic;
		}

		// don't process null sounds
		if (si.asrc == null)
		{
			return;
		}

		// impact the actual source based on the global level
		// and our local sound level
		si.asrc.volume = this.volumeLinearize(mul * si.volume);
	}
	
	// find the volume of an item being managed and return its value, where 1.0f
	// is 100% and 0.0f is 0
	public float volume(string strName)
	{
		SoundInfo si = this.find(strName);
		if (si == null)
		{
			return 0;
		}

		return si.volume;
	}

	// volume gets linearlized too key human hearing nuance
	private float volumeLinearize(float vol)
	{
	    // silent
	    if (vol <= 0f)
	    {
	        return 0f;
	    }

	    // full
	    if (vol >= 1f)
	    {
	        return 1f;
	    }

	    // square the volume so the lower range gets more of the audible
	    // difference and the upper range doesn't "use up" the volume
	    return vol * vol;
	}

	// this will fade all non-global sounds to 0
	public bool volumeFadeOutNonGlobal(float fadeDuration)
	{
		int a;
		bool bCheck = false;

		// global sounds (those kept across scenes) are left untouched
		for (a = 0; a < this.listSounds.Count; a++)
		{
			if (this.listSounds[a].bDontDestroy)
			{
				continue;
			}

			bCheck = true;
			// Sounds already at 0 start no fade, so they never set bFading and the done check
			// skips them.
			this.volume(this.listSounds[a], 0, fadeDuration);
		}
		
		return bCheck;
	}

	// we list all of the non-global sounds that are fading down the volume
	// until all of the sounds have a 0 level in value.
	public bool volumeFadeOutNonGlobalDone()
	{
		for (int a = 0; a < this.listSounds.Count; a++)
		{
			SoundInfo si = this.listSounds[a];
			if (si.bDontDestroy)
			{
				continue;
			}

			// Entries that are not fading are ignored, so with nothing fading this returns true
			// right away.
			if (si.bFading == false)
			{
				continue;
			}

			if (si.volume > 0f)
			{
				return false;
			}
		}

		return true;
	}

	private static SoundService instance = null;
}
