/*
 * Touch and gyro input asset that, on each UpdateController call, records the first touch, a
 * two-finger pinch and twist, and gyro attitude and acceleration changes since the previous call.
 * Touch positions are divided by the ScreenSize captured in Initialize, so pinch values are in
 * screen fractions and Initialize must run before polling. Each delta compares against a last
 * value stored on the previous call, so deltas are per call, not per second.
 */
using UnityEngine;

namespace ZalleRia
{
    [UnityEngine.CreateAssetMenu(menuName = "ZalleRia/CORE/Utility/Controler")]
    public class MobileInputSO : CORE_ControlerInputSOBase
    {
        public int TouchCount;

        public Touch ActiveTouch;

        public float PinchFilter;

        public Vector2 ScreenSize;

        int[] FingerIDs = new int[5];

        Vector2 TouchOne;

        Vector2 TouchTwo;

        public bool ActiveFingerPinch;

        public Vector2 PinchCenterPoint = // Middle position between the fingerz
            Vector2.zero;

        Vector2 PinchVectorDistance = Vector2.zero;

        Vector2 LastPinchVectorDistance = Vector2.zero;

        public float PinchDistance; // the distance between the fingerz

        float PinchDistanceLast;

        public float PinchDelta;

        // Special information just for 2 finger interactions 
        public float FingerRotationFilter;

        public float FingerRotation;

        float FingerRotationLast;

        public bool ActiveFingerRotation;

        public float LastFingerRotationDelta;

        public float FingerRotationDelta;

        public bool ActiveFingerTapped;

        public int TapCount;

        public Quaternion DeviceRotation;

        public Quaternion DeviceRotationDelta;

        Quaternion LastFrameRot;

        public Quaternion RotationFilter = Quaternion.identity;

        public Vector3 DeviceAcleration;

        public Vector3 DeviceAclerationDelta;

        public Vector3 AclerationFilter = Vector3.zero;

        Vector3 LastFrameDeviceAcleration;

        /// <summary>
        /// Unlike the base, this override does not subscribe UpdateController to Update; it resets
        /// touch state and seeds the gyro baseline so the first update measures change from this
        /// moment.
        /// </summary>
        public override void Initialize()
        {
            ScreenSize = new Vector2(Screen.width, Screen.height); 
            TouchCount = 0;
            ActiveFingerPinch = false;
            PinchCenterPoint = Vector2.zero;
            PinchVectorDistance = Vector2.zero;
            LastPinchVectorDistance = Vector2.zero;
            PinchDistance = 0;
            PinchDistanceLast = 0;
            PinchDelta = 0;
            ActiveFingerRotation = false;
            FingerRotationDelta = 0;
            LastFingerRotationDelta = 0;
            ActiveFingerTapped = false;
            TapCount = 0;
            // Gyro Stuff
            DeviceRotation = Input.gyro.attitude;
            DeviceRotationDelta = Quaternion.identity;
            LastFrameRot = DeviceRotation;
            DeviceAcleration = Vector3.zero;
            DeviceAclerationDelta = Vector3.zero;
            LastFrameDeviceAcleration = Vector3.zero;
        }

        public override void UpdateController()
        {
            TouchCount = Input.touchCount;

            ActiveFingerPinch = false;

            if(TouchCount > 0)
            {
                // True on every frame with at least one touch, not only on a tap.
                ActiveFingerTapped = true;

                // ActiveTouch is left unchanged on frames with no touch, so it keeps the last
                // touch seen.
                ActiveTouch = Input.touches[0];

                if (TouchCount > 1)
                {
                    // ActiveFingerRotation still holds last call's state here, so this is true
                    // only on the first call with two or more fingers.
                    bool pinchStarted = !ActiveFingerRotation;

                    ActiveFingerRotation = true;

                    ActiveFingerPinch = true;

                    TouchOne.x =  ActiveTouch.position.x / ScreenSize.x;
                    TouchOne.y = ActiveTouch.position.y / ScreenSize.y;
                    TouchTwo.x = Input.touches[1].position.x / ScreenSize.x;
                    TouchTwo.y = Input.touches[1].position.y / ScreenSize.y;

                    PinchVectorDistance = TouchOne - TouchTwo;

                    PinchDistance = PinchVectorDistance.magnitude;

                    // The vector is One minus Two, so subtracting half of it from TouchOne gives
                    // the midpoint; e.g. One (0.6,0.5), Two (0.4,0.5) gives (0.5,0.5).
                    PinchCenterPoint = TouchOne - (PinchVectorDistance / 2);

                    PinchDistance = Mathf.Abs(PinchDistance);

                    // Seeding the last values on that first call makes its pinch and rotation
                    // deltas zero instead of a jump from an old gesture.
                    if (pinchStarted)
                    {
                        LastPinchVectorDistance = PinchVectorDistance;
                        PinchDistanceLast = PinchDistance;
                    }

                    // PinchDelta is the size of the change in the finger-to-finger vector, made
                    // negative when the fingers moved closer; e.g. distance 0.3 then 0.2 along x
                    // gives -0.1.
                    PinchDelta = (LastPinchVectorDistance - PinchVectorDistance).magnitude;

                    if (PinchDistanceLast > PinchDistance)
                    {
                        PinchDelta = -PinchDelta;
                    }

                    // Last values are updated only while two fingers are down; the first frame of
                    // a new pinch seeds them from its own values above.
                    PinchDistanceLast = PinchDistance;

                    LastPinchVectorDistance = PinchVectorDistance;

                    Vector3 vect = PinchVectorDistance;

                    // With up as the axis and vect in the XY plane, the cross product has no up
                    // part, so the angle comes out unsigned, 0 to 180 degrees.
                    FingerRotation = Vector3.SignedAngle(Vector3.up, vect, Vector3.up);

                    if (pinchStarted)
                        FingerRotationLast = FingerRotation;
                    FingerRotationDelta = FingerRotationLast - FingerRotation;

                    FingerRotationLast = FingerRotation;
      
                    // The sign is applied after FingerRotationLast is stored, so Last stays
                    // unsigned; e.g. last 30, now 40 gives delta -10, flipped to 10 with
                    // FingerRotation -40 when the second touch is further right.
                    if (Input.touches[1].position.x > Input.touches[0].position.x)
                    {
                        FingerRotation = -FingerRotation;
                        FingerRotationDelta *= -1;
                    }
                }
                else
                {
                    ActiveFingerRotation = false;
                    ActiveFingerPinch = false;
                }
            }
            else
            {
                ActiveFingerTapped = false;

                ActiveFingerRotation = false;
                ActiveFingerPinch = false;
            }

            DeviceRotation = Input.gyro.attitude;

            // Last attitude times the inverse of the current one; equals identity when the device
            // has not turned since the last call.
            DeviceRotationDelta = LastFrameRot * Quaternion.Inverse(DeviceRotation);

            LastFrameRot = DeviceRotation;

            DeviceAcleration = Input.gyro.userAcceleration;
            // Last minus current, so a drop in acceleration gives a positive delta: last (0,1,0),
            // now (0,0.5,0) gives (0,0.5,0).
            DeviceAclerationDelta = LastFrameDeviceAcleration - DeviceAcleration;

            LastFrameDeviceAcleration = DeviceAcleration;


            if (DEBUG_INPUT)
            {
                Debug.Log("Active touch phase = " + ActiveTouch.phase.ToString());
                
                Debug.Log("PinchDistance = " + PinchDistance.ToString() + " PinchDelta =" + PinchDelta.ToString() + " Center = " + PinchCenterPoint.ToString());

                Debug.Log("Finger Rot = " + FingerRotation.ToString() + " Rot Delta =" + FingerRotationDelta.ToString());

                Debug.Log("DeviceRotation = " + DeviceRotation.ToString() + " DeviceRotationDelta =" + DeviceRotationDelta.ToString());

                Debug.Log("DeviceAcleration = " + DeviceAcleration.ToString() + " DeviceAclerationDelta =" + DeviceAclerationDelta.ToString());
            }
        }

    }
}
