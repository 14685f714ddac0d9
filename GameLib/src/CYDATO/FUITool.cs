using System.Collections.Generic;
using UnityEngine;

namespace CYDATO
{
    /// <summary>
    /// Builds and holds the UI root (the UI camera and one base object per layer) and offers the
    /// helpers every window uses: empty objects, panels, colliders, anchors, fonts, events and
    /// animations.
    /// </summary>
    public static class FUITool
    {
        /// <summary>
        /// Window layers. The value is the z of a window's root under its base, so later layers
        /// sit in front (more negative z is nearer the camera).
        /// </summary>
        public enum PanelType
        {
            MainPanel = 0,
            UIPanel = -1300,
            TipsPanel = -1400,
            ErrorPanel = -1500,
        }

        /// <summary>
        /// Named UI animation ids (rows of the ui animation table).
        /// </summary>
        public enum EUIAnimation
        {
            Large = 7,
        }

        public delegate void OnFingerUpdate();
        /// <summary>
        /// Called once a frame from OnEventUpdate.
        /// </summary>
        public static OnFingerUpdate onFingerUpdate;

        public static CYDATOBase cydaToBase;

        /// <summary>
        /// Names of the root and of the layer bases, which the host's screen reader looks for.
        /// </summary>
        private const string RootName = "UI Root";
        private const string CameraName = "UICamera";

        private static GameObject Root;
        public static Camera Camera;
        public static UICamera UICamera;
        public static GameObject MainBase;
        public static GameObject UIBase;
        public static GameObject TipsBase;
        public static GameObject ErrorBase;
        public static GameObject CacheBase;
        public static GameObject PanelBase;
        public static GameObject LoadBase;

        /// <summary>
        /// Fixed UI height; the width follows the screen's aspect.
        /// </summary>
        private const float UIHeight = 720f;

        private static Dictionary<string, UIFont> fonts = new Dictionary<string, UIFont>();
        private static List<KeyValuePair<UITweener.OnFinished, object>> pendingFinish = new List<KeyValuePair<UITweener.OnFinished, object>>();

        /// <summary>
        /// Registers the game's side and builds the UI root: a camera with the UICamera and under
        /// it one base per layer. A root left by an earlier start is replaced.
        /// </summary>
        public static void Init(CYDATOBase baseImpl)
        {
            cydaToBase = baseImpl;
            fonts.Clear();
            pendingFinish.Clear();

            GameObject old = GameObject.Find(RootName);
            if (old != null)
                UnityEngine.Object.DestroyImmediate(old);

            Root = new GameObject(RootName);
            UnityEngine.Object.DontDestroyOnLoad(Root);
            Root.AddComponent<IFEventUpdate>();

            GameObject camObj = AddEmptyObject(Root, CameraName);
            Camera = camObj.AddComponent<Camera>();
            Camera.orthographic = true;
            UICamera = camObj.AddComponent<UICamera>();

            MainBase = AddEmptyObject(camObj, "MainBase");
            UIBase = AddEmptyObject(camObj, "UIBase");
            TipsBase = AddEmptyObject(camObj, "TipsBase");
            ErrorBase = AddEmptyObject(camObj, "ErrorBase");
            PanelBase = AddEmptyObject(camObj, "PanelBase");
            LoadBase = AddEmptyObject(camObj, "LoadBase");
            CacheBase = AddEmptyObject(camObj, "CacheBase");
        }

        /// <summary>
        /// Runs once a frame (from IFEventUpdate on the root).
        /// </summary>
        public static void OnEventUpdate()
        {
            if (pendingFinish.Count > 0)
            {
                var list = new List<KeyValuePair<UITweener.OnFinished, object>>(pendingFinish);
                pendingFinish.Clear();
                foreach (var kv in list)
                    kv.Key(null, kv.Value);
            }
            if (onFingerUpdate != null)
                onFingerUpdate();
        }

        /// <summary>
        /// A scene change takes the windows of the UI and tips layers away, as the level load
        /// takes a scene's panels (the root here is kept across loads for the layers' sake); the
        /// opening's skip button (CScene.SetSkipFirstMovie, in PanelBase) goes with its scene too.
        /// </summary>
        public static void OnChangeScene()
        {
            DestoryPanel(PanelType.UIPanel);
            DestoryPanel(PanelType.TipsPanel);
            Transform pass = PanelBase != null ? PanelBase.transform.Find("pass button") : null;
            if (pass != null)
                UnityEngine.Object.DestroyImmediate(pass.gameObject);
            if (cydaToBase != null)
                cydaToBase.OnChangeScene();
        }

        /// <summary>
        /// Plays UI animation animId on tran. When the id starts no tween, onFinish still runs, on
        /// the next frame, with a null tween, unless tran is destroyed by then (as a tween on it
        /// would be).
        /// </summary>
        public static int UIAnimation(Transform tran, uint animId = 0, UITweener.OnFinished onFinish = null, object arg = null)
        {
            int ret = 0;
            if (cydaToBase != null)
                ret = cydaToBase.UIAnimation(tran, animId, onFinish, arg);
            if (ret == 0 && onFinish != null)
                pendingFinish.Add(new KeyValuePair<UITweener.OnFinished, object>((t, a) => { if (tran != null) onFinish(t, a); }, arg));
            return ret;
        }

        public static int UIAnimation(Transform tran, EUIAnimation anim, UITweener.OnFinished onFinish = null, object arg = null)
        {
            return UIAnimation(tran, (uint)anim, onFinish, arg);
        }

        /// <summary>
        /// Size of the UI area: 720 high, as wide as the screen's aspect makes it.
        /// </summary>
        public static Vector3 GetScreenScal()
        {
            float w = Screen.width;
            float h = Screen.height;
            if (w <= 0 || h <= 0)
                return new Vector3(1280f, UIHeight, 1f);
            return new Vector3(Mathf.Round(UIHeight * w / h), UIHeight, 1f);
        }

        /// <summary>
        /// An empty child of parent (or a root object when parent is null) at its origin, with
        /// the parent's layer.
        /// </summary>
        public static GameObject AddEmptyObject(GameObject parent, string name)
        {
            return ChangeParent(new GameObject(name), parent);
        }

        /// <summary>
        /// Puts child under parent at its origin with unit scale and the parent's layer.
        /// </summary>
        public static GameObject ChangeParent(GameObject child, GameObject parent)
        {
            if (child == null)
                return null;
            if (parent != null)
            {
                child.transform.parent = parent.transform;
                child.layer = parent.layer;
            }
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
            return child;
        }

        public static GameObject InstanceLabel()
        {
            GameObject go = new GameObject("label");
            go.AddComponent<UILabel>();
            return go;
        }

        public static GameObject InstanceSprite()
        {
            GameObject go = new GameObject("sprite");
            go.AddComponent<UISprite>();
            return go;
        }

        public static GameObject InstanceTexture()
        {
            GameObject go = new GameObject("texture");
            go.AddComponent<UITexture>();
            return go;
        }

        public static Shader FindShader(string name)
        {
            return Shader.Find(name);
        }

        /// <summary>
        /// A new object under parent holding a UIPanel.
        /// </summary>
        public static UIPanel GetAPanel(GameObject parent, string name)
        {
            GameObject go = AddEmptyObject(parent, name);
            return go.AddComponent<UIPanel>();
        }

        /// <summary>
        /// The object's BoxCollider (added when missing), fitted to the widgets below it.
        /// </summary>
        public static BoxCollider AddCollider(GameObject go)
        {
            if (go == null)
                return null;
            BoxCollider box = go.GetComponent<BoxCollider>();
            if (box == null)
                box = go.AddComponent<BoxCollider>();
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
            return box;
        }

        /// <summary>
        /// The size of the widgets below go, as it shows in go's parent (scaled by go's scale).
        /// </summary>
        public static Vector3 GetObjScal(GameObject go)
        {
            if (go == null)
                return Vector3.zero;
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
            Vector3 s = go.transform.localScale;
            return new Vector3(b.size.x * s.x, b.size.y * s.y, 1f);
        }

        /// <summary>
        /// The point of a size-sized area, centred on the origin, that the side names.
        /// </summary>
        public static Vector3 GetAnchorPos(UIAnchor.Side side, Vector3 size)
        {
            float x = size.x / 2f;
            float y = size.y / 2f;
            switch (side)
            {
                case UIAnchor.Side.TopLeft:
                    return new Vector3(-x, y, 0f);
                case UIAnchor.Side.Top:
                    return new Vector3(0f, y, 0f);
                case UIAnchor.Side.TopRight:
                    return new Vector3(x, y, 0f);
                case UIAnchor.Side.Left:
                    return new Vector3(-x, 0f, 0f);
                case UIAnchor.Side.Right:
                    return new Vector3(x, 0f, 0f);
                case UIAnchor.Side.BottomLeft:
                    return new Vector3(-x, -y, 0f);
                case UIAnchor.Side.Bottom:
                    return new Vector3(0f, -y, 0f);
                case UIAnchor.Side.BottomRight:
                    return new Vector3(x, -y, 0f);
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// An empty child of parent named after the side, placed at that side of a size-sized
        /// area.
        /// </summary>
        public static GameObject MakeAnchor(UIAnchor.Side side, GameObject parent, Vector3 size)
        {
            GameObject go = AddEmptyObject(parent, side.ToString());
            go.transform.localPosition = GetAnchorPos(side, size);
            go.AddComponent<UIAnchor>().side = side;
            return go;
        }

        /// <summary>
        /// Destroys, at once, every window under the base of that layer.
        /// </summary>
        public static void DestoryPanel(PanelType type)
        {
            GameObject b = null;
            switch (type)
            {
                case PanelType.MainPanel:
                    b = MainBase;
                    break;
                case PanelType.UIPanel:
                    b = UIBase;
                    break;
                case PanelType.TipsPanel:
                    b = TipsBase;
                    break;
                case PanelType.ErrorPanel:
                    b = ErrorBase;
                    break;
            }
            if (b == null)
                return;
            List<GameObject> children = new List<GameObject>();
            foreach (Transform t in b.transform)
                children.Add(t.gameObject);
            foreach (GameObject go in children)
                UnityEngine.Object.DestroyImmediate(go);
        }

        /// <summary>
        /// The font for a style and character spacing, made once and then shared. Its dynamic
        /// font is the game's.
        /// </summary>
        public static UIFont GetFont(FontStyle style, FVector2 spacing = null)
        {
            float sx = spacing != null ? spacing.X : 0f;
            float sy = spacing != null ? spacing.Y : 0f;
            string key = style + "_" + sx + "_" + sy;
            UIFont font;
            if (!fonts.TryGetValue(key, out font))
            {
                font = new UIFont();
                font.name = key;
                font.dynamicFontStyle = style;
                font.spacing = new Vector2(sx, sy);
                fonts[key] = font;
            }
            if (font.dynamicFont == null && cydaToBase != null)
                font.dynamicFont = cydaToBase.GetFont();
            return font;
        }

        /// <summary>
        /// Adds the IFOn component for the event to go and hands it the handler, the saved
        /// argument and the receiver (go itself when none is given). OnUnActive, OnBeforeDestory
        /// and the empty types have no component and give null.
        /// </summary>
        public static IFOnEvent AddEvent(GameObject go, FEventType type, FEventHandle function, object saveArg = null, object receiveObj = null)
        {
            if (go == null)
                return null;
            IFOnEvent ev = null;
            switch (type)
            {
                case FEventType.OnClick: ev = go.AddComponent<IFOnClick>(); break;
                case FEventType.OnDoubleClick: ev = go.AddComponent<IFOnDoubleClick>(); break;
                case FEventType.OnHover: ev = go.AddComponent<IFOnHover>(); break;
                case FEventType.OnPress: ev = go.AddComponent<IFOnPress>(); break;
                case FEventType.OnSelect: ev = go.AddComponent<IFOnSelect>(); break;
                case FEventType.OnDrag: ev = go.AddComponent<IFOnDrag>(); break;
                case FEventType.OnDrop: ev = go.AddComponent<IFOnDrop>(); break;
                case FEventType.OnInput: ev = go.AddComponent<IFOnInput>(); break;
                case FEventType.OnKey: ev = go.AddComponent<IFOnKey>(); break;
                case FEventType.OnTooltip: ev = go.AddComponent<IFOnTooltip>(); break;
                case FEventType.OnScroll: ev = go.AddComponent<IFOnScroll>(); break;
                case FEventType.OnLongClick: ev = go.AddComponent<IFOnLongClick>(); break;
                case FEventType.OnLongPress: ev = go.AddComponent<IFOnLongPress>(); break;
                case FEventType.OnLongAndClick: ev = go.AddComponent<IFOnLongAndClick>(); break;
                case FEventType.OnStart: ev = go.AddComponent<IFOnStart>(); break;
                case FEventType.OnUpdate: ev = go.AddComponent<IFOnUpdate>(); break;
                case FEventType.OnEnable: ev = go.AddComponent<IFOnEnable>(); break;
                case FEventType.OnDisable: ev = go.AddComponent<IFOnDisable>(); break;
                case FEventType.OnDestroy: ev = go.AddComponent<IFOnDestroy>(); break;
                case FEventType.OnGUI: ev = go.AddComponent<IFOnGUI>(); break;
                case FEventType.OnCoroutine: ev = go.AddComponent<IFOnCoroutine>(); break;
                default: return null;
            }
            ev.OnEvent = function;
            ev.Arguments = saveArg;
            ev.ReceiveObj = receiveObj != null ? receiveObj : go;
            return ev;
        }
    }
}
