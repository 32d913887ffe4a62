/*
 * Stand/walk toggle: each button glows itself and unglows the other, and only walk shows the child
 * route panel. The buttons appear half a second after show() unless hide() came first.
 */
using UnityEngine;

public class PatrolMovePanel : MonoBehaviour
{
	public GlobalButton standButton;
	public GlobalButton walkButton;
	
	private PatrolRoutePanel routPanel;
	
	private bool _visible;
	
	private void Awake()
	{
		routPanel = GetComponentInChildren<PatrolRoutePanel>();
	}

	private void _show()
	{
  		standButton.show(r => 
		{
			standButton.glow();
  			walkButton.unglow();
			routPanel.hide();
		}
		);
		
		walkButton.show(r => 
		{
			standButton.unglow();
  			walkButton.glow();
			routPanel.show();
		}
		);
	}
	
	public void show()
	{
		if (_visible == false)
		{
			_visible = true;
			TimerService.Add(.5f, r => { if (_visible) _show(); }); 
		}
		
	}
	
	public void hide()
	{
		if (_visible == true)
		{
			standButton.hide();
			walkButton.hide();
			routPanel.hide();
		}
		_visible = false;
	}
	
}
