/*
 * Persistent singleton that switches scenes after a transition. LoadScene records the target,
 * fades out non-global sound and starts the overlay fade-in. Update loads the scene once the sound
 * fade is done and the overlay has finished fading in. The sceneLoaded handler then fades the
 * overlay out and hides it. Without a Fader component the overlay is skipped, and the switch waits
 * only for the sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneService : MonoBehaviour 
{
    private static SceneService  instance        = null;

    public static SceneService Instance
    {
        get
        {
            if(instance == null)
            {
                // Returns null and logs instead of throwing when the service has not yet awoken.
                Debug.Log("SceneService is not ready - it must Awake before it may be used.");
                return null;
            }
            return instance;
        }
    }

    private string      strSceneNext        = string.Empty;
    private string      strSceneCurrent     = string.Empty;
    private string      strScenePrevious    = string.Empty;
    private float       timeSceneLoaded;

    public  float       TransitionSoundFadeOutTime  = 0.33f;

    public static void LoadScene(string strSceneName)
    {
        // Update does the actual switch, on the first frame where strSceneNext is set and both
        // fades are done.
        instance.strSceneNext = strSceneName;
        SoundService.VolumeFadeOutNonGlobal(instance.TransitionSoundFadeOutTime);
        instance.startfade();
    }

    public static string Previous()
    {
        return instance.strScenePrevious;
    }

    public static string Current()
    {
        if(instance == null) return string.Empty;
        // Fills the name from the active scene on first use, for the first scene, which was never
        // loaded through LoadScene.
        if(string.IsNullOrEmpty(instance.strSceneCurrent)) 
            instance.strSceneCurrent = SceneManager.GetActiveScene().name;
        return instance.strSceneCurrent;
    }

    public static string Next()
    {
        return instance.strSceneNext;
    }

    public static float TimeLoaded
    {
        get { return instance.timeSceneLoaded; }
    }

    void Awake()
    {
        if( instance == null ) 
        {
            instance = this; 
            DontDestroyOnLoad(gameObject);
            timeSceneLoaded = Time.realtimeSinceStartup;
            createFader();
        }
        else {
            // Duplicate copies from reloaded scenes are removed so that the static methods keep
            // one owner.
            DestroyObject(gameObject);
        }

    }

    void Start()
    {
    }

    //===============
    // SPRITE AND FADE DATA 
    //--------------------
    public Color32      fadeColor;
    public Sprite       fadeSprite;
    private SpriteRenderer sr;              // Sprite renderer we'll create to make the flash
    private Fader       fader       = null;
    private bool        fadeout     = false;
    private bool        fadein      = false;
    private bool        needs_fade_in = false;

    void Update()
    {
        // fadeout and fadein are set only when a fader exists, so fader.done() is never reached on
        // a null fader.
        if(fadeout && fader.done() == true)
        {
            fadeout = false;
            sr.enabled = false;
        }
        if(fadein && fader.done() == true) fadein = false;
                
        if(string.IsNullOrEmpty(strSceneCurrent))
        {
            Scene scene = SceneManager.GetActiveScene();
            strSceneCurrent = scene.name;
        }

        if(!string.IsNullOrEmpty(strSceneNext))
        {
            bool bReady = true;
            bReady &= SoundService.VolumeFadeOutNonGlobalDone();

            if(bReady == true && needs_fade_in == true) startfade();
            // The switch waits for the overlay fade-in, so the new scene loads behind a fully
            // covered screen.
            if(bReady == true && fadein == false)
            {
                GameState.AppSpecificSceneChange();
                SoundService.Clear();
                // Shifts the current name to previous before loading, so Previous() reports the
                // scene just left.
                strScenePrevious    = strSceneCurrent;
                strSceneCurrent     = strSceneNext;
                strSceneNext        = string.Empty;
                SceneManager.LoadScene(strSceneCurrent);
                timeSceneLoaded     = Time.realtimeSinceStartup;
                Resources.UnloadUnusedAssets();
            }
        }
    }

    private void startfade()
    {
        needs_fade_in = false;

        if(fader != null)
        {
            sr.enabled = true;
            // Starts fully transparent so the overlay fades in over the old scene.
            fader.forceAlpha(0f);
            fader.fadein(0.25f);
            fadein = true;
        }
    }

    private void levelLoaded(Scene scene, LoadSceneMode mode)
    {
        if(fader != null)
        {
            sr.enabled = true;
            // Starts fully opaque after the load, so the new scene is revealed by fading the
            // overlay out.
            fader.forceAlpha(1f);
            fader.fadeout(0.25f);
            fadeout = true;
        }
    }

    //===============================
    private void createFader()
    {
        fader = GetComponent<Fader>();
        if(fader != null) 
        {
            // The load callback is registered only with a fader, since levelLoaded does nothing
            // without one.
            SceneManager.sceneLoaded += levelLoaded;

            sr              = gameObject.AddComponent<SpriteRenderer>();
            sr.sprite       = fadeSprite;
            // A high sorting order draws the overlay above the scene's other sprites.
            sr.sortingOrder = 24000;
            sr.color        = fadeColor;
            // Scales the overlay with the screen size; e.g. a 1920 by 1080 screen gives scales of
            // 31 and 17.875.
            float scale_x   = (float)Screen.width / 64f + 1;
            float scale_y   = (float)Screen.height / 64f + 1;
            Vector3 scale   = gameObject.transform.localScale;
            scale.x         = scale_x;
            scale.y         = scale_y;
            gameObject.transform.localScale = scale;
            sr.enabled      = false;
        }
    }
}
