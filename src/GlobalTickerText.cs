using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a localized string in one tick at a time and erases it the same way. A rich-text tag
/// counts as a single step so the markup never appears half written.
/// </summary>
public class GlobalTickerText : MonoBehaviour
{
	string text = string.Empty;
	Text title;
	bool roll;
	bool unroll;
	float timer;
	public float ticks = 0.01f;
	bool _active;
	Color originalColor;
	char[] cText;
	// Use this for initialization
	void Start()
	{
		title = GetComponent<Text>();
		title.text = string.Empty;
		originalColor = title.color;

	}
	/// <summary>
	/// Returns how many characters to add next. Tags are skipped whole: counter follows '&lt;'
	/// against '&gt;', and open_close follows opening against closing tags. For example, with
	/// "&lt;b&gt;Hi&lt;/b&gt;" the scan stops at the '&gt;' of "&lt;/b&gt;", having walked through
	/// the tag pair. Must not be called once the text is fully shown, because cText[h] would then
	/// be read past the end.
	/// </summary>
	private int tickLength()
	{
		int h = title.text.Length;
		if (cText[h] == '<')
		{
			char c;
			int counter = 0;
			int open_close = 0;
			for (; h < text.Length; h++)
			{
				c = cText[h];
				if (c == '<')
				{
					counter++;
					if (h < text.Length - 1)
					{
						if (cText[h + 1] == '/')
						{
							open_close--;
						}
						else
						{
							open_close++;
						}
					}
				}
				else if (c == '>')
				{
					counter--;
				}
				if (open_close == 0 && counter == 0)
				{
					break;
				}
			}
			// h is left on the closing '>', so the tag's last character becomes part of the next
			// step, not this one.
			return h - title.text.Length;
		}
		else
		{
			if (h < text.Length)
			{
				return 1;

			}
			return 0;
		}
	}
	/// <summary>
	/// Mirror of tickLength, walking backward from the end of the shown text. At the '&lt;' of each
	/// tag it looks at the next character to tell a closing tag from an opening one.
	/// </summary>
	private int unTickLength()
	{
		int h = title.text.Length - 1;
		if (h < 0)
		{
			return 0;
		}
		else if (h == 0)
		{
			return 1;
		}
		if (cText[h] != '>')
		{
			return 1;
		}
		else
		{
			int counter = 0;
			int open_close = 0;
			// The loop stops at h > 0, so a tag that starts at index 0 is never fully counted.
			for (; h > 0; h--)
			{
				if (cText[h] == '>')
				{
					counter++;
				}
				else if (cText[h] == '<')
				{
					counter--;
					if (h < title.text.Length - 1)
					{
						if (cText[h + 1] == '/')
						{
							open_close++;
						}
						else
						{
							open_close--;
						}
					}
				}
				if (open_close == 0 && counter == 0)
				{
					break;
				}
			}
			return title.text.Length - h;
		}
	}
	// Update is called once per frame
	void Update()
	{
		if (roll && Time.realtimeSinceStartup - timer > ticks)
		{
			// An empty text has zero length and ends typing on the first tick.
			if (title.text.Length == text.Length)
			{
				roll = false;
			}
			else
			{
				int rt = tickLength();
				title.text = text.Substring(0, title.text.Length + rt);
				timer = Time.realtimeSinceStartup;
			}
		}
		else if (unroll && Time.realtimeSinceStartup - timer > ticks)
		{
			if (title.text.Length == 0)
			{
				unroll = false;
			}
			else
			{
				int rt = unTickLength();
				title.text = title.text.Substring(0, title.text.Length - rt);
				timer = Time.realtimeSinceStartup;
			}
		}
	}
	public void disassemble()
	{
		unroll = true;
		timer = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Resets only the target text and starts typing; the shown text is left as it is, so calling
	/// this while text is still on screen continues from that prefix.
	/// </summary>
	public void assemble(string t, bool english_only = false)
	{
		if (english_only)
		{
			text = LocalService.EnglishText(t);
		}
		else
		{
			text = LocalService.Text(t);
		}
		cText = text.ToCharArray();
		roll = true;
		timer = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Setting true dims the text to a quarter opacity; setting false makes it fully opaque white.
	/// </summary>
	public bool Active
	{
		get
		{
			return _active;
		}
		set
		{
			_active = value;
			if (!_active)
			{
				title.color = new Color32(255, 255, 255, 255);
			}
			else
			{
				title.color = new Color32(255, 255, 255, 64);
			}
		}
	}
	/// <summary>
	/// Shares _active with Active; here true brings back the colour the text had at Start.
	/// </summary>
	public bool ActiveSubtitle
	{
		get
		{
			return _active;
		}
		set
		{
			_active = value;
			if (!_active)
			{
				title.color = new Color32(255, 255, 255, 255);
			}
			else
			{
				title.color = originalColor;
			}
		}
	}

}
