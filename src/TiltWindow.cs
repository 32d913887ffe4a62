/*
 * Tilts this object toward the mouse: each frame the pointer's offset from screen centre, scaled
 * to -1..1, is eased into mRot and applied as pitch and yaw on top of the rotation saved in Start.
 */
using UnityEngine;

public class TiltWindow : MonoBehaviour
{
    #region Private Variables
    Transform mTrans;
    Quaternion mStart;
    Vector2 mRot = Vector2.zero;
    #endregion

    #region Public Variables
    public Vector2 range = new Vector2(5f, 3f);
    #endregion

    #region Unity Functions

    void Start()
    {
        mTrans = transform;
        mStart = mTrans.localRotation;
    }
	
	void Update () {
        Vector3 mousePos = Input.mousePosition;

        float halfWidth = Screen.width * 0.5f;
        float halfHeight = Screen.height * 0.5f;
        // For example, x at 1440 on a 1920-wide screen gives (1440-960)/960 = 0.5, which times
        // range.x of 5 is 2.5 degrees of yaw once mRot settles.
        float x = Mathf.Clamp((mousePos.x - halfWidth) / halfWidth, -1f, 1f);
        float y = Mathf.Clamp((mousePos.y - halfHeight) / halfHeight, -1f, 1f);
        mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

        mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);


    }

    #endregion

}
