/*
 * Thin wrapper that forwards show and hide to its assigned PatrolRouteGrid.
 */
using UnityEngine;

public class PatrolRoutePanel : MonoBehaviour
{
	public void show()
	{
		grid.show();
	}

	public void hide()
	{
		grid.hide();
	}

	public PatrolRouteGrid grid;

	public bool Visible
	{
		get { return _visible; }
	}

	private bool _visible = false;
}
