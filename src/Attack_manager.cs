/*
 * Runs one aiming mini-game. Start finds the inset camera, the spinning gaze root and the target,
 * randomizes the spin, and attaches Fire and Quit to the input logic's buttons. Fire launches a
 * projectile from the camera. It aims at the root when the first icon is inside the target and
 * otherwise at one of the two icons. It then re-randomizes the spin and starts a cooldown that
 * Update counts down. When the hit count reaches zero, Win reports success, while Lost and Quit
 * report failure.
 */
using UnityEngine;

public class Attack_manager : MonoBehaviour
{
    public bool DebugFire;
    public GameObject SafeArea;
    [SerializeField]
    private Attack_RootGazeRotation _Attack_RootGazeRotation;
    [SerializeField]
    private Attack_GazeMovement Attack_GazeMovement1;
    [SerializeField]
    private Attack_GazeMovement Attack_GazeMovement2;
    private Attack_Target _AttackTarget;
    private Transform InsetCam;
    [SerializeField]
    private float _MovementSpeed = 1.5f;
    [SerializeField]
    private GameObject _PlasmaPrefab;
    [SerializeField]
    private GameObject _StunBoltPrefab;
    private GameObject ActiveProjectile;
    private MicroActionLogic MAL;

    [SerializeField]
    private float _MinRotationSpeed = 25;

    [SerializeField]
    private float _MaxRotationSpeed = 50;

    [SerializeField]
    private float _MinScalingFactor = 0.6f;

    [SerializeField]
    private float _MaxScalingFactor = 1.0f;
    public float PlayerFireRate = 0.5f;
    public float Timer;

    public Vector3 ShotOffSet = Vector3.zero;
    private bool CanFire = true;

    public int HitsNeeded = 1;

    private void Start()
    {
        // Reading .transform directly means Start throws if no object is tagged InsetCamera.
        InsetCam = GameObject.FindWithTag("InsetCamera").transform;

        SafeArea.transform.position = InsetCam.position;

        MAL = GetComponent<MicroActionLogic>();
        // MAL is set up before Fire and Quit are attached to its input events.
        MAL.SetUp();

        MAL.RightInputButton += Fire;
        MAL.QuitInputButton += Quit;

        // The serialized references are replaced here by the scene's Attack_RootGazeRotation and
        // its two icons.
        _Attack_RootGazeRotation = FindObjectOfType<Attack_RootGazeRotation>();
        _Attack_RootGazeRotation.SetUp(InsetCam);
        Attack_GazeMovement1 = _Attack_RootGazeRotation.iconOne;
        Attack_GazeMovement2 = _Attack_RootGazeRotation.iconTwo;

        _AttackTarget = FindObjectOfType<Attack_Target>();
        // The hit count comes from the target, which overrides the inspector value.
        HitsNeeded = _AttackTarget.shotsNeeded;

        if (_AttackTarget.Stun)
        {
            ActiveProjectile = _StunBoltPrefab;
        }
        else
        {
            ActiveProjectile = _PlasmaPrefab;
        }

        // The integer Random.Range excludes its maximum, so the direction is 1–9, and the speed
        // falls between 25 and 50 by default.
        _Attack_RootGazeRotation.SetRotationData(Random.Range(_MinRotationSpeed, _MaxRotationSpeed), Random.Range(1, 10));

        Attack_GazeMovement1.SetMovementSpeed(_MovementSpeed);
        Attack_GazeMovement2.SetMovementSpeed(_MovementSpeed);

        Attack_GazeMovement1.SetScalingFactors(_MinScalingFactor, _MaxScalingFactor);
        Attack_GazeMovement2.SetScalingFactors(_MinScalingFactor, _MaxScalingFactor);

        RobotDeviceCommand.PlayAction("draw");
    }

    private void Update()
    {
        if (!CanFire)
        {
            // The timer counts down until it is at or below zero, and CanFire is restored one
            // frame later, so a 0.5 s rate at 60 fps takes about 31 frames.
            if (Timer > 0)
            {
                Timer -= Time.deltaTime;
            }
            else
            {
                CanFire = true;
            }
        }

        if (DebugFire)
        {
            DebugFire = false;
            Fire();
        }
    }

    public void Fire()
    {
        if (CanFire)
        {
            Vector3 DesiredDirection = new Vector3();

            // Only the first icon's _InTarget decides a hit, and a hit aims at the root's
            // position.
            if (Attack_GazeMovement1._InTarget)
            {
                HitsNeeded -= 1;
                DesiredDirection = _Attack_RootGazeRotation.transform.position;
            }
            else
            {
                // The values 0–99 split so that 51–99 picks the first icon and 0–50 picks the
                // second.
                if (Random.Range(0, 100) > 50)
                    DesiredDirection = Attack_GazeMovement1.transform.position;
                else
                    DesiredDirection = Attack_GazeMovement2.transform.position;
            }

            // This is the unit direction from the muzzle point (camera plus ShotOffSet) to the aim
            // point, and it becomes the projectile's forward.
            Vector3 pos = (DesiredDirection - (InsetCam.position + ShotOffSet)).normalized;

            GameObject go = Instantiate(ActiveProjectile, InsetCam.position + ShotOffSet, Quaternion.LookRotation(pos, Vector3.up));

            // Every shot, hit or miss, gives the spin a new random speed and direction.
            _Attack_RootGazeRotation.SetRotationData(Random.Range(_MinRotationSpeed, _MaxRotationSpeed), Random.Range(1, 10));

            //play shoot sound
            if (_AttackTarget.Stun)
            {
                RobotDeviceCommand.Speak("Robot_Stun", false);
            }
            else
            {
                RobotDeviceCommand.Speak("Robot_fire", false);
            }

            CanFire = false;
            Timer = PlayerFireRate;

            // Win runs on the shot that brings the count to exactly zero.
            if (HitsNeeded == 0)
            {
                _AttackTarget.Destroy();
                Win();
            }
        }
    }

    public void Win()
    {
        //play action sound
        RobotDeviceCommand.PlayAction("gotcha");

        // Win destroys the whole rotating root, while Lost and Quit only hide its icons through
        // Reset.
        Destroy(_Attack_RootGazeRotation.gameObject);

        MAL.ActionSuccess = true;
        MAL.CleanUp();
    }

    public void Lost()
    {
        //play action sound
        RobotDeviceCommand.PlayAction("gotcha");

        _Attack_RootGazeRotation.Reset();

        MAL.ActionSuccess = false;
        MAL.CleanUp();
    }

    public void Quit()
    {
        //play action sound
        RobotDeviceCommand.PlayAction("gotcha");

        _Attack_RootGazeRotation.Reset();

        MAL.ActionSuccess = false;
        MAL.CleanUp();
    }
}
