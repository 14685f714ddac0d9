/*
 * Wraps an NGUI UILabel created from FUITool's label prefab under a given parent, and exposes its
 * settings through properties that fall back to defaults when no label exists. The size held in
 * localScal is cached and measured lazily: setters that can change the rendered size (text, scale,
 * line width, line count, password) raise isChange, and the LocalScal getter measures again on its
 * next read. Text width is estimated by counting half-width units. The two SubLabel methods use
 * that estimate to cut an over-wide label into pieces, either filling a list with new labels or
 * keeping the head and returning the rest, which is how FUILeftRowLayout wraps labels.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
#pragma warning disable CS0618
#pragma warning disable CS0626
#pragma warning disable CS0114
#pragma warning disable UNT0014
namespace CYDATO
{
    public class FUILabel:FUIBase
    {
        
        /// <summary>
        /// Style ID applied through FontID; labels split off by SubLabel are created with it, and
        /// it stays 0 for labels built from a font style instead of an ID.
        /// </summary>
        private int mStyle = 0;
        
        /// <summary>
        /// Raised by setters that can change the label's measured size, and cleared when LocalScal
        /// measures again.
        /// </summary>
        private bool isChange = false;
        
        private UILabel label;
        
        
        private GameObject GameObj
        {
            get
            {
                return null;
            }
        }
        
        public UILabel Label
        {
            get
            {
                return label;
            }
        }
        
        public override Vector3 LocalScal
        {
            get
            {
                // Measures only when a size-affecting setter has run since the last measurement;
                // otherwise returns the value cached by the constructor or by the previous read.
                if (isChange)
                {
                    localScal = getLocalScal(gameObj);
                    isChange = false;
                }
                return localScal;
            }
        }
        
        public override UIWidget.Pivot Pivot
        {
            get
            {
                return label.pivot;
            }
            set
            {
                label.pivot = value;
                // The new pivot changes which point of the text sits at the transform, so x and y
                // are reset to the parent's origin while the label's z is kept.
                transform.localPosition = new Vector3(0, 0, label.transform.localPosition.z);
            }
        }
        
        GameObject GetAnchor(UIWidget.Pivot p)
        {
            return null;
        }
        
        public Vector3 LabelScal
        {
            get
            {
                if (label != null)
                {
                    return label.transform.localScale;
                }
                return Vector3.zero;
            }
            set
            {
                if (label != null)
                {
                    // z is always forced to 1, and raising isChange makes the next LocalScal read
                    // measure the new size.
                    label.transform.localScale = new Vector3(value.x, value.y, 1);
                    isChange = true;
                }
            }
        }
        
        public int Depth
        {
            get
            {
                if (label != null)
                {
                    return label.depth;
                }
                return 0;
            }
            set
            {
                if (label != null)
                {
                    label.depth = value;
                }
            }
        }
        
        public UIFont Font
        {
            get
            {
                if (label != null)
                {
                    return label.font;
                }
                return null;
            }
            set
            {
                if (label != null)
                {
                    label.font = value;
                }
            }
        }
        
        public int MaxWidth
        {
            get
            {
                if (label != null)
                {
                    return label.lineWidth;
                }
                return 0;
            }
            set
            {
                if (label != null)
                {
                    label.lineWidth = value;
                    isChange = true;
                }
            }
        }
        
        public int MaxLineCount
        {
            get
            {
                if (label != null)
                {
                    return label.maxLineCount;
                }
                return 0;
            }
            set
            {
                if (label != null)
                {
                    label.maxLineCount = value;
                    isChange = true;
                }
            }
        }
        
        public bool Password
        {
            get
            {
                if (label != null)
                {
                    return label.password;
                }
                return false;
            }
            set
            {
                if (label != null)
                {
                    label.password = value;
                    isChange = true;
                }
            }
        }
        
        public UILabel.Effect EffectStyle
        {
            get
            {
                if (label != null)
                {
                    return label.effectStyle;
                }
                return UILabel.Effect.None;
            }
            set
            {
                if (label != null)
                {
                    label.effectStyle = value;
                    
                }
            }
        }
        
        public Color color
        {
            get
            {
                if (label != null)
                {
                    return label.color;
                }
                return Color.white;
            }
            set
            {
                if (label != null)
                {
                    label.color = value;
                    
                }
            }
        }
        
        public float Alpha
        {
            get
            {
                if (label != null)
                {
                    return label.alpha;
                }
                return 1.0f;
            }
            set
            {
                if (label != null)
                {
                    label.alpha = value;
                    
                }
            }
        }
        
        public Color EffectColor
        {
            get
            {
                if (label != null)
                {
                    return label.effectColor;
                }
                return Color.white;
            }
            set
            {
                if (label != null)
                {
                    label.effectColor = value;
                    
                }
            }
        }
        
        public string text
        {
            get
            {
                if (label != null)
                {
                    // Returns the text with NGUI symbol markup removed, so it can differ from the
                    // string that was assigned; it is empty when there is no label.
                    return NGUITools.StripSymbols(label.text);
                }
                return "";
            }
            set
            {
                if (label != null)
                {
                    label.text = value;
                    isChange = true;
                }
            }
        }
        
        public int FontID
        {
            get
            {
                return mStyle;
            }
            set
            {
                if (label != null)
                {
                    mStyle = value;
                    // The label is passed by ref, so the style call may replace the field; the
                    // style is stored only when a label exists.
                    FUITool.cydaToBase.SetLabel(ref this.label, transform, mStyle);
                }
            }
        }
        
        /// <summary>
        /// Counts half-width units. After NGUI markup is stripped, the string is encoded as UTF-16
        /// little-endian; each code unit adds 1 for its low byte and 1 more when its high byte is
        /// nonzero. Characters below U+0100 therefore count 1 and others count 2, so "a中" gives 1 +
        /// 2 = 3. A string that is empty after stripping gives 0.
        /// </summary>
        public static int GetStringSize(string str)
        {
            str = NGUITools.StripSymbols(str);
            if (string.IsNullOrEmpty(str)) return 0;
            else
            {
                byte[] byteArray = UnicodeEncoding.Unicode.GetBytes(str);
                int num = 0;
                for (int i = 0; i < byteArray.GetLength(0); i++)
                {
                    if (i % 2 == 0)
                    {
                        num++;
                    }
                    else
                    {
                        if (byteArray[i] > 0)
                        {
                            num++;
                        }
                    }
                }
                return num;
            }
        }
        
        /// <summary>
        /// Turns the unit count into a width, each unit being half of scalx, the width of a
        /// two-unit character. Both branches equal count * scalx / 2; with the default 21, a count
        /// of 3 gives 1 * 21 + 10.5 = 31.5.
        /// </summary>
        public float StringWidth(string text, float scalx = 21)
        {
            
            if (string.IsNullOrEmpty(text)) return 0;
            int count = GetStringSize(text);
            if (count % 2 == 0)
            {
                return count / 2.0f * scalx;
            }
            else
            {
                return (count - 1) / 2.0f * scalx + scalx / 2;
            }
        }
        
        /// <summary>
        /// Splits this label into pieces no wider than width and appends them to list in text
        /// order. If the text already fits, or width is under half a character, this label itself
        /// is added. Otherwise new labels are created under the same parent with the same style and
        /// pivot, and this one is destroyed.
        /// </summary>
        public void SubLabel(List<FUILabel> list, float width)
        {
            if (label == null || string.IsNullOrEmpty(label.text)) return;
            if (width < LabelScal.x / 2 || StringWidth(label.text, LabelScal.x) <= width)
            {
                list.Add(this);
            }
            else
            {
                // A two-unit character is LabelScal.x wide, so about this many characters fit. The
                // search starts one below and grows the prefix until it first overflows. For
                // example, with width 100, LabelScal.x 20 and only two-unit characters, begin is
                // 5; prefixes of 4 and 5 characters (80, 100) fit and 6 (120) overflows, so i
                // stops at 6.
                int begin = Mathf.RoundToInt(width / LabelScal.x);
                
                
                for (int i = begin - 1, len = label.text.Length; i <= len; i++)
                {
                    string tempStr = label.text.Substring(0, i);
                    if (StringWidth(tempStr, LabelScal.x) > width)
                    {
                        
                        
                        
                        // The prefix drops the character that overflowed, so it is the longest
                        // prefix that fits, but holds at least one character; the rest is split
                        // again recursively.
                        int cut = Mathf.Max(i - 1, 1);
                        FUILabel newLabel = new FUILabel(transform.parent.gameObject, label.text.Substring(0, cut), mStyle, Pivot);
                        list.Add(newLabel);
                        // Nothing remains when the head took the whole text; otherwise the rest is
                        // split the same way, and its pieces land after the head so the list keeps
                        // text order.
                        if (cut < len)
                        {
                            FUILabel remainLabel = new FUILabel(transform.parent.gameObject, label.text.Substring(cut), mStyle, Pivot);
                            remainLabel.SubLabel(list, width);
                        }
                        // This label's content now lives in the new pieces, so its own object is
                        // removed.
                        Destroy();
                        break;
                    }
                }
                isChange = true;
                
            }
        }
        
        /// <summary>
        /// Cuts this label down to the longest prefix that fits width and returns a new label under
        /// the same parent holding the rest. It returns null when nothing needs cutting: no text,
        /// the text fits, or width is under half a character. With the search traced above, width
        /// 100 keeps 5 two-unit characters of width 20 and returns the remainder.
        /// </summary>
        public FUILabel SubLabel(float width)
        {
            if (label == null || string.IsNullOrEmpty(label.text)) return null;
            else if (width < LabelScal.x / 2 || StringWidth(label.text, LabelScal.x) <= width)
            {
                return null;
            }
            else
            {
                int begin = Mathf.RoundToInt(width / LabelScal.x);
                
                for (int i = begin - 1, len = label.text.Length; i <= len; i++)
                {
                    string tempStr = label.text.Substring(0, i);
                    if (StringWidth(tempStr, LabelScal.x) > width)
                    {
                        
                        // There is no one-character minimum here: if the first character already
                        // overflows, this label is left empty and the returned label holds the
                        // whole text. The text setter raises isChange, so the shortened size is
                        // measured again.
                        FUILabel remainLabel = new FUILabel(transform.parent.gameObject, label.text.Substring(i - 1), mStyle, Pivot);
                        text = label.text.Substring(0, i - 1);
                        return remainLabel;
                        
                    }
                }
                isChange = true;
                return null;
                
            }
        }
        
        void init(GameObject parent,string text,int style,FVector2 localPos,UIWidget.Pivot mPivot)
        {
            // Depth and z are read before the new label joins parent, so they are based only on
            // the widgets already there.
            int depth = NGUITools.CalculateNextDepth(parent);
            float mZdepth = FUISprite.GetWidgetZ(parent.transform, FUISprite.WidgetType.UILable, "");
            this.gameObj = FUITool.ChangeParent(FUITool.InstanceLabel(), parent);
            this.gameObj.name = style.ToString();
            label = gameObj.GetComponent<UILabel>();
            // Must follow the assignment of label, since the FontID setter does nothing while
            // label is null.
            FontID = style;
            label.text = text;
            label.pivot = mPivot;
            label.depth = depth;
            if (localPos != null) transform.localPosition = new Vector3(localPos.X, localPos.Y, mZdepth);
            else transform.localPosition = new Vector3(0, 0, mZdepth);
            // Measured after text and pivot are set, so the cached size matches the content.
            localScal = getLocalScal(this.gameObj);
        }
        
        public FUILabel(GameObject parent, string text, int style, FVector2 localPos = null, UIWidget.Pivot mPivot = UIWidget.Pivot.Center)
        {
            init(parent, text, style, localPos, mPivot);
        }
        /// <summary>
        /// 优先
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="text"></param>
        /// <param name="style"></param>
        /// <param name="mPivot"></param>
        /// <param name="localPos"></param>
        public FUILabel(GameObject parent, string text, int style, UIWidget.Pivot mPivot, FVector2 localPos = null)
        {
            // Same as the constructor above with pivot before position; SubLabel's calls that pass
            // a pivot as the fourth argument bind here.
            init(parent, text, style, localPos, mPivot);
        }
        
        /// <summary>
        /// Builds the label from a font style and padding rather than a style ID. The font comes
        /// from FUITool.GetFont, the object's scale is set directly to scal and the colour is
        /// applied, while mStyle stays 0.
        /// </summary>
        public FUILabel(GameObject parent, string text, Vector3 scal, Color color, FVector2 localPos = null, UIWidget.Pivot mPivot = UIWidget.Pivot.Center,
            FontStyle fontStyle = FontStyle.Normal,FVector2 fontPadding = null)
        {
            int depth = NGUITools.CalculateNextDepth(parent);
            
            float mZdepth = FUISprite.GetWidgetZ(parent.transform, FUISprite.WidgetType.UILable, "");
            this.gameObj = FUITool.ChangeParent(FUITool.InstanceLabel(), parent);
            this.gameObj.name = fontStyle.ToString();
            label = gameObj.GetComponent<UILabel>();
            label.font = FUITool.GetFont(fontStyle, fontPadding);
            transform.localScale = scal;
            label.text = text;
            label.pivot = mPivot;
            label.depth = depth;
            label.color = color;
            if (localPos != null) transform.localPosition = new Vector3(localPos.X, localPos.Y, mZdepth);
            else transform.localPosition = new Vector3(0, 0, mZdepth);
            localScal = getLocalScal(this.gameObj);
        }
    }
}
