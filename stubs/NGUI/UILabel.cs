// Stand-in for the NGUI label: holds its text as given, colour marks ([rrggbb], [-], [8-digit font id])
// included, and measures it with a fixed per-character width instead of a font.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	string mText = "";

	public UIFont font;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public int lineWidth = 0;
	public bool multiLine = true;
	public bool supportEncoding = true;
	public int maxLineCount = 0;
	public bool password = false;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// The lines as they would be shown: marks removed (when encoding is on), stars for a password,
	/// wrapped at lineWidth and cut at maxLineCount.
	/// </summary>
	List<string> GetLines()
	{
		string s = supportEncoding ? NGUITools.StripSymbols(mText) : mText;
		if (password) s = new string('*', s.Length);
		if (!multiLine) s = s.Replace("\n", " ");

		float scale = transform.localScale.x;
		float maxUnits = (lineWidth > 0 && scale > 0f) ? lineWidth / scale : 0f;

		List<string> lines = new List<string>();
		foreach (string part in s.Split('\n'))
		{
			if (maxUnits <= 0f || !multiLine)
			{
				lines.Add(part);
				continue;
			}
			int start = 0;
			float units = 0f;
			for (int i = 0; i < part.Length; i++)
			{
				float w = CharWidth(part[i]);
				if (units + w > maxUnits && i > start)
				{
					lines.Add(part.Substring(start, i - start));
					start = i;
					units = 0f;
				}
				units += w;
			}
			lines.Add(part.Substring(start));
		}
		if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
		return lines;
	}

	/// <summary>
	/// Half a unit for a one-byte character, a whole unit for a wide one, in multiples of the font
	/// size (the transform's scale).
	/// </summary>
	static float CharWidth(char c)
	{
		return c < 0x100 ? 0.5f : 1f;
	}

	public override Vector2 relativeSize
	{
		get
		{
			List<string> lines = GetLines();
			float width = 0f;
			foreach (string line in lines)
			{
				float w = 0f;
				foreach (char c in line) w += CharWidth(c);
				if (w > width) width = w;
			}
			return new Vector2(width, lines.Count);
		}
	}
}
