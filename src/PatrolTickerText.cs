/*
 * Reveals a localized Text a step at a time, like a typewriter. Start swaps the label's text for
 * its localized version, keeps it in _text and cText, and empties the visible label. While roll is
 * set, Update lengthens the visible text one step per elapsed interval, using tickLength so a
 * rich-text tag is added as a whole instead of character by character.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatrolTickerText : MonoBehaviour
{
	void Awake()
	{
	}
	
	void Start()
	{
		text = GetComponent<Text>();
		_text = LocalService.Text(text.text);
		cText = _text.ToCharArray();
		text.text = string.Empty;
	}

	/// <summary>
	/// The visible text length is the index of the next hidden character; Update only calls this
	/// while the text is shorter than _text, so that index is valid.
	/// </summary>
	int tickLength()
	{
		int next_tick = text.text.Length;

		if(cText[next_tick]=='<')
		{
			int tag = 0;
			int open_close = 0;
			// tag tracks depth inside angle brackets and open_close tracks unclosed opening tags;
			// the scan stops at the '>' that brings both back to zero, so a whole tagged span is
			// revealed at once.
			while(next_tick<_text.Length)
			{
				if(cText[next_tick]=='<')
				{
					tag++;

					if(next_tick<_text.Length-1)
					{
						if(cText[next_tick+1]=='/')
							open_close--;
						else
							open_close++;
					}
				}
				else if(cText[next_tick]=='>')
				{
					tag--;
				}

				if(open_close==0 && tag==0)
					break;

				next_tick++;
			}

			return next_tick-text.text.Length;
		}
		else if(next_tick<_text.Length) 
		{
			return 1;
		}

		return 0;
	}

	void Update()
	{
		if(roll)
		if(Time.realtimeSinceStartup-timer>ticks)
		{
			if(text.text.Length == _text.Length)
			{
				roll = false;
			}
			else
			{
				int len = tickLength();
				text.text = _text.Substring(0, text.text.Length + len);
				timer = Time.realtimeSinceStartup;
			}
		}
	}

	public void show()
	{
	}
	public void hide()
	{

	}

	private Text text;

	private string _text;
	private bool roll;
	private float timer;
	private float ticks = 0.001f;

	private char[] cText;
}
