/*
 * Orbits a camera holder around AnchorPoint in response to touch swipes. Swipe events from the
 * TouchInputManager singleton store a normalized direction in DIR. Each LateUpdate, while
 * CanMoveCamera is set, turns that direction into pitch and yaw steps scaled by rotSpeed and
 * clamps them to minAngles and maxAngles. It then places the holder GoalDistance behind the anchor
 * and aims the active camera at the anchor.
 */
using UnityEngine;
using UnityEngine.UI;




public class CommanderViewCameraController : MonoBehaviour
{

    public static CommanderViewCameraController instance = null;
    public Transform CameraHolder;
    public Transform ActiveCamera;
    public Vector3 AnchorPoint = Vector3.zero;

    public Vector3 minAngles = new Vector3(25, -15, 0);
    public Vector3 maxAngles = new Vector3(85, 375, 0);
    public Vector3 minInputs = new Vector3(.09f, .09f, .09f);

    public float GoalDistance = 10f;
    
    
    private Vector3 magnitudes;
    private Vector3 lastMagnitude;

    private Vector3 DIR;

    public Vector3 rotSpeed;

    public bool CanMoveCamera = true;

    public Text DebugTextThree;

    void Start()
    {
        // Singleton
        if (instance != null)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }

        ActiveCamera = Camera.main.transform;
        Singleton<TouchInputManager>.Instance.OnSwiping += UpdateDeltaSwipe;
    }

    void LateUpdate()
    {

        if (CanMoveCamera)
        {
            AdjustCamera();
        }
    }

    private void UpdateDeltaSwipe(Vector2 deltaSwipe)
    {
        // Only the direction is kept for steering: swipe x drives the pitch (Euler x) and swipe y
        // drives the yaw (Euler y) in AdjustCamera.
        DIR = deltaSwipe.normalized;
        magnitudes = new Vector2(Mathf.Abs(deltaSwipe.x), Mathf.Abs(deltaSwipe.y));
    }


    private void AdjustCamera()
    {
        // eulerAngles reports each angle in the 0 to 360 range, so the clamps work on those
        // values; e.g. a pitch of 30 minus a step of 10 gives 20, which is raised to minAngles.x,
        // 25.
        Vector3 pos = CameraHolder.rotation.eulerAngles;


        // FLIPING VERTICAL
        pos.x -= DIR.x * rotSpeed.x;
        if (pos.x < minAngles.x)
        {
            pos.x = minAngles.x;
        }
        else if (pos.x > maxAngles.x)
        {
            pos.x = maxAngles.x;
        }


        // FLIPING HORIZONTAL
        pos.y += DIR.y * rotSpeed.y;

        pos.y += DIR.y * rotSpeed.y;
        if (pos.y < minAngles.y)
        {
            pos.y = minAngles.y;
        }
        else if (pos.y > maxAngles.y)
        {
            pos.y = maxAngles.y;
        }

        CameraHolder.rotation = Quaternion.Euler(pos);
        DebugTextThree.text = CameraHolder.rotation.eulerAngles.ToString();

        // Rotating the back vector puts the holder on a sphere of radius GoalDistance; with no
        // rotation, the anchor at the origin and a distance of 10, the holder sits at (0, 0, -10).
        Vector3 desired = AnchorPoint + CameraHolder.rotation * -Vector3.forward * GoalDistance;

        CameraHolder.position = desired;

        ActiveCamera.LookAt(AnchorPoint);

        lastMagnitude = magnitudes;
        // DIR is not cleared, so the last swipe direction keeps being applied each frame until a
        // new swipe arrives.
        magnitudes = Vector3.zero;
    }
}
