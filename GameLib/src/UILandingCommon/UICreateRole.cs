/*
 * Runs the create-role screen. OnCreateUI builds the name input, confirm, dice and back buttons, a
 * drag area and one selector row per initial-role table entry, and registers one actor per career
 * in eCareers before requesting their spawns; OnCreateRoleModle places each spawned actor and
 * presents the slot-0 one. Pressing a selector hides the other careers, rebuilds the star panel,
 * may request a new name and moves the camera, whose callback OnMoveDone plays the show animation,
 * effect and voices. eCareers, mCurAct, fx, selectedCareerBtn and the name fields are shared state
 * that BeforeDestoryUI and OnDestoryUI clear. The UILandingCommon types supply the event
 * arguments, a panel-switch handler, a selector toggle and a dismissable error overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using UILandingCommon;
using System;

public class UICreateRole: UISingleton<UICreateRole>
{
    private const int careerMax = 4;
    /// <summary>
    /// Career id of the current selection; OnMoveDone uses it minus one to index the per-career
    /// tables, and OnDestoryUI resets it to Knight.
    /// </summary>
    private uint selectedCareerValue = (uint)CareerType.Knight;
    /// <summary>
    /// Keyed by career id from the initial-role table; Dictionary.Add throws on a repeated key, so
    /// OnCreateUI clears leftover actors before filling it.
    /// </summary>
    Dictionary<uint, EActor> eCareers = new Dictionary<uint, EActor>();

    /// <summary>
    /// Last name handed to RefreshCreateName; selectedCareerOnPress compares it with the input text
    /// to tell whether the user has typed their own name.
    /// </summary>
    string tmpName = "";
    /// <summary>
    /// A name that came from the server is exempt from the shield-word check in createRoleOK.
    /// </summary>
    private string mNameFromServer = "";
    /// <summary>
    /// Label of the previously selected selector, returned to the normal font when another selector
    /// is chosen.
    /// </summary>
    private FUILabel lbLastName = null;

    /// <summary>
    /// Star slots drawn per stat row in createCareerInfo.
    /// </summary>
    private static int maxStar = 5;
    /// <summary>
    /// Set once a create request is sent so that OnDestoryUI keeps the gate connection open.
    /// </summary>
    private bool is2CreateRole = false;

    //返回按钮
    FUIButton returnBtn;

    protected override uint OnActiveTween() { return 3; }

    protected override void OnCreateUI()
    {
        // If RefreshCreateName runs before the input field is assigned, the name is only kept in
        // tmpName and copied into the field below.
        LSingleton<CRole>.Instance.CreateName(selectedCareerValue);
       
        //金光部分        

		FUI.SpriteWithId(WindowParent, 7043, UIWidget.Pivot.TopLeft, new FVector4(338, 404.73f, 469, 6.6f));

		FUI.SpriteWithId(WindowParent, 7043, UIWidget.Pivot.TopLeft, new FVector4(330, 280, -469, 23));

        //确定按钮部分

		FUIButton createRoleOk = new FUIButton(WindowParent, 7059, LSingleton<MCsv>.Instance.Str("landing_login"),  13102315);
		createRoleOk.LocalPosition = new Vector3(0, -295, 0);
		// createRoleOK acts only when backArg is true, i.e. on press down.
		createRoleOk.AddEvent(FEventType.OnPress, createRoleOK, 0);


        //输入框
        FUIInput createNameInput = new FUIInput(WindowParent, 7002, 12102315, LSingleton<MCsv>.Instance.Str("inputName"));
        createNameInput.LocalPosition = new Vector3(22, -200, 0);
        createNameInput.Label.LocalPosition = new Vector3(10, 0, 0);
        createNameInput.Label.MaxWidth = 312;
        // Only the UIInput component is kept; createRoleOK, RefreshCreateName and
        // selectedCareerOnPress read and write its text.
        this.createNameInput = createNameInput.InputComponent;
        this.createNameInput.text = tmpName;

        BoxCollider bc = createNameInput.AddCollider();
        bc.center = new Vector3(-37, 0, bc.center.z);
        bc.size = new Vector3(313, 79, 0);
        createNameInput.Sprite.LocalPosition = new Vector3(0, 5, 0);

        //输入框上的"角色名"
        new FUILabel(createNameInput.GameObj, LSingleton<MCsv>.Instance.Str("createName"), 13101815, new FVector2(-245, 0), UIWidget.Pivot.TopLeft);
        //返回按钮部分
		returnBtn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(220, 56, -500, -300));
        FUI.SpriteWithId(returnBtn.GameObj, 7037, UIWidget.Pivot.TopLeft, null).transform.localPosition = new Vector3(-50, 0, returnBtn.BackSprite.transform.localPosition.z - 1);
        FUI.Label(returnBtn.GameObj, LSingleton<MCsv>.Instance.Str("back"), 12102315, UIWidget.Pivot.Center);
        UILandingCommon.UIChangePanelArg.PanelHandle panelHandle = null;

		// Back returns to role selection when the account already has roles, otherwise to the
		// login panel.
		if (LSingleton<MCenterServer>.Instance.roleList.Count > 0)
		{
			panelHandle = CYDATO.UISingleton<UISelectedRole>.Instance.CreateUI;
		}
		else
		{
			panelHandle = CYDATO.UISingleton<UILogin>.Instance.CreateUI;
		}


		UILandingCommon.UIChangePanelArg changeGameState = new UILandingCommon.UIChangePanelArg();
        changeGameState.createPanelHandle = panelHandle;
        // changePanelOnPress calls destroy before create, so this panel is torn down before the
        // target panel is built.
        changeGameState.destroyPanelHandle = DestoryUI;
        returnBtn.AddEvent(FEventType.OnPress, UILandingLogic.changePanelOnPress, changeGameState);
        
        //骰子部分
		FUI.SpriteWithId(createNameInput.GameObj, 7003, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 163, 0));
		FUIButton diceBtn = new FUIButton(createNameInput.GameObj, 3064, "", -1);
		diceBtn.LocalPosition = new Vector3(163,0,0);
		diceBtn.AddEvent(FEventType.OnClick, CreateNameOnClick, 0);

        //用以拖动人物的panel    
        FUIPanel dragPanel = new FUIPanel(WindowParent, "Drag", new Vector3(1, 1, 1));
        // Invisible 550x720 collider that receives drags and turns the current actor via OnDrag.
        BoxCollider bxc = FUITool.AddCollider(dragPanel.GameObj);
        dragPanel.AddEvent(FEventType.OnDrag, OnDrag, null);
        bxc.size = new Vector3(550, 720, 0);

        //四个角色logo的配置
        Dictionary<uint, ECsvBase> initRoleList = LSingleton<MCsv>.Instance.GetDict<ECsvInitRole>();//获取逻辑角色表中的数据
		
		// Guards against a zero career id, which would underflow the id - 1 table index in
		// OnMoveDone.
		selectedCareerValue = selectedCareerValue == 0 ? (uint)CareerType.Knight : selectedCareerValue;
        // Removes actors from a previous opening so the eCareers.Add calls below do not hit
        // duplicate keys.
        DestoryRoleObjs();
        int startNum = 0;
        //添加四个镜像
        foreach (var v in initRoleList.Values)
        {
            ECsvInitRole init = v as ECsvInitRole;
            uint careerId = init.id;
            FUIButton role = new FUIButton(WindowParent, 7044, 7045, "", -1);            
            // Rows stack 108.5 apart downward: row 0 at y 117.8, row 1 at 9.3, row 2 at -99.2.
            role.LocalPosition = new Vector3(470, 117.8f - startNum * 108.5f, 0);
            startNum++;
            role.BackSprite.Active = true;
            role.MiddleSprite.Active = false;
            FUI.SpriteWithId(role.GameObj, 12015, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -120, 0));
            FUISprite sprIcon = FUI.SpriteWithId(role.GameObj, init.iconSHead, UIWidget.Pivot.TopLeft, new FVector4(84, 84, -120, 0));
            sprIcon.Depth += 1;
            FUILabel lbName = new FUILabel(role.GameObj, UISelectedRole.Career2String((CareerType)careerId), 12102315, null, UIWidget.Pivot.TopLeft);

            EActor act = new EActor(careerId + 4, true);//加载actor
            // The actor is constructed from careerId + 4, then its id is set to careerId to match
            // the eCareers key.
            act.id = careerId;
            eCareers.Add(careerId, act);

            // selectedCareerOnPress requires exactly this two-element array: the career id and the
            // row's name label.
            role.AddEvent(FEventType.OnPress, selectedCareerOnPress, new object[] { careerId, lbName });
            if (selectedCareerValue == careerId)
            {
                // Calling the handler directly with this row's button highlights it, fills the
                // info panel and starts the camera move; createCareerInfo then rebuilds the panel
                // again, destroying the first one.
                selectedCareerOnPress(role, new object[] { careerId, lbName }, null);
                createCareerInfo(selectedCareerValue);
            }
        }
        // Spawns are requested only after every actor is registered; each completion arrives in
        // OnCreateRoleModle.
        LoadRolesModle();

        CScene.Change2CreateRoleScene();
        //创建角色界面创建成功调用，升级trunk后添加
        LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Create_Role_Start);
    }
    //拖动旋转角色
    private void OnDrag(object ReceiveObj, object Arguments, object backArg)
    {
        // The drag handler passes the pointer delta as a boxed Vector2; any other type makes this
        // unboxing throw.
        var delta = (Vector2)backArg;

        if (mCurAct != null)
        {
            // Turns about the vertical axis against the horizontal drag, scaled by frame time
            // times 20: delta.x 10 at a 0.02 s frame gives -4 degrees.
            mCurAct.xform.Rotate(Vector3.up, -delta.x * Time.deltaTime * 20);
        }

    }

    private void LoadRolesModle()
    {
        foreach (EActor act in eCareers.Values)
        {
            AssetManager<ActorManager>.Instance.ReqSpawn(act, OnCreateRoleModle);
        }
    }

    public void OnCreateRoleModle(EActor eActor, object param)
    {
        // The controller is added only once the spawn has produced the actor's object.
        eActor.ctrl = eActor.obj.AddComponent<UActorCtrl>();
        eActor.type = ActorType.MovieNpc;
        eActor.ctrl.Init(eActor, true, 0);
        // Yaw 270 is the same facing ShowActor restores when an actor is shown or hidden.
        eActor.xform.localRotation = Quaternion.Euler(new Vector3(0, 270));

		// Career2Index selects a slot in roleInitPostion; with three entries an index outside 0..2
		// throws IndexOutOfRangeException.
		int idx = EActor.Career2Index(eActor.career);

		eActor.xform.localPosition = roleInitPostion[idx];

        //默认第一个角色
        if (idx == 0)
        {
            eActor.ctrl.PlayShow(UShow.Appear);
            mCurAct = eActor;
            fx = AssetManager<FxManager>.Instance.ReqSpawnArray((uint)1060, eActor.avatar,false);

            LSingleton<CAudio>.Instance.StopVoice();
            LSingleton<CAudio>.Instance.PlayVoice((uint)400201);
            LSingleton<CAudio>.Instance.PlayVoice((uint)210060);
        }

    }

    /// <summary>
    /// 移动屏幕,以选中职业
    /// </summary>
    /// <param name="t"></param>
    private void Move(CareerType t)
    {        
        // Back stays disabled while the camera travels and is re-enabled in OnMoveDone.
        returnBtn.Enable = false;
        CScene.MoveCreateRoleCameraTo(t, OnMoveDone);
    }
    /// <summary>
    /// 屏幕移动完成之后,播放动画,语音,换立绘
    /// </summary>
    /// <param name="arg"></param>
    private void OnMoveDone(object arg)
    {
        returnBtn.Enable = true;
        
        EActor eAct;
        // If the actor is missing or not yet spawned, the camera move ends without animation,
        // effect or voice.
        if (eCareers.TryGetValue(selectedCareerValue, out eAct))
        {
            if (eAct == null || eAct.ctrl == null) return;
            eAct.ctrl.PlayIdle();

            //播放show动画
            eAct.ctrl.PlayShow(UShow.Appear);
            
            //装特效
			uint idx = selectedCareerValue - 1;
            fx = AssetManager<FxManager>.Instance.ReqSpawnArray(fxID[idx], eAct.avatar,false);            

            //播放音效
            uint voiceId = voiceID[idx];

            //防止两个角色播放出一样的语音
            if ((int)Time.time % 2 == 0)
                voiceId += 1;
            //英雄大厅界面的技能音效现改为播放角色的技能释放音效
            LSingleton<CAudio>.Instance.StopVoice();

            LSingleton<CAudio>.Instance.PlayVoice(voiceId);
            LSingleton<CAudio>.Instance.PlayVoice(actVoiceID[idx]);

            mCurAct = eAct;
        }
    }
    /// <summary>
    /// Effect, voice and action-voice ids per career, indexed by career id minus one.
    /// </summary>
    public static uint[] fxID = new uint[]{1060, 1090, 0, 1030};
    public static uint[] voiceID = new uint[] { 400201, 400101, 0, 400301 };
	public static uint[] actVoiceID = new uint[] { 210060, 210030, 0, 210000 };
   

    protected override void BeforeDestoryUI()
    {
		// The effect is released before the actors it is attached to are despawned.
		if (fx != null)
		{
			AssetManager<FxManager>.Instance.ReqDespawnArray(fx);
			fx = null;
		}

        DestoryRoleObjs();
    }

	/// <summary>
	/// Spawn positions indexed by Career2Index; only the z coordinate differs.
	/// </summary>
	private static Vector3[] roleInitPostion = new Vector3[]{new Vector3(155, 8.388331f, 144),new Vector3(155, 8.388331f, 136),new Vector3(155, 8.388331f, 152)};

	void DestoryRoleObjs()
	{
		foreach (var v in eCareers.Values)
		{
			// Only actors whose transform exists are despawned, but the dictionary is cleared
			// either way.
			if (v != null && v.xform != null)
				AssetManager<ActorManager>.Instance.ReqDespawn(v);
		}
		eCareers.Clear();
	}


    /// <summary>
    /// 确定创建角色
    /// </summary>
    public void createRoleOK(object ReceiveObj, object Arguments, object backArg)
    {
        // Acts only on press down and only once a career button has been selected.
        if (backArg is bool && (bool)backArg)
        {
            if (createNameInput == null || selectedCareerBtn == null)
            { 
                return; 
            }

            string name = createNameInput.text;
            int rs;
            // NameLength supplies the bounds at [0] and [1]; CheckNameLen results 1 and -1 show
            // separate errors, and any other value goes on to the character check.
            uint[] NameRange = SdkFunc.Instance.NameLength();
            rs = LUtil.CheckNameLen(name, NameRange[0], NameRange[1]);
            if (rs == 1)
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10007);
            }
            else if (rs == -1)
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10016);
            }
            else if (!LUtil.CheckNameChar(ref name))
            {
                // CheckNameChar takes the name by ref, so its altered text is written back to the
                // input before the error shows.
                createNameInput.text = name;
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10008);
            }
            else if(name != this.mNameFromServer &&  LUtil.ContainSheild(name))
            {
                LSingleton<CMessageCenter>.Instance.ShowErrorBox(-10027);
            }
            else
            {
                // Set before the request so that OnDestoryUI will not close the gate connection.
                is2CreateRole = true;
                LSingleton<CRole>.Instance.CreateRole(name, selectedCareerValue);
            }
        }
    }

    /// <summary>
    /// Stores the name even when the input is not built yet; OnCreateUI copies tmpName in once it
    /// exists.
    /// </summary>
    public void RefreshCreateName(string name, bool isFromServer = false)
    {
        if(isFromServer)
            this.mNameFromServer = name;
        tmpName = name;
        if (createNameInput != null)
        {
            createNameInput.text = name;
        }
    }

    UIInput createNameInput;

    public void CreateNameOnClick(object ReceiveObj, object Arguments, object backArg)
    {       
        var but = ReceiveObj as FUIButton;

		// Plays the press animation on the dice button, then asks for a fresh name for the current
		// career.
		FUITool.UIAnimation(but.transform, 47);


        LSingleton<CRole>.Instance.CreateName(selectedCareerValue); 
    }

	/// <summary>
	/// Actor currently shown and turned by dragging.
	/// </summary>
	EActor mCurAct;

    #region 英雄界面改造用

    /// <summary>
    /// Highlighted selector button, swapped by UILandingLogic.selectedBtn; createRoleOK refuses to
    /// proceed while it is null.
    /// </summary>
    FUIButton selectedCareerBtn;

    #endregion
    /// <summary>
    /// Effect handles attached to the current actor; released in BeforeDestoryUI.
    /// </summary>
    AssetHandler[] fx;

    /// <summary>
    /// Parent for all stat rows so one Destroy clears the previous career's panel.
    /// </summary>
    GameObject roleInfoObj;
    /// <summary>
    /// 为角色信息界面添加信息
    /// </summary>
    public void createCareerInfo(uint careerId)
    {
        //先清空之前的物件
        if (roleInfoObj != null)
        {
            UnityEngine.Object.Destroy(roleInfoObj, 0);
            roleInfoObj = null;
        }
        roleInfoObj = FUITool.AddEmptyObject(WindowParent, "roleInfoObj");
        // Labels sit at x -563 and star i at -506 + 40i, so five stars span x -506 to -346.
        float starNameStart = -563, starStart = 40, starValStart = -506; 

        ECsvInitRole classData = LSingleton<MCsv>.Instance.Get<ECsvInitRole>(careerId);
        string hpKey = LSingleton<MCsv>.Instance.Str("hp") + LSingleton<MCsv>.Instance.Str("colon");
        FUILabel hpLb = new FUILabel(roleInfoObj, hpKey, 11101815, null, UIWidget.Pivot.TopLeft);
        hpLb.LocalPosition = new Vector3(starNameStart, 110, 0);
        int starVal = classData.hpStar;
        // The first starVal slots use the filled sprite and the rest the empty one: hpStar 3 gives
        // three filled and two empty, and any value of 5 or more fills all slots.
        for (int i = 0; i < maxStar; i++)
        {
            if (i < starVal)
            {
                FUISprite.Create(roleInfoObj, 3068, new FVector2(starValStart + i * starStart, 107), UIWidget.Pivot.TopLeft);
            }
            else
            {                               
                FUISprite.Create(roleInfoObj, 3069, new FVector2(starValStart + i * starStart, 107), UIWidget.Pivot.TopLeft);
            }   
        }

        string attKey = LSingleton<MCsv>.Instance.Str("attackColon") + LSingleton<MCsv>.Instance.Str("colon");
        FUILabel attackLb = new FUILabel(roleInfoObj, attKey, 11101815, null, UIWidget.Pivot.TopLeft);
        attackLb.LocalPosition = new Vector3(starNameStart, 62, 0); 
        starVal = classData.attStar;
        for (int i = 0; i < maxStar; i++)
        {
            if (i < starVal)
            {
                FUISprite.Create(roleInfoObj, 3068, new FVector2(starValStart + i * starStart, 62), UIWidget.Pivot.TopLeft);
            }
            else
            {
                FUISprite.Create(roleInfoObj, 3069, new FVector2(starValStart + i * starStart, 62), UIWidget.Pivot.TopLeft);
            } 
        }

        string defKey = LSingleton<MCsv>.Instance.Str("defenseColon") + LSingleton<MCsv>.Instance.Str("colon");
        FUILabel defLb = new FUILabel(roleInfoObj, defKey, 11101815, null, UIWidget.Pivot.TopLeft);  
        defLb.LocalPosition = new Vector3(starNameStart, 15, 0);
        starVal = classData.defStar;
        for (int i = 0; i < maxStar; i++)
        {
            if (i < starVal)
            {
                FUISprite.Create(roleInfoObj, 3068, new FVector2(starValStart + i * starStart, 15), UIWidget.Pivot.TopLeft);
            }
            else
            {
                FUISprite.Create(roleInfoObj, 3069, new FVector2(starValStart + i * starStart, 15), UIWidget.Pivot.TopLeft);
            } 
        }

        FUILabel otherDesLb = new FUILabel(roleInfoObj, classData.describe, 11101815, null, UIWidget.Pivot.TopLeft);     
        otherDesLb.LocalPosition = new Vector3(-470, -50, 0); 
    }
    

    protected override void OnDestoryUI()
    {
        createNameInput = null;
        selectedCareerBtn = null;
        selectedCareerValue = (uint)CareerType.Knight;
        tmpName = "";
        // The gate connection closes only when the account has no roles and no create request was
        // sent.
        if (LSingleton<MCenterServer>.Instance.roleList.Count == 0 && !is2CreateRole)
            LSingleton<CGateServer>.Instance.Close();
        LSingleton<CAudio>.Instance.StopVoice();
    }

   
    private void ShowActor(CareerType car, bool isShow)
    {
		uint id = (uint)car;
        EActor eAct;
        if (eCareers.TryGetValue(id, out eAct))
        {
            if (eAct == null || eAct.xform == null) return;
            eAct.xform.gameObject.SetActive(isShow);
            // Resetting the yaw undoes any rotation left from dragging.
            eAct.xform.localRotation = Quaternion.Euler(0, 270, 0);

        }
    }
    /// <summary>
    /// 更改角色选择
    /// </summary>
    public void selectedCareerOnPress(object ReceiveObj, object Arguments, object backArg)
    {
        var eventArgs = Arguments as object[];

        // Requires the two-element array built in OnCreateUI; anything else is ignored.
        if (eventArgs.Length != 2)
            return;
        uint career = (uint)eventArgs[0];

        // Hides the Knight, Runner and Warrior actors except the chosen one, then shows the chosen
        // career.
        if (career != (uint)CareerType.Knight)
            ShowActor(CareerType.Knight, false);
        if (career != (uint)CareerType.Runner)
            ShowActor(CareerType.Runner, false);
        if (career != (uint)CareerType.Warrior)
            ShowActor(CareerType.Warrior, false);
        ShowActor((CareerType)career, true);
        // With no button as sender, only actor visibility and label fonts change.
        FUIButton userData = ReceiveObj as FUIButton;
        if (userData != null)
        {    
            // Previous career is kept to decide below whether a new name is needed.
            uint tmpCareer = selectedCareerValue;
            //修改当前选择
            UILandingLogic.selectedBtn(ref selectedCareerBtn, userData);
            createCareerInfo(career);
            selectedCareerValue = career;
            // A new name is requested only when the input still holds the last supplied name and
            // the change is to or from Warrior.
            if (createNameInput.text == this.tmpName && (tmpCareer == (uint)CareerType.Warrior || selectedCareerValue == (uint)CareerType.Warrior))
            {
                LSingleton<CRole>.Instance.CreateName(selectedCareerValue);
            }

            Move((CareerType)selectedCareerValue);
        }

        // The previous row's label goes back to the normal font, the new one gets the selected
        // font and is remembered.
        if (lbLastName != null && lbLastName.Label != null)
        {
            lbLastName.FontID = 12102315;
        }
        FUILabel lbSelectorBack = eventArgs[1] as FUILabel;
        if (lbSelectorBack != null && lbSelectorBack.Label != null)
        {
            lbSelectorBack.FontID = 12101415;
            lbLastName = lbSelectorBack;

        }
    }
}


namespace UILandingCommon
{
    public class UILoginArg
    {
        public UIInput accountInput;
        public UIInput pwdInput;
        public UIInput pwdInput2;
        public UICheckbox pwdcb;
        public UICheckbox autocb;
        public UIChangePanelArg.PanelHandle destroyPanelHandle;
    }
    public class UIChangePanelArg
    {
        public delegate void PanelHandle();
        public PanelHandle createPanelHandle;
        public PanelHandle destroyPanelHandle;
    }

    public class UIPageChangeArg
    {
        public int pageStep;
        public FUIButton oppositeBtn;
    }


    public class UILandingLogic
    {
        public static bool isProject = false;
        /// <summary>
        /// A true backArg, or press down, only animates the button; any other value switches
        /// panels, destroying the current one before creating the next.
        /// </summary>
        public static void changePanelOnPress(object ReceiveObj, object Arguments, object backArg)
        {
            if (!(backArg is bool && (bool)backArg))
            {
                UIChangePanelArg info = Arguments as UIChangePanelArg;

                if (info != null)
                {
                    info.destroyPanelHandle();
                    info.createPanelHandle();
                }
            }
            else
            {
                FUIButton btn = (FUIButton)ReceiveObj;
				FUITool.UIAnimation(btn.transform, 7);
            }
        }
        /// <summary>
        /// Swaps sprites and disables the chosen button's collider so it cannot be pressed again
        /// until another button is chosen, which restores the previous one.
        /// </summary>
        public static void selectedBtn(ref FUIButton selectedBtn, FUIButton currentBtn)
        {
            if (selectedBtn != null)
            {
                selectedBtn.BackSprite.Active = true;
                selectedBtn.MiddleSprite.Active = false;
                selectedBtn.BoxCollider.enabled = true;

            }

            currentBtn.BackSprite.Active = false;
            currentBtn.MiddleSprite.Active = true;
            currentBtn.BoxCollider.enabled = false;
            selectedBtn = currentBtn;
        }

    }

    public class UILandingError : LSingleton<UILandingError>
    {
        /// <summary>
        /// Returns null without a parent; otherwise builds an overlay whose screen-sized collider
        /// removes the whole overlay on any click.
        /// </summary>
        public GameObject CreateErrorObj(GameObject parentObj, string errorMsg = "")
        {
            if (parentObj == null)
                return null;
  
            GameObject errorObj = FUITool.GetAPanel(parentObj, "errorObj").gameObject;
            FUISprite fuiSprBackGround = FUISprite.Create(errorObj, 5009, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
            LUtil.UseVariable(fuiSprBackGround);
            GameObject colliderObj = FUITool.AddEmptyObject(errorObj, "boxColliderObj");
            BoxCollider bc = FUITool.AddCollider(colliderObj);
            Vector2 vecScreen = (Vector2)FUITool.GetScreenScal();
            // Sized from the screen scale so a click anywhere reaches ScreenOnClick.
            bc.size = new Vector3(vecScreen.x, vecScreen.y, -10);
            FUITool.AddEvent(colliderObj, FEventType.OnClick, ScreenOnClick, errorObj, null);


            FUISprite spErrMask = FUISprite.Create(errorObj, 3060, new FVector2(-124, 0), UIWidget.Pivot.TopLeft);
            LUtil.UseVariable(spErrMask);
            FUILabel lbErrMsg = new FUILabel(errorObj, errorMsg, 11111313, null, UIWidget.Pivot.TopLeft);
            lbErrMsg.Pivot = UIWidget.Pivot.Center;
            lbErrMsg.LocalPosition = new Vector3(-70, 0);
            return errorObj;
        }

        public void ScreenOnClick(object ReceiveObj, object Arguments, object backArg)
        {

            GameObject errorObj = Arguments as GameObject;
            if (errorObj != null)
                DestroyErrorObj(errorObj);

        }

        public void DestroyErrorObj(GameObject errorObj)
        {
            if (errorObj != null)
            {
                GameObject.DestroyImmediate(errorObj);
                errorObj = null;
            }

        }
    }
}
