using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Label styles by id (Font.csv): scale, font style, spacing, colour and outline or shadow. An id
/// the table lacks gives the default style (white) at the size its digits give.
/// </summary>
public class MFont : LSingleton<MFont>
{
	private Dictionary<int, EFont> fonts_ = new Dictionary<int, EFont>();

	public EFont GetFont(int id)
	{
		EFont font;
		if (fonts_.TryGetValue(id, out font))
		{
			return font;
		}
		font = new EFont();
		font.id = id;
		// Style ids read as AABBSSCC with SS the font size (10102315 is size 23); an id the table
		// lacks still gets that size.
		int size = (id / 100) % 100;
		if (id >= 10000000 && size >= 8)
		{
			font.scal = new Vector3(size, size, 1f);
		}
		// Before the resource check is done the table is not read (and nothing is kept).
		if (!GlobalStates.IsDownloaded)
		{
			return font;
		}
		ECsvFont line = LSingleton<MCsv>.Instance.Get<ECsvFont>((uint)id, false);
		if (line != null)
		{
			EFontScal scal = new EFontScal(line);
			EFontStyle style = new EFontStyle(line);
			EColor color = new EColor(line);
			EFontEffect effect = new EFontEffect(line);
			font.scal = new Vector3(scal.scax, scal.scay, 1f);
			font.style = style.style;
			font.spacing = new CYDATO.FVector2(style.spacx, style.spacy);
			font.color = new Color(color.r, color.g, color.b, color.a);
			font.effect = effect.effect;
			font.effectDistance = new Vector2(effect.disx, effect.disy);
			// The effect colour is the colour of the row ecolor names.
			ECsvFont effectLine = LSingleton<MCsv>.Instance.Get<ECsvFont>((uint)effect.ecolor, false);
			if (effectLine != null)
			{
				EColor ec = new EColor(effectLine);
				font.effectColor = new Color(ec.r, ec.g, ec.b, ec.a);
			}
			else
			{
				font.effectColor = Color.black;
			}
		}
		fonts_[id] = font;
		return font;
	}
}

/// <summary>
/// Named label styles: each value is a Font.csv id.
/// </summary>
public class IFont
{
	public enum EType
	{
		FT_Gray12 = 10131210,
		FT_Gray13 = 10131310,
		FT_Gray15 = 10131510,
		FT_Red12 = 10121210,
		FT_Yellow19 = 10141910,
	}
}
