/*
 * Menu scene with three mutually exclusive modes (create, practice, manage), a send button and a
 * back button. Choosing a mode speaks a prompt, plays the outgoing mode's deactivate effect,
 * records the new selection, disables its button and re-enables the other two, then pulses the
 * send button. sendorder opens the scene for the recorded selection.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

public class Training_Scene : MonoBehaviour {
    public GlobalButton createButton;
    public GlobalButton practiceButton;
    public GlobalButton manageButton;
    public GlobalButton backButton;
    public SendOrderButton sendButton;
    enum Selection  { NONE, CREATE, PRACTICE, MANAGE};
    Selection selection = Selection.NONE;
    bool started;
    float timer;
    void Start() {
    }

    void Update() {
        // Buttons are shown on the first Update rather than in Start; started keeps this to a
        // single time.
        if (!started) {
            started = true;
            showButtons();
        }
    }

    void showButtons() {
        createButton.show(delegate (bool r) {
            create();
        });
        practiceButton.show(delegate (bool r) {
            practice();
        });
        manageButton.show(delegate (bool r) {
            manage();
        });

        sendButton.show(delegate (bool r) {
            sendorder();
        });

        backButton.show(delegate (bool r) {
            SceneService.LoadScene("ModeSelection");
        });

        SoundService.Play("Ambient_powerup");
    }

    void deactivate_current() {
        // Picks the deactivate effect for the selection being left; with nothing chosen yet, the
        // help text is the one deactivated.
        if (selection == Selection.NONE) {
            BlingMaster.PlayBling("text_deactivate_help");
        } else if (selection == Selection.PRACTICE) {
            BlingMaster.PlayBling("text_deactivate_practice");
        } else if (selection == Selection.MANAGE) {
            BlingMaster.PlayBling("text_deactivate_manage");
        } else if (selection == Selection.CREATE) {
            BlingMaster.PlayBling("text_deactivate_create");
        }
    }

    public void practice() {
        RobotDeviceCommand.Speak("SWS_TM_MENU_practice_01", false);
        // Must run before selection changes, since deactivate_current reads the old selection.
        deactivate_current();
        selection = Selection.PRACTICE;
        createButton.unglow();
        manageButton.unglow();
        createButton.Active = true;
        manageButton.Active = true;
        // Only the chosen mode's button is set inactive; the other two are switched back on and
        // unglowed.
        practiceButton.Active = false;
        BlingMaster.PlayBling("text_activate_practice");
        sendButton.pulse();
    }

    public void create() {
        RobotDeviceCommand.Speak("SWS_TM_MENU_create_01", false);
        deactivate_current();
        selection = Selection.CREATE;
        practiceButton.unglow();
        manageButton.unglow();
        practiceButton.Active = true;
        manageButton.Active = true;
        createButton.Active = false;
        BlingMaster.PlayBling("text_activate_create");
        sendButton.pulse();
    }

    public void manage() {
        RobotDeviceCommand.Speak("SWS_TM_MENU_manage_01", false);
        deactivate_current();
        selection = Selection.MANAGE;
        practiceButton.unglow();
        createButton.unglow();
        practiceButton.Active = true;
        createButton.Active = true;
        manageButton.Active = false;
        BlingMaster.PlayBling("text_activate_manage");
        sendButton.pulse();
    }

    public void sendorder() {
        // NONE matches no branch, so pressing send before choosing a mode stays on this scene.
        if (selection == Selection.CREATE) {
            SceneService.LoadScene("createaction");
        } else if (selection == Selection.PRACTICE) {
            SceneService.LoadScene("practice");
        } else if (selection == Selection.MANAGE) {
            SceneService.LoadScene("ManageActions");
        }
    }
}
