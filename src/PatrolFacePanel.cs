/*
 * Three face buttons act as a single-choice group: pressing one makes it glow and the other two
 * unglow. show arms a 0.5 second timer and displays the buttons only if the panel is still visible
 * when the timer fires, so a hide in between suppresses them.
 */
using UnityEngine;
using SimpleJSON;
using Vuforia;

public class PatrolFacePanel : MonoBehaviour 
{	
	public GlobalButton face1Button;
	public GlobalButton face2Button;
	public GlobalButton face3Button;
	
	
	/// <summary>
	/// Guards against arming a second timer, and is read again when the timer fires.
	/// </summary>
	private bool _visible = false;
		     
	
    void Awake()
	{
		
	}
	private void _show()
	{		
		face1Button.show((r)=> 
		{			
			face1Button.glow();
			
			face2Button.unglow();
			face3Button.unglow(); 
		});
		face2Button.show((r)=> 
		{			
			face1Button.unglow();
			face2Button.glow();
			face3Button.unglow(); 
		});
		face3Button.show((r)=> 
		{			
			face1Button.unglow();
			face2Button.unglow();
			face3Button.glow();
		});	
	}
	public void show()
	{
		if (!_visible)
		{
			_visible = true;
			TimerService.Add(0.5f, (r)=>
			{
				if (_visible) _show();	
    		});
		}
	}
	public void hide()
	{
		if (_visible)
		{
			face1Button.hide();
			face2Button.hide(); 
			face3Button.hide(); 		
		}
		_visible = false;
	}
}
