/*
 * Shows the troubleshooting screen after the robot could not be reached. It fills localized ticker
 * texts and shows the last known network and the account email. Its buttons go to other scenes,
 * open the device's Wi-Fi settings or log out. launchSettings sets launched_settings, and
 * OnApplicationFocus reads that flag, so coming back to the app from the settings screen loads the
 * search scene.
 */
using UnityEngine;
using ZalleRia;


public class ConnectFailed_Scene : MonoBehaviour
{

    public GlobalTickerText title;
    public GlobalTickerText something;
    public GameObject battery;
    public GameObject airplane;
    public GameObject samewifi;
    public GlobalTickerText justturned;
    public GlobalTickerText homenotconnected;
    public GlobalTickerText notathome;
    public GlobalTickerText nonerange;
    public GlobalTickerText batteryText;
    public GlobalTickerText networkText;
    public GlobalTickerText sameText;
    public LongButton recheck;
    public LongButton changenet;
    public LongButton setup;
    public LongButton direct;

    public UnityEngine.UI.Text afterUpdate;

    public LongButton changeAccountButton;
    public UnityEngine.UI.Text lastKnowNet;
    public UnityEngine.UI.Text accountEmail;
    /// <summary>
    /// Counts the focus events skipped when the scene is run directly in the editor; only the first
    /// one is skipped.
    /// </summary>
    private int focus_count;

    private bool launched_settings;

    // Use this for initialization
    void Start()
    {
        // With no previous scene the editor started here, so the profile is loaded before
        // showButtons reads LastNetwork from it.
        if (Application.isEditor && string.IsNullOrEmpty(SceneService.Previous()))
        {
            ProfileService.Load((bool r) => { showButtons(); });
        }
        else
        {
            showButtons();
        }

    }

    // Update is called once per frame
    void Update()
    {


    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Skips the first focus event when the scene was started directly in the editor.
        if (Application.isEditor && SceneService.Previous() == string.Empty && focus_count == 0)
        {
            focus_count++;
            return;
        }

        // The one-second delay before search loads starts only after focus returns.
        if (focusStatus && launched_settings)
        {
            TimerService.Add(1f, (bool r) => 
            {
                SceneService.LoadScene("search");
            });

        }
    } // OnApplicationFocus()

    private void launchSettings()
    {
        launched_settings = true;

        Debug.Log("Launching Settings ");

        // In a non-Windows editor nothing opens, but launched_settings is already true, so the
        // next regained focus still loads search.
        if (Application.isEditor)
        {

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                Application.OpenURL("ms-settings:network-wifi");
            }
            else
            {
            }
        }
        else
        {
            DeadMosquito.AndroidGoodies.AGSettings.OpenSettingsScreen("android.settings.WIFI_SETTINGS");
        }
    }

    private void showButtons()
    {
        title.assemble("ROBOT_IS_NOT_CONNECTED_TITLE", false);
        something.assemble("ROBOT_TROUBLESHOOT_HELP", false);

        recheck.show((bool r) =>
        {
            SceneService.LoadScene("search");

        });

        justturned.assemble("TURN_ON_POWER_HELP", false);

        changenet.show((bool r) =>
        {
            launchSettings();
        });

        
        
        setup.show((bool r) =>
        {
            SceneService.LoadScene("consoleconnect");
        });

        notathome.assemble("CANNOT_CONNECT_SETUP_NEW", false);

        direct.show((bool r) =>
        {
            SceneService.LoadScene("consoleconnected");
        });

        batteryText.assemble("CANNOT_CONNECT_HELP_BATTERY", false);
        networkText.assemble("CANNOT_CONNECT_HELP_NETWORK", false);
        sameText.assemble("CANNOT_CONNECT_HELP_SAME_NETWORK", false);

        changeAccountButton.show((bool r) =>
        {
            // Logs out first and opens sign-in only from the logout callback.
            CloudService.LogOut((bool r2) =>
            {
                SceneService.LoadScene("signin");
            }); // LogOut
        }); // button

        lastKnowNet.text = ProfileService.LastNetwork;
        accountEmail.text = CloudService.Email;
    }
}
