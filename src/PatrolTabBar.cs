/*
 * Switches between four tabs (move, look, listen, act), each with a glowing ShortButton, a ticker
 * label and a panel. show registers a callback per button that opens its tab unless it is already
 * selected, and a timer that opens the move tab after 1.5 seconds. Each showX records the previous
 * selection, plays a sound, tears down the current tab through unglowSelection, then marks and
 * reveals the new one. Look and listen share one PatrolLookPanel, so switching between those two
 * leaves that panel open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatrolTabBar : MonoBehaviour
{
	void Awake()
	{
		// Each panel is the first matching component found on this object or its children.
		lookPanel = GetComponentInChildren<PatrolLookPanel>(); 
		movePanel = GetComponentInChildren<PatrolMovePanel>();
		actPanel = GetComponentInChildren<PatrolActPanel>();
	}
		
	public void show()
	{
		moveButton.show(  (bool r)=>{ if( selection != Selection.MOVE ) showMove();		} );
		lookButton.show( (bool r)=>{ if( selection != Selection.LOOK ) showLook();		} );
		listenButton.show( (bool r)=>{ if( selection != Selection.LISTEN ) showListen();	} );
		actButton.show( (bool r)=>{ if( selection != Selection.ACT )showAct();			} );

		// Unlike the button callbacks, this does not check the current selection, so it reruns
		// showMove even if move is already open.
		TimerService.Add(1.5f, (bool r)=>{ showMove(); } );
	}
	public void hide()
	{
	
	}

	/// <summary>
	/// selection starts as NONE, the enum default, so the first call matches no branch and hides
	/// nothing.
	/// </summary>
	void unglowSelection( Selection next_selection )
	{
		if(selection == Selection.MOVE)
		{
			moveButton.unglow();
			moveText.hide();
			movePanel.hide();
		}
		else if(selection == Selection.LOOK)
		{
			lookButton.unglow();
			lookText.hide();

			// Moving from look to listen keeps the shared look panel open because showListen shows
			// that same panel.
			if(next_selection!=Selection.LISTEN)
				lookPanel.hide();
		}
		else if(selection == Selection.LISTEN)
		{
			listenButton.unglow();
			listenText.hide();

			if(next_selection!=Selection.LOOK)
				lookPanel.hide();
		}
		else if(selection == Selection.ACT)
		{
			actButton.unglow();
			actText.hide();
			actPanel.hide();
		}
	}

	void showMove()
	{
		last_selection = selection;
		BlingMaster.PlayBling("SeparatorShow");

		unglowSelection(Selection.MOVE);
		selection = Selection.MOVE;
		moveButton.glow();
		moveText.show();
		movePanel.show();
	}
	void showLook()
	{
		last_selection = selection;
		BlingMaster.PlayBling("SeparatorShow");

		unglowSelection(Selection.LOOK);
		selection = Selection.LOOK;
		lookButton.glow();
		lookText.show();
		lookPanel.show();
	}
	void showListen()
	{
		last_selection = selection;
		BlingMaster.PlayBling("SeparatorShow");

		unglowSelection(Selection.LISTEN);
		selection = Selection.LISTEN;
		listenButton.glow();
		listenText.show();
		lookPanel.show();
	}
	void showAct()
	{
		last_selection = selection;
		// The act tab plays the SeparatorHide sound, while the other three tabs play
		// SeparatorShow.
		BlingMaster.PlayBling("SeparatorHide");

		unglowSelection(Selection.ACT);
		selection = Selection.ACT;
		actButton.glow();
		actText.show();
		actPanel.show();
	}

	Selection selection;
	Selection last_selection;

	public ShortButton moveButton;
	public ShortButton lookButton;
	public ShortButton listenButton;
	public ShortButton actButton;

	public PatrolTickerText moveText;
	public PatrolTickerText lookText;
	public PatrolTickerText listenText;
	public PatrolTickerText actText;

	private PatrolLookPanel lookPanel;
	private PatrolMovePanel movePanel;
	private PatrolActPanel actPanel;

	enum Selection
	{
		NONE,
		MOVE,
		LOOK,
		LISTEN,
		ACT
	};
}
