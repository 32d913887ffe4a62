/*
 * Menu shown once the robot is found. It starts the menu music and sensor data, then on the first
 * frame shows the separator and the take-command, settings, face-capture and FAQ buttons, and has
 * the robot speak an intro. State limits that setup to a single frame. After take-command it waits
 * on a sound before loading ModeSelection.
 */
using UnityEngine;
using ZalleRia;

public class ConsoleFound_Scene : MonoBehaviour
{
    
    public GlobalButton takeCommand;
    public Sprite takeCommandSprite;
   

    public string text = "The rain in spain falls mainly in the plain!";

    public UnityEngine.UI.Text transmissionText;

    public LongButton robotSettings;
    public LongButton faceCapture;
    public LongButton faq;


    private State state;

    // Use this for initialization
    void Start()
    {
        SoundService.Loop("Music_Menus");
        VideoService.EnableSensorData();

       
    }

    // Update is called once per frame
    void Update()
    {
        if (state == State.IDLE)
        {
            // showButtons sets BUTTON, so this branch and the delayed intro run only once.
            showButtons();
            // Invoke finds the method by its name string, so renaming sayintro means changing this
            // string too.
            Invoke("sayintro", 2.0f);

        }
        else if(state == State.REPORTING && !SoundService.Playing("SWS_MENU_takecommand_01"))
        {
            state = State.EXITING;
            SceneService.LoadScene("ModeSelection");
        }
    }


    private void sayintro()
    {
        RobotDeviceCommand.Speak("SWS_MENU_prepcomplt_01", false);
    }
    


    private void phasma()
    {
        state = State.PHASMA;

        PhasmaHelp.ShowWithField(text, (bool r) =>
        {
            showButtons();
        });
    }

    private void showButtons()
    {
        BlingMaster.StopBling("TransPhaseLoop");
        BlingMaster.PlayBling("TransPhaseHide");
        BlingMaster.PlayBling("SeparatorShow");
        transmissionText.text = string.Empty;
        PhasmaHelp.Off();
        state = State.BUTTON;

        takeCommand.show((bool r) =>
        {
            state = State.REPORTING;
        });

        robotSettings.show((bool rs) =>
        {
            SceneService.LoadScene("settings");
        });

        faceCapture.show((bool fc) =>
        {
            // EXITING keeps Update from reacting before the scene changes.
            state = State.EXITING;
            SceneService.LoadScene("idregistration");
        });

        faq.show((bool q) =>
        {
            state = State.EXITING;
            SceneService.LoadScene("FAQ");
        });
        
        SoundService.Play("SearchingSoundEffect");
        BlingMaster.PlayBling("FaceCaptureShow");
        BlingMaster.PlayBling("RobotSettingsShow");

    }

    private enum State
    {
        IDLE,
        PHASMA,
        BUTTON,
        REPORTING,
        EXITING

    }
}
