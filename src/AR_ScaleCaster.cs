/*
 * While UpdatingScale is set, sends this object's world position to every UpdateScale subscriber
 * once per frame.
 */
using UnityEngine;
using System;

public class AR_ScaleCaster : MonoBehaviour
{
    public event Action<Vector3> UpdateScale;

    public bool UpdatingScale;
    private void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (UpdatingScale && UpdateScale != null)
        {
            UpdateScale(transform.position);
        }
    }

    private void OnDisable()
    {
        // Drops every subscriber, so each catcher has to subscribe again in its own OnEnable.
        UpdateScale = null;
    }
}
