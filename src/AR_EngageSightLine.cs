/*
 * Builds a sight-line guide of four arc markers and tints them by the vision box's state. Start
 * hands AngleTolerance to the vision box, records the end marker's position, destroys that marker
 * and calls Display. Display spawns four TargetArc copies as children, spaced evenly along local
 * forward toward that position. Each frame after Display has run, SetColor reads the box's
 * TargetInBounds and TargetAlignedToGoal flags and paints all four arc materials one colour.
 * VisionBox, EndPoint and TargetArc must be assigned before Start, and TargetArc needs a child and
 * a Renderer.
 */
using UnityEngine;

public class AR_EngageSightLine : MonoBehaviour
{
    private float ScaleDelta;

    public float ScreenSize = 0.5f;

    private float SightLineDistance = 10.0f;
    public float AngleTolerance = 10;
    public float AngleScaleStart = 25;
    public float LockTime = 1f;
    public float Filltime = 1f;


    public bool Locked = false;

    public bool Filled = false;

    public bool Complete = false;

    public bool Active = false;



    public AR_EngageVisionBox VisionBox;
    public GameObject EndPoint;

    public Transform MainCam;

    public GameObject TargetArc;


    GameObject TopLeftAnchorOBJ;
    Vector3 TopLeftAnchorPOS;


    GameObject TopRightAnchorOBJ;
    Vector3 TopRightAnchorPOS;


    GameObject BottomLeftAnchorOBJ;
    Vector3 BottomLeftAnchorPOS;

    GameObject BottomRightAnchorOBJ;
    Vector3 BottomRightAnchorPOS;

    public Quaternion AnchorStartRot;
    Vector3 Temp;
    Vector3 Endpoint;


    Renderer TL, TR, BL, BR;

    void Start()
    {
        // This replaces the vision box's own tolerance, so alignment is judged with the sight
        // line's setting.
        VisionBox.AngleTolerance = AngleTolerance;
      
        Endpoint = EndPoint.transform.position;

        // Stopping half a unit short of the marker puts the last arc just before it; for example,
        // a distance of 10.5 gives 10.
        SightLineDistance = Vector3.Distance(transform.position, Endpoint) - .5f;
        
        // Endpoint holds a copy of the position, since Vector3 is a struct, so the marker object
        // can be removed without losing it.
        Destroy(EndPoint);
        Display();

    }

    // Update is called once per frame
    void Update()
    {

        // Display sets Active, so colouring starts only once the four renderers have been looked
        // up.
        if (!Active) return;
        SetColor();

    }

    void SetColor()
    {
        // In bounds but misaligned gives white, and in bounds and aligned gives green. Anything
        // out of bounds gives red, whatever the alignment flag says.
        if (VisionBox.TargetInBounds && !VisionBox.TargetAlignedToGoal)
        {
            TL.material.color = Color.white;
            TR.material.color = Color.white;
            BL.material.color = Color.white;
            BR.material.color = Color.white;
        }
        else if (VisionBox.TargetInBounds && VisionBox.TargetAlignedToGoal)
        {
            TL.material.color = Color.green;
            TR.material.color = Color.green;
            BL.material.color = Color.green;
            BR.material.color = Color.green;
        }
        else
        {
            TL.material.color = Color.red;
            TR.material.color = Color.red;
            BL.material.color = Color.red;
            BR.material.color = Color.red;
        }
    }

    void Display()
    {
        Active = true;

        // For example, SightLineDistance 10 gives 2.5, so arcs sit 2.5, 5, 7.5 and 10 units along
        // local forward. With ScreenSize 0.5 they are scaled 1.25, 2.5, 3.75 and 5. Because scale
        // grows with distance, each arc spans the same angle from this origin.
        float ArcSegmentDist = SightLineDistance / 4;


        Quaternion rotation = Quaternion.LookRotation(transform.forward, Vector3.up);
        TopLeftAnchorPOS = transform.position + (transform.rotation * (Vector3.forward * (ArcSegmentDist) ));
        TopLeftAnchorOBJ = Instantiate(TargetArc, TopLeftAnchorPOS, Quaternion.identity, transform);
        TopLeftAnchorOBJ.transform.GetChild(0).transform.localRotation = Quaternion.Euler(0,0, 0);
        // Only the first arc is aimed at the end point. Its world rotation is saved and reused for
        // the other three so that all four face the same way.
        TopLeftAnchorOBJ.transform.LookAt(Endpoint, Vector3.up);
        AnchorStartRot = TopLeftAnchorOBJ.transform.rotation;
        TopLeftAnchorOBJ.transform.localScale = Vector3.one * ((ArcSegmentDist)*ScreenSize);
        TL = TopLeftAnchorOBJ.GetComponentInChildren<Renderer>();


        TopRightAnchorPOS = transform.position + (transform.rotation * (Vector3.forward * (ArcSegmentDist * 2)));
        TopRightAnchorOBJ = Instantiate(TargetArc, TopRightAnchorPOS, AnchorStartRot, transform);
        // Each arc's first child is rolled a further quarter turn (0, 90, 180, 270 degrees),
        // giving the four corner orientations.
        TopRightAnchorOBJ.transform.GetChild(0).transform.localRotation = Quaternion.Euler(0, 0, 90);
        TopRightAnchorOBJ.transform.localScale = Vector3.one * ((ArcSegmentDist * 2) * ScreenSize);
        TR = TopRightAnchorOBJ.GetComponentInChildren<Renderer>();



        //bottom left
        BottomLeftAnchorPOS = transform.position + (transform.rotation * (Vector3.forward * (ArcSegmentDist * 3)));
        BottomLeftAnchorOBJ = Instantiate(TargetArc, BottomLeftAnchorPOS, AnchorStartRot, transform);
        BottomLeftAnchorOBJ.transform.GetChild(0).transform.localRotation = Quaternion.Euler(0, 0, 180);
        BottomLeftAnchorOBJ.transform.localScale = Vector3.one * ((ArcSegmentDist * 3) * ScreenSize);
        BL = BottomLeftAnchorOBJ.GetComponentInChildren<Renderer>();



        //bottom right

        BottomRightAnchorPOS = transform.position + (transform.rotation * (Vector3.forward * (ArcSegmentDist * 4)));
        BottomRightAnchorOBJ = Instantiate(TargetArc, BottomRightAnchorPOS, AnchorStartRot, transform);
        BottomRightAnchorOBJ.transform.GetChild(0).transform.localRotation = Quaternion.Euler(0, 0, 270);
        BottomRightAnchorOBJ.transform.localScale = Vector3.one * ((ArcSegmentDist * 4) * ScreenSize);
        BR = BottomRightAnchorOBJ.GetComponentInChildren<Renderer>();


   
        MainCam = Camera.main.transform;
    }

}
