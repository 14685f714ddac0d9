/*
 * Loads the actor, item and effect assets listed in the CSV tables into the scene, and lays out
 * the icon list on UI panels, so they can be checked by eye. Test first makes sure a main camera
 * exists, then sets up the file list and an AssetLoader on that camera. Each asset group is
 * requested entry by entry with its own load callback. The callbacks share static X/Z counters
 * that put roles, items and effects in separate rows at Z 0, -10 and -20. The UI part builds UIAll
 * panels of up to 30 icons each and keeps them in listUI_, so a later call destroys them before
 * building new ones.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

//
// just for test
public class TestResources
{
    /// <summary>
    /// Flags that choose which asset groups Test loads.
    /// </summary>
    public class TestOptionsStruct
    {
        public bool TestFX;
        public bool TestRole;
        public bool TestItem;
        public bool TestUI;

        public TestOptionsStruct(bool enable)
        {
            TestFX = enable;
            TestRole = enable;
            TestItem = enable;
            TestUI = enable;
        }

        /// <summary>
        /// The parameterless form chains to the bool constructor with true, so all four groups are
        /// on by default.
        /// </summary>
        public TestOptionsStruct() : this(true)
        {
        }
    }

    public static void Test(TestOptionsStruct testOptions)
    {
        {
            //
            // create a camera
            if (Camera.main == null)
            {
                // Camera.main finds cameras tagged MainCamera, so this bare object satisfies the
                // Camera.main lookup on the next lines.
                var topCam = new GameObject();
                var tcam = topCam.AddComponent<Camera>();
                tcam.tag = "MainCamera";
            }
        }

        //
        // DO AS GAME.CS
        GameObject mainCamera = Camera.main.gameObject;
        // The local file list is read from fileList.csv under the persistent data path before any
        // asset is requested.
        FileList.InitLocalFileList(Path.Combine(Application.persistentDataPath, "fileList.csv"));

        // A loader already on the camera is reused, so repeated calls do not add or initialise a
        // second one.
        AssetLoader loader = mainCamera.GetComponent<AssetLoader>();
        //
        // DO AS AssetInitLoader.CreateNow
        if (loader == null)
        {
            loader = mainCamera.AddComponent<AssetLoader>();
            // InitShader returns an iterator, and stepping it to the end in the loop below runs
            // all of its steps now instead of spreading them over frames as a coroutine.
            loader.Init();

            // init shaders
            var ite = loader.InitShader();
            while (ite.MoveNext()) ;
        }



        // Only the role row restarts at the origin on each call; the item and effect counters are
        // not reset here, so later calls keep extending those rows.
        currentPosX_ = 0.0f;
        currentPosZ_ = 0.0f;

        //
        // export all role asset now
        if (testOptions.TestRole)
        {
            Dictionary<uint, ECsvBase> dictECsv = LSingleton<MCsv>.Instance.GetDict<ECsvActorModel>();
            foreach (ECsvBase ecsv in dictECsv.Values)
            {
                // Entries of another type are skipped, and an exception from one entry is
                // swallowed so the remaining entries are still requested.
                try
                {
                    var m = ecsv as ECsvActorModel;
                    if (m == null) continue;
                    // Each asset is requested on its own, with LoadCallback placing whatever the
                    // loader returns.
                    loader.LoadCharacter(new[] { m.asset }, LoadCallback);
                }
                catch (Exception)
                {
                }
            }
        }


        if (testOptions.TestItem)
        {
            //
            // export all item asset now
            Dictionary<uint, ECsvBase> dictECsv = LSingleton<MCsv>.Instance.GetDict<ECsvItemModel>();
            foreach (ECsvBase ecsv in dictECsv.Values)
            {
                try
                {
                    var m = ecsv as ECsvItemModel;
                    if (m == null) continue;
                    loader.LoadItem(new[] { m.asset }, LoadCallbackItem);
                }
                catch (Exception)
                {
                }
            }
        }

        if (testOptions.TestFX)
        {
            //
            // export all Fx asset now
            Dictionary<uint, ECsvBase> dictECsv = LSingleton<MCsv>.Instance.GetDict<ECsvFx>();
            foreach (ECsvBase ecsv in dictECsv.Values)
            {
                try
                {
                    var m = ecsv as ECsvFx;
                    if (m == null) continue;
                    loader.LoadEffect(new[] { m.asset }, LoadCallbackFx);
                }
                catch (Exception)
                {
                }
            }
        }

        if (testOptions.TestUI)
        {
            //
            // create IconInfo first, and create Atlas later
            LSingleton<MIcon>.Instance.InitIconAtlas();


            //
            // export all UI asset in CSV now
            FUITool.Init(new MyFUI() { Loader = loader });

            // destory it first
            foreach (var ui in listUI_)
            {
                ui.DestoryUI();
            }

            listUI_.Clear();

            //
            // get all icon id first
            List<ECsvAtlas_Icon> allIcons = new List<ECsvAtlas_Icon>();
            // The icons are copied into a list that every UIAll panel shares and indexes by its
            // StartIndex.
            var icons = LSingleton<MIcon>.Instance.GetIcons();
            foreach (var icon in icons)
            {
                allIcons.Add(icon);
            }

            //
            // create each UI Panel based on Max UI element count
            int num = LSingleton<MIcon>.Instance.GetIconCount();
            // With 65 icons, i takes 0, 30 and 60, which gives three panels; the last one holds
            // icons 60 to 64 because CreateUI stops at the list end.
            for (int i = 0; i < num; i += (int)UIAll.MaxUIElement)
            {
                var ui = new UIAll();
                ui.IconList = allIcons;
                ui.StartIndex = i;
                ui.CreateUI();
                listUI_.Add(ui);
            }

            //
            // test for guide icon used
            {
                // Loads the newbie-guide panel prefab and atlas through Main.AssetLoader,
                // instantiating and at once destroying a copy of the panel.
                var tmpAssetObj = Main.AssetLoader.LoadLocalUI("NewbieGuide/NewBieDarkPanel", typeof(GameObject)) as GameObject;
                var obj = UnityEngine.Object.Instantiate(tmpAssetObj) as GameObject;
                UnityEngine.Object.Destroy(obj);
                var atlas = Main.AssetLoader.LoadLocalUI("NewbieGuide/HighTipsAtlas", typeof(UIAtlas)) as UIAtlas;
            }
        }
    }


    /// <summary>
    /// Null objects are logged and skipped without using a slot. Each object is instantiated at
    /// -100 on every axis, renamed to the asset's name so Unity's "(Clone)" suffix is dropped, and
    /// then moved to the next role slot, one unit further along X.
    /// </summary>
    private static void LoadCallback(Dictionary<string, UnityEngine.Object> objs)
    {
        foreach (var p in objs)
        {
            if (p.Value == null)
            {
                Debug.LogError("Error Object: " + p.Key);
                continue;
            }

            var objGo = (GameObject)UnityEngine.Object.Instantiate(p.Value, Vector3.one * -100.0f, Quaternion.identity);
            objGo.name = p.Value.name;
            objGo.transform.position = new Vector3(currentPosX_, 0.0f, currentPosZ_);
            currentPosX_++;
        }
    }

    /// <summary>
    /// Works like LoadCallback but uses the item row counters, which start at Z -10.
    /// </summary>
    private static void LoadCallbackItem(Dictionary<string, UnityEngine.Object> objs)
    {
        foreach (var p in objs)
        {
            if (p.Value == null)
            {
                Debug.LogError("Error Object: " + p.Key);
                continue;
            }

            var objGo = (GameObject)UnityEngine.Object.Instantiate(p.Value, Vector3.one * -100.0f, Quaternion.identity);
            objGo.name = p.Value.name;
            objGo.transform.position = new Vector3(currentPosXItem_, 0.0f, currentPosZItem_);
            currentPosXItem_++;
        }
    }

    /// <summary>
    /// Uses the same placement with the effect row at Z -20, and also passes the instance's
    /// transform to LUtil.FixShader before advancing the slot.
    /// </summary>
    private static void LoadCallbackFx(Dictionary<string, UnityEngine.Object> objs)
    {
        foreach (var p in objs)
        {
            if (p.Value == null)
            {
                Debug.LogError("Error Object: " + p.Key);
                continue;
            }

            var objGo = (GameObject)UnityEngine.Object.Instantiate(p.Value, Vector3.one * -100.0f, Quaternion.identity);
            objGo.name = p.Value.name;
            objGo.transform.position = new Vector3(currentPosXFX_, 0.0f, currentPosZFX_);
            LUtil.FixShader(objGo.transform);
            currentPosXFX_++;
        }
    }

    /// <summary>
    /// A single panel shows the slice of IconList that starts at StartIndex, with at most
    /// MaxUIElement icons.
    /// </summary>
    public class UIAll
    {
        public static readonly int MaxUIElement = 30;
        
        public List<ECsvAtlas_Icon> IconList = null;
        public int StartIndex = 0;
        private Vector2 StartPos = new Vector2(0.0f, 0.0f);

        private UIPanel basePanel_ = null;

        public void CreateUI()
        {
            basePanel_ = FUITool.GetAPanel(FUITool.PanelBase, "UIAll" + StartIndex.ToString());
            // The name includes StartIndex so each panel is distinct, and Z is StartIndex/30, so
            // StartIndex 60 gives Z 2 and the panels sit at different depths.
            basePanel_.transform.localPosition = new Vector3(-540.0f, 360.0f, (float)StartIndex / (float)MaxUIElement);

            // The loop stops at the end of the list or after 30 icons, whichever comes first.
            for (int i = StartIndex; i < IconList.Count; ++i)
            {
                if (i >= StartIndex + MaxUIElement) break;

                var d = IconList[i];

                var sprite = FUI.SpriteWithId(basePanel_.gameObject, (int)d.id, UIWidget.Pivot.Top);
                sprite.LocalPosition = StartPos;

                // Icons are placed left to right by each sprite's X scale. Once X passes 1080, the
                // next icon starts a new row 100 units lower.
                StartPos.x += sprite.LocalScal.x;
                if (StartPos.x > 1080.0f)
                {
                    StartPos.x = 0.0f;
                    StartPos.y -= 100.0f;
                }
            }
        }

        public void DestoryUI()
        {
            if (basePanel_ != null)
                UnityEngine.Object.Destroy(basePanel_.gameObject);

            // The reference is cleared, so a second call does nothing.
            basePanel_ = null;
        }
    }

    static private List<UIAll> listUI_ = new List<UIAll>();

    /// <summary>
    /// This adapter is handed to FUITool. UI loads go to the AssetLoader in Loader, and voice
    /// playback does nothing.
    /// </summary>
    private class MyFUI : CYDATOEx {
        public AssetLoader Loader = null;

        public override UnityEngine.Object LoadUI(string name, bool isLoadBack = false)
        {
            return Loader.LoadUI(name, isLoadBack);
        }

        public override void PlayVoice(int voice_type)
        {
        }
    }
    
    /// <summary>
    /// These are the next placement slots for each asset group; each callback adds one to its X for
    /// every object it places.
    /// </summary>
    static private float currentPosX_ = 0.0f;
    static private float currentPosZ_ = 0.0f;

    static private float currentPosXItem_ = 0.0f;
    static private float currentPosZItem_ = -10.0f;

    static private float currentPosXFX_ = 0.0f;
    static private float currentPosZFX_ = -20.0f;
}
