/*
 * Moves this object up and down along its local y axis between about -1 and 1, and scales the
 * Effects object by how far it is from the centre. Start picks the first direction: a start above
 * zero moves down first, and any other start moves up. Each frame the object moves _MoveSpeed
 * units per second and turns around once it passes -1 or 1, so it can pass that bound by up to one
 * frame's step. The trigger handlers turn the three rings red and set _InTarget while the object
 * overlaps a collider tagged GoalTag, and reset both when it leaves.
 */
using UnityEngine;

public class Attack_GazeMovement : MonoBehaviour
{
	private void Start()
	{
		if (transform.localPosition.y > 0f)
		{
			_Direction = true;
		}
		else
		{
			_Direction = false;
		}
	}

	private void Update()
	{
		if (_Direction)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - Time.deltaTime * _MoveSpeed, transform.localPosition.z);
			if (transform.localPosition.y < -1f)
			{
				_Direction = false;
			}
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + Time.deltaTime * _MoveSpeed, transform.localPosition.z);
			if (transform.localPosition.y > 1f)
			{
				_Direction = true;
			}
		}
		// Scale is |y| clamped to the range [_ScaleFactor1, _ScaleFactor2]: with the defaults, y =
		// 0.2 gives 0.5 and y = -0.8 gives 0.8. The upper clamp runs second, so it wins if the two
		// factors are given in reverse order.
		float num = Mathf.Abs(transform.localPosition.y);
		if (num < _ScaleFactor1)
		{
			num = _ScaleFactor1;
		}
		if (num > _ScaleFactor2)
		{
			num = _ScaleFactor2;
		}
		Effects.transform.localScale = new Vector3(num, num, num);
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.CompareTag(GoalTag))
		{
			_Ring1.material.color = Color.red;
			_Ring2.material.color = Color.red;
			_Ring3.material.color = Color.red;
			_InTarget = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(GoalTag))
		{
			_Ring1.material.color = Color.white;
			_Ring2.material.color = Color.white;
			_Ring3.material.color = Color.white;
			_InTarget = false;
		}
	}

	public void SetMovementSpeed(float _speed)
	{
		_MoveSpeed = _speed;
	}

	public void SetScalingFactors(float _scale1, float _scale2)
	{
		_ScaleFactor1 = _scale1;
		_ScaleFactor2 = _scale2;
	}

	private bool _Direction;

	public string GoalTag = "AttackTag";

	public bool _InTarget;

	private float _MoveSpeed = 1f;

	private float _ScaleFactor1 = 0.5f;

	private float _ScaleFactor2 = 1f;

	public GameObject Effects;

	[SerializeField]
	private Renderer _Ring1;

	[SerializeField]
	private Renderer _Ring2;

	[SerializeField]
	private Renderer _Ring3;
}
