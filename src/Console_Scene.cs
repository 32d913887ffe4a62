/*
 * Uplink screen that plays wing and cursor animations depending on whether a robot is expected and
 * a trooper number is stored. It offers the uplink button after 11 seconds without an incoming
 * server connection.
 */
using UnityEngine;
using ZalleRia;

public class Console_Scene : MonoBehaviour
{
    public UnityEngine.UI.InputField tfield;

    public bool NoRobot;
        

    private float timer;

    // Use this for initialization
    void Start()
    {
        
        if (!NoRobot)
        {
            // Null and empty both count as no stored number.
            if (ProfileService.TrooperNumber == null || ProfileService.TrooperNumber.Length == 0)
            {
                BlingMaster.PlayBling("activate_left_wing");
            }
            else
            {
                tfield.text = ProfileService.TrooperNumber;
                BlingMaster.PlayBling("show_cursor");
            }
        }
        else
        {
            BlingMaster.PlayBling("activate_right_wing");
        }

        callbacks();
        // A nonzero timer means the screen is waiting; Update and the connection callback set it
        // to zero to stop the wait.
        timer = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        if (timer > 0f && Time.realtimeSinceStartup - timer > 11f)
        {
            timer = 0f;
            BlingMaster.PlayBling("activate_left_wing");
            BlingMaster.PlayBling("hide_cursor");
            BlingMaster.PlayBling("Uplink_button_show");
        }
    }

    public void uplink()
    {
        SceneService.LoadScene("wifi");
    }

    public void settings()
    {
        SceneService.LoadScene("settings");
    }

    public void trooperNumberChanged(string s)
    {
        // Only a four-character entry is saved, and saving it restarts the 11-second wait.
        if(s.Length == 4)
        {
            BlingMaster.PlayBling("hide_left_wing");
            BlingMaster.PlayBling("show_cursor");
            ProfileService.TrooperNumber = (tfield.text);
            timer = Time.realtimeSinceStartup;
        }

    }

    private void callbacks()
    {
        // A connection clears the timer, so the timeout does not fire unless a new number restarts
        // it.
        ServerService.Receive(2, string.Empty, (ServerService.Callback c) => {
            
            Debug.Log ("Console Scene got a connection");
            timer = 0f;
            BlingMaster.PlayBling("hide_cursor");
            BlingMaster.PlayBling("activate_right_wing");
          
        });
    }


}
