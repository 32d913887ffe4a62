/*
 * Lets the user drag a 3D head to aim it, limited to 60 degrees of yaw and 25 of pitch either
 * side, and publishes the angle as Yaw and Pitch between 0 and 1. Clicking the head leaves play
 * mode; SetMotorPosition enters it, after which the head follows the supplied values every frame.
 * Both paths ease the rotation toward the target with a Lerp.
 */
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class Practice_UserInputs : MonoBehaviour
{
	public bool IsTouchDown;	
	public float Yaw;
	public float Pitch;
	[SerializeField] private Camera _Camera;
	[SerializeField] private Transform _Head;

	public float RotationSpeed = 1f;

	private float _Yaw;
	private float _Pitch;
	private Vector3 _MousePos;
	private bool _PlayMode;

	void Update ()
	{	
		InputMode();
		if(_PlayMode)
			PlayMode();
	}

	void PlayMode()
	{
		// Maps 0 to 1 onto -60 to 60 degrees of yaw and -25 to 25 of pitch; a Yaw of 0.5 faces
		// straight ahead.
		_Yaw = (Yaw*120)-60;
		_Pitch = (Pitch*50)-25;
		_Head.transform.localRotation = Quaternion.Lerp(_Head.transform.localRotation, Quaternion.Euler(_Pitch, _Yaw, 0), Time.deltaTime*10f);
	}

	void InputMode()
	{
		// A drag only starts when the click ray hits the head itself.
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = _Camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit _Hit;
			
			if(Physics.Raycast(ray, out _Hit))
			{
				if(_Hit.collider.gameObject.transform == _Head)
				{
					IsTouchDown = true;
					_MousePos = Input.mousePosition;
					_PlayMode = false;
				}
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			IsTouchDown = false;
		}
		
		if(IsTouchDown)
		{			
			var xPos = Input.mousePosition.x - _MousePos.x;
			// Dragging right lowers the yaw; _MousePos is reset every frame, so each step uses
			// only that frame's mouse movement.
			_Yaw -= xPos * Time.deltaTime * RotationSpeed;
			
			if(_Yaw<-60f)
				_Yaw = -60f;
			
			if(_Yaw>60f)
				_Yaw = 60f;
			
			var yPos = Input.mousePosition.y - _MousePos.y;
			_Pitch += yPos * Time.deltaTime * RotationSpeed;
			
			if(_Pitch<-25f)
				_Pitch = -25f;
			
			if(_Pitch>25f)
				_Pitch = 25f;

			_Head.transform.localRotation = Quaternion.Lerp(_Head.transform.localRotation, Quaternion.Euler(_Pitch, _Yaw, 0), Time.deltaTime*10f);

			TranslateMotorValues();
			_MousePos = Input.mousePosition;
		}
	}

	/// <summary>
	/// Inverse of the PlayMode mapping: a _Yaw of 30 gives (30 + 60) / 120 = 0.75.
	/// </summary>
	void TranslateMotorValues()
	{
		var convertedYaw = _Yaw + 60;
		Yaw = convertedYaw/120;
		var convertedPitch = _Pitch + 25;
		Pitch = convertedPitch/50;
	}

	public void SetMotorPosition(float _pitch, float _yaw)
	{
		_PlayMode = true;
		Pitch = _pitch;
		Yaw = _yaw;
	}

}
