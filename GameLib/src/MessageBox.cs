/*
 * Shows four kinds of singleton popups: two short-lived tips and two modal dialogs. UIinviteTips
 * and UIErrorTips build their panel directly and keep it in Center. Each call destroys the
 * previous panel first, so each class shows at most one tip. When the show time is positive, the
 * tip also gets a timed OnUpdate event that removes it. UIHintWindow and UIMessageBox store the
 * message and callbacks in fields and then call CreateUI; their OnCreateUI overrides read those
 * fields. Both dialogs stack their widgets downward with a running Y offset, then recentre the
 * stack and grow the background to fit.
 */
using UnityEngine;
using System;
using CYDATO;
using Pivot = UIWidget.Pivot;

/// <summary>
/// A tip with a close button; a release on that button removes the tip and then reports false to
/// the caller's callback.
/// </summary>
public class UIinviteTips : LSingleton<UIinviteTips>
{
	string mMessageParm = "";
	/// <summary>
	/// A value of zero or below adds no timed removal, so the tip stays until it is clicked or
	/// replaced.
	/// </summary>
	float mShowTime = -1;
	
	GameObject Center = null;
	
	
	FEventHandle mAddCallBack = null;
	object mBackArg = null;
	
    public void Create(string message, FEventHandle addBack = null, object backArg = null, float showTime = 4f)
    {
        mMessageParm = message;
        mShowTime = showTime;
        mAddCallBack = addBack;
        mBackArg = backArg;
        // Destroying the old panel first makes a repeated Create replace the tip instead of
        // stacking a second one.
        if (Center != null)
            GameObject.DestroyImmediate(Center);
        Center = FUITool.GetAPanel(FUITool.PanelBase, "error tips").gameObject;
        Center.transform.localPosition = new Vector3(0f, 0f, -1500f);        
        // The collider is sized to the whole screen, so a click anywhere on the panel reaches
        // OnUpdateTipsBase and closes the tip.
        BoxCollider colider = FUITool.AddCollider(Center);
        colider.size = FUITool.GetScreenScal();
        FUITool.AddEvent(Center, FEventType.OnClick, OnUpdateTipsBase);
        FUISprite bg = FUISprite.Create(Center, 3059);
        FUILabel message1 = new FUILabel(Center, mMessageParm, 11102315);
        // The button sits half the label width plus 30 to the right of centre; for a label 200
        // wide, its x is 130.
        FUIButton exitButton = FUI.OneSpriteButtonWidthId(Center, 3169, new FVector4(48f, 48f, message1.LocalScal.x / 2f + 30f, 0f));
        exitButton.AddEvent(FEventType.OnPress, OnPressTipsBase, mBackArg);
        // The background is the label, the button and 110 of padding wide, with 350 as the
        // minimum. A label of 150 with a 48 button gives 308, which becomes 350; a label of 300
        // gives 458.
        float width = message1.LocalScal.x + 10f + exitButton.LocalScal.x + 100;
        if (width < 350f) width = 350f;
        bg.LocalScal = new Vector3(width, 60, 1);
        // The timed OnUpdate event reuses the click handler and takes the show time as its Times
        // value.
        if (mShowTime > 0)
        {
            ((IFOnUpdate)bg.AddEvent(FEventType.OnUpdate, OnUpdateTipsBase)).Times = mShowTime;
        }
        CAudio.Instance.PlayVoice(VOICE_T.CTL_SUCCEEDED);
    }

    /// <summary>
    /// This handler is shared by the click and the timed update, and either may come after the
    /// panel is gone, so Center is checked first.
    /// </summary>
    void OnUpdateTipsBase(object obj, object arg, object n)
    {
        if (Center != null)
            GameObject.DestroyImmediate(Center);
    }

    /// <summary>
    /// A press only animates the button. The release destroys the panel before running the
    /// callback, so the callback sees the tip already closed.
    /// </summary>
    void OnPressTipsBase(object obj, object arg, object isPress)
    {
        if ((bool)isPress)
        {
            FUITool.UIAnimation(((FUIButton)obj).transform);
        }
        else
        {
            if (Center != null)
                GameObject.DestroyImmediate(Center);

            if (mAddCallBack != null)
                mAddCallBack(this, mBackArg, false);
        }
    }
}
/// <summary>
/// 红色 白色提示
/// </summary>
public class UIErrorTips : LSingleton<UIErrorTips>
{
    string mMessageParm = "";
    bool mIsError = true;
    float mShowTime = -1;

    GameObject Center = null;

    /// <summary>
    /// idError chooses the label style, the icon and the sound. In this class the tip is removed
    /// only by its timer or by a later call.
    /// </summary>
    public void CreateMessageWindow(string message, bool idError = true, float showTime = 1.5f)
    {
        mMessageParm = message;
        mIsError = idError;
        mShowTime = showTime;
        if (Center != null)
            GameObject.DestroyImmediate(Center);
        Center = FUITool.GetAPanel(FUITool.PanelBase, "error tips").gameObject;
        Center.transform.localPosition = new Vector3(0f, 0f, -1500f);
        FUISprite bg = FUISprite.Create(Center, 3059);
        FUILabel message1 = new FUILabel(Center, mMessageParm, mIsError ? 11101315 : 11101015);
        // The icon uses a right pivot and sits at -(half the label width + 10), so it ends 10 to
        // the left of the centred text; for a label 200 wide, x is -110.
        FUISprite exitButton = FUISprite.Create(Center, mIsError ? 3060 : 3158, Pivot.Right);
        exitButton.LocalPosition = new Vector3(-(message1.LocalScal.x / 2f + 10f), 0, 0);

        // This uses the same width rule as UIinviteTips, while the height stays at the sprite's
        // own height.
        float width = message1.LocalScal.x + 10f + exitButton.LocalScal.x + 100;
        if (width < 350f) width = 350f;
        bg.LocalScal = new Vector3(width, bg.LocalScal.y, 1);
        if (mShowTime > 0)
        {
            ((IFOnUpdate)bg.AddEvent(FEventType.OnUpdate, OnPressTipsBase)).Times = mShowTime;
        }
        if(mIsError)
            CAudio.Instance.PlayVoice(VOICE_T.CTL_FAILED);
        else
            CAudio.Instance.PlayVoice(VOICE_T.CTL_SUCCEEDED);
    }



    void OnPressTipsBase(object obj, object arg, object n)
    {
        if (Center != null)
            GameObject.DestroyImmediate(Center);
    }
}
/// <summary>
/// A confirm dialog with two buttons and, if chosen, a "no more tips" checkbox saved in
/// MSettingData.
/// </summary>
public class UIHintWindow : ErrorSingleton<UIHintWindow>
{
	const int blackIcon = 5010;
	const int bgSpriteName = 3070;
	const int buttonSpriteName = 3072;

	//UI窗口的信息
	string mHintMessage = "";
	string mTitle = "";
	FEventHandle mSureCallBack = null;
	object mCallBackParm = null;
	FEventHandle mBackCallBack = null;
	
	/// <summary>
	/// With Default there is no checkbox, and the dialog is never skipped.
	/// </summary>
	NoMoreTipType mTipType = NoMoreTipType.Default;
	FUICheckBox UI_CheckBox = null;
	
	string mSureButtonTxt;
	string mCancelButtonTxt;
	
    /// <summary>
    /// When false, OnCreateUI removes the IFOnPress component from WindowParent.
    /// </summary>
    bool mIsPressOtherClose = false;
    public void CreateHintWindow(string message, FEventHandle sureCallBack, object callBackParm = null, FEventHandle backCallBack = null, string title = "",
        string sureButtonTxt = "", string cancelButtonTxt = "", NoMoreTipType tipType = NoMoreTipType.Default,bool isPressSpaceClose = false) 
	{
		mHintMessage = message;
		mSureCallBack = sureCallBack;
		mCallBackParm = callBackParm;
		mTitle = title;
		mBackCallBack = backCallBack;
		mSureButtonTxt = sureButtonTxt;
		mCancelButtonTxt = cancelButtonTxt;
		mTipType = tipType;
        mIsPressOtherClose = isPressSpaceClose;
		
		// When the player has turned this tip type off, no UI is built. The sure callback runs at
		// once with false, the same value a release of the sure button passes.
		if(mTipType != NoMoreTipType.Default && !MSettingData.Instance.CheckPlayTip(mTipType) )
		{
			if(sureCallBack != null)
			{
				sureCallBack(this, callBackParm, false);			
			}
			return;
		}
		CreateUI();
	}
	/// <summary>
	/// The callback is told about both the press (true) and the release (false), and it runs before
	/// the release destroys the dialog.
	/// </summary>
	void OnPressSure(object obj, object arg, object isPress)
    {
        if (mSureCallBack != null)
            mSureCallBack(this, mCallBackParm, isPress);
        if (!(bool)isPress)
             DestoryUI();
        else
        FUITool.UIAnimation(((FUIButton)obj).transform);
	}
	void OnPressBack(object obj, object arg, object isPress)
    {
        if (mBackCallBack != null)
            mBackCallBack(this, mCallBackParm, isPress);
        if (!(bool)isPress)
            DestoryUI();
        else
            FUITool.UIAnimation(((FUIButton)obj).transform);
	}
	protected override void OnCreateUI()
	{
        if (FUITool.UICamera != null)
            FUITool.UICamera.enabled = true;
        // Removing the window's IFOnPress component keeps a press outside the dialog from closing
        // it.
        if (!mIsPressOtherClose)
            GameObject.Destroy(WindowParent.GetComponent<IFOnPress>());
        // A black sprite at 0.7 alpha covers the screen behind the dialog.
        Vector3 scal = FUITool.GetScreenScal();
        FUISprite BaseSprite = FUISprite.Create(Center, blackIcon);
        BaseSprite.LocalScal = scal;
        BaseSprite.Alpha = 0.7f;
	    FUISprite bg = FUISprite.Create(Center, bgSpriteName);
		bg.LocalScal =  new Vector3(580, 200, 1);
		
		GameObject AllObjParent = FUITool.AddEmptyObject(Center, "message base");
		
		// hightAdd.Y starts at -20, and each widget lowers it by its height plus a gap.
		FVector2 hightAdd = new FVector2(0f,-20f);
		if(!string.IsNullOrEmpty(mTitle))
		{
			FUILabel tips = new FUILabel(AllObjParent, mTitle, new Vector3(25f, 25f, 1f), Color.white,new FVector2(0f,-12f),Pivot.Top);
			tips.EffectStyle = UILabel.Effect.Outline;
			tips.Label.effectDistance = new Vector2(2f, 2f);
			tips.EffectColor = Color.black;
			// For a title 30 high, Y goes from -20 to -76.
			hightAdd.Y -= tips.LocalScal.y + 26;
		}
		FUILabel message = new FUILabel(AllObjParent, mHintMessage, new Vector3(21f, 21f, 1f), Color.white,hightAdd,Pivot.Top);
		message.EffectStyle = UILabel.Effect.Outline;
		message.Label.effectDistance = new Vector2(2f, 2f);
		message.EffectColor = Color.black;
		message.MaxWidth = 500;
		
		// With a checkbox, the message gets a gap of 30 and the checkbox 36. Without one, the
		// buttons sit 65 below the message.
		if(mTipType != NoMoreTipType.Default )
		{
			hightAdd.Y -= message.LocalScal.y + 30;
			UI_CheckBox = new FUICheckBox(AllObjParent,3141,3138,LSingleton<MCsv>.Instance.Str("noMoreTips"),10102315,5f);			
			UI_CheckBox.BoxCollider.size = new Vector3(80,80,0);
			UI_CheckBox.LocalPosition = new Vector3(0,hightAdd.Y,0);
			// The box always starts unticked; OnCheck writes each change to the settings.
			UI_CheckBox.CheckBoxCom.isChecked = false;
			UI_CheckBox.CheckBoxCom.onStateChange = OnCheck;
			hightAdd.Y -= UI_CheckBox.LocalScal.y + 36;
		}
		else
		{
			hightAdd.Y -= message.LocalScal.y + 65f;
		}
		
		// An empty text falls back to LoadString.sure, and the back button does the same with
		// LoadString.back.
		FUIButton  sureBtn = new FUIButton(AllObjParent, buttonSpriteName, 
		    mSureButtonTxt == "" ? LoadString.sure : mSureButtonTxt, 11102315);
		sureBtn.LocalPosition = new Vector3(-120, hightAdd.Y, 0);
		sureBtn.AddEvent( FEventType.OnPress, OnPressSure );	
		
		FUIButton backBtn = new FUIButton(AllObjParent, buttonSpriteName, 
		    mCancelButtonTxt == "" ? LoadString.back : mCancelButtonTxt, 11102315);
		backBtn.LocalPosition = new Vector3(120, hightAdd.Y, 0);
		backBtn.AddEvent( FEventType.OnPress, OnPressBack);
		//居中调节
		Vector3 objScal = FUITool.GetObjScal(AllObjParent);
		AllObjParent.transform.localPosition = new Vector3(0,objScal.y/2f,0);
		// The background starts 200 high. If the content plus 100 is taller, the background
		// becomes content + 120; content 150 high gives 250 > 200, so 270.
		if(objScal.y + 100 > bg.LocalScal.y )
		{
			bg.LocalScal = new Vector3(580, objScal.y + 120, 1);
		}
		CAudio.Instance.PlayVoice(VOICE_T.TIP_SEC_WINDOW);
	}
	
	/// <summary>
	/// The setting is saved as soon as the box changes, so pressing back after ticking it still
	/// hides this tip type from then on.
	/// </summary>
	public void OnCheck(bool isCheck)
	{
		if(UI_CheckBox == null)
			return;
		UI_CheckBox.CheckBoxCom.isChecked = isCheck;
		if(mTipType != NoMoreTipType.Default )
		{
			MSettingData.Instance.SetNoMoreTip(mTipType,isCheck);
		}
	}
}
/// <summary>
/// A message box with one button and an optional title.
/// </summary>
public class UIMessageBox : ErrorSingleton<UIMessageBox>
{
	private const string atlasName = "NewbieGuide/HighTipsAtlas";
	private const string darkIconName = "Download/Black";
	private const string backIconName = "System_tipsTY_000";//提示的UI
	private const string buttIcononName = "System_TYicon_003";//提示的UI

	//要显示的信息
	string mHintMessage = "";
	string mTitle = "";
	string mBtnText = "";
	FEventHandle mSureCallBack = null;
	object mCallBackParm = null;	
	
	/// <summary>
	/// A value above 0 left-aligns the message, wraps it at this width and makes the background
	/// this width + 80. At 0, the message is centred, wraps at 500 and the background is 580 wide.
	/// </summary>
	int mMultiLineWidth = 0;
	
    public void CreateMessageBox(string message, FEventHandle sureCallBack = null, object callBackParm = null, string title = "", string btnText = "" , int multiLine = 0) 
	{
		mHintMessage = message;
		mSureCallBack = sureCallBack;
		mCallBackParm = callBackParm;
		mTitle = title;
		mBtnText = btnText;
		mMultiLineWidth = multiLine;
		CreateUI();
	}
	
	/// <summary>
	/// This does not reset mMultiLineWidth, so the wrap width from the last CreateMessageBox call
	/// still applies. After building, the window moves to z -2500.
	/// </summary>
	public void CreateMessageBoxUpperThanLoad(string message, FEventHandle sureCallBack, object callBackParm = null, string title = "", string btnText = "") 
	{
		mHintMessage = message;
		mSureCallBack = sureCallBack;
		mCallBackParm = callBackParm;
		mTitle = title;
		mBtnText = btnText;
		
		CreateUI();
		
		WindowParent.transform.localPosition = new Vector3(0, 0, -2500f);
	}
	/// <summary>
	/// On release the callback is copied and the field cleared before DestoryUI. The override then
	/// skips its notice, and the callback runs exactly once, with false.
	/// </summary>
	void OnPressSure(object obj, object arg, object isPress)
	{
		if(!(bool)isPress)
		{
			FEventHandle sureCallBack = mSureCallBack;
			object callBackParm = mCallBackParm;
			mSureCallBack = null;
			DestoryUI();
			if(sureCallBack != null)
			{
				sureCallBack(this, callBackParm, isPress);
			}
		}
	}
	protected override void OnCreateUI()
	{
		UIAtlas atlas = null;
		
		// If the atlas cannot be loaded, the method returns before building anything.
		GameObject obj = FUITool.cydaToBase.LoadLocalUI(atlasName, typeof(GameObject)) as GameObject;
		if(obj == null)
			return;
		atlas = obj.GetComponent<UIAtlas>();
		if(atlas == null)
			return;
		
		// The dark overlay is added only when its texture loads, at 1.5 times the screen size.
		Texture ddd = FUITool.cydaToBase.LoadLocalUI(darkIconName, typeof(Texture)) as Texture;
		if(ddd != null)
		{
			FUISprite BaseSprite = FUISprite.Create(Center, ddd, Pivot.Center);
			BaseSprite.LocalScal = FUITool.GetScreenScal() * 1.5f;
			BaseSprite.Alpha = 0.7f;
		}
		FUISprite bg = FUISprite.Create(Center, backIconName, atlas, Pivot.Center);
		bg.LocalScal = new Vector3((mMultiLineWidth > 0 ? mMultiLineWidth + 80 : 580), 200, 1);
		
		GameObject AllObjParent = FUITool.AddEmptyObject(Center, "message base");
		
		FVector2 hightAdd = new FVector2(0f,-20f);
		if(!string.IsNullOrEmpty(mTitle))
		{
			FUILabel tips = new FUILabel(AllObjParent, mTitle, new Vector3(25f, 25f, 1f), new Color(255, 119, 35),new FVector2(0f,-12f),Pivot.Top);
			tips.EffectStyle = UILabel.Effect.Outline;
			tips.color = new Color(255, 119, 35);
			tips.Label.effectDistance = new Vector2(2f, 2f);
			tips.EffectColor = Color.black;
			hightAdd.Y -= tips.LocalScal.y + 16;
		}
		FUILabel message = new FUILabel(AllObjParent, mHintMessage, new Vector3(21f, 21f, 1f),Color.white, hightAdd, mMultiLineWidth > 0 ? Pivot.TopLeft : Pivot.Top);
		message.EffectStyle = UILabel.Effect.Outline;
		message.Label.effectDistance = new Vector2(2f, 2f);
		message.EffectColor = new Color(0, 0, 0, 1);
		message.MaxWidth = mMultiLineWidth > 0 ? mMultiLineWidth : 500;
		
		//居中调节
		Vector3 objScal = FUITool.GetObjScal(message.transform.gameObject);
		if(mMultiLineWidth > 0)
		{
			// A TopLeft pivot moved left by half the wrap width centres the block; a width of 400
			// gives x = -200.
			message.LocalPosition = new Vector3(-mMultiLineWidth/2, hightAdd.Y);
		}
		
		hightAdd.Y -= Math.Abs(objScal.y) + 55;
		string btnTxt = LoadString.sure;
		if(!string.IsNullOrEmpty(mBtnText))
			btnTxt = mBtnText;
		
		// The button is a sprite with a label placed on it. Only the sprite gets a collider and
		// the press handler.
		FUISprite btnBack = FUISprite.Create(AllObjParent, buttIcononName, atlas, Pivot.Center);
		if(btnBack != null)
		{
			FUILabel btnTips = new FUILabel(AllObjParent, btnTxt, new Vector3(25f, 25f, 1f), new Color(255, 119, 35),new FVector2(0f,0f),Pivot.Center);
			
			btnBack.LocalPosition = new Vector3(0, hightAdd.Y, 0);
			btnTips.LocalPosition = btnBack.LocalPosition;
			btnBack.AddCollider();
			btnBack.AddEvent( FEventType.OnPress, OnPressSure );	
		}
		
		objScal = FUITool.GetObjScal(AllObjParent);
		AllObjParent.transform.localPosition = new Vector3(0,objScal.y/2f,0);
		if(objScal.y + 100 > bg.LocalScal.y)
		{
			bg.LocalScal = new Vector3((mMultiLineWidth > 0 ? mMultiLineWidth + 80 : 580), objScal.y + 120, 1);
		}
		// The sound plays only when GlobalStates.IsDownloaded is set.
		if(GlobalStates.IsDownloaded)
			CAudio.Instance.PlayVoice(VOICE_T.TIP_SEC_WINDOW);
	}

	/// <summary>
	/// Any callback still set gets true before teardown, so a close not made by the button is
	/// reported with true, while a button release reports false.
	/// </summary>
	public override void DestoryUI()
	{
		if(mSureCallBack != null)
			mSureCallBack(this, mCallBackParm, true);
		base.DestoryUI();
	}
}
