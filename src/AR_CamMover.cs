/*
 * Moves and turns the object from gamepad input each frame: it polls ControllerInputSO itself,
 * moves with the left stick, rotates with the right stick, and passes the A button to TouchCaster
 * for a screen-center cast.
 */
using UnityEngine;

public class AR_CamMover : MonoBehaviour {

    public TouchCaster MyCaster;

    public ControllerInputSO MyInputSO;

    public float Speed = 5;
    public float RotSpeed = 5;

    Vector3 DIR;
    Vector3 ROT;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        MyInputSO.UpdateController();
        DIR = Vector3.zero;
        // Rotation is read back as Euler angles, nudged by the right stick at up to RotSpeed
        // degrees per second, and written back at the end.
        ROT = transform.rotation.eulerAngles;
        if(MyInputSO.LeftStickX != 0)
        {
            DIR.x = MyInputSO.LeftStickX;
        }
        if (MyInputSO.LeftStickY != 0)
        {
            DIR.z = -MyInputSO.LeftStickY;
        }

        if (MyInputSO.RightStickX != 0)
        {
            ROT.y += MyInputSO.RightStickX * RotSpeed * Time.deltaTime;
        }
        if (MyInputSO.RightStickY != 0)
        {
           ROT.x += MyInputSO.RightStickY * RotSpeed * Time.deltaTime;
        }

        MyCaster.ButtonCast(MyInputSO.AButton);


        if (MyInputSO.RightBumperButton.Pressed)
        {
            // Holding the right bumper sends the stick's Y axis along local up rather than
            // forward.
            transform.position += transform.up * DIR.z * Speed * Time.deltaTime;
        }
        else
        {
            transform.position += transform.forward * DIR.z * Speed * Time.deltaTime;
        }
        transform.position += transform.right * DIR.x * Speed * Time.deltaTime;
        transform.rotation = Quaternion.Euler(ROT);

    }
}
