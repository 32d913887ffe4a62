/*
 * On Android, starts a Java plugin in Start and, each time the first touch ends, asks it for its
 * number of address entries. It lists each entry in DebugText and sets Found when an entry equals
 * "/" followed by ClientService.local_address. Found is not reset here, so it stays true once
 * matched.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempScaler : MonoBehaviour
{
    private AndroidJavaObject pluginInstance;

    /// <summary>
    /// Entry count from the plugin's "isConected" call, refreshed by UsePlugin before each listing.
    /// </summary>
    public int IP;
    public bool Found;

    public Text DebugText;

    // Use this for initialization
    void Start()
    {
        StartPlugin();
    }

    // Update is called once per frame
    public void Update()
    {

        if (Input.touchCount > 0)
        {

            if (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Ended)
            {
                UsePlugin();


                string s = " IP's = " + IP;
                for (int i = 0; i < IP; i++)
                {
                    string ip = pluginInstance.Call<string>("GetStringAt", i);
                    s = s + ip + " \n";
                    // Entries are compared whole, so only an exact "/"-prefixed address matches.
                    if (ip == "/" + ZalleRia.ClientService.local_address)
                    {
                        Found = true;
                        s += " Found Robot!!! \n";
                    }
                }
                DebugText.text = s;
            }

        }
    }

    // For Android Devices
    void StartPlugin()
    {
        AndroidJavaClass MainJavaPlugin = new AndroidJavaClass("com.plugintest.dradenia.myhelloworldplugin.PluginHelloWorld");
        MainJavaPlugin.CallStatic("Initialize");

        // Initialize has to run before Instance is read.
        pluginInstance = MainJavaPlugin.GetStatic<AndroidJavaObject>("Instance");

    }

    void UsePlugin()
    {
        UnityEngine.Debug.Log(" Starting !!");
        string go_name = gameObject.name;
        string class_method = "MessageReceiver";

        IP = pluginInstance.Call<int>("isConected");
    }
}
