/*
 * Each frame sets the object's local x from the screen aspect ratio, interpolating between Pos_4_3
 * and Pos_19_9.
 */
using UnityEngine;

public class MissionStormtrooperPos : MonoBehaviour
{
    private float _ScreenAspectRatio;

    public float Pos_4_3 = 1.4f;
    public float Pos_19_9 = 2.0f;


    void Update()
    {
        _ScreenAspectRatio = (float)Screen.width / (float)Screen.height;

        if (_ScreenAspectRatio < 1.3333f)
        {
            _ScreenAspectRatio = 1.3333f;
        }
        if (_ScreenAspectRatio > 2.1653f)
        {
            _ScreenAspectRatio = 2.1653f;
        }

        // The aspect is clamped to 1.3333-2.1653 and mapped to 0-1. For 16:9 (1.7778) this gives
        // about 0.534, so with the defaults x ≈ 1.4 + 0.6 × 0.534 ≈ 1.72.
        float PosPercent = _ScreenAspectRatio - 1.3333f;
        PosPercent /= (2.1653f - 1.3333f);

        this.transform.localPosition = new Vector3(
            Mathf.Lerp(Pos_4_3, Pos_19_9, PosPercent),
            this.transform.localPosition.y,
            this.transform.localPosition.z
            );
    }
}
