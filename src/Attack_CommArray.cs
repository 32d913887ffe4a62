using UnityEngine;

public class Attack_CommArray : MonoBehaviour
{
	private void Start()
	{
		// Falls back to a CommArray on this object when no reference was serialized.
		if (_CommArray == null)
			_CommArray = GetComponent<CommArray>();
	}

	/// <summary>
	/// Hides the screen animation and disables the CommArray when this component is destroyed.
	/// </summary>
	public void OnDestroy()
	{
		_ScreenAnimation.SetActive(false);
		_CommArray.enabled = false;
	}

	[SerializeField]
	private GameObject _ScreenAnimation;

	[SerializeField]
	private CommArray _CommArray;
}
