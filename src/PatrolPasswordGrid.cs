/*
 * Builds ten password buttons in a grid of five rows and two columns by cloning a template, then
 * destroys the template. The first Update wires each button so that a tap glows it, unglows the
 * previous one, loads its audio clip and stores a filename. passwords and clips each need at least
 * ten entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrolPasswordGrid : MonoBehaviour
{
	private int current;
	private bool isShowing;
	public string[] passwords;
	public AudioClip[] clips;

	private AudioSource audiosource;

	private List<NoIconShortButton> cells = new List<NoIconShortButton>();

	public GameObject gridButton0;
	public string filename = string.Empty;

	void Awake()
	{
		audiosource = GetComponent<AudioSource>();
		int row_count = 5;
		int col_count = 2;
		int count = 0;

		//code settings:
		for (int row = 0; row < row_count; row++)
		{
			for (int col = 0; col < col_count; col++)
			{
				create(row, col, row_count, col_count, passwords[count]);
				count++;
			}
		}

		//copy and kill the original so that it doesn't draw:
		gridButton0.transform.SetParent(null);
		Destroy(gridButton0);
		gridButton0 = null;
	}

	void Update()
	{
		if (isShowing == false)
		{
			// isShowing limits show() to the first frame.
			isShowing = true;
			show();
		}
	}

	void tapped(int index)
	{
		// current starts at 0, which matches the glow that show() puts on cell 0, so the first tap
		// unglows that cell.
		if (current > -1)
		{
			cells[current].unglow();
		}
		cells[index].glow();
		current = index;
		audiosource.clip = clips[index];

		// The clip is loaded in every language but played only when the language is neither of the
		// two English variants.
		if (LocalService.CurrentLanguage != "english" && LocalService.CurrentLanguage != "english (uk)")
		{
			audiosource.Play();
		}
	}

	public void show()
	{
		cells[0].show(r =>
		{
			tapped(0);
			filename = "Password1";
		}
		);

		cells[1].show(r =>
		{
			tapped(1);
			filename = "Password2";
		}
		);

		cells[2].show(r =>
		{
			tapped(2);
			filename = "Password3";
		}
		);

		cells[3].show(r =>
		{
			tapped(3);
			filename = "Password4";
		}
		);

		cells[4].show(r =>
		{
			tapped(4);
			filename = "Password13";
		}
		);

		cells[5].show(r =>
		{
			tapped(5);
			filename = "Password6";
		}
		);

		cells[6].show(r =>
		{
			tapped(6);
			filename = "Password7";
		}
		);

		cells[7].show(r =>
		{
			tapped(7);
			filename = "Password8";
		}
		);

		cells[8].show(r =>
		{
			tapped(8);
			filename = "Password9";
		}
		);

		cells[9].show(r =>
		{
			tapped(9);
			filename = "Password10";
		}
		);

		

		// reset which one is glowing
		cells[0].glow();
	}

	public void hide()
	{
		for (int ix = 0; ix < cells.Count; ix++)
		{
			cells[ix].hide();
		}
	}

	private void create(int row, int col, int row_count, int col_count, string title)
	{
		float scale = .8f;
		Vector3 pos = Vector3.zero;

		//scale to square, 512 for iphone4 320 x 480
		float startCol = -((col_count * 512f) / 2f);
		startCol += 320f;

		float startRow = ((row_count * 128f) / 2f);
		startRow -= 64f;

		// With five rows and two columns, startCol = -512 + 320 = -192 and startRow = 320 - 64 =
		// 256. Column 1 lands at x = 192 and row 4 at y = -256, and the 0.8 scale turns these into
		// ±153.6 and ±204.8, so the grid is centred on its parent.
		pos.x = startCol + (512f * 0.75f) * col; //horizontal position
		pos.y = startRow - (128f) * row; //vertical position

		pos.x *= scale;
		pos.y *= scale;

		// Cells are added in row-major order, so each index equals row * 2 + col, the same order
		// as passwords and clips.
		GameObject item = Object.Instantiate(gridButton0.gameObject);

		item.transform.SetParent(this.transform);

		item.transform.localScale = new Vector3(scale, scale, 1);
		item.transform.localPosition = pos;
		item.name = title + " " + row.ToString() + "," + col.ToString();
		NoIconShortButton gb = item.GetComponent<NoIconShortButton>();
		gb.Title = title;
		cells.Add(gb);
	}
}
