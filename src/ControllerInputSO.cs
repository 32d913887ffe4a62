/*
 * Gamepad input asset mapping Unity Input Manager names, set in the inspector, to public values.
 * Each UpdateController call reads every axis into a float and every button into a
 * ControllerButton's Up, Down and Pressed flags, so callers such as AR_CamMover call it once per
 * frame before reading the fields; with DEBUG_INPUT set, each read is also logged.
 */
using UnityEngine;

[UnityEngine.CreateAssetMenu]
public class ControllerInputSO : CORE_ControlerInputSOBase 
{
    /// <summary>
    /// Each private string is an Input Manager axis or button name; the public field after it holds
    /// that input's value from the latest UpdateController call.
    /// </summary>
    [Header("Left Stick Axis")]
    [SerializeField]
    string LeftStickXAxis;
    public float LeftStickX;
    [SerializeField]
    string LeftStickYAxis;
    public float LeftStickY;

    [Header("Right Stick Axis")]
    [SerializeField]
    string RightStickXAxis;
    public float RightStickX;
    [SerializeField]
    string RightStickYAxis;
    public float RightStickY;

    [Header("DPad Axis")]
    [SerializeField]
    string DPadXAxis;
    public float DpadX;
    [SerializeField]
    string DPadYAxis;
    public float DpadY;

    [Header("Left Trigger")]
    [SerializeField]
    string LeftTriggerAxis;
    /// <summary>
    /// Triggers are plain axes here, read the same way as the sticks.
    /// </summary>
    public float LeftTrigger;

    [Header("Right Trigger")]
    [SerializeField]
    string RightTriggerAxis;
    public float RightTrigger;

    [Header("A Button")]
    [SerializeField]
    string AButtonAxis;
    public ControllerButton AButton;

    [Header("B Button")]
    [SerializeField]
    string BButtonAxis;
    public ControllerButton BButton;

    [Header("X Button")]
    [SerializeField]
    string XButtonAxis;
    public ControllerButton XButton;

    [Header("Y Button")]
    [SerializeField]
    string YButtonAxis;
    public ControllerButton YButton;

    [Header("Left Bumper Button")]
    [SerializeField]
    string LeftBumperButtonAxis;
    public ControllerButton LeftBumperButton;

    [Header("Left Stick Button")]
    [SerializeField]
    string LeftStickButtonAxis;
    public ControllerButton LeftStickButton;

    [Header("Right Bumper Button")]
    [SerializeField]
    string RightBumperButtonAxis;
    public ControllerButton RightBumperButton;

    [Header("Right Stick Button")]
    [SerializeField]
    string RightStickButtonAxis;
    public ControllerButton RightStickButton;

    [Header("Back Button")]
    [SerializeField]
    string BackButtonAxis;
    public ControllerButton BackButton;

    [Header("Start Button")]
    [SerializeField]
    string StartButtonAxis;
    public ControllerButton StartButton;

    [Header("R2 Button")]
    [SerializeField]
    string R2ButtonAxis;
    public ControllerButton R2Button;

    [Header("L2 Button")]
    [SerializeField]
    string L2ButtonAxis;
    public ControllerButton L2Button;

    [Header("PAD Button")]
    [SerializeField]
    string PadButtonAxis;
    public ControllerButton PadButton;

    [Header("Share Button")]
    [SerializeField]
    string ShareButtonAxis;
    public ControllerButton ShareButton;

    public override void UpdateController()
    {
        // Order does not matter: each field is read independently from its own input name.
        LeftStickX = UpdateAxis(LeftStickXAxis);
        LeftStickY = UpdateAxis(LeftStickYAxis);

        RightStickX = UpdateAxis(RightStickXAxis);
        RightStickY = UpdateAxis(RightStickYAxis);

        DpadX = UpdateAxis(DPadXAxis);
        DpadY = UpdateAxis(DPadYAxis);

        LeftTrigger = UpdateAxis(LeftTriggerAxis);
        RightTrigger = UpdateAxis(RightTriggerAxis);

        // Each button's result is written back to its own field, so the fields reflect this frame
        // only.
        AButton = UpdateButton(AButtonAxis, AButton);
        BButton = UpdateButton(BButtonAxis, BButton);
        XButton = UpdateButton(XButtonAxis, XButton);
        YButton = UpdateButton(YButtonAxis, YButton);
        LeftBumperButton = UpdateButton(LeftBumperButtonAxis, LeftBumperButton);
        LeftStickButton = UpdateButton(LeftStickButtonAxis, LeftStickButton);
        RightBumperButton = UpdateButton(RightBumperButtonAxis, RightBumperButton);
        RightStickButton = UpdateButton(RightStickButtonAxis, RightStickButton);
        BackButton = UpdateButton(BackButtonAxis, BackButton);
        StartButton = UpdateButton(StartButtonAxis, StartButton);
        R2Button = UpdateButton(R2ButtonAxis, R2Button);
        L2Button = UpdateButton(L2ButtonAxis, L2Button);
        PadButton = UpdateButton(PadButtonAxis, PadButton);
        ShareButton = UpdateButton(ShareButtonAxis, ShareButton);

    }

    /// <summary>
    /// Fills the three flags for one button name: Up and Down are true only on the frame the button
    /// is released or pressed, Pressed on every frame it is held, including the press frame.
    /// </summary>
    private ControllerButton UpdateButton(string ButtonAxis, ControllerButton controllerButton)
    {
        // Debug logging uses the same queries as below, so it reports exactly the transitions the
        // flags will show.
        if (DEBUG_INPUT)
        {
            if (Input.GetButtonUp(ButtonAxis))
            {
                Debug.Log(ButtonAxis + " UP");
            }

            if (Input.GetButtonDown(ButtonAxis))
            {
                Debug.Log(ButtonAxis + " DOWN");
            }
        }
        controllerButton.Up = Input.GetButtonUp(ButtonAxis);
        controllerButton.Down = Input.GetButtonDown(ButtonAxis);
        controllerButton.Pressed = Input.GetButton(ButtonAxis);
        return controllerButton;
    }

    private float UpdateAxis(string InputAxisName)
    {
        // With DEBUG_INPUT on, GetAxis is called twice, once for the log and once for the result;
        // both read the same frame's value.
        if (DEBUG_INPUT)
        {
            Debug.Log(InputAxisName + " = " + Input.GetAxis(InputAxisName));
        }
        return Input.GetAxis(InputAxisName);
    }
    
}
