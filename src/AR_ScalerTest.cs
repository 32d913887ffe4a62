/*
 * Toggles a distance-driven scaling mode on each Tapped call. Activating records the scale and the
 * camera distance and tints the renderer ActiveColor. While active, each frame adds the change in
 * camera distance, times ScaleMultipliyer, to the scale. Tapping again stops scaling and restores
 * the Deactiveated colour. Start must have set ScaleEffector before Tapped runs.
 */
using UnityEngine;


public class AR_ScalerTest : MonoBehaviour
{
    public bool Active = false;

    public Renderer MyRender;



    public Vector3 StartScale;
    public Vector3 AdjustedScale;
    public Transform ScaleEffector;
    public Color ActiveColor = Color.green;
    public Color Deactiveated = Color.white;


    public float StartDistance;
    public float CurrentDistance;
    private float lastDestance;
    public float ScaleMultipliyer = 1;
    public float MaxScaleFactor = 10;
    public float MinScaleFactor = 0.01f;
    private float Delta;
    private float ScaleFactor = 1;


    void Start()
    {
        ScaleEffector = Camera.main.transform;

        MyRender.material.color = Deactiveated;
    }

   

    // Update is called once per frame
    void Update()
    {
        if (!Active) return;

            CurrentDistance = Vector3.Distance(transform.position, ScaleEffector.position);
        Delta = CurrentDistance - lastDestance;

        lastDestance = CurrentDistance;

        ScaleFactor = transform.localScale.x;

        // For example, scale 1, the camera moving 0.2 farther and multiplier 1 give 1.2, which is
        // clamped to 0.01 to 10. Only x is read, so non-uniform scales become uniform.
        ScaleFactor = ScaleFactor + (Delta * ScaleMultipliyer);
        ScaleFactor = Mathf.Clamp(ScaleFactor, MinScaleFactor, MaxScaleFactor);
        transform.localScale = Vector3.one* ScaleFactor;
    }



    public void Tapped()
    {
        if (!Active)
        {
            Active = true;
         
            AdjustedScale = StartScale = transform.localScale;
            // Seeding lastDestance with the current distance makes the first active frame's delta
            // zero, so the object does not jump.
            lastDestance = CurrentDistance = StartDistance = Vector3.Distance(transform.position, ScaleEffector.position);

            MyRender.material.color = ActiveColor;
        }
        else
        {
            Active = false;

            MyRender.material.color = Deactiveated;
        }




    }
}
