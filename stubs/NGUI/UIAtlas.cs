// Stand-in for the NGUI atlas and font: blank placeholders with no texture; the atlas answers every
// sprite asked for with a blank one of a fixed size.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	/// <summary>Pixel size of the blank sprites made for names the atlas does not list.</summary>
	public const float BlankSpriteSize = 64f;

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList)
		{
			if (s.name == name) return s;
		}
		Sprite blank = new Sprite();
		blank.name = name;
		blank.outer = new Rect(0f, 0f, BlankSpriteSize, BlankSpriteSize);
		blank.inner = blank.outer;
		spriteList.Add(blank);
		return blank;
	}
}

public class UIFont
{
	public string name = "";
	public Font dynamicFont;
	public FontStyle dynamicFontStyle = FontStyle.Normal;
	public Vector2 spacing = Vector2.zero;
}
