/*
 * Three-tab panel for the detect, password-request and perform buttons. Each button glows itself,
 * unglows the other two, shows its matching child panel and hides the rest. show() brings the
 * buttons in after half a second, and hide() removes both buttons and panels.
 */
using UnityEngine;

public class PatrolLookPanel : MonoBehaviour
{
	public GlobalButton detectButton;
	public GlobalButton requestButton;
	public GlobalButton performButton;
	
	private PatrolFacePanel facepanel;
	private PatrolPasswordPanel passwordpanel;
	private PatrolPerformPanel performpanel;
	
	private bool _visible;
	
	private void Awake()
	{
		facepanel = GetComponentInChildren<PatrolFacePanel>();
		passwordpanel = GetComponentInChildren<PatrolPasswordPanel>();
		performpanel = GetComponentInChildren<PatrolPerformPanel>();
	}
	
	public void _show()
	{
		detectButton.show(r => showDetect());
		requestButton.show(r => showReqPassword());
		performButton.show(r => showAddAction());
	}
	
	public void show()
	{
		if (_visible == false)
		{
			_visible = true;
			// The delayed callback checks _visible again, so a hide() within the half second stops
			// the buttons from appearing; a repeated show() while visible schedules nothing.
			TimerService.Add(.5f, r => { if (_visible) _show(); }); 
		}
		
	}
	
	public void hide()
	{
		if (_visible == true)
		{
			detectButton.hide();
			requestButton.hide();
			performButton.hide();
			
			facepanel.hide();
			passwordpanel.hide();
			performpanel.hide();
		}
		_visible = false;
	}
	
	public bool Visible
	{
		get
		{
			return _visible;
		}
	}
	
	private void showDetect()
	{
		detectButton.glow();
		requestButton.unglow();
		performButton.unglow();
		
		facepanel.show();
		passwordpanel.hide();
		performpanel.hide();
	}
	
	private void showReqPassword()
	{
		requestButton.glow();
		detectButton.unglow();
		performButton.unglow();
		
		passwordpanel.show();
		facepanel.hide();
		performpanel.hide();
	}
	
	private void showAddAction()
	{
		performButton.glow();
		requestButton.unglow();
		detectButton.unglow();
		
		facepanel.hide();
		passwordpanel.hide();
		performpanel.show();
	}
	
	
}
