/*
 * A pooled plane that trails a moving target. SetUp places it FallowDistance behind the target and
 * spawns a fresh copy of its content. Update then moves it by the target's per-frame displacement
 * and banks SpwanPoint toward that motion. It hides itself once the target deactivates.
 */
using UnityEngine;
using ZalleRia;

public class FlyByPlane : MonoBehaviour,ICorePoolable
{
    public Transform SpwanPoint;
    public GameObject Content;
    public Transform Target;
    private Vector3 LastForward;
    private Vector3 TargetLastPostion;
    private GameObject ContentPrefab;

    private Vector3 OffSet;
    public Vector3 RotScale = Vector3.one;
    public float FallowDistance = 1f;
    public float Smoothing = 15f;

    public float Scale = 1f;
    public void Start()
    {
        PoolObjectSetup();
    }

    public void OnDisable()
    {
        PoolObjectDisable();
    }

    public void SetUp(Transform _Target,float Time)
    {
        PoolObjectEnable();
        Target = _Target;
        transform.position = Target.position - (Target.forward*FallowDistance);
        transform.LookAt(Target, Vector3.up);
        LastForward = transform.forward;
        // The first call keeps the assigned Content as the template; each later use destroys the
        // previous copy before spawning a new one.
        if (ContentPrefab == null)
        {
            ContentPrefab = Content;
        }
        else
        {
            Destroy(Content);
        }
        Content = Instantiate(ContentPrefab, SpwanPoint);
        CORE_LerpHelperBase[] lerpHelpers = Content.GetComponentsInChildren<CORE_LerpHelperBase>();
        for(int i = 0;i < lerpHelpers.Length;i++)
        {
            // Lerp helpers get the flight time, so their animations span the target's path
            // duration.
            lerpHelpers[i].ActivationTime = Time;
        }
        Content.transform.localScale = Vector3.one * Scale;
        TargetLastPostion = Target.position;
    }

    private void Update()
    {
        if (Target.gameObject.activeSelf)
        {
            transform.LookAt(Target);
            // Adding the target's displacement keeps the plane's offset from it fixed, while
            // LookAt keeps it facing the target.
            OffSet = Target.position - TargetLastPostion;
            CalculateROT();
            transform.position = transform.position + OffSet;
            TargetLastPostion = Target.position;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void CalculateROT()
    {
        Quaternion ROT = Quaternion.identity;
        Vector3 localOffSet = transform.InverseTransformDirection(OffSet);
        // Local vertical motion pitches and sideways motion rolls, scaled by RotScale. A local x
        // offset of 2 with RotScale.z 10 aims for -20 degrees of roll, which Smoothing 15 reaches
        // in about 1.3 seconds.
        ROT *= Quaternion.Euler(-localOffSet.y * RotScale.x, 0, 0);
        ROT *= Quaternion.Euler(0,0,-localOffSet.x * RotScale.z);
        SpwanPoint.localRotation = Quaternion.RotateTowards(SpwanPoint.localRotation, ROT, Smoothing * Time.deltaTime);
    }

    public void PoolObjectSetup()
    {
    }

    public void PoolObjectEnable()
    {
    }

    public void PoolObjectDisable()
    {
        // Every lerp helper in the current content copy gets Reset whenever the plane is disabled.
        CORE_LerpHelperBase[] lerpHelpers = Content.GetComponentsInChildren<CORE_LerpHelperBase>();
        for (int i = 0; i < lerpHelpers.Length; i++)
        {
            lerpHelpers[i].Reset();
        }
    }
}
