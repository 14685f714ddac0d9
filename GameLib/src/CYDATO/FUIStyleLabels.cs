/*
 * Static style presets for FUILabel. Each method takes a label, picks a font from FUITool.GetFont
 * by FontStyle, and sets the text size through the transform's local scale, with x and y equal and
 * z at 1. Many also set a text color and an outline effect. A preset writes only the properties it
 * names, so anything it leaves out, such as effectStyle in Font21, keeps whatever an earlier
 * preset or the label itself set. FontList gathers the presets into one array of StyleHandle
 * delegates, so a style can be picked and applied by its position.
 */
using UnityEngine;
namespace CYDATO
{
	public class FUIStyleLabels
	{
		/// <summary>
		/// Every preset below matches this signature, which lets each method group be stored
		/// directly in FontList and invoked later with the label to style.
		/// </summary>
		public delegate void StyleHandle(FUILabel label);

		private const float addPixel = 0f;
		
		// 21
		public static void Font21(FUILabel label)
		{
			// Plain preset: Normal font at scale 21, with no color or effect set, so both stay as
			// they were on the label.
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(21, 21, 1);
		}

		// 24
		//增添了描边
		public static void Font24Spx20(FUILabel label)
		{
			// Here the font lookup passes FVector2(20) as well as the style. Font27Spx20 and
			// Font33OutlineSpx20 make the same call.
			label.Label.font = FUITool.GetFont(FontStyle.Normal, new FVector2(20));
			label.transform.localScale = new Vector3(24, 24, 1);
			
			// Color(r, g, b) leaves alpha at 1. 0xf4/255 is about 0.957 and 0xc6/255 about 0.776,
			// the same text color the Outline presets at 30 and 33 use.
			label.Label.color = new Color(1,0xf4/255f,0xc6/255f);
			label.Label.effectStyle = UILabel.Effect.Outline;
			// The outline is black at alpha 153/255, about 0.6, so it is partly transparent. This
			// pair of lines recurs in every preset that pairs this text color with an outline.
			label.Label.effectColor = new Color(0, 0, 0,  153 / 255.0f);
		}

        //24，黑色描边
        public static void Font24OutlineRGB(FUILabel label)
        {
            label.Label.font = FUITool.GetFont(FontStyle.Normal);
            label.transform.localScale = new Vector3(24, 24, 1);
            // 0xff/255 is exactly 1, so this is the Font24Spx20 color written out per channel. The
            // two presets differ only in the FVector2(20) font argument.
            label.Label.color = new Color(0xff / 255f, 0xf4 / 255f, 0xc6 / 255f);
            label.Label.effectStyle = UILabel.Effect.Outline;
            label.Label.effectColor = new Color(0, 0, 0, 153 / 255.0f);            
        }

        // 21BOLD
        public static void Font21Bold(FUILabel label)
		{
			// Same scale as Font21 but with the Bold font. Again no color or effect is touched.
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(21, 21, 1);
		}

		// 24
		public static void Font24Outline(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(24, 24, 1);
			//增添了描边
			label.Label.effectStyle = UILabel.Effect.Outline;
			// This uses the three-argument Color, so the outline is fully opaque here, unlike the
			// 153/255 outlines elsewhere.
			label.Label.effectColor = new Color(45f / 255, 30f / 255, 16f / 255);
			// The text color goes through the wrapper's own color member rather than Label.color.
			// Both routes appear in this class.
			label.color = new Color(1,0xf5/255f,0xe1/255f);
		}

		public static void Font24(FUILabel label)
		{
			// Baseline 24 preset: font and scale only.
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(24, 24, 1);
		}

		public static void Font21Italic(FUILabel label)
		{
			// Italic font at 21 with a color of 1, 0xf5/255 (about 0.961) and 0xe1/255 (about
			// 0.882). No effect is set.
			label.Label.font = FUITool.GetFont(FontStyle.Italic);
			label.transform.localScale = new Vector3(21, 21, 1);
			label.color = new Color(1, 0xf5 / 255f, 0xe1 / 255f);
		}

		// 33
		public static void Font33BoldOutline(FUILabel label)
		{
			// Bold counterpart of Font33Outline: same scale, color and outline, with only the
			// FontStyle different.
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(33, 33, 1);
			label.Label.color = new Color(1, 0xf4 / 255f, 0xc6 / 255f);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 0, 0, 153 / 255.0f);
        }

		// 33
		public static void Font33Outline(FUILabel label)
		{
			// Font33OutlineSpx20 matches this preset except for its FVector2(20) font argument.
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(33, 33, 1);
			label.Label.color = new Color(1, 0xf4 / 255f, 0xc6 / 255f);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 0, 0, 153 / 255.0f);
		}

		// 30
		public static void Font30Outline(FUILabel label)
		{
			// Same color and half-transparent black outline as the 33 presets, at scale 30.
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.Label.color = new Color(1, 0xf4 / 255f, 0xc6 / 255f);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 0, 0, 153 / 255.0f);
		}
		
		//33 偏移20px
		public static void Font33OutlineSpx20(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal, new FVector2(20));
			label.transform.localScale = new Vector3(33, 33, 1);
			label.Label.color = new Color(1, 0xf4 / 255f, 0xc6 / 255f);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 0, 0,  153 / 255.0f);
		}
		
		public static void Font27(FUILabel label)
		{
			// Font and scale only. Font27Spx20 below adds the FVector2(20) lookup, the color and
			// the outline.
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(27, 27, 1);
		}
		
		public static void Font27Spx20(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal, new FVector2(20));
			label.transform.localScale = new Vector3(27, 27, 1);
			
			label.Label.color = new Color(1,0xf4/255f,0xc6/255f);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 0, 0,  153 / 255.0f);
		}

		
		public static void Font18Italic(FUILabel label)
		{
			// The outline color 0, 135/255, 41/255 (about 0, 0.529, 0.161) is at full alpha.
			// Font24ItalicOutline repeats this whole preset at scale 24.
			label.Label.font = FUITool.GetFont(FontStyle.Italic);
			label.transform.localScale = new Vector3(18, 18, 1);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 135/255.0f, 41/255.0f);
			label.color = new Color(1, 0xf5 / 255f, 0xe1 / 255f);
		}

		public static void Font18Bold(FUILabel label)
		{
			// The font and color go to Label and the scale to the transform, so the order of these
			// three writes does not change the result.
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.Label.color = new Color(228 / 255.0f, 159 / 255.0f, 84 / 255.0f);
			label.transform.localScale = new Vector3(18, 18, 1);
		}

		public static void Font24BoldItalic(FUILabel label)
		{
			// The BoldAndItalic font is requested with FVector2(5), not the 20 used by the Spx20
			// presets.
			label.Label.font = FUITool.GetFont(FontStyle.BoldAndItalic,new FVector2(5));
			// 254/255, 229/255, 169/255 comes to about 0.996, 0.898, 0.663. Later presets that use
			// the same triple all write it through label.color.
			label.Label.color = new Color(254 / 255.0f, 229 / 255.0f, 169 / 255.0f);
			label.transform.localScale = new Vector3(24, 24, 1);
		}

		public static void Font21RGB1(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(21, 21, 1);
			// Font21 plus the 0xf4/0xc6 text color, with no outline.
			label.Label.color = new Color(1,0xf4/255f,0xc6/255f);
		}

		public static void Font24ItalicOutline(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Italic);
			label.transform.localScale = new Vector3(24, 24, 1);
			label.Label.effectStyle = UILabel.Effect.Outline;
			label.Label.effectColor = new Color(0, 135 / 255.0f, 41 / 255.0f);
			label.color = new Color(1, 0xf5 / 255f, 0xe1 / 255f);
		}

		public static void Font39BoldOutline(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(39, 39, 1);
			label.Label.effectStyle = UILabel.Effect.Outline;
			// The outline is 38/255 on each channel, about 0.149, at full alpha.
			label.Label.effectColor = new Color(38 / 255.0f, 38 / 255.0f, 38 / 255.0f);
			label.color = new Color(254/255.0f, 229/255.0f, 169/255.0f);
		}

		//25红色
		public static void Font25Red(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(25, 25, 1);
			// Red is 1, with green and blue at 30/255, about 0.118. Font30Bold and
			// Font30Bold_255_30_30 set the same values at scale 30.
			label.color = new Color(1, 30/255.0f, 30/255.0f);
		}

		//25Bold
		public static void Font25Bold(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(25, 25, 1);
		}

		public static void Font30Bold(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color =new Color(1, 30/255.0f, 30/255.0f);
		}

		public static void Font21No245_229_169(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(21, 21, 1);
			// For the presets whose names end in three numbers, those numbers match the channel
			// values used here, each divided by 255, so 245 becomes about 0.961.
			label.color = new Color(245.0f / 255.0f, 229.0f / 255.0f, 169.0f / 255.0f);
		}

		public static void Font21Bold228_159_84(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(21, 21, 1);
			// Font21Bold_228_159_84 further down sets the same font, scale and color.
			label.color = new Color(228 / 255.0f, 159 / 255.0f, 84 / 255.0f);
		}

		public static void Font21No148_123_102(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(21, 21, 1);
			label.color = new Color(148.0f / 255.0f, 123.0f / 255.0f, 102.0f / 255.0f);
		}

		public static void Font21BoldItalic228_159_84(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.BoldAndItalic);
			label.transform.localScale = new Vector3(21, 21, 1);
			label.color = new Color(228 / 255.0f, 159 / 255.0f, 84 / 255.0f);
		}

		public static void Font25BoldItalic254_229_169(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.BoldAndItalic);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(254 / 255.0f, 229 / 255.0f, 169 / 255.0f);
		}

		public static void Font25Orange(FUILabel label)
		{
			// Bold font at 25 with color 1, 119/255, 37/255 (about 1, 0.467, 0.145).
			// Font30Bold_255_119_37 uses the same color at 30.
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(255 / 255.0f, 119 / 255.0f, 37 / 255.0f);
		}

		public static void Font25Normal_254_229_169(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(254 / 255.0f, 229 / 255.0f, 169 / 255.0f);
		}

		public static void Font25Egg(FUILabel label)
		{
			// Bold font at 25 with 228, 159, 84 over 255. Font25Normal_228_159_84 has the same
			// color with the Normal font.
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(228 / 255.0f, 159 / 255.0f, 84 / 255.0f);
		}

		public static void Font30Bold_255_119_37(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = new Color(255 / 255.0f, 119 / 255.0f, 37 / 255.0f);
		}

		public static void Font25Bold_254_229_169(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(254 / 255.0f, 229 / 255.0f, 169 / 255.0f);
		}

		public static void Font25Normal_228_154_84(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(25, 25, 1);
			// Green here is 154/255, not the 159/255 used by the _228_159_84 presets.
			label.color = new Color(228 / 255.0f, 154 / 255.0f, 84 / 255.0f);
		}

		public static void Font25Bold_228_154_84(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(228 / 255.0f, 154 / 255.0f, 84 / 255.0f);
		}

		public static void Font21Normal_254_229_169(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(21, 21, 1);
			label.color = new Color(254 / 255.0f, 229 / 255.0f, 169 / 255.0f);
		}

		public static void Font21Bold_228_159_84(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(21, 21, 1);
			label.color = new Color(228/255.0f, 159/255.0f, 84/255.0f);
		}

		public static void Font25Normal_228_159_84(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Normal);
			label.transform.localScale = new Vector3(25, 25, 1);
			label.color = new Color(228 / 255.0f, 159 / 255.0f, 84 / 255.0f);
		}

		public static void Font30Bold_83_254_155(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = new Color(83 / 255.0f, 254 / 255.0f, 155 / 255.0f);
		}

		public static void Font30Bold_255_30_30(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = new Color(255 / 255.0f, 30 / 255.0f, 30 / 255.0f);
		}

		public static void Font30Bold_74_244_255(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = new Color(74 / 255.0f, 244 / 255.0f, 255 / 255.0f);
		}

		public static void Font30Bold_228_103_255(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = new Color(228 / 255.0f, 103 / 255.0f, 255 / 255.0f);
		}
		
		public static void Font30NormalBlack(FUILabel label)
		{
			// Bold font at 30 with Unity's Color.black, which is 0, 0, 0 at alpha 1.
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = Color.black;
		}

		public static void Font30Bold_254_229_169(FUILabel label)
		{
			label.Label.font = FUITool.GetFont(FontStyle.Bold);
			label.transform.localScale = new Vector3(30, 30, 1);
			label.color = new Color(254 / 255.0f, 229 / 255.0f, 169 / 255.0f);
		}

		/// <summary>
		/// Each of the 43 presets above appears once, and an index selects one: entry 0 is Font21,
		/// 1 is Font24Outline and 2 is Font21Italic. The order differs from the declaration order
		/// above. Anything that picks a style by position depends on it, so appending keeps
		/// existing indices, while inserting or reordering shifts the style that later indices
		/// apply. Valid indices run 0 to 42, and 43 throws IndexOutOfRangeException.
		/// </summary>
		public static StyleHandle[] FontList = {
			Font21,
			Font24Outline,
			Font21Italic,
			Font33BoldOutline,
			Font27,
			Font33Outline,
			Font18Italic,
			Font18Bold,
			Font24BoldItalic,
			Font21RGB1,
			Font30Outline,
			Font24,
			Font24ItalicOutline,
			Font39BoldOutline,
			Font21Bold,
			Font25Red,
			Font25Bold,
			Font30Bold,
			Font27Spx20,
			Font24Spx20,
			Font33OutlineSpx20,
			Font24OutlineRGB,
			Font21No245_229_169,
			Font21Bold228_159_84,
			Font21No148_123_102,
			Font21BoldItalic228_159_84,
			Font25BoldItalic254_229_169,
			Font25Orange,
			Font25Normal_254_229_169,
			Font25Egg,
			Font30Bold_255_119_37,
			Font25Bold_254_229_169,
			Font25Normal_228_154_84,
			Font21Normal_254_229_169,
			Font21Bold_228_159_84,
			Font30Bold_83_254_155,
			Font30Bold_255_30_30,
			Font25Normal_228_159_84,
			Font30Bold_74_244_255,
			Font30Bold_228_103_255,
			Font25Bold_228_154_84,
			Font30NormalBlack,
			Font30Bold_254_229_169
		};
	}
}
