/*
 * Explains that the phone and the robot must share a network. It shows localized help text, lists
 * the stored networks and offers a button to the Wi-Fi settings and one back to connectfailed.
 * Setup waits for the first Update and loads the profile first when the editor starts here. Any
 * regained focus, apart from the first one in that editor case, returns to search after one
 * second.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleRia;
using DeadMosquito.AndroidGoodies;

public class SameNetwork_Scene : MonoBehaviour
{

    public GlobalTickerText prompt;
    public GlobalTickerText network;

    public GlobalTickerText explanation;
    public GlobalTickerText solution;

    public LongButton wifiButton;
    public GlobalButton backButton;

    public UnityEngine.UI.Text[] networkText;

    
    private bool started;
    private int focus_count;
    private bool got_networks;


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // started makes startup run on the first frame only.
        if (started == false)
        {
            started = true;
            startup();
        }
    }

    private void startup()
    {
        showText();

        if (Application.isEditor)
        {

            string s = SceneService.Previous();

            if (string.IsNullOrEmpty(s))
            {
                ProfileService.Load((bool r) => 
                {
                    showNetworks();
                });
            }
            else
            {
                showNetworks();
            }
        }
        else
        {
            showNetworks();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Skips the first focus event when the scene was started directly in the editor.
        if (Application.isEditor && SceneService.Previous() == string.Empty  && focus_count == 0)
        {
            focus_count++;
            return;
        }

        // Unlike the failed-connection screen, this does not depend on the settings having been
        // opened.
        if (focusStatus)
        {
            TimerService.Add(1.0f, (bool r) => {
                SceneService.LoadScene("search");
            });
        }
    } // OnApplicationFocus()

    private void launchSettings()
    {

        Debug.Log("Launching Settings ");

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

    private void showNetworks()
    {
        List<string> networks = ProfileService.Networks;

        int i = 0;
        // Clears every label first, so slots without a network show nothing.
        for (; i < networkText.Length; ++i)
        {
            networkText[i].text = string.Empty;
        }

        i = 0;
        // Fills the smaller of the two counts: with 5 labels and 2 networks, labels 0 and 1 get
        // names and 2 to 4 stay blank; networks beyond the label count are not shown.
        for (; i < networks.Count && i < networkText.Length; ++i)
        {
            networkText[i].text = networks[i];
        }
    }

    private void showText()
    {
        prompt.assemble("CANNOT_CONNECT_HELP_PROMPT", false);
        network.assemble("CANNOT_CONNECT_HELP_NETWORK", false);
        explanation.assemble("CANNOT_CONNECT_HELP_EXPLANATION1", false);
        solution.assemble("CANNOT_CONNECT_HELP_SOLUTION", false);

        wifiButton.show((bool r) =>
	    {
            launchSettings();

        });

		backButton.show((bool r) =>
		{
		    SceneService.LoadScene("connectfailed");
		});
    }
}
