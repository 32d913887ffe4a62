/*
 * Walks the user through setup help as a chain of PhasmaHelp text pages, each opened from the
 * previous page's callback. Named bling animations show and swap the help pictures. After the
 * third setup page the connect button appears, which leads to the consoleconnected scene.
 */
using UnityEngine;
using ZalleRia;
using DeadMosquito.AndroidGoodies;

public class ConsoleConnect_Scene : MonoBehaviour
{

    public GlobalButton connectButton;
    public UnityEngine.UI.Text transmissionText;

    public Sprite android1;
    public Sprite android2;
    public Sprite android3;

    public SpriteRenderer help1;
    public SpriteRenderer help2;
    public SpriteRenderer help3;

    // Use this for initialization
    void Start()
    {
        // Assigns the three help pictures before the sequence that reveals them starts.
        help1.sprite = android1;
        help2.sprite = android2;
        help3.sprite = android3;

        showButtons();
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void showconnect()
    {
        // Hides the three pictures shown during WELCOMEA2, then shows the next set.
        BlingMaster.PlayBling("HelpPicLeftHide");
        BlingMaster.PlayBling("HelpPic2CenterHide");
        BlingMaster.PlayBling("HelpPicRightHide");

        BlingMaster.PlayBling("HelpPicRightShow3");
        BlingMaster.PlayBling("HelpPicLeftShow2");
        BlingMaster.PlayBling("HelpPicRightShow4");


        connectButton.show((bool cbr) =>
        {
            SceneService.LoadScene("consoleconnected");
        });

        PhasmaHelp.HideContinueButton();

        // Delays the pulse by 1.5 seconds so that it follows the button's appearance.
        TimerService.Add(1.5f, (bool pt) => {
            
            connectButton.pulse();
        });

    }

    private void showButtons()
    {



        PhasmaHelp.ShowWithField("WELCOMEA1", (bool w1) => {


            PhasmaHelp.ChangeText("WELCOMEA2", (bool w2) => {

                BlingMaster.PlayBling("HelpPicLeftShow");
                BlingMaster.PlayBling("HelpPic2CenterShow");
                BlingMaster.PlayBling("HelpPicRightShow");

                PhasmaHelp.ChangeText("SETUPA1", (bool a1) => {

                    PhasmaHelp.ChangeText("SETUPA2", (bool a2) => {
                        PhasmaHelp.ChangeText("SETUPA3", (bool a3) => {

                            // Runs before SETUPA4 is requested, so the button is already shown
                            // while the last page is displayed.
                            showconnect();
                            PhasmaHelp.ChangeText("SETUPA4", (bool a4) => {
                            });

                        });

                    });


                });

            });
        });


    }
}
