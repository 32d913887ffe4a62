/*
 * Lets the user choose between starting and creating a patrol, then loads the matching scene. On
 * the first Update it attaches a callback to each of four buttons and plays an ambient sound. Each
 * choice plays the exit bling for the previous selection, stores the new one, swaps which button
 * is active and pulses the send button.
 */
using UnityEngine;

public class SentrySelect_Scene : MonoBehaviour {
    public GlobalButton startPatrolButton;
    public GlobalButton createPatrolButton;

    public GlobalButton backButton;

    public SendOrderButton sendButton;

    enum Selection { NONE, START_PATROL, CREATE_PATROL };
    Selection selection;
    /// <summary>
    /// Makes showButtons run once, on the first frame.
    /// </summary>
    bool started;
    
    void Start() {
       
    }
	
	void Update() {
		if (!started) {
			started = true;
            showButtons();
		}
	}

    void showButtons() {
        startPatrolButton.show(
            (bool r) => startpatrol());
        createPatrolButton.show(
            (bool r) => createpatrol());
        sendButton.show(
            (bool r) => sendorder());
        backButton.show(
            (bool r) => SceneService.LoadScene("modeselection"));
        SoundService.Play("Ambient_powerup");
    }

    /// <summary>
    /// Picks the exit bling from the selection being left; with NONE it plays the help text's.
    /// </summary>
    void deactivate_current() {
       if (selection == Selection.NONE) {
            BlingMaster.PlayBling("text_deactivate_help");
        }
        else if (selection == Selection.START_PATROL) {
            BlingMaster.PlayBling("text_deactivate_startpatrol");
        }
        else if (selection == Selection.CREATE_PATROL) {
            BlingMaster.PlayBling("text_deactivate_createpatrol");
        }
    }

    public void startpatrol() {
        RobotDeviceCommand.Speak("SWS_SM_patrol_start_05", false);
        // Must come before selection is overwritten, or the new choice's exit bling would play.
        deactivate_current();
        selection = Selection.START_PATROL;
        createPatrolButton.unglow();
        createPatrolButton.Active = true;
        // Only the other option stays active, so the user can switch.
        startPatrolButton.Active = false;
        BlingMaster.PlayBling("text_activate_startpatrol");
        sendButton.pulse();
    }

    public void createpatrol() {
        RobotDeviceCommand.Speak("SWS_SM_stop_01", false);
        deactivate_current();
        selection = Selection.CREATE_PATROL;
        startPatrolButton.unglow();
        startPatrolButton.Active = true;
        createPatrolButton.Active = false;
        BlingMaster.PlayBling("text_activate_createpatrol");
        sendButton.pulse();
    }

    /// <summary>
    /// With NONE selected, nothing loads.
    /// </summary>
    public void sendorder() {
        if (selection == Selection.START_PATROL) {
            SceneService.LoadScene("startpatrol");
        }
        else if (selection == Selection.CREATE_PATROL) {
            SceneService.LoadScene("patrolbuilder");
        }
    }
}
