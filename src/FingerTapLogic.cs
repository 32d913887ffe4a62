/*
 * Responds to each touch that ends by raycasting through the TouchCaster camera. Unless the hit
 * collider is tagged BUTTON, it moves this marker to the hit and plays its animation and a
 * tag-based sound, plus a dust burst on SAND. Start must run first to initialize input and cache
 * the components.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Vuforia;
using ZalleRia;

public class FingerTapLogic : MonoBehaviour {

    /// <summary>
    /// The values are clip indices for the audio player: METAL plays clip 0 and SAND plays clip 1,
    /// and other tags play nothing.
    /// </summary>
    public enum HitSounds
    {
        METAL,
        SAND
    }

    public MobileInputSO MyInput;
    public COREAudioPlayer audioPlayer;
    private CoreAnimationObject FingerTapGraphic;
    private TouchCaster myCaster;
    public ParticleSystem dustemitter;



    private void Start()
    {
        MyInput.Initialize();
        FingerTapGraphic = gameObject.GetComponent<CoreAnimationObject>();
        FingerTapGraphic.SetUp(gameObject);

        myCaster = FindObjectOfType<TouchCaster>();
    }

    private void playsound(string _tag)
    {
        if (_tag == "METAL")
        {
            audioPlayer.Play((int)HitSounds.METAL);
        }
        else if (_tag == "SAND")
        {
            audioPlayer.Play((int)HitSounds.SAND);
        }
    }

    void emit(RaycastHit hit)
    {
        if(hit.collider.tag == "SAND")
        {
            var R = Quaternion.FromToRotation(Vector3.up, hit.normal);
            var P = hit.point;
            dustemitter.transform.position = P;
            dustemitter.transform.rotation = R;
            dustemitter.Play();
        }
    }

    void Update () {
		

        MyInput.UpdateController();
        if(MyInput.TouchCount > 0 && MyInput.ActiveTouch.phase == TouchPhase.Ended) {

            RaycastHit hit = new RaycastHit();
            // Mask -1 tests all layers, and trigger colliders are skipped.
            if (Physics.Raycast(myCaster.CastingCam.ScreenPointToRay(MyInput.ActiveTouch.position), out hit, float.PositiveInfinity, -1, QueryTriggerInteraction.Ignore))
            {
                if(hit.collider.tag == "BUTTON")
                {
                    return;
                }
                // Offsets the marker half a unit along the normal: a floor hit at (2,0,3) with the
                // normal pointing up puts it at (2,0.5,3).
                transform.position = hit.point + hit.normal * 0.5f;
                transform.rotation = Quaternion.LookRotation(hit.normal, Vector3.up);

                FingerTapGraphic.PlayAnimationTrigger(0);
                playsound(hit.collider.tag);

                emit(hit);

            }
        }
	}
}
