/*
 * Shows a full-screen loading panel with a clipped progress bar, two moving arrow sprites, a
 * status label and rotating tips, with all texts supplied by an IDownLoad object. Create builds
 * the panel once and reuses it on later calls, Update stores the latest progress, and a per-frame
 * OnUpdate callback registered on the panel redraws the bar, arrows and texts while loading is on.
 * Destory only hides the panel; when the panel object itself is destroyed, OnDestory clears the
 * references and the singleton, so the next Instance access starts fresh.
 */
using System.Timers;
using System;
using System.IO;
using CYDATO;

public class UIDownLoad
{
    public enum ProgressState: int
    {
        /// <summary>
        /// Selects which progress text IDownLoad supplies; Count is not a state but the number of
        /// states, used in Create to loop over them.
        /// </summary>
        VersionChecking = 0,
        Installing,
        Downloading,
        Unzipping,
        ChangingScene,              //playbegin效果完毕，切换Scene需要时间
        Count,
    }

    static private readonly string downLoadIcon_ = "DownLoad/DownLoadIcon";
    static private readonly string progressBackgroundIcon_ = "DownLoad/Loading_jdt_000";
    static private readonly string progressIcon_ = "DownLoad/Loading_jdt_001";
    /// <summary>
    /// Seconds between tip refreshes in OnUpdate.
    /// </summary>
    static private readonly float tipsUpdateTimeGapSeconds_ = 8.0f;

    static private readonly float arrow2StepPerSecond_ = 600.0f;
    /// <summary>
    /// Caps the per-frame step of the second arrow at 600 / 30 = 20 units, the distance it would
    /// move per frame at 30 frames per second, so a long frame cannot make it jump further.
    /// </summary>
    static private readonly float arrow2UpdateMax_ = arrow2StepPerSecond_ / 30.0f;

    UnityEngine.GameObject panelBase_ = null;
    FUISprite backIcon_ = null;
    UIPanel progressBar_ = null;
    FUILabel progressLabelFullText_ = null;
    FUILabel progressLabel_ = null;
    FUILabel tipsLabel_ = null;
    FUISprite arrow_ = null;
    FUISprite arrow2_ = null;

    int backID_ = 0;
    ProgressState progressState_ = ProgressState.Downloading;

    /// <summary>
    /// Size of the progress fill sprite, captured in Create; x is the bar's full width, used for
    /// clipping and for both arrow positions.
    /// </summary>
    UnityEngine.Vector3 barScal_ = new UnityEngine.Vector3(1, 1, 1);
    /// <summary>
    /// Keeps the alternate back icon from being swapped in more than once.
    /// </summary>
    bool usingDownloadIconEx_ = false;

    void newZ(UnityEngine.Vector3 v, float newZ)
    {
        UnityEngine.Vector3 vv = v;
        vv.z = newZ;
        v = vv;
    }

    static private readonly string blackIcon_ = "DownLoad/Black";
    static private readonly string arrowIcon_ = "DownLoad/Loading_jdt_002";
    static private readonly string arrowIcon2_ = "DownLoad/Loading_jdt_003";

    FUISprite logo_ = null;
    
    public void Create(ProgressState progressBarState ,int sceneBackgroundID, IDownLoad downLoadObj, bool isDarkCamera = false)
    {
        // Zero makes the first OnUpdate fetch a tip at once.
        lastTipsUpdate_ = 0.0f;

        m_IDownLoad = downLoadObj;
        backID_ = sceneBackgroundID;
        progressState_ = progressBarState;

        // The panel survives from an earlier Create, so it is only reactivated, with the back icon
        // swapped if an alternate icon has appeared since.
        if (panelBase_ != null)
        {
            if (AppConf.DownloadIconEx != null && !usingDownloadIconEx_)
            {
                setDownloadIconEx(AppConf.DownloadIconEx as UnityEngine.Texture);
                usingDownloadIconEx_ = true;
            }
            panelBase_.SetActive(true);
        }
        else
        {
            UnityEngine.Vector3 screenScal = FUITool.GetScreenScal();
            panelBase_ = FUITool.AddEmptyObject(FUITool.LoadBase, "load base");
            FUITool.AddCollider(panelBase_).size = new UnityEngine.Vector3(screenScal.x * 3, screenScal.y * 3, 0);
            // Registers OnDestory so the cached references are cleared when the panel object is
            // destroyed.
            FUITool.AddEvent(panelBase_, FEventType.OnDestroy, OnDestory, null, null);

            FUISprite backgroundIcon = FUISprite.Create(panelBase_, FUITool.cydaToBase.LoadLocalUI(blackIcon_, typeof(UnityEngine.Texture)) as UnityEngine.Texture, UIWidget.Pivot.TopLeft, null);
            backgroundIcon.LocalScal = new UnityEngine.Vector3(screenScal.x * 2, screenScal.y * 2, 2);

            float offsetY = - 246.0f;

            FUISprite progressBackgroundIcon = FUISprite.Create(panelBase_, FUITool.cydaToBase.LoadLocalUI(progressBackgroundIcon_, typeof(UnityEngine.Texture)) as UnityEngine.Texture, UIWidget.Pivot.TopLeft, new FVector2(0, offsetY));

            // The fill sprite sits on its own clipping panel, so moving the clip range shows more
            // or less of the bar.
            progressBar_ = FUITool.GetAPanel(panelBase_, "progress bar");
            UnityEngine.GameObject ctrlObject = progressBar_.gameObject;
            progressBar_.transform.localPosition = new UnityEngine.Vector3(0.0f, offsetY, -1);
            progressBar_.clipping = UIDrawCall.Clipping.HardClip;
            FUISprite progressIcon = FUISprite.Create(ctrlObject, FUITool.cydaToBase.LoadLocalUI(progressIcon_, typeof(UnityEngine.Texture)) as UnityEngine.Texture, UIWidget.Pivot.TopLeft, null);

            barScal_ = progressIcon.LocalScal;
            // OnUpdate later moves the x of this range from -width at zero progress to 0 at full
            // progress.
            progressBar_.clipRange = new UnityEngine.Vector4(-barScal_.x, 0, barScal_.x, barScal_.y);

            arrow_ = FUISprite.Create(panelBase_, FUITool.cydaToBase.LoadLocalUI(arrowIcon_, typeof(UnityEngine.Texture)) as UnityEngine.Texture, UIWidget.Pivot.TopLeft, null);
            arrow_.transform.localPosition = new UnityEngine.Vector3(-barScal_.x / 2, offsetY + 2.0f, -10);

            arrow2_ = FUISprite.Create(panelBase_, FUITool.cydaToBase.LoadLocalUI(arrowIcon2_, typeof(UnityEngine.Texture)) as UnityEngine.Texture, UIWidget.Pivot.Right, null);
            arrow2_.transform.localPosition = new UnityEngine.Vector3(-barScal_.x / 2, offsetY + 2.0f, -10);


            // Its text holds every state's progress text plus the digits, period and percent sign,
            // that is every character refreshProgressText can produce; it sits at y -1000, away
            // from the visible labels.
            progressLabelFullText_ = new FUILabel(panelBase_, " ", new UnityEngine.Vector3(25, 25, 1), new UnityEngine.Color(1.0f, 0.9607843f, 0.88235295f), new FVector2(0, -1000));
            progressLabelFullText_.EffectStyle = UILabel.Effect.Outline;
            progressLabelFullText_.Label.effectDistance = new UnityEngine.Vector2(2.0f, 2.0f);

            for (int i = 0; i < (int)ProgressState.Count; ++i)
                progressLabelFullText_.text += m_IDownLoad.GetProgressText((ProgressState)i);
            progressLabelFullText_.text += "0123456789.%";

            progressLabel_ = new FUILabel(panelBase_, " ", new UnityEngine.Vector3(25, 25, 1), new UnityEngine.Color(1.0f, 0.9607843f, 0.88235295f), new FVector2(0, -215));
            progressLabel_.EffectStyle = UILabel.Effect.Outline;
            progressLabel_.Label.effectDistance = new UnityEngine.Vector2(2.0f, 2.0f);

            tipsLabel_ = new FUILabel(panelBase_, " ", new UnityEngine.Vector3(18, 18, 1), new UnityEngine.Color(1.0f, 0.9607843f, 0.88235295f), new FVector2(0, -280));
            tipsLabel_.EffectStyle = UILabel.Effect.Outline;
            tipsLabel_.Label.effectDistance = new UnityEngine.Vector2(2.0f, 2.0f);
            tipsLabel_.LabelScal = new UnityEngine.Vector3(18, 18,1);

            // An alternate back icon from AppConf takes precedence over the built-in one.
            UnityEngine.Texture backTex = AppConf.DownloadIconEx as UnityEngine.Texture;
            if (backTex == null)
                backTex = FUITool.cydaToBase.LoadLocalUI(downLoadIcon_, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
            createBackIcon(backTex);
            createLogo();

            IFOnUpdate eventOnUpdate = FUITool.AddEvent(panelBase_, FEventType.OnUpdate, OnUpdate, null, null) as IFOnUpdate;
            eventOnUpdate.Times = -1;
        }
        // Set on both the new and the reuse path, so OnUpdate resumes redrawing after a reuse.
        isLoading_ = true;
        m_IDownLoad.OnCreate(isDarkCamera);
    }
    void createLogo()
    {
        // ShowLogo 0 disables the logo; a null logo texture also leaves logo_ unset.
        if (AppConf.ShowLogo == 0)
            return;
        UnityEngine.Texture t = AppConf.LogoTexture as UnityEngine.Texture;
        if(t != null)
        {
            logo_ = FUISprite.Create(panelBase_, t,UIWidget.Pivot.TopRight,new FVector2(0,297) );
            logo_.LocalScal = new UnityEngine.Vector3(237,128,logo_.LocalScal.z);
            if(string.IsNullOrEmpty( logo_.Name))
                logo_.Name = "Logo";
        }
    }
    void createBackIcon( UnityEngine.Texture t )
    {
        if (t != null && null != panelBase_)
        {
            backIcon_ = FUISprite.Create(panelBase_, t, UIWidget.Pivot.Bottom, new FVector2(0, -153));
            if (backIcon_ != null)
            {
                backIcon_.LocalScal = new UnityEngine.Vector3(780,386,0);
                if(string.IsNullOrEmpty( backIcon_.Name ))
                    backIcon_.Name = "BackIcon";
            }
        }
        else
        {
           UnityEngine.Debug.LogError( "UIDownload create back icon error" );
        }
    }
    void setDownloadIconEx( UnityEngine.Texture t )
    {
        // Swaps only when a back icon already exists; the logo is rebuilt as well so both are
        // recreated together.
        if(backIcon_ != null)
        {
            backIcon_.Destroy();
            backIcon_ = null;
            createBackIcon(t);
            if(logo_ != null)
            {
                logo_.Destroy();
                logo_ = null;
            }
            createLogo();
        }
    }

    void OnDestory( object obj, object arg, object n )
    {
        // Runs when panelBase_ is destroyed; clearing instance_ means Instance then builds a new
        // object with no panel.
        panelBase_ = null;
        backIcon_ = null;
        progressBar_ = null;
        progressLabel_ = null;
        tipsLabel_ = null;
        arrow_ = null;
        arrow2_ = null;
        progressState_ = ProgressState.VersionChecking;
        backID_ = 0;
        instance_ = null;
        isLoading_ = false;
    }

    public void Destory()
    {
        // Hides rather than destroys the panel, so a later Create reuses it.
        isLoading_ = false;
        if (panelBase_ != null)
        {
            panelBase_.SetActive(false);
        }
        m_IDownLoad.OnDestory();
    }

    public void Update(float progress)
    {
        if (isLoading_)
        {
            // -1 is ignored and leaves the previous progress; values above 1 are clamped, while
            // other negative values are kept as given.
            if (progress == -1.0f)
                return;
            if (progress > 1.0f)
                progress = 1.0f;
            currentProgress_ = progress;
        }
    }
    void OnUpdate(object obj, object arg, object n)
    {
        if (isLoading_)
        {
            refreshProgressText();
            // Example: width 400 at progress 0.25 gives -400 * 0.75 = -300; at 1.0 it gives 0.
            float nLocalPosX = -barScal_.x * (1 - currentProgress_);
            
            progressBar_.clipRange = new UnityEngine.Vector4(nLocalPosX, 0, barScal_.x, barScal_.y);
            // The first arrow sits at the fill edge: with width 400 at 25%, -300 + 200 = -100.
            refreshArrow(nLocalPosX + barScal_.x / 2);
            refreshArrow2();
            // Tips
            const uint tipsID = 1;
            // Tips change at most once every 8 seconds, and the label is only reassigned when the
            // text differs.
            if (lastTipsUpdate_ < UnityEngine.Time.time)
            {
                string nt = m_IDownLoad.GetTips(tipsID);
                if (0 != String.Compare(nt, tipsLabel_.text))
                    tipsLabel_.text = nt;
                lastTipsUpdate_ = UnityEngine.Time.time + tipsUpdateTimeGapSeconds_;
            }
        }
    }

    void refreshProgressText()
    {
        string nt = m_IDownLoad.GetProgressText(progressState_);
        // Example: progress 0.456 appends "45.6%".
        nt += String.Format("{0:F1}%", currentProgress_ * 100);
        
        if(0 != String.Compare(progressLabel_.text, nt))
            progressLabel_.text = nt;
    }

    void refreshArrow(float value)
    {
        arrow_.transform.localPosition = new UnityEngine.Vector3(value, arrow_.transform.localPosition.y, -10);
    }

    void refreshArrow2()
    {
        float halfLength = barScal_.x / 2;

        // The clip x plus half the width equals the first arrow's position, the fill edge.
        float barLeft = progressBar_.clipRange.x + halfLength;

        UnityEngine.Vector3 pos = arrow2_.transform.localPosition;

        // Once past the fill edge the arrow wraps back to -halfLength, so it loops only across the
        // filled part.
        if(pos.x > barLeft)
            pos.x = -halfLength;
        else
        {
            // The step is speed times frame time, capped at 20 units per frame.
            pos.x += Math.Min(arrow2StepPerSecond_ * UnityEngine.Time.deltaTime, arrow2UpdateMax_);
        }
        arrow2_.transform.localPosition = pos;

        float len = 1.0f;
        // Hidden while the fill edge is below -150; otherwise alpha is the distance to the nearer
        // end of the bar divided by 200, e.g. width 400 and x -150 give (-150 + 200) / 200 = 0.25.
        if(barLeft < -150.0f)
        {
            arrow2_.Alpha = 0.0f;
        }
        else
        {
            if(pos.x < 0.0f)
            {
                len = pos.x + halfLength;
            }
            else
            {
                len = halfLength - pos.x;
            }
            arrow2_.Alpha = len / 200.0f;
        }
    }

    /// <summary>
    /// Setting it changes which progress text the next OnUpdate shows.
    /// </summary>
    public ProgressState LoadState
    {
        set{ progressState_ = value; }
        get { return progressState_; }
    }

    private static UIDownLoad instance_ = null;
    bool isLoading_ = false;
    float currentProgress_ = 0.0f;
    IDownLoad m_IDownLoad = null;
    float lastTipsUpdate_ = 0.0f;

    /// <summary>
    /// Created on first access; OnDestory clears instance_, so a new one is made afterwards.
    /// </summary>
    static public UIDownLoad Instance
    {
        get
        {
            if (null == instance_)
            {
                instance_ = new UIDownLoad();
            }
            return instance_;
        }
    }
    public bool isLoading
    {
        get 
        {
            return isLoading_;
        }
    }
    public ProgressState State
    {
        get { return progressState_; }
    }

    public UIDownLoad() { }
}
