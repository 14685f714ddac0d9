/*
 * Builds a full-screen download view and drives its progress bar from a 0..1 fraction. Instance
 * lazily creates a GameObject carrying this component. Create then makes a GUI context on the Load
 * layer with a camera, a centre icon, a bar built from background, black mask, fill, arrow and
 * flashing arrow textures, two text labels and an optional logo. SetPercent slides the mask and
 * arrows in local x, converting pixel distances by the screen width captured at creation. Destroy
 * tears the object down and clears the singleton.
 */
using UnityEngine;

public class UIDownloadByGUI : MonoBehaviour
{

    /// <summary>
    /// Create and the helpers read instance_.gameObject, so the screen must be reached through
    /// Instance, not by adding this component elsewhere.
    /// </summary>
    private static UIDownloadByGUI instance_ = null;
    public static UIDownloadByGUI Instance {
        get {
            if (instance_ != null) {
                return instance_;
            }

            // destroyed_ is set only by Destroy, so a later access logs this error but still
            // builds a new object and component.
            if (destroyed_) {
                Debug.LogError("UIDownloadByGUI double initiate");
            }
            GameObject instanceGO = new GameObject("UIDownloadByGUI");
            if (instanceGO != null) {
                instance_ = instanceGO.AddComponent<UIDownloadByGUI>();
                return instance_;
            }
            return null;
        }
    }

    private static bool destroyed_ = false;
    /// <summary>
    /// Requires a live instance because it dereferences instance_ at once. It drops the widget
    /// references, clears the singleton and destroys the object immediately, so the next Instance
    /// call starts fresh.
    /// </summary>
    public static void Destroy() {
        instance_.guiBlackMask_ = null;
        instance_.guiArrow_ = null;
        instance_.guiArrow2_ = null;
        instance_.guiProgressText_ = null;
        instance_.guiTipsText_ = null;
        instance_.logoTexture_ = null;
        GameObject go = instance_.gameObject;
        instance_ = null;
        destroyed_ = true;
        DestroyImmediate(go);
    }

    private static readonly string downLoadIcon_ = "DownLoad/DownLoadIcon";

    private GUITexture guiBlackMask_;
    private GUITexture guiArrow_;
    private GUITexture guiArrow2_;
    private GUIText guiProgressText_;
    private GUIText guiTipsText_;
    private Texture logoTexture_;
    private float blackMaskOriginX_;
    private float blackMaskWidth_;
    private float originScreenWidth_;
    /// <summary>
    /// The flashing arrow moves 600 pixels per second.
    /// </summary>
    private const float arrow2StepPerSecond_ = 600.0f;
    /// <summary>
    /// Per-update cap of 20 pixels, which is one step at 30 frames per second, so a long frame
    /// cannot make the arrow jump further.
    /// </summary>
    private const float arrow2UpdateMax_ = 600.0f / 30;
    /// <summary>
    /// Prefix shown before the percentage in the progress label.
    /// </summary>
    private string progressTextBase_ = string.Empty;
    private readonly string progressBackgroundIcon_= "DownLoad/Loading_jdt_000";
    private readonly string progressIcon_          = "DownLoad/Loading_jdt_001";
    private readonly string blackIcon_             = "DownLoad/Black";
    private readonly string arrowIcon_             = "DownLoad/Loading_jdt_002";
    private readonly string arrowIcon2_            = "DownLoad/Loading_jdt_003";
    private GUITools.UIContext uicontext_;
    /// <summary>
    /// White with alpha 0 or 1, used to hide or show the flashing arrow.
    /// </summary>
    private Color alphaZero_ = new Color(1f, 1f, 1f, 0);
    private Color alphaOne_ = new Color(1f, 1f, 1f, 1);

    public void SetPercent(float percent) {
        setPercent(percent);
    }
    
    /// <summary>
    /// If the screen exists and no logo was drawn yet, the logo is created now. Otherwise it is
    /// only stored, so Create draws it later, and a texture given after a logo exists replaces the
    /// field without adding a second texture.
    /// </summary>
    public void SetLogo(Texture t) {
        if(logoTexture_ == null && t!= null && uicontext_ != null) 
        {
            logoTexture_ = t;
            createLogo(ref uicontext_, logoTexture_);
        }
        else {
                logoTexture_ = t;
        }
    }

    public void Create() {
        // Repeated calls build the widgets only once.
        if (uicontext_ != null) {
            return;
        }
        uicontext_ = GUITools.UIContext.Create(LayerMask.NameToLayer("Load"));
        uicontext_.CreateGUICamera("GUICamera", instance_.gameObject.transform);

        createTextures(ref uicontext_);
        createProgressGroups(ref uicontext_);
        createTexts(ref uicontext_, string.Empty, string.Empty);
        if (logoTexture_ != null) {
            createLogo(ref uicontext_, logoTexture_);
        }
    }
    public string Tips
    {
        set
        {
            // Has no effect until Create has made the tip label.
            if (null != guiTipsText_)
            {
                guiTipsText_.text = value;
            }
          
        }
    }

    public string ProgressText {
        set {
            // Only stored; the label shows the new prefix at the next SetPercent.
            progressTextBase_ = value;
        }
    }

    private void createTextures(ref GUITools.UIContext context) {
        if (gameObject == null) {
            return;
        }
        context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "MiddleIcon",
            Parent = gameObject.transform, 
            ResourcePath = downLoadIcon_,
            DepthZ = 1,
            X = 250, Y = 207, Width = 780, Height = 386
        });
    }

    private void createTexts(ref GUITools.UIContext context, string progressText, string tips) {
        if (gameObject == null) {
            return;
        }
        // This label is not kept; it holds the digits, point and percent sign the progress text
        // uses, and sits at Y -1000.
        context.CreateGUIText(new GUITools.GUITextParams() {
            Name = "FullText",
            Parent = gameObject.transform,
            FontSize = 23,
            TextContent = "0123456789.%",
            DepthZ = 1,
            Anchor = TextAnchor.MiddleCenter,
            X = 640, Y = -1000,
        });
        guiProgressText_ = context.CreateGUIText(new GUITools.GUITextParams() {
            Name = "Label",
            Parent = gameObject.transform,
            FontSize = 23,
            TextContent = progressText,
            DepthZ = 4,
            Anchor = TextAnchor.MiddleCenter,
            X = 640, Y = 145,
        });
        guiTipsText_ = context.CreateGUIText(new GUITools.GUITextParams() {
            Name = "Hint",
            Parent = gameObject.transform,
            FontSize = 16,
            TextContent = tips,
            DepthZ = 4,
            Anchor = TextAnchor.MiddleCenter,
            X = 640, Y = 80,
        });
    }

    private void createLogo(ref GUITools.UIContext context, Texture t) {
        if (t == null) {
            return;
        }
        context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "LogoTexture",
            Parent = instance_.gameObject.transform,
            ResourcePath = string.Empty,
            ResourceTexture = t,
            DepthZ = 2,
            X = 521.5f, Y = 529f, Width = 237, Height = 128
        }); 
    }

    private void createProgressGroups(ref GUITools.UIContext context) {
        context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "BarBackground",
            Parent = instance_.gameObject.transform,
            ResourcePath = progressBackgroundIcon_,
            DepthZ = 3,
            X = 197, Y = 82,
            Width = 886,
            Height = 64
        });
        // setPercent moves this mask right by the progress fraction of its width.
        guiBlackMask_ = context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "BlackMask",
            Parent = instance_.gameObject.transform,
            ResourcePath = blackIcon_,
            DepthZ = 3,
            X = 310,
            Y = 82,
            Width = 660,
            Height = 64,
        });
        if (guiBlackMask_ != null) {
            // Stores the mask's start x, its pixel width and the screen width at creation.
            // setPercent divides pixel distances by this width and does nothing while it is zero.
            blackMaskOriginX_ = guiBlackMask_.gameObject.transform.localPosition.x;
            blackMaskWidth_ = guiBlackMask_.pixelInset.width;
            originScreenWidth_ = Screen.width;
        }
        context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "ProgressBar",
            Parent = instance_.gameObject.transform,
            ResourcePath = progressIcon_,
            DepthZ = 2,
            X = 197, Y = 82,
            Width = 886, Height = 64
        });
        guiArrow_ = context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "Arrow",
            Parent = instance_.gameObject.transform,
            ResourcePath = arrowIcon_,
            DepthZ = 4,
            X = 310,
            Y = 83,
            Width = 59,
            Height = 64,
        });
        guiArrow2_ = context.CreateGUITexture(new GUITools.GUITextureParams() {
            Name = "ArrowFlashing",
            Parent = instance_.gameObject.transform,
            ResourcePath = arrowIcon2_,
            DepthZ = 4,
            X = 310,
            Y = 83,
            Width = 59,
            Height = 64
        });
    }

    private void setPercent(float percent) {
        // Clamps to 0..1, so 1.3 acts as 1 and -0.2 as 0.
        if (percent < 0.0f) {
            percent = 0.0f;
        }
        if (percent > 1f) {
            percent = 1f;
        }
        // Before createProgressGroups has stored a screen width, this returns without touching the
        // widgets or the label.
        if(originScreenWidth_ <= 0) {
            return;
        }

        // Multiplication runs before the division. With a 660 pixel mask on a 1280 wide screen,
        // percent 0.5 adds 330 / 1280 ≈ 0.258 to the start x.
        float newClipX = blackMaskOriginX_ + percent * blackMaskWidth_ / originScreenWidth_;
        if (guiBlackMask_ != null) {
            Vector3 pos = guiBlackMask_.gameObject.transform.localPosition;
            guiBlackMask_.gameObject.transform.localPosition = new Vector3(newClipX, pos.y, pos.z);
        }
        if (guiArrow_ != null) {
            Vector3 pos = guiArrow_.gameObject.transform.localPosition;
            // The arrow trails the mask edge by 32 pixels, converted to the same screen fraction.
            guiArrow_.gameObject.transform.localPosition = new Vector3(newClipX - 32.0f / originScreenWidth_, pos.y, pos.z);
        }
        // The flashing arrow advances once per SetPercent call, so it moves only while progress is
        // being reported.
        updateArrow2(percent, newClipX);
        // For prefix "Loading" and 0.456 this shows "Loading 45.6%".
        guiProgressText_.text = string.Format("{0} {1:F1}%", progressTextBase_, (percent) * 100);
    }

    private void updateArrow2(float percent, float newClipX) {
        if (originScreenWidth_ <= 0) return;
        if (guiArrow2_ == null) return;
        // maxX is the mask's right end at creation; past it the arrow wraps back to the mask's
        // start, otherwise it moves on by one step.
        float maxX = blackMaskOriginX_ + blackMaskWidth_ / originScreenWidth_;
        Vector3 pos = guiArrow2_.transform.localPosition;
        if (pos.x > maxX) {
            pos.x = blackMaskOriginX_;
        }
        else
            pos.x += System.Math.Min( arrow2StepPerSecond_ * Time.deltaTime / originScreenWidth_,
                arrow2UpdateMax_ / originScreenWidth_);
        guiArrow2_.transform.localPosition = pos;

        // Hidden below 10 percent, at completion, and whenever its right edge would pass newClipX,
        // so it shows only left of the current progress edge.
        if (percent < 0.1 || percent >= 1.0f || pos.x + guiArrow2_.pixelInset.width / originScreenWidth_ > newClipX) {
            guiArrow2_.color = alphaZero_;
        }
        else {
            guiArrow2_.color = alphaOne_;
        }
    }
}
