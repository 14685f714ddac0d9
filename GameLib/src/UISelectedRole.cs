/*
 * Runs the role selection screen: up to three role slots, a rotatable model of the selected role,
 * and buttons to enter the game, delete a role, cancel a pending deletion or return to login.
 * OnRefresh rebuilds the slots from MCenterServer's role list, highest id first, and selects the
 * first role through selectedRoleOnPress. That method highlights the slot's labels, stores
 * selectedID, sets the current role and requests its model. The model arrives later in
 * OnCreateRoleModle, which swaps out the previous model and re-enables the enter button. The
 * delete, cancel-delete and countdown handlers all read selectedID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UISelectedRole : UISingleton<UISelectedRole>
{
    private FUIButton enterBtn;
    private FUIButton cancelDelBtn;
    private FUILabel lbCD; // 显示倒计时时间
    private FUIButton selectedRoleBtn; // 当前选中角色的按钮
    private EActor mCurAct; // 当前显示的角色模型

    public bool isSelf = false;

    /// <summary>
    /// Holds the list container that OnRefresh destroys before rebuilding. parentObj also marks
    /// whether the window exists: OnDestoryUI sets it to null, and OnRefresh returns early while it
    /// is null.
    /// </summary>
    private UIRefreshObjects roleListRefreshObj = new UIRefreshObjects();

    /// <summary>
    /// Spawned models, indexed by EActor.Career2Index, so each index keeps at most one model;
    /// OnDestoryUI despawns them.
    /// </summary>
    private EActor[] actors = new EActor[3];
	
	//显示删除角色引导
	private FUIButton btnDelete = null;

    /// <summary>
    /// Id of the role in the last selected slot, or 0 after an empty slot was chosen.
    /// </summary>
    private uint selectedID = 0;

    //是否是第一次显示广告
    private bool isFirstShowAd = true;

    /// <summary>
    /// These hold the labels of the previous selection so their normal fonts can be restored when
    /// another slot is chosen.
    /// </summary>
    private FUILabel lbLastName = null;
    private FUILabel lbLastLv = null;
    private FUILabel lbLastCareer = null;

    protected override uint OnActiveTween()
    {
        return 1;
    }

    protected override void OnCreateUI()
    {
        roleListRefreshObj.parentObj = WindowParent;

        FUI.SpriteWithId(WindowParent, 7043, UIWidget.Pivot.Center, new FVector4(338.0f, 404.73f, 469.0f, 6.6f));
        FUI.SpriteWithId(WindowParent, 7043, UIWidget.Pivot.Center, new FVector4(330.0f, 404.0f, -469.0f, 10.0f));
        FUIScrollGroup cScroGroup = new FUIScrollGroup(WindowParent, new Vector2(-468.0f, 10.0f), new Vector4(0.0f, 0.0f, 290.0f, 345.0f), new Vector2(1.0f, 5.0f), FUIScrollGroup.STYLE.VERTICLE, true);
        FUILabel advertis = new FUILabel(cScroGroup.GameObj, "       " + MCsv.Instance.Str("AD"), 10102315, new FVector2(-132.98f, 173.0f), UIWidget.Pivot.Top);
        advertis.MaxWidth = 260;
        cScroGroup.AddObject(advertis.transform.gameObject);

        enterBtn = new FUIButton(WindowParent, 7059, MCsv.Instance.Str("landing_login"), 13102315);
        enterBtn.LocalPosition = new Vector3(0.0f, -295.0f, 0);
        // OnPress passes true on press and false on release; enterGameOnPress acts only on
        // release.
        enterBtn.AddEvent(FEventType.OnPress, enterGameOnPress, 0);

        cancelDelBtn = new FUIButton(WindowParent, 7059, MCsv.Instance.Str("dr_cancel"), 13101315);
        cancelDelBtn.LocalPosition = new Vector3(0, -295.0f, 0);
        cancelDelBtn.AddEvent(FEventType.OnClick, cancelDelOnClick);

        // 倒计时显示
        lbCD = FUI.Label(cancelDelBtn.GameObj, "", 10101315, UIWidget.Pivot.Center, new FVector2(0, 55));
        // Recomputes the deletion countdown on each update event, using the selected role's start
        // time.
        lbCD.AddEvent(FEventType.OnUpdate, OnUpdateDelTime);

        FUIButton vReturn = FUI.OneSpriteButtonWidthId(WindowParent, 3059, new FVector4(220, 56, -500, -300));
        FUI.SpriteWithId(vReturn.GameObj, 7037, UIWidget.Pivot.Center, null).transform.localPosition = new Vector3(-50.0f, 0, vReturn.BackSprite.transform.localPosition.z - 1.0f);
        FUI.Label(vReturn.GameObj, MCsv.Instance.Str("back"), 12102315, UIWidget.Pivot.Right, null);
        vReturn.AddEvent(FEventType.OnClick, OnReturn);

        FUIPanel cDragPanel = new FUIPanel(WindowParent, "Drag", new Vector3(1, 1, 1));
        BoxCollider cBoxCollider = FUITool.AddCollider(cDragPanel.GameObj);
        cDragPanel.AddEvent(FEventType.OnDrag, OnDrag);
        // Dragging anywhere in this 550 by 720 area turns the current model; see OnDrag.
        cBoxCollider.size = new Vector3(550, 720, 0);

        CScene.Change2SelectRoleScene();
    }

    void OnDrag(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        Vector2 vTouch = (Vector2)backArg;
        if (mCurAct != null && mCurAct.xform != null)
        {
            // Rotation scales with drag distance and frame time. For example, a 10-unit drag to
            // the right at 60 fps turns the model about 10 × (1/60) × 20 ≈ 3.3 degrees in the
            // negative direction around the vertical axis.
            mCurAct.xform.Rotate(Vector3.up, -vTouch.x * Time.deltaTime * 20.0f);
        }
    }

    /// <summary>
    /// Maps the career to the localized keys career1 to career3. Any other career keeps index 1 and
    /// gets the Knight text.
    /// </summary>
    public static string Career2String(CareerType car)
    {
        int index = 1;
        switch (car)
        {
            case CareerType.Knight:
                index = 1;
                break;
            case CareerType.Runner:
                index = 2;
                break;
            case CareerType.Warrior:
                index = 3;
                break;
        }
        return MCsv.Instance.Str("career" + index);
    }

    protected override void OnRefresh()
    {
        // parentObj is null before OnCreateUI and after OnDestoryUI, so a refresh outside the
        // window's lifetime does nothing.
        if (roleListRefreshObj.parentObj == null)
        {
            return;
        }
        
        // 创建一个新的 容器	
        selectedRoleBtn = null;
        object scrollObj = null;
        if (roleListRefreshObj.refreshObjs.TryGetValue("roleListObj", out scrollObj))
        {
            roleListRefreshObj.refreshObjs.Clear();
            // btnDelete may be parented to a slot button inside the old list. It is moved back to
            // WindowParent and hidden first so that DestroyImmediate does not destroy it along
            // with the list.
            if (btnDelete != null)
            {
                btnDelete.Parent = WindowParent;
                btnDelete.Active = false;
            }
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)scrollObj);
        }
		
        GameObject roleListObj = FUITool.AddEmptyObject(roleListRefreshObj.parentObj, "roleListObj");
        roleListRefreshObj.refreshObjs.Add("roleListObj", roleListObj);

        bool isFirst = true;
		//id越大表示越新出现角色......
        List<uint> idlist = new List<uint>(MCenterServer.Instance.roleList.Keys);
        // Sorts in descending order. For example, ids 5, 12 and 9 become 12, 9, 5, so slot 0 holds
        // the highest id.
        idlist.Sort((x, y) => y.CompareTo(x));
        FUIButton firstButton = null;
        object[] first = null;
        // There are always three slots, so roles past the third are not shown.
        for (int i = 0; i < 3; ++i)
        {
            FUIButton vBtn = new FUIButton(roleListObj, 7044, 7045, "", -1);
			vBtn.LocalPosition = new Vector3(470, 117.8f - i * 108.5f, 0);
			vBtn.BackSprite.Active = true;
            vBtn.MiddleSprite.Active = false;

            FUILabel lbName;
            FUILabel lbLv = null;
            FUILabel lbCareer = null;
            UInt32 uId = 0;
            EActor act;
            if (i < idlist.Count)
            {
                act = MCenterServer.Instance.roleList[idlist[i]];

                int iconId = MCsv.Instance.Get<ECsvInitRole>((uint)act.career).iconSHead;
                FUI.SpriteWithId(vBtn.GameObj, 12015, UIWidget.Pivot.Center, new FVector4(0, 0, -120, 0));
                FUISprite task_iconBg = FUI.SpriteWithId(vBtn.GameObj, iconId, UIWidget.Pivot.Center, new FVector4(84, 84, -120, 0));
                task_iconBg.Depth += 1;
                {//添加按钮
                    if (SConfig.IsEN())
                    {
                        lbName = new FUILabel(
                            vBtn.GameObj,
                            checkNick(act.nick),
                            10102315,
                            new FVector2(-68.0f, 20.0f),
                            UIWidget.Pivot.Right
                        );
                    }
                    else
                    {
                        lbName = new FUILabel(
                            vBtn.GameObj,
                            checkNick(act.nick),
                            11102315,
                            new FVector2(-68.0f, 20.0f),
                            UIWidget.Pivot.Right
                        );
                    }

                    lbLv = new FUILabel(vBtn.GameObj, "LV." + act.level, 11102315, new FVector2(39.0f, -20.0f), UIWidget.Pivot.Right);
                    lbCareer = new FUILabel(vBtn.GameObj, Career2String(act.career), 10102315, new FVector2(-68.0f, -20.0f), UIWidget.Pivot.Right);
                    uId = act.id;

                    if (isFirst)
                    {
                        firstButton = vBtn;
                        // Uses the same four-element layout as the slot's event argument, so the
                        // first role can be selected below without a press.
                        first = new object[] { lbName, lbLv, lbCareer, uId };
                        isFirst = false;
                    }
                }
            }
            else
            {
                //创建一个空白的
                lbName = new FUILabel(vBtn.GameObj,
                    MCsv.Instance.Str("newRole"),
                    11102315, null, UIWidget.Pivot.Center);

                // An empty first slot means the list has no roles at all. The create-role window
                // opens and the loop stops before any slot gets a press event.
                if (isFirst)
                {
                    UISingleton<UICreateRole>.Instance.CreateUI();
                    break;
                }
            }
            // For an empty slot, lbLv and lbCareer stay null and uId stays 0, which
            // selectedRoleOnPress treats as a request to create a role.
            vBtn.AddEvent(FEventType.OnPress, selectedRoleOnPress, new object[] { lbName, lbLv, lbCareer, uId});
        }

        // 默认选中第一个角色，如果有按钮
        if (firstButton != null && first != null)
        {
            // The delete button is created once per window and reused across refreshes;
            // OnDestoryUI drops the reference.
            if (btnDelete == null)
			{
				btnDelete = FUI.OneSpriteButtonWidthId (WindowParent, 7031, new FVector4 (0, 0, 122, 0));
				btnDelete.AddEvent (FEventType.OnPress, deleteRoleOnPress);
            }
            // selectedRoleOnPress does not read backArg, so passing false here selects the first
            // role just as a press would.
            selectedRoleOnPress(firstButton, first, false);
        }
    }

    public static string checkNick(string name)
    {
        string nick = name;
        // Drops everything up to and including the first dot. For example, "ab.cd" becomes "cd",
        // and a name with no dot is returned unchanged.
        if (nick.Contains(".")) //有前缀
        {
            nick = nick.Substring(nick.IndexOf('.') + 1);
        }
        return nick;
    }

    public void enterGameOnPress(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        // A backArg that is not a bool is treated as a release.
        bool presson = backArg is bool ? (bool)backArg : false;
        if (presson == false)
        {
            if (mCurAct != null)
            {
                // checkNick only hides the dot in the list. A nick that still contains one sends
                // the player to the rename window instead of into the game.
                if (mCurAct.nick.Contains("."))
                {
                    TipsSingleton<UIReRoleName>.Instance.Show(
                        (int)mCurAct.id,
                        mCurAct.nick,
                        (int)mCurAct.career);
                }
                else
                {
                    LSingleton<CAudio>.Instance.StopVoice();
                    CScene.Set2Door();
                    // Entering stops the voice, switches the scene, fades the window from 1 to 0
                    // alpha and turns BoxEnable off.
                    UITweener.BeginTweenAlpha(WindowParent, 1.0f, 0.0f);
                    BoxEnable = false;
                    
                }
            }
        }
        else
        {
            FUIButton vBtn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(vBtn.transform, 7);
        }
    }

    void cancelDelOnClick(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        LSingleton<CRole>.Instance.CancelDelRole(selectedID);
    }

    void OnUpdateDelTime(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        FUILabel lb = ReceiveObj as FUILabel;
        {
            EActor act = MCenterServer.Instance.roleList[selectedID];
            if (act == null)
            {
                LUtil.LogError("UISelected role, update del time, act is null");
                return;
            }
            // The remaining time is DeleteRemainTime seconds counted from DeleteStartTime on the
            // local clock. Once that time has passed, the role is removed from the local list and
            // the slots are rebuilt.
            TimeSpan total = TimeSpan.FromSeconds(act.DeleteRemainTime);
            TimeSpan elpased = DateTime.Now - act.DeleteStartTime;
            if (elpased > total)
            {
                MCenterServer.Instance.roleList.Remove(selectedID);
                Refresh();
            }
            else
            {
                TimeSpan remain = total - (DateTime.Now - act.DeleteStartTime);
                // For example, 7200 seconds with 30 minutes elapsed shows 1:30. Minutes are not
                // zero-padded, so 1 hour 5 minutes shows 1:5.
                lb.text = MCsv.Instance.Str("dr_time", new string[] { remain.Hours + ":" + remain.Minutes });
            }
        }
    }

    public void deleteRoleOnPress(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        // backArg is cast directly here, so it must be a bool; unlike enterGameOnPress, nothing
        // else is accepted.
        if ((bool)backArg == false)
        {
            // OnSure is given as the callback and reads the role id from Arguments as a uint, so
            // selectedID is passed along here.
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(
                MCsv.Instance.Str("delete_role"),
                OnSure,
                selectedID,
                null,
                "",
                "",
                "",
                NoMoreTipType.Default,
                false);
        }
        else
        {
            FUIButton vBtn = (FUIButton)ReceiveObj;
            FUITool.UIAnimation(vBtn.transform, 7);
        }
    }

	private void OnSure(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
		{
			// The delete button is hidden and detached from its slot first. Roles at level 30 or
			// higher then need the typed confirmation in UIDeleteRole, while lower roles are
			// deleted at once. For example, level 29 deletes immediately and level 30 opens the
			// dialog.
			if ((bool)backArg == true)
			{
				if(btnDelete!=null)
				{
					btnDelete.Parent=WindowParent;
					btnDelete.Active=false;
				}
				uint idRole=(uint)Arguments;
				EActor actRole=MCenterServer.Instance.roleList[idRole];
				if(actRole.level>=30)
                {
				UIDeleteRole.Instance.RoleID = idRole;
				UIDeleteRole.Instance.CreateUI();
				}else   LSingleton<CRole>.Instance.DeleteRole((uint)Arguments);
			}
		}

    // 使用当前选中角色的ID来创建 该角色的模型，并放置在父类的摄像机里
    private void CreateRoleModle()
    {
        EActor act = MCenterServer.Instance.GetCurrentRole();

        if (act == null) return;
        // The enter button gets a different icon and stops taking clicks while the model loads;
        // OnCreateRoleModle restores both.
        enterBtn.BottomSprite.IconId = 3075;
        enterBtn.BoxCollider.enabled = false;
        // act.career comes back as param, and OnCreateRoleModle uses it for the voice and the
        // actors index.
        AssetManager<ActorManager>.Instance.ReqSpawn(act, OnCreateRoleModle, act.career);
    }

    public void OnCreateRoleModle(EActor eActor, object param)
    {
        if (eActor == null)return;                

        // Despawns the previous model and clears it from actors, so that OnDestoryUI does not
        // despawn it a second time.
        if(mCurAct != null && mCurAct != eActor)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mCurAct);
            for (int i = 0; i < actors.Length; ++i)
            {
                if (actors[i] == mCurAct) actors[i] = null;
            }
        }

        //null有时候发生在mui切换的时候
        if (eActor.obj == null)
        {
            LUtil.LogError("UISelectedRole OnCreateRoleModle null");
            return;
        }

        mCurAct = eActor;

        if (mCurAct.obj != null)
        {
            mCurAct.obj.SetActive(true);
        }

        mCurAct.ctrl = eActor.obj.AddComponent<UActorCtrl>();
        if (mCurAct.ctrl != null)
        {
            mCurAct.ctrl.Init(eActor, true);
            if (mCurAct.xform != null)
            {
                // Every model shown here gets the same fixed position, a 90-degree turn around y
                // and unit scale.
                mCurAct.xform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                mCurAct.xform.localPosition = new Vector3(116.4895f, 9.642572f, 143.9923f);
                mCurAct.xform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        {
            //播放语音
            uint uSoundId = 400201;
            // Warrior uses 400301, Runner uses 400101, and every other career uses 400201. On an
            // odd whole second of Time.time the id is raised by one; for example, 400301 becomes
            // 400302 at t = 7.4.
            switch ((CareerType)param)
            {
                case CareerType.Warrior:
                    uSoundId = 400301;
                    break;
                case CareerType.Runner:
                    uSoundId = 400101;
                    break;
            }

            LSingleton<CAudio>.Instance.StopVoice();

            if (uSoundId != 0)
            {
                if (((int)Time.time) % 2 == 1) uSoundId += 1;
                LSingleton<CAudio>.Instance.PlayVoice(uSoundId);
            }
        }

        if (actors != null)
        {
            //为了开启动作加载条
            int index = EActor.Career2Index((CareerType)param);
            // An index outside 0 to 2 is skipped, so the model is not cached.
            if (index >= 0 && index < actors.Length)
            {
                actors[index] = mCurAct;
            }
        }

        if (enterBtn != null)
        {
            if (enterBtn.BottomSprite != null) enterBtn.BottomSprite.IconId = 3072;
            if (enterBtn.BoxCollider != null) enterBtn.BoxCollider.enabled = true;
        }
    }

    public void selectedRoleOnPress(System.Object ReceiveObj, System.Object Arguments, System.Object backArg)
    {
        FUIButton vBtn = ReceiveObj as FUIButton;
        object[] args = Arguments as object[];
        // Only the four-element arrays built in OnRefresh are accepted.
        if (args.Length != 4) return;
        // Restores the normal fonts on the previous selection, then switches the new labels to the
        // highlight fonts and remembers them. The Label checks skip labels whose component no
        // longer exists.
        if (lbLastName != null && lbLastName.Label != null)
        {
            if (SConfig.IsEN())
                lbLastName.FontID = 10102315;
            else
                lbLastName.FontID = 11102315;
        }
        FUILabel lbName = args[0] as FUILabel;
        if (lbName != null)
        {
            if (SConfig.IsEN())
                lbName.FontID = 15101415;
            else
                lbName.FontID = 11101415;
            lbLastName = lbName;
        }

        if (lbLastLv != null && lbLastLv.Label != null)
        {
            lbLastLv.FontID = 11102315;
        }
        FUILabel lbLv = args[1] as FUILabel;
        if (lbLv != null)
        {
            lbLv.FontID = 11101415;
            lbLastLv = lbLv;
        }

        if (lbLastCareer != null && lbLastCareer.Label != null)
        {
            lbLastCareer.FontID = 10102315;
        }
        FUILabel lbCareer = args[2] as FUILabel;
        if (lbCareer != null)
        {
            lbCareer.FontID = 10101415;
            lbLastCareer = lbCareer;
        }


        uint id = (uint)args[3];
        // An id of 0 marks an empty slot.
        if (id == 0)
        {//新增角色
            UISingleton<UICreateRole>.Instance.CreateUI();
            selectedID = 0;
        }
        else
        {
            UILandingCommon.UILandingLogic.selectedBtn(ref selectedRoleBtn, vBtn);
            //Set selected id first.
            MCenterServer.Instance.SetCurrentRoleId(id);
            // SetCurrentRoleId has to come before CreateRoleModle, because that method loads the
            // role returned by GetCurrentRole.
            CreateRoleModle();
            selectedID = id;
            EActor act = MCenterServer.Instance.roleList[selectedID];
            if (act != null)
            {
                // A nonzero DeleteRemainTime means a deletion is pending: the enter and delete
                // buttons are hidden and the cancel button with its countdown is shown.
                if (act.DeleteRemainTime != 0)
                {
                    enterBtn.Active = false;
                    cancelDelBtn.Active = true;
					if(btnDelete != null)
						btnDelete.Active = false;
                }
                else
                {
                    enterBtn.Text = "[11102315]" + MCsv.Instance.Str("landing_login") + "[-]";
					if(btnDelete != null)
					{
						btnDelete.Active = true;
						// The delete button is reparented to the chosen slot at x 122. This is why
						// OnRefresh and OnSure detach it before the list is rebuilt.
						btnDelete.Parent=vBtn.GameObj;
						btnDelete.LocalPosition = new Vector3(122,0,btnDelete.LocalPosition.z);
					}
                    enterBtn.Active = true;
                    cancelDelBtn.Active = false;
                }
            }
            else
            {
                LUtil.LogError("UISelected role, select role,  act == null");
            }
        }

     
    }

    // 返回上一级界面
    void OnReturn(object ReceiveObj, object Arguments, object backArg)
    {
        LSingleton<CGateServer>.Instance.Close();
        UISingleton<UILogin>.Instance.CreateUI();
    }

    protected override void OnDestoryUI()
    {
        enterBtn = null;
        selectedRoleBtn = null;
        roleListRefreshObj.parentObj = null;
        roleListRefreshObj.refreshObjs.Clear();
		btnDelete = null;

        // Despawns cached models other than mCurAct here and mCurAct once below, so a model held
        // in both places is despawned only once.
        for (int i = 0; i < 3; ++i)
        {
            if (actors[i] == null)
            {
                continue;
            }
            if (actors[i] != mCurAct)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(actors[i]);
            }
            actors[i] = null;
        }

        if (mCurAct != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mCurAct);
            mCurAct = null;
        }

        LSingleton<CAudio>.Instance.StopVoice();
    }

    //预加载通用的资源
    public static void ToLoadPrefabResource()
    {
        // Requests preloading of three effects and of EActor instances built with 1, 2 and 4.
        uint[] effectIDs = { 1030u, 1060u, 1090u };
        AssetHandler handler;

        //加载角色特效
		for (int i = 0; i < effectIDs.Length;++i)
		{
            handler = AssetHandler.Create(
                    effectIDs[i],
                    null,
                    null,
                    null
                    );
            AssetManager<FxManager>.Instance.ReqPreLoad(handler);
		}

        //加载默认角色
        AssetManager<ActorManager>.Instance.ReqPreLoad(new EActor(1, false));
        AssetManager<ActorManager>.Instance.ReqPreLoad(new EActor(2, false));
        AssetManager<ActorManager>.Instance.ReqPreLoad(new EActor(4, false));
    }
}
