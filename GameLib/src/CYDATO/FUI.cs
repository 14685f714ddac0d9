/*
 * Builds NGUI-backed sprites, labels, buttons and panels through static factory methods, and keeps
 * a process-wide table of original texture sizes keyed by name. The factories share one placement
 * convention: an FVector4 whose X and Y are a scale, applied only when both are positive, and
 * whose Z and W are a local position with z set to 0. TextureOriginSizeDictionary reads the size
 * table from JSON bytes with Init, answers GetSize lookups with a fallback to the caller's size,
 * and writes merged tables to disk with ToFile.
 */
using UnityEngine;
using System;
using LitJson;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace CYDATO
{
    public class FUI
    {
        /// <summary>
        /// NGUI's pivots under the names the chat windows, UIVenusLove and UIMomentLoad use.
        /// </summary>
        public static class Pivot
        {
            public const UIWidget.Pivot LeftTop = UIWidget.Pivot.TopLeft, Left = UIWidget.Pivot.Left, Center = UIWidget.Pivot.Center, Bottom = UIWidget.Pivot.Bottom;
        }

        /// <summary>
        /// Creation errors are logged and become a null result, unlike the other factories here,
        /// which let exceptions through. Example: scalPos (0, 2, 10, -5) keeps the scale as
        /// created, because X is not positive, and moves the sprite to (10, -5, 0).
        /// </summary>
        public static FUISprite SpriteWithId(GameObject parent, int icon, UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft, FVector4 scalPos = null)
        {
            try
            {
                FUISprite sp = FUISprite.Create(parent, icon, pivot);
                if (scalPos != null && sp != null)
                {
                    if (scalPos.X > 0 && scalPos.Y > 0) sp.LocalScal = new Vector3(scalPos.X, scalPos.Y,1);
                    sp.LocalPosition = new Vector3(scalPos.Z, scalPos.W);
                }

                return sp;
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// pos goes to FUILabel unchanged, so what a null pos means is decided by that constructor.
        /// </summary>
        public static FUILabel Label(GameObject parent, string text, int fontID, UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft, FVector2 pos = null)
        {
            return new FUILabel(parent, text, fontID, pos, pivot);
        }
        // a position with the default pivot, as the tower's pages and UIBattleFinishReward pass it
        public static FUISprite SpriteWithId(GameObject parent, int icon, FVector4 scalPos)
        {
            return SpriteWithId(parent, icon, UIWidget.Pivot.TopLeft, scalPos);
        }
        public static FUILabel Label(GameObject parent, string text, int fontID, FVector2 pos)
        {
            return Label(parent, text, fontID, UIWidget.Pivot.TopLeft, pos);
        }

        /// <summary>
        /// A null scalPos keeps whatever scale and position the FUIButton constructor gives the
        /// button.
        /// </summary>
        public static FUIButton OneSpriteButtonWidthId(GameObject parent, int icon, FVector4 scalPos = null)
        {
            FUIButton btn = new FUIButton(parent, icon);
            if (scalPos != null)
            {
                if(scalPos.X>0 && scalPos.Y>0)btn.LocalScal = new Vector3(scalPos.X, scalPos.Y,1);
                btn.LocalPosition = new Vector3(scalPos.Z, scalPos.W);
            }
            return btn;
        }

        /// <summary>
        /// Only the position is set here, with z forced to 0. The text's look comes from fontID
        /// inside FUIButton.
        /// </summary>
        public static FUIButton LabelButton(GameObject parent,string text,int fontID,FVector2 pos = null)
        {
            FUIButton btn = new FUIButton(parent,text,fontID);

            if (pos != null)
            {
                btn.LocalPosition = new Vector3(pos.X, pos.Y,0);
            }
            return btn;
        }

        /// <summary>
        /// Uses the same placement rule as the single-sprite factory. backIcon and frontIcon are
        /// passed to FUIButton in that order.
        /// </summary>
        public static FUIButton TwoSpriteButtonWidthId(GameObject parent, int backIcon, int frontIcon, FVector4 scalPos = null)
        {
            FUIButton btn = new FUIButton(parent, backIcon, frontIcon);
            if (scalPos != null)
            {
               if (scalPos.X > 0 && scalPos.Y > 0) btn.LocalScal = new Vector3(scalPos.X, scalPos.Y,1);
                btn.LocalPosition = new Vector3(scalPos.Z, scalPos.W);
            }

            return btn;
        }

        /// <summary>
        /// The front sprite is hidden unless frontActive is true, so by default only the back and
        /// middle sprites show. The button must expose a FrontSprite for this to run.
        /// </summary>
        public static FUIButton ThreeSpriteButtonWidthId(GameObject parent, int backIcon, int middleIcon, int frontIcon,
            bool frontActive = false, FVector4 scalPos = null)
        {
            FUIButton btn = new FUIButton(parent, backIcon, middleIcon, frontIcon);
            if (scalPos != null)
            {
                if (scalPos.X > 0 && scalPos.Y > 0) btn.LocalScal = new Vector3(scalPos.X, scalPos.Y,1);
                btn.LocalPosition = new Vector3(scalPos.Z, scalPos.W);
            }
            if (!frontActive) btn.FrontSprite.Active = false;

            return btn;
        }

        /// <summary>
        /// The label is a child of the button's GameObject with a top-left pivot, so
        /// offsetWithCenter is measured inside the button. It is returned so the caller can change
        /// it later.
        /// </summary>
        public static FUILabel AddLabelToButton(FUIButton button, string text, int fontId, FVector2 offsetWithCenter = null)
        {
            FUILabel newLabel = new FUILabel(button.GameObj, text, fontId, offsetWithCenter, UIWidget.Pivot.TopLeft);
            button.setLabelOnlyStyle(newLabel);

            return newLabel;
        }

        /// <summary>
        /// The name is built from the icon id, so icon 42 gives "new sprite panel 42", and panels
        /// with the same icon share a name.
        /// </summary>
        public static FUIPanel SpritePanelWidthId(GameObject parent, int icon, FVector4 scalPos = null)
        {
            FUIPanel panel = new FUIPanel(parent, "new sprite panel " + icon, icon);
            if (scalPos != null)
            {
                if (scalPos.X > 0 && scalPos.Y > 0) panel.LocalScal = new Vector3(scalPos.X, scalPos.Y,1);
                panel.LocalPosition = new Vector3(scalPos.Z, scalPos.W);
            }
            return panel;
        }

        /// <summary>
        /// Unlike the other factories, scalPos is required: a null value throws. Its X and Y are
        /// used as the scale even when zero or negative.
        /// </summary>
        public static FUIPanel NoSpritePanel(GameObject parent, string panelName, FVector4 scalPos)
        {
            FUIPanel panel = new FUIPanel(parent, panelName, new Vector3(scalPos.X, scalPos.Y, 1));
            panel.LocalPosition = new Vector3(scalPos.Z, scalPos.W);
            return panel;
        }
    }
     
    /// <summary>
    /// A width and height pair stored per texture name, serialised as a JSON object with Width and
    /// Height keys.
    /// </summary>
    [Serializable]
    public class TextureOriginSize
    {
        int hl;
        int hm;
        public int Width
        {
            get { return hl; }
            set { hl = value; }
        }
        public int Height
        {
            get { return hm; }
            set { hm = value; }
        }

        public TextureOriginSize()
        { }

        public TextureOriginSize(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        } 
                
        /// <summary>
        /// A missing key, or a value LitJson cannot cast to int, throws inside the try. The error
        /// is logged and the method returns null, and buildFromFile skips null entries.
        /// </summary>
        public static TextureOriginSize FromJsonData(JsonData jd)
        {
            try
            {
                TextureOriginSize ret = new TextureOriginSize();
                ret.Width = (int)jd["Width"];
                ret.Height = (int)jd["Height"];

                return ret;
            }
            catch (Exception ex)
            {
                string str = ex.ToString();
                Debug.LogError(str);
            }
            return null;
        }

        /// <summary>
        /// Produces an object with Width and Height members, the same shape FromJsonData reads, so
        /// a round trip keeps both values.
        /// </summary>
        public JsonData ToJsonData()
        {
            try
            {
                JsonData retObj = new JsonData();

                retObj["Width"] = new JsonData(this.Width);
                retObj["Height"] = new JsonData(this.Height);

                return retObj;
            }
            catch (Exception ex)
            {
                string str = ex.ToString();
                Debug.LogError(str);
            }
            return null;
        }
    }

    /// <summary>
    /// Holds the static name-to-size table for the whole process. instance_ stays null until Init
    /// runs, and GetSize copes with that by falling back.
    /// </summary>
    public  class TextureOriginSizeDictionary
    {
        static Dictionary<string, TextureOriginSize> instance_ = null;
        static readonly string iconTextureOriginSizeFileName_ = "texOriginSizes.txt";

        public static string SaveFileNameOnly
        {
            get { return iconTextureOriginSizeFileName_; }
        }

        /// <summary>
        /// Requires that Init has run, because instance_ is enumerated directly. Each entry is
        /// copied as a new object, and Dictionary.Add throws if dic already holds one of the same
        /// keys.
        /// </summary>
        public static void CloneData(ref Dictionary<string, TextureOriginSize> dic)
        {
            foreach (var kv in instance_)
            {
                TextureOriginSize val = kv.Value;
                dic.Add(kv.Key, new TextureOriginSize(val.Width, val.Height));
            }
        }

        /// <summary>
        /// When the output file exists and cleanBuildOrDifferBuild is false, the file's entries are
        /// merged into dc and replace dc's values for the same keys, so sizes already on disk win.
        /// Otherwise the old file is deleted and dc is written alone. dc itself is changed by the
        /// merge. Example: dc {a:10x10} and file {a:20x20, b:5x5} give {a:20x20, b:5x5} both in dc
        /// and on disk. Failures are logged, not thrown.
        /// </summary>
        public static void ToFile(Dictionary<string, TextureOriginSize> dc, string outputFile,
            bool cleanBuildOrDifferBuild)
        {
            try
            {
                // Creates the target folder first, so the StreamWriter below does not fail on a
                // missing directory.
                Directory.CreateDirectory(Path.GetDirectoryName(outputFile));
                Dictionary<string, TextureOriginSize> dcLocal = null;
                if (File.Exists(outputFile) && !cleanBuildOrDifferBuild)
                {
                    // dcLocal starts null, which is what makes buildFromFile parse into it.
                    buildFromFile(File.ReadAllBytes(outputFile), ref dcLocal);
                }
                else
                {
                    File.Delete(outputFile);
                }

                if (null != dcLocal)
                {
                    foreach (var kv in dcLocal)
                    {
                        try
                        {
                            dc[kv.Key] = kv.Value;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // With append false, any file left in place is overwritten. Entries whose
                // ToJsonData returns null are left out.
                using (StreamWriter sw = new StreamWriter(outputFile,false ,Encoding.UTF8))
                {
                    JsonWriter jw = new JsonWriter(sw);
                    jw.PrettyPrint = true;
                    JsonData elements = new JsonData();
                    foreach (var kv in dc)
                    {
                        JsonData texSizeAddition = kv.Value.ToJsonData();
                        if (null != texSizeAddition)
                        {
                            elements[kv.Key] = texSizeAddition;
                        }
                    }

                    JsonMapper.ToJson(elements, jw);
                    sw.Close();
                }
            }
            catch (System.Exception ex)
            {
                string str = ex.ToString();
                Debug.LogError(str);
            }
        }

        /// <summary>
        /// buildFromFile only fills a null dictionary, so a second Init keeps the first table and
        /// ignores the new bytes.
        /// </summary>
        public static void Init(byte[] textureOriginSizeFileContent)
        {
            buildFromFile(textureOriginSizeFileContent, ref instance_);
        }

        /// <summary>
        /// Parses a JSON object that maps names to Width and Height into dic, but only when dic is
        /// null on entry; a non-null dic is left as it is. Entries that fail to convert are
        /// skipped. If parsing throws before anything is built, dic becomes an empty dictionary, so
        /// callers get either a table or an empty one.
        /// </summary>
        public static void buildFromFile(byte[] textureOriginSizeFileContent, ref Dictionary<string, TextureOriginSize> dic)
        {
            try
            {
                if (null == dic)
                {
                    using (MemoryStream fs = new MemoryStream(textureOriginSizeFileContent))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            JsonReader jr = new JsonReader(sr);
                            JsonData jsondata = JsonMapper.ToObject(jr);

                            dic = new Dictionary<string, TextureOriginSize>();
                            foreach (var item in jsondata.Inst_Object)
                            {
                                TextureOriginSize val = TextureOriginSize.FromJsonData(item.Value);
                                if (null != val) dic[item.Key] = val;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (null == dic)
                {
                    dic = new Dictionary<string, TextureOriginSize>();
                }
                string str = ex.ToString();
                Debug.LogError(str);
            }
        }

        /// <summary>
        /// Returns the stored entry itself, so changing its fields changes the shared table. For a
        /// missing name the caller's size is rounded by Convert.ToInt32 to the nearest integer,
        /// with halves going to the even neighbour: 12.5 gives 12 and 13.5 gives 14.
        /// </summary>
        public static TextureOriginSize GetSize(string name, float width, float height)
        {
            TextureOriginSize texinfo = null;
            if (instance_ != null && instance_.TryGetValue(name, out texinfo))
            {
                return texinfo;
            }
            return new TextureOriginSize(Convert.ToInt32(width), Convert.ToInt32(height));
        }


        /// <summary>
        /// Does the same lookup as the float overload. The fallback is a fresh object on each call
        /// and is never stored in the table.
        /// </summary>
        public static TextureOriginSize GetSize(string name, int width, int height)
        {

            TextureOriginSize texinfo = null;
            if (instance_ != null && instance_.TryGetValue(name, out texinfo))
            {
                return texinfo;
            }
            return new TextureOriginSize(width, height);
        }
    }
}
