/*
 * Sizes a UI targeter image by how closely the inset camera points at the nearest targetable entry
 * in gazeObjectsPositions, measured as an angle. Update picks the smallest angle each frame and
 * SetTargeterSize applies it. SetVisible switches the image and the linked objects together, and
 * Start applies the serialized active state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GazeDistanceDisplay : MonoBehaviour
{
    [SerializeField]
    private bool active;

    [SerializeField]
    private float targeterMinSize = 120f;

    [SerializeField]
    private float targeterMaxSize;

    [SerializeField]
    private Image targeter;

    [SerializeField]
    private float maxAngle = 45f;

    public List<GazeMicroActionTarget> gazeObjectsPositions;

    [SerializeField]
    private Transform insetCamera;

    [SerializeField]
    private GameObject[] enableDisableWith;

    private void Awake()
    {
        // The list starts empty, so Update does nothing until entries are added.
        gazeObjectsPositions = new List<GazeMicroActionTarget>();
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        if (null == targeter)
        {
            Debug.LogError("You have a GazeDistanceDisplay that doesnt have the targeter Image attached");
        }

        SetVisible(active);
    }

    public void SetVisible(bool state)
    {
        active = state;
        targeter.enabled = state;

        foreach (GameObject obj in enableDisableWith)
        {
            // This object is skipped, so hiding the display never deactivates the component that
            // runs it.
            if (obj != gameObject)
                obj.SetActive(state);
        }
    }

    private void Update()
    {
        if (active && gazeObjectsPositions.Count > 0)
        {
            int smallestIndex = 0;
            float smallestYet = float.MaxValue;

            for (int i = 0; i < gazeObjectsPositions.Count; i++)
            {
                if (gazeObjectsPositions[i].isTargetable)
                {
                    float angle = GetAngleFromGazeObject(i);

                    if (angle < smallestYet)
                    {
                        smallestIndex = i;
                        smallestYet = angle;
                    }
                }
            }

            // The angle as a fraction of maxAngle scales the image, which is then raised to
            // targeterMinSize if smaller. Example: angle 9, maxAngle 45 and targeterMaxSize 400
            // give 0.2 × 400 = 80, which is raised to 120. If no entry is targetable, smallestYet
            // stays float.MaxValue and the size becomes targeterMaxSize.
            float t = Mathf.Clamp01(smallestYet / maxAngle) * targeterMaxSize;

            if (t <= targeterMinSize)
            {
                t = targeterMinSize;
            }

            SetTargeterSize(t);
        }
    }

    private float GetAngleFromGazeObject(int index)
    {
        // Angle in degrees between the camera's forward axis and the direction to the entry: 0
        // when looking straight at it, 90 when it is side-on.
        Vector3 w = (gazeObjectsPositions[index].transform.position - insetCamera.position).normalized;

        float a = Mathf.Acos(Vector3.Dot(insetCamera.forward, w)) * 180 / Mathf.PI;

        return a;
    }

    private void SetTargeterSize(float size)
    {
        targeter.rectTransform.sizeDelta = Vector2.one * size;
    }
}
