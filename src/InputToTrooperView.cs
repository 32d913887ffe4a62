/*
 * Turns a screen tap on the AR view into a raycast hit in the trooper's world. The screen point is
 * cast from the main camera against TrooperViewColliderLayer. The hit point is mapped to a 0 to 1
 * viewport position inside ARViewBox, and that position is cast again from TrooperViewCamera.
 * Static wrappers route through the single instance kept by Awake and return an empty RaycastHit
 * when none exists.
 */
using UnityEngine;

public class InputToTrooperView : MonoBehaviour {

    public bool Active = false;

    public Camera TrooperViewCamera;
    public LayerMask TrooperViewColliderLayer;
    public LayerMask TrooperWorldColliderLayer;
    public BoxCollider ARViewBox;

    private static InputToTrooperView instance;

    void Awake()
    {
        if (instance != null)
        {
            DestroyObject(this);
            return;
        }
        instance = this;
    }

    public static RaycastHit HitFromScreenPoint(Vector2 screenPoint)
    {
        if (instance == null)
        {
            Debug.LogError("InputToTrooperView - NO INSTANCE!");
            // An empty RaycastHit has a null collider, which lets callers tell that nothing was
            // hit.
            return new RaycastHit();
        }
        return instance.hitFromScreenPoint(screenPoint);
    }

    private RaycastHit hitFromScreenPoint(Vector2 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);

        RaycastHit hit = new RaycastHit(); ;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, TrooperViewColliderLayer))
        {
            return CalculateARScreenToTrooperWorldPoint(hit.point);
        }
        // A miss on the AR view layer skips the second cast and returns an empty hit.
        return new RaycastHit();
    }

    public static RaycastHit CalculateARScreenToTrooperWorldPoint(Vector3 ARScreenHitPoint)
    {
        if (instance == null)
        {
            Debug.LogError("InputToTrooperView - NO INSTANCE!");
            return new RaycastHit();
        }
        return instance.calculateARScreenToTrooperWorldPoint(ARScreenHitPoint);
    }

    private RaycastHit calculateARScreenToTrooperWorldPoint(Vector3 ARScreenHitPoint)
    {
        // closest point on the AR view box to the hit point
        Vector3 wpos = ARViewBox.ClosestPointOnBounds(ARScreenHitPoint);

        // that point relative to the center of the box bounds
        Vector3 relativePosition = wpos - ARViewBox.bounds.center;

        // from here you get the 0 - 1 values x and and Y and Z = 0.

        float Xextent = 0.5f + relativePosition.x / ARViewBox.bounds.extents.x / 2;
        // Like X, this maps the offset from the box center, which runs from minus to plus the
        // extent, onto 0 to 1; e.g. an offset equal to the full extent gives 0.5 + 0.5 = 1, and a
        // zero offset gives 0.5.
        float Yextent = 0.5f + relativePosition.y / ARViewBox.bounds.extents.y / 2;

        RaycastHit TrooperHit = new RaycastHit();
        // Casts on all layers at infinite range; when nothing is struck, the returned hit stays
        // empty.
        bool hitTrooper = Physics.Raycast(TrooperViewCamera.ViewportPointToRay(new Vector3(Xextent, Yextent, 0)), out TrooperHit, Mathf.Infinity);

        return TrooperHit;
    }
}
