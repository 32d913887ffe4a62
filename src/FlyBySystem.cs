/*
 * Spawns fly-bys across a ring of points around this object. SpwanObject picks a random point and
 * the one opposite it and sends a pooled FlyByTargetObject along a flight path between them. It
 * also attaches a pooled FlyByPlane that follows that target. Spawns come from outside callers,
 * the inspector Fire toggle, or a random timer in demo mode.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ZalleRia;

public class FlyBySystem : MonoBehaviour
{
    public float MaxFlightTime = 3;
    public float MinFlightTime = 1;
    public float Radius = 10;
    [Range(1,90)]
    public float AngleStep = 15f;
    public SO_FlightPath[] FlightPaths;
    public SO_PoolableObject[] Planes;
    public bool Fire = false;

    public float minFireWait = 10f;
    public float maxFireWait = 120f;
    private float nextFire = 30f;

    private float Angle = 0;
    private float Timer;
    private int HalfList;
    public SO_PoolableObject PointOBJ;
    public List<Vector3> Points;
    public bool demo_mode = false;
    private float timer = 0;
    void Start()
    {
        PlacePoints();
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(demo_mode)
        {
            if (timer > nextFire)
            {
                timer = 0;
                nextFire = UnityEngine.Random.Range(minFireWait, maxFireWait);
                SpwanObject();
            }
        }
    }

    public void SpwanObject()
    {
        int PontindexStart = UnityEngine.Random.Range(0, Points.Count);
        int PontindexEnd = 0;
        // HalfList is half the point count, so the end lands opposite the start: with 24 points, a
        // start of 20 wraps back to 8 and a start of 5 goes to 17.
        if((PontindexStart + HalfList) >= (Points.Count))
        {
            PontindexEnd = PontindexStart - HalfList;
        }
        else
        {
            PontindexEnd = PontindexStart + HalfList; ;
        }

        Timer = UnityEngine.Random.Range(MinFlightTime, MaxFlightTime);


        GameObject TempTarget = PoolingService.GetPooledObject(PointOBJ);
        // Unparenting first sets the pose in world space; SetParent then keeps that world pose by
        // default.
        TempTarget.transform.SetParent(null);
        TempTarget.transform.position = Points[PontindexStart];
        TempTarget.transform.rotation = Quaternion.LookRotation((Points[PontindexEnd] - Points[PontindexStart]),Vector3.up);
        TempTarget.transform.SetParent(transform);
        TempTarget.GetComponent<FlyByTargetObject>().SetUp(Points[PontindexEnd],FlightPaths[UnityEngine.Random.Range(0,FlightPaths.Length)], Timer);

        GameObject TempPlane = PoolingService.GetPooledObject(Planes[UnityEngine.Random.Range(0,Planes.Length)]);
        TempPlane.transform.SetParent(null);
        TempPlane.transform.position = TempTarget.transform.position;
        TempPlane.transform.rotation = TempTarget.transform.rotation;
        // Plane and target share one flight time, so the plane's animations end with the target's
        // path.
        TempPlane.GetComponent<FlyByPlane>().SetUp(TempTarget.transform, Timer);

    }

    private void PlacePoints()
    {
        Points = new List<Vector3>();
        Quaternion Rot = Quaternion.identity;
        while (Angle < 360f)
        {
            Rot = Quaternion.AngleAxis(Angle, transform.up);
            // Points are world positions at Radius around transform.up, one per AngleStep; an
            // AngleStep of 15 gives angles 0 to 345, which is 24 points.
            Points.Add( transform.position + (Rot * (Vector3.forward * Radius)));
            Angle += AngleStep;
        }
        HalfList = Points.Count / 2;
    }

    private void OnValidate()
    {
        // Ticking Fire in the inspector spawns one fly-by and clears itself, so it works as a
        // button.
        if(Fire)
        {
            Fire = false;
            SpwanObject();
        }
    }
}
