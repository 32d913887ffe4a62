/*
 * Describes a flight path's sideways and vertical deviation as two curves. PathStep returns
 * (XCurve(step) times XScale, YCurve(step) times YScale, 0), so XCurve(0.5) of 1 with XScale 2
 * gives x 2.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AR/MissionMode/FlightPath")]
public class SO_FlightPath : ScriptableObject
{
    public AnimationCurve XCurve;
    public AnimationCurve YCurve;
    public float XScale = 1f;
    public float YScale = 1f;

    Vector3 temp;
    public Vector3 PathStep(float step)
    {
        temp = Vector3.zero;
        temp.x = (XCurve.Evaluate(step) * XScale);
        temp.y = (YCurve.Evaluate(step) * YScale);
        return temp;
    }
}
