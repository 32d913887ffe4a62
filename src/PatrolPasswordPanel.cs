/*
 * Shows its password grid half a second after show(), skipped if hide() was called in the
 * meantime; hide() hides the grid's cells.
 */
using UnityEngine;

public class PatrolPasswordPanel : MonoBehaviour
{
	public PatrolPasswordGrid grid;
	
	private bool _visible;
	
	private void Awake()
	{
	}
	
	private void _show()
	{
		grid.show();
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
			grid.hide();
		}
		
		_visible = false;
	}
}
