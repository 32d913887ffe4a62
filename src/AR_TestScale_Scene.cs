/*
 * Initializes mobile input with the caster's own casting turned off. Each frame it updates the
 * input controller and casts a ray only when exactly one touch is present.
 */
using UnityEngine;
using ZalleRia;

public class AR_TestScale_Scene : MonoBehaviour
{
	public bool DebugInput;
	public MobileInputSO MyMobileInput;
	public TouchCaster MyCaster;

	void Awake()
	{
		MyCaster.ShouldCast = false;
		MyMobileInput.Initialize();
		MyMobileInput.DEBUG_INPUT = DebugInput;
	}

	void Start()
	{

	}

	void Update()
	{
		//trigger touch controller
		MyMobileInput.UpdateController();

		if (MyMobileInput.TouchCount == 1)
		{
			MyCaster.Cast(MyMobileInput.ActiveTouch);
		}
	}
}
