/*
 * Raycasts from screen points against CasterInteractionLayer, trigger colliders included, and
 * sends down, hold and up calls with the ray direction to the hit object's TouchCatcher. Input
 * arrives through ButtonCast at screen center, Cast from a given touch, or Update from the mouse
 * in the editor or the first device touch. Only the device path skips recasting per phase: it
 * casts on Began and sends later phases to the catcher found then.
 */
using UnityEngine;

public class TouchCaster : MonoBehaviour {
    public Camera CastingCam;
    public LayerMask CasterInteractionLayer;
    public bool ShouldCast = true;

    public float CastDistance = Mathf.Infinity;

    RaycastHit Hit = new RaycastHit();

    /// <summary>
    /// Catcher hit when the first device touch began; it receives that touch's hold and up calls
    /// even if the finger leaves it, and is cleared on Ended or Canceled.
    /// </summary>
    private TouchCatcher last_touched;

    private void Start()
    {
        if (CastingCam == null)
        {
            CastingCam = Camera.main;
        }
    }

    public void ButtonCast(ControllerButton PassedButton)
    {
        // The ray always starts at the screen center, so the button acts like a crosshair; the
        // button state only picks which calls are sent.
        Ray r = CastingCam.ScreenPointToRay(new Vector3(Screen.width / 2f,Screen.height / 2f));
        if (PassedButton.Down)
        {
            if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                QueryTriggerInteraction.Collide))
            {
                Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastDown(r.direction);
            }
        }

        // The three checks are independent: on the press frame Down and Pressed are both set, so
        // the catcher gets down then hold in one call.
        if (PassedButton.Pressed)
        {
            if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                QueryTriggerInteraction.Collide))
            {
                Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastHold(r.direction);
            }
        }

        if (PassedButton.Up)
        {
            if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                QueryTriggerInteraction.Collide))
            {
                Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastUp(r.direction);
            }
        }


    }

    public void Cast(Touch InputTouch)
    {
        Ray r = CastingCam.ScreenPointToRay(InputTouch.position);

        if (InputTouch.phase == TouchPhase.Began)
        {
            if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                 QueryTriggerInteraction.Collide ))
            {
                Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastDown(r.direction);
            }
        }

        // Every phase except Canceled sends hold, so a touch's Began and Ended frames also get a
        // hold call, and a canceled touch gets nothing.
        if (InputTouch.phase != TouchPhase.Canceled)
        {
            if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
           QueryTriggerInteraction.Collide))
            {
                Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastHold(r.direction);
            }
        }

        if (InputTouch.phase == TouchPhase.Ended)
        {
            if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                QueryTriggerInteraction.Collide ))
            {
                Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastUp(r.direction);
            }
        }

    }

	// Update is called once per frame
	void Update ()
    {
        // Turning ShouldCast off stops only this per-frame polling; ButtonCast and Cast still work
        // when called directly.
        if (!ShouldCast)
            return;

        // In the editor the mouse stands in for touch, so device touches are ignored there.
        if (Application.isEditor)
        {
            Ray r = CastingCam.ScreenPointToRay(Input.mousePosition);

            if (Input.GetMouseButtonDown(0))
            {
                if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                 QueryTriggerInteraction.Collide))
                {
                    Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastDown(r.direction);
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
               QueryTriggerInteraction.Collide))
                {
                    Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastHold(r.direction);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {

                if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                  QueryTriggerInteraction.Collide))
                {
                    Hit.collider.gameObject.GetComponent<TouchCatcher>().TouchCastUp(r.direction);
                }
            }
          
        }
        else
        {

            if (Input.touchCount > 0)
            {
                Ray r = CastingCam.ScreenPointToRay(Input.touches[0].position);

                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    Debug.Log("TouchPhase.Began");

                    // A Began that hits nothing leaves last_touched as it was, which is null after
                    // any touch that ended or was canceled.
                    if (Physics.Raycast(r, out Hit, CastDistance, CasterInteractionLayer,
                        QueryTriggerInteraction.Collide))
                    {
                        last_touched = Hit.collider.gameObject.GetComponent<TouchCatcher>();
                        if (last_touched != null)
                        {
                            Debug.Log("TouchPhase.Began got " + last_touched.gameObject.name);

                            last_touched.TouchCastDown(r.direction);
                        }
                    }
                }

                // Hold is sent only on Moved, not while the finger is stationary, and without a
                // new raycast; the direction comes from the current touch position.
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
 
                    if (last_touched != null)
                        last_touched.TouchCastHold(r.direction);
                }

                if (Input.touches[0].phase == TouchPhase.Ended)
                {

                    if (last_touched != null)
                    {
                      last_touched.GetComponent<TouchCatcher>().TouchCastUp(r.direction);
                        last_touched = null;
                    }
                }

                if (Input.touches[0].phase == TouchPhase.Canceled)
                {

                    if (last_touched != null)
                    {
                        last_touched.GetComponent<TouchCatcher>().TouchCastUp(r.direction);
                        last_touched = null;
                    }

                }

            }
        }
    }
}
