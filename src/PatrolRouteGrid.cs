/*
 * Builds a five-by-five grid of PatrolGridButton cells by cloning the template gridButton0, then
 * links each cell to its north, south, west and east neighbours. Awake creates the cells first,
 * wires the neighbours with updateGrid, and only then destroys the template, since every create
 * call clones it. The first Update calls show once to reveal the cells and the add and remove path
 * buttons. The add and remove buttons set the shared AddPath flag, and the tints mark the active
 * mode: light grey is active, red is inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PatrolRouteGrid : MonoBehaviour
{
	void Awake ()
	{
		int c = 5;
		int r = 5;

		for(int row=0; row<r; ++row)
			for(int col=0; col<c; ++col )
				create(row, col, r, c);

		// Neighbour lookups search the cells list, so this must run after all 25 cells have been
		// created.
		updateGrid();

		// The template is detached and destroyed only after cloning is done; create would fail on
		// the null reference after this point.
		gridButton0.transform.SetParent(null);
		Destroy(gridButton0);
		gridButton0 = null;
	}

	public void show()
	{
		for(int i=0; i<cells.Count; ++i)
			cells[i].show();

		AddPathButton.gameObject.SetActive(true);
		RemovePathButon.gameObject.SetActive(true);
		// Light grey on the add button and red on the remove button match the tints OnAddButton
		// sets, so showing the grid always presents add mode visually, though AddPath itself is
		// not reset here.
		AddPathButton.gameObject.GetComponent<Image>().color = new Color(0.8f,0.8f,0.8f,0.7f);
		RemovePathButon.gameObject.GetComponent<Image>().color = new Color(0.8f,0,0,0.7f);
	}
	public void hide()
	{
		for(int i=0; i<cells.Count; ++i)
			cells[i].hide();
		AddPathButton.gameObject.SetActive(false);
		RemovePathButon.gameObject.SetActive(false);
	}

	public void OnAddButton()
	{
		AddPath = true;
		AddPathButton.gameObject.GetComponent<Image>().color = new Color(0.8f,0.8f,0.8f,0.7f);
		RemovePathButon.gameObject.GetComponent<Image>().color = new Color(0.8f,0,0,0.7f);
	}
	public void OnRemoveButton()
	{
		AddPath = false;
		AddPathButton.gameObject.GetComponent<Image>().color = new Color(0.8f,0,0,0.7f);
		RemovePathButon.gameObject.GetComponent<Image>().color =  new Color(0.8f,0.8f,0.8f,0.7f);
	}

	void Update()
	{
		// Runs show once on the first frame; hide does not clear isShowing, so Update never shows
		// the grid again after that.
		if(!isShowing)
		{
			isShowing = true;
			show();
		}
	}

	void create(int row, int col, int row_count, int col_count)
	{
		Vector3 pos = Vector3.zero;
		// Centres the grid on the parent with 128-unit cells; with 5 rows and columns the first
		// cell sits at x -256, y 256 and cell (4,4) at x 256, y -256.
		float x = -(row_count*128)/2f;
		float y = (col_count*128)/2f;

		x = x + 64f; // start in the middle of the first grid
		y = y - 64f;

		pos.x = x + (128*col);
		pos.y = y - (128*row);

		GameObject go = GameObject.Instantiate( gridButton0.gameObject );
		go.transform.SetParent( transform );
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = pos;
		go.name = string.Format("cell {0},{1}", row, col);

		PatrolGridButton bg = go.GetComponent<PatrolGridButton>();
		bg.patrolRouteGrid = this;
		bg.Row = row;
		bg.Col = col;

		cells.Add(bg);
	}

	void updateGrid()
	{
		for(int i=0; i<cells.Count; ++i)
		{
			PatrolGridButton cell = cells[i];

			// The limits 0 and 4 are the first and last indices of the five rows and columns built
			// in Awake, so edge cells keep null links on their outer sides.
			if( cell.Row>0 )
				cell.N = GetPatrolGridButton(cell.Col, cell.Row-1);
			if( cell.Row<4 )
				cell.S = GetPatrolGridButton(cell.Col, cell.Row+1);
			if( cell.Col>0 )
				cell.W = GetPatrolGridButton(cell.Col-1, cell.Row);
			if( cell.Col<4 )
				cell.E = GetPatrolGridButton(cell.Col+1, cell.Row);
		}
	}

	/// <summary>
	/// Takes the column before the row, the reverse of create; it scans linearly and returns null
	/// when no cell matches.
	/// </summary>
	PatrolGridButton GetPatrolGridButton(int col, int row)
	{
		for(int i=0; i<cells.Count; ++i)
		{
			if(cells[i].Row==row && cells[i].Col==col)
				return cells[i];
		}

		return null;
	}

	public GameObject gridButton0;

	public List<PatrolGridButton> cells = new List<PatrolGridButton>();

	public PatrolGridButton StartGrid;
	public PatrolGridButton CurrentGrid;
	public PatrolGridButton SellectedGrid;

	public Button AddPathButton;
	public Button RemovePathButon;
	public bool AddPath = true;

	private bool isShowing;
}
