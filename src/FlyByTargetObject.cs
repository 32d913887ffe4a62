/*
 * A pooled point that moves from its spawn position to an end point over a set time, bent by a
 * flight path curve. It then deactivates, which also hides any FlyByPlane following it.
 */
using UnityEngine;
using ZalleRia;

public class FlyByTargetObject : MonoBehaviour,ICorePoolable
{
    public SO_FlightPath myPath;
    public Vector3 CurveOffset;

    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public float TimeToEndPoint;
    private float timer;
    private float step;

    public AnimationCurve XCurve;
    public AnimationCurve YCurve;
    
    public void Start()
    {
        PoolObjectSetup();
    }

    public void OnDisable()
    {
        PoolObjectDisable();
    }

    public void SetUp(Vector3 _EndPoint,SO_FlightPath _FlightPath, float _Time)
    {
        PoolObjectEnable();
        TimeToEndPoint = _Time;
        StartPoint = transform.localPosition;
        // Both ends are in the parent's local space, so the motion moves with FlyBySystem.
        EndPoint = transform.parent.InverseTransformPoint(_EndPoint);
        CurveOffset = Vector3.zero;
        myPath = _FlightPath;
    }



    void Update()
    {
        timer += Time.deltaTime;
        // step runs from 0 to 1 over the flight. In a 2 second flight, at 0.5 seconds it is 0.25:
        // a quarter of the line plus the path offset at 0.25. Lerp clamps any overshoot past 1.
        step = timer / TimeToEndPoint;
        CurveOffset = transform.rotation * myPath.PathStep(step);
        transform.localPosition = CurveOffset + (Vector3.Lerp(StartPoint,EndPoint,step));

        if(timer >= TimeToEndPoint)
        {
            gameObject.SetActive(false);
        }
    }

    public void PoolObjectSetup()
    {
    }

    public void PoolObjectEnable()
    {
        timer = 0;
        step = 0;
    }

    public void PoolObjectDisable()
    {
    }
}
