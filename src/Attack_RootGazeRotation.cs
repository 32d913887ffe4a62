/*
 * Aims this object level with a target and spins it about its local Z axis each frame, while SetUp
 * and Reset show and hide two icon objects.
 */
using UnityEngine;

public class Attack_RootGazeRotation : MonoBehaviour
{
    private float _RotationSpeed = 100;
    private float _RotationDirection;
    public Attack_GazeMovement iconOne;
    public Attack_GazeMovement iconTwo;

    public Transform TargetBox;

    public void SetUp(Transform Target)
    {
        Vector3 NewPos = Target.position;
        // Copying this object's own height onto the target point makes LookAt turn only around the
        // vertical axis, with no tilt.
        NewPos.y = transform.position.y;
        transform.LookAt(NewPos);

        iconOne.gameObject.SetActive(true);
        iconTwo.gameObject.SetActive(true);
    }

    public void Reset()
    {
        iconOne.gameObject.SetActive(false);
        iconTwo.gameObject.SetActive(false);
    }

    private void Update()
    {
        // The direction starts at 0, so nothing spins until SetRotationData runs.
        transform.Rotate(new Vector3(0, 0, (Time.deltaTime * _RotationSpeed) * _RotationDirection), Space.Self);
    }

    public void SetRotationData(float _speed, int _direction)
    {
        // With the caller's integers from 1 to 9, values 1–4 give -1 and values 5–9 give +1.
        if (_direction < 5)
        {
            _RotationDirection = -1;
        }
        else
        {
            _RotationDirection = 1;
        }
        _RotationSpeed = _speed;
    }
}
