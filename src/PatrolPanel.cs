/*
 * While enabled, this object hides the password and action selector panels and remembers which
 * ones were open. OnStop reopens the remembered panel, disables this object and tells the robot
 * device to stop patrolling.
 */
using UnityEngine;

public class PatrolPanel : MonoBehaviour
{
	#region Variables
	private bool _passwordPanelOn = false;
	private bool _actionPanelOn = false;
	private bool closeIt = false;
	private float timer = 0;

	[SerializeField]
	private GameObject _PasswordSellectorPanel;
	[SerializeField]
	private GameObject _ActionSellectorPanel;
	[SerializeField]
	private GameObject _Help_Password;
	[SerializeField]
	private GameObject _Help_Actions;
	[SerializeField]
	private GameObject _Help_FirstElement;
	#endregion

	#region Methods
	private void OnEnable()
	{
		if(_PasswordSellectorPanel.activeInHierarchy)
		{
			_passwordPanelOn = true;
			_PasswordSellectorPanel.SetActive(false);
		}

		if(_ActionSellectorPanel.activeInHierarchy)
		{
			_actionPanelOn = true;
			_ActionSellectorPanel.SetActive(false);
		}
	}

	public void OnStop()
	{
		closeIt = true;
		timer = 0;
		// If both panels had been open, the password panel wins and the action panel and its help
		// stay closed. The password help is shown unless the first-element help is active.
		if(_passwordPanelOn)
		{
			_PasswordSellectorPanel.SetActive(true);
			if(_Help_FirstElement.activeSelf)
			{
				_Help_Password.SetActive(false);
			}
			else
			{
				_Help_Password.SetActive(true);
			}
			_ActionSellectorPanel.SetActive(false);
			_Help_Actions.SetActive(false);
			_actionPanelOn = false;
			
		}
		else if(_actionPanelOn)
		{
			_ActionSellectorPanel.SetActive(true);
			_Help_Actions.SetActive(true);
		}
		// The flags are cleared so that the next OnEnable records the panels afresh.
		_passwordPanelOn = false;
		_actionPanelOn = false;
		gameObject.SetActive(false);

		RobotDeviceCommand.StopPatrol();
	}
	#endregion
}
