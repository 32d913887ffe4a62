/*
 * Slides the object's local position along one axis at a time, using linear interpolation over
 * MoveTime seconds of real time. MoveToX or MoveToY records the start, the target and the start
 * time, then raises a flag. Update then calls moveX or moveY each frame until the elapsed time
 * reaches MoveTime, when the position snaps to the target and the flag clears. New requests are
 * refused while either flag is set.
 */
using UnityEngine;

public class RobotMover : MonoBehaviour {

    public float MoveTime = 1.0f;


    bool bMoveX;
    bool bMoveY;

    float timeMoveStart = 0.0f;

    void Start() {
    }

    /// <summary>
    /// X is checked first, but neither MoveTo starts while another move runs, so both flags are
    /// never set together.
    /// </summary>
    void Update() {
        if (bMoveX) {
            moveX();
        } else if (bMoveY) {
            moveY();
        }
    }

    float startX;
    float startY;

    float targetX;
    float targetY;

    /// <summary>
    /// Position captured when a move starts; the axis that is not animated keeps this value, and
    /// the two-argument Vector3 sets z to 0.
    /// </summary>
    float x0, y0;
    /// <summary>
    /// realtimeSinceStartup is unaffected by Time.timeScale. Example: startX 0, targetX 10,
    /// MoveTime 1 and dt 0.25 give t 0.25 and px 2.5. A MoveTime of 0 finishes on the first frame.
    /// </summary>
    void moveX() {
        float dt = Time.realtimeSinceStartup - timeMoveStart;
        if (dt >= MoveTime)
        {
            bMoveX = false;    //move is done
            transform.localPosition = new Vector3(targetX, y0);
        }
        else
        {
            float t = dt / MoveTime;
            float px = startX * (1.0f - t) + targetX * t;
            transform.localPosition = new Vector3(px, y0);
        }
    }

    void moveY() {
        float dt = Time.realtimeSinceStartup - timeMoveStart;
        if (dt >= MoveTime)
        {
            bMoveY = false;    //move is done
            transform.localPosition = new Vector3(x0, targetY);
        }
        else
        {
            float t = dt / MoveTime;
            float py = startY * (1.0f - t) + targetY * t;
            transform.localPosition = new Vector3(x0, py);
        }
    }

	public bool Moving()
	{
		return bMoveX || bMoveY;
	}

    /// <summary>
    /// Returns false only when another move is running; a target equal to the current x returns
    /// true without starting a move.
    /// </summary>
    public bool MoveToX(float x) {
        if (Moving())
        {
            Debug.Log("Already moving!");
            return false;
        }

        startX = transform.localPosition.x;
        targetX = x;
        if (targetX == startX) {
            return true;
        }
        
        bMoveX = true;
        timeMoveStart = Time.realtimeSinceStartup;

        x0 = transform.localPosition.x;
        y0 = transform.localPosition.y;
        return true;
    }

    public bool MoveToY(float y) {
        if (Moving())
        {
            Debug.Log("Already moving!");
            return false;
        }

        startY = transform.localPosition.y;
        targetY = y;
        if (targetY == startY)
        {
            return true;
        }

        bMoveY = true;
        timeMoveStart = Time.realtimeSinceStartup;

        x0 = transform.localPosition.x;
        y0 = transform.localPosition.y;

        return true;
    }
}
