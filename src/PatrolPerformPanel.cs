/*
 * Two action slots: each add button opens the shared selector, and a non-null choice hides that
 * add button and shows the chosen action in its slot. The slot's callback calls preview on true.
 * On false it clears the slot and, if the panel is still visible after 0.2 s, brings the add
 * button back. The panel's contents appear half a second after show().
 */
using UnityEngine;

public class PatrolPerformPanel : MonoBehaviour
{
	public GlobalButton addAction1Button;
	public GlobalButton addAction2Button;

	public ActionSelectorControl selector;
	
	public CustomActionButton addedAction1;
	public CustomActionButton addedAction2;
	
	private bool _visible;
	
	
	private void Awake()
	{
	}

	private void _show()
	{
		_show1();
		_show2();
	}
	
	private void _show1()
	{
		addAction1Button.show(r => 
		{
			selector.show(sel => 
			{
			 	// A null selection leaves the slot's add button shown.
			 	if(sel != null)
			 	{
					addAction1Button.hide();
					Debug.Log("selector "+sel.iconKey +" "+sel.iconName);
					addedAction1.show(sel,p => 
					{
						if(p == true)
						{
							preview (sel);
						}
						else
						{
							addedAction1.hide();
							TimerService.Add(0.2f, t => { if (_visible) _show1(); }); 
						}
					}
					);
			 	}
			}
			);
		}
		);
	}
	
	private void _show2()
	{
		addAction2Button.show(r => 
		{
			selector.show(sel => 
			{
			 	if(sel != null)
			 	{
					// Like slot 1, this slot's add button is hidden after a selection.
					addAction2Button.hide();
					Debug.Log("selector "+sel.iconKey +" "+sel.iconName);
					addedAction2.show(sel,p => 
					{
						if(p == true)
						{
							preview (sel);
						}
						else
						{
							addedAction2.hide();
							TimerService.Add(0.2f, t => { if (_visible) _show2(); }); 
						}
					}
					);
			 	}
			}
			);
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
			addAction1Button.hide();
			addAction2Button.hide();
			addedAction1.hide();
			addedAction2.hide();
			selector.hide();
		}
		
		_visible = false;
	}
	
	private void preview(ActionSelectorData asd)
	{
	}
}
