/*
 * Scene-level controller for the tactical view, with handlers that start the robot video stream,
 * switch the AR inset size, return to mode selection and send network commands. Awake publishes
 * the latest instance, and OnDestroy asks the robot to stop streaming before clearing it. The
 * input handler found in Start gates the inset size changes, so those handlers need Start to have
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tactical_Scene : MonoBehaviour {

    public static Tactical_Scene instance = null;

    TileGridInputHandler SceneInput;

    public Text debugText;
    public Text debugText2;
    public Slider head_lr;
    public Slider head_ud;

    Texture2D video_tex;

    Vector3 heading = Vector3.zero;

    int SleepTimeoutDefault;
    public ushort range;
    private float heading_deg = 0f;

    int s_lr_v;
    int s_ud_v;

    float left_lit = 0.0f;
    float right_lit = 0.0f;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    { 
    }

    void OnDestroy()
    { 
        RobotDeviceCommand.Stream(false);
        instance = null;
    }

    void Start()
    {
        SceneInput = FindObjectOfType<TileGridInputHandler>();
    }

    /// <summary>
    /// Order: request the stream from the robot, start applying frames to the texture, then enable
    /// the inset camera, which also reveals the contextual menu canvas.
    /// </summary>
    public void StartStreaming()
    {
       RobotDeviceCommand.Stream(true);
       FindObjectOfType<TexetureApplyer>().StartStremTexture();
       FindObjectOfType<ViewportScaling>().SetInsetCameraState(true);
    }

    public void Back()
    {
        SceneService.LoadScene("ModeSelection");
    }

    public void ARshowBig()
    {
        if (SceneInput.acceptInput) { 
        BlingMaster.PlayBling("ArInsetBig");
        }
    }

    public void ARshowSmall()
    {
        if (SceneInput.acceptInput) {
            BlingMaster.PlayBling("ArInsetSmall");
        }
    }
    public void forceAP()
    {
        RobotDeviceCommand.SendAPMode();
    }

    public void udpOn()
    {
        ZalleRia.NetworkService.Broadcast(true);
    }
    public void udpOff()
    {
        ZalleRia.NetworkService.Broadcast(false);
    }
    public void sendAck()
    {
    }

}
