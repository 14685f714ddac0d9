/*
 * Runs the activity window: a left scroll list of activity buttons, and a right-hand area that is
 * torn down and rebuilt for whichever button ChooseId selects. OnCreateUI fills the list from
 * MActivity.Activies, then from in-progress MDynamicAct entries, then from optional SDK action
 * buttons, and ends by calling CreateItemActivity. CreateItemActivity dispatches on the id: below
 * 100 by the csv row's showType, 100 and above by EDynamicActType. Group buy, daily discount and
 * stone sale only send a request, and their public Refresh methods redraw RightPanelBase from the
 * reply message. Reward claims go out through CActivity, and ShowRewardTips redraws the panel and
 * reports the result.
 */
using CYDATO;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;
using SoulProtocol;
public class UIActivity : UISingleton<UIActivity>
{
    /// <summary>
    /// Vertical spacing of the left-hand buttons: the button in list slot n sits at y = -n * 90, so
    /// slot 0 is at 0 and slot 3 is at -270. The same value is also reused as the x position of the
    /// right-side reward scroll groups.
    /// </summary>
    const float offsetY = 90f;

    /// <summary>
    /// 显示在面板上的活动类型ID
    /// </summary>
    public int ChooseId = 0; // 0：等于活动中没有的类型,不属于任何一个活动类Id

    /// <summary>
    /// Left-hand buttons keyed by the id they select. That id is a csv activity id, an
    /// EDynamicActType value, or an SDK button id counting up from 21111. The selection handlers
    /// use it to repaint the previously selected button, and CreateItemActivity uses it to check
    /// that ChooseId is still valid.
    /// </summary>
    Dictionary<int, FUIButton> activeButtons = new Dictionary<int, FUIButton>();

    /// <summary>
    /// Root object of the right-hand content. Every selection change and every Refresh method
    /// destroys it and creates a fresh "des base" under Center, so nothing built for the previous
    /// activity survives a switch.
    /// </summary>
    GameObject RightPanelBase = null;

    /// <summary>
    /// Code-entry field from the gift and unique-key panels. The press handlers read its text when
    /// a code is submitted, and OnDestoryUI drops the reference.
    /// </summary>
    FUIInput GiftInput = null;

    /// <summary>
    /// The last exchange button created. In the unique-key panel it is assigned twice, so it ends
    /// up holding the second (exchange) button.
    /// </summary>
    FUIButton DuiHuanButton = null;

    /// <summary>
    /// Decides which activities get a button: a csv row's panelType, or a dynamic entry's json
    /// "panel_type", must equal it. It also picks the title text. OnDestoryUI does not reset it, so
    /// the value carries over to the next time the window opens.
    /// </summary>
    private EActivityPanelType panelType = EActivityPanelType.Activity;

    /// <summary>
    /// Callback behind an SDK action button. Returning true tells OnButtonPressGo to close the
    /// window after the action has run.
    /// </summary>
    public delegate bool OnPressDestory();

    /// <summary>
    /// SDK action callbacks keyed by the button id that CreateLeftGo gives each button. Registering
    /// a callback for an id that is already present replaces the earlier one.
    /// </summary>
    private Dictionary<int, OnPressDestory> goEvent = new Dictionary<int, OnPressDestory>();

    private Dictionary<CareerType, Dictionary<string, uint>> showFashionDic = new Dictionary<CareerType, Dictionary<string, uint>>();

    /// <summary>
    /// Character model shown by the Virgo box panel. CreateTypeVirgoBox despawns the previous
    /// model, if one was spawned, before building a new one. This field is separate from eActor and
    /// m_PartnerActor.
    /// </summary>
    private EActor mActor = null;

    /// <summary>
    /// Diamond price read from the wing-buy activity row. OnBuyWing checks it against the player's
    /// diamonds before sending the buy request.
    /// </summary>
    private uint mCost;

    /// <summary>
    /// Size of the left-hand button backgrounds. The colliders set beside it are 10 units taller
    /// than this.
    /// </summary>
    private static Vector3 ButtonBottomScal = new Vector3(180f, 68f, 1f);

    /// <summary>
    /// Item frame sprites indexed by item color minus one, so color 1 picks the first entry and
    /// color 6 the last. Any item passed to the frame-building code must have a color from 1 to 6,
    /// or the array index is out of range.
    /// </summary>
    private static int[] UI_ItemBk = new int[] { 16004, 16005, 16006, 16007, 16008, 16009 };

    /// <summary>
    /// Auto-jump on login, driven by the Notice_Tip dynamic entry. If that entry is in progress and
    /// its json carries both "act_id" and "panel_type", the method preselects act_id, records it,
    /// and requests the panel of that type. It returns true only when such a request was sent, and
    /// false in every other case, including when Notice_Tip is absent.
    /// </summary>
    public bool OnLoginToJump()
    {
        EDynamicActInfo eDynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Notice_Tip);

        if (eDynamicInfo == null) {
            return false;
        }
        if (eDynamicInfo.state == EDynamicActState.Progress) {
            if (eDynamicInfo.jsonOfInfo.Contains("act_id") && eDynamicInfo.jsonOfInfo.Contains("panel_type")) {
                int activityID = eDynamicInfo.jsonOfInfo["act_id"].ToInt32();
                // The id is stored in lastInitJumpOnEnter, so the same act_id jumps only once. For
                // example, act_id 5 returns true on the first call and false on later calls, until
                // a different positive id arrives. Zero and negative ids never jump.
                if (activityID > 0 && LSingleton<MActivity>.Instance.lastInitJumpOnEnter != activityID) {
                    EActivityPanelType type = (EActivityPanelType)eDynamicInfo.jsonOfInfo["panel_type"].ToInt32();
                    // The selection is set before the request is sent, because OnCreateUI picks a
                    // default button only while ChooseId is 0 or less.
                    this.ChooseId = activityID;
                    LSingleton<MActivity>.Instance.lastInitJumpOnEnter = activityID;
                    LSingleton<CActivity>.Instance.ReqActivity(type);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// External jump into the window. If an argument is given it must be a boxed int, and it
    /// becomes the preselected activity. The request always asks for the Activity panel type,
    /// whatever panelType was set before.
    /// </summary>
    public override void DoJumpUi(object arg)
    {
        if (arg != null)
            ChooseId = (int)arg;
        LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.Activity);
    }

    protected override void BeforeDestoryUI()
    {
        // Releases the character model spawned by the first-recharge or wing panel before the UI
        // is torn down, and clears the field so no later code touches the despawned actor.
        if (eActor != null) {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
            eActor = null;
        }
    }

    protected override void OnDestoryUI()
    {
        // Resetting ChooseId to 0 makes the next OnCreateUI select its first visible button by
        // default. The effect handles from CreateFxWithObj are released at the end.
        this.ChooseId = 0;
        activeButtons.Clear();
        RightPanelBase = null;
        GiftInput = null;
        DuiHuanButton = null;
        DistoryButtonFx();
    }
    /// <summary>
    /// 设置打开的活动面板类型
    /// </summary>
    public void SetPanelType(EActivityPanelType type)
    {
        // The value is only stored here. It takes effect on the next OnCreateUI, which filters the
        // buttons and chooses the title from it.
        panelType = type;
    }
    
    /// <summary>
    /// 获得打开的活动面板类型
    /// </summary>
    public EActivityPanelType GetPanelType()
    {
        return panelType;
    }

    private void OnClose(object obj, object arg, object isPress)
    {
        // The OnPress event reports both phases. Press-down plays the button animation; release
        // sets mIsPlayerClose and then destroys the window.
        bool press = (bool)isPress;
        if (press) {
            FUITool.UIAnimation((obj as FUIButton).transform, 7u, null, null);
        }
        else {
            mIsPlayerClose = true;
            DestoryUI();
        }
    }

    private void OnButtonPress(object obj, object arg, object isPress)
    {
        // Click handler for the activity buttons; the argument is the id registered with the
        // button. Clicking the button that is already selected does nothing, so the right panel is
        // not rebuilt for no reason.
        int argint = (int)arg;
        if (argint == ChooseId) {
            return;
        }
        FUIButton button;
        // The old button is looked up while ChooseId still holds the previous id. Changing
        // ChooseId first would make the lookup find the clicked button instead, and the old one
        // would stay painted as selected.
        if (activeButtons.TryGetValue(ChooseId, out button)) {
            button.BottomSprite.IconId = ButtonBackNoChooseIconId;
        }
        ChooseId = argint;
        (obj as FUIButton).BottomSprite.IconId = ButtonBackChooseIconId;
        // Rebuilds the right-hand area for the new ChooseId.
        CreateItemActivity();
    }

    /// <summary>
    /// Background icons for an unselected and a selected activity button. The selection handlers
    /// swap between these two values.
    /// </summary>
    const int ButtonBackNoChooseIconId = 3218;
    const int ButtonBackChooseIconId = 3217;
    /// <summary>
    /// Y offset of the container that holds the left-hand buttons inside their scroll group.
    /// </summary>
    const int ButtonItemBaseY = 180;
    const int GiftInputMinLenght = 15;
    const int GiftInputMaxLenght = 15;
    const int activityTitleLabelId = 12102315;
    
    const int activityRuleTipsTitle = 10101815;          //活动时间和规则文字Label
    const int activityRuleTips = 10102315;              //活动时间和规则内容Label

    const int activeDoneLabelId = 11102315;
    const int toActiveLabelId = 11102315;               //领取按钮 未达成
    const int activityRewardlabelId = 11101715;         //活动奖励
    const int leftButtonLabelId = 11102315;      //左边按钮上的文字
    const int duihuananniu = 11102315;                      //兑换按钮
    const int duihuanmatishi = 11102315;
    const int duihuantishi = 10102015;
    const int rewardTipsId = 10101815;
    /// <summary>
    /// Character model used by the first-recharge and wing-buy panels. It is despawned before a
    /// replacement is made, when a csv activity is selected, and in BeforeDestoryUI.
    /// </summary>
    private EActor eActor;

    /// <summary>
    /// Claim button for one reward row; the argument is the row's reward index. The button is
    /// greyed at once (icon 14501, collider off, label alpha 0.6), so a second click cannot send a
    /// duplicate request. A later ShowRewardTips call for this activity redraws the rows.
    /// </summary>
    private void OnGetRewardButtonPress(object obj, object arg, object isPress)
    {
        FUIButton btn = obj as FUIButton;
        btn.BottomSprite.IconId = 14501;
        btn.BoxCollider.enabled = false;
        btn.Label.Alpha = 0.6f;
        int sort = (int)arg;

        LSingleton<CActivity>.Instance.ReqGetReward(ChooseId, sort, null);
    }

    private void OnGiftGetRewardButtonPress(object obj, object arg, object isPress)
    {
        // Acts only on release. The code must pass LUtil.CheckGiftKeyChar. If it fails, an input
        // error is shown, the field is cleared, and nothing is sent.
        if (!(bool)isPress) {
          
            if (GiftInput == null || GiftInput.GameObj == null || !LUtil.CheckGiftKeyChar(GiftInput.text)) {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_input_error"));
                GiftInput.text = "";
                return;
            }
            // A code claim uses reward index 0 and carries the entered text. The button is greyed
            // only after the request has been issued.
            LSingleton<CActivity>.Instance.ReqGetReward(ChooseId, 0, GiftInput.text);
            FUIButton btn = obj as FUIButton;
            btn.BottomSprite.IconId = 14501;
            btn.BoxCollider.enabled = false;
            btn.Label.Alpha = 0.6f;
        }
    }

    /// <summary>
    /// Handles a reward result. If the window is open and the result belongs to the shown activity,
    /// the rows are redrawn first, so the new state shows even when the claim failed. The two
    /// input-error states then show their own message and stop.
    /// </summary>
    public void ShowRewardTips(int activityId, int index, EActivityRewardState state)
    {
        if (isActive && activityId == ChooseId) {
            CreateItemActivity();
        }

        if (state == EActivityRewardState.FAIL_INPUT_ERROR) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_input_error"));
            return;
        }
        if (state == EActivityRewardState.FAIL_INPUT_USE) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_cont_math"));
            return;
        }
        ECsvActivity line = new ECsvActivity();
        // Ids below 100 are csv activity rows. Larger ids are dynamic activities, whose row is
        // built from their json by GetLineForDynAct.
        if (activityId < 100) {
            line = LSingleton<MCsv>.Instance.Get<ECsvActivity>((uint)activityId);
        } else {
            line = GetLineForDynAct(activityId);
        }
        if (line == null) {
            LUtil.LogError("can't find the Activity csv");
            return;
        }

        // tipShow stays empty for show types without a case below, and for SectionStar when the
        // section row is missing. The message is still shown, with an empty name.
        string tipShow = "";
        JsonData jd = line.gift;
        ECsvSection sectionline;

        switch (line.showType) {
            case EActivityType.Activity:
                // Row 11 shows the tip text alone. Other Activity rows wrap it with the
                // description; for example, des "Login" and gift["2"].tips "Day 2" give "Login(Day
                // 2)".
                if (line.id == 11)//月卡
                {
                    tipShow = jd[index.ToString()]["tips"].ToString();
                } else {
                    tipShow = line.des + "(" + jd[index.ToString()]["tips"].ToString() + ")";
                }
                break;
            case EActivityType.OneLine:
                tipShow = line.des;
                break;
            case EActivityType.Gift:
                tipShow = jd[index.ToString()]["tips"].ToString();
                break;
            case EActivityType.FirstRecharge:
                tipShow = LSingleton<MCsv>.Instance.Str("act_fir_rech_get");
                break;
            case EActivityType.OldPlayerRecharge:
                tipShow = jd[index.ToString()]["tips"].ToString();
                break;
            case EActivityType.WingBuy:
                tipShow = line.des;
                break;
            case EActivityType.SectionStar:
                // For section-star rewards the index is a section row id, and the message names
                // that section.
                if (LSingleton<MCsv>.Instance.TryGetValue<ECsvSection>((uint)index, out sectionline)) {
                    tipShow = sectionline.title + LSingleton<MCsv>.Instance.Str("hunter_reward");
                }
                break;
        }
        // States other than these three show no message, though the redraw above has already
        // happened.
        switch (state) {
            case EActivityRewardState.SUCCESS:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_reward_tips", tipShow), false);
                break;
            case EActivityRewardState.FAIL_HAS_REWARD:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_fail_hasreward", tipShow));
                break;
            case EActivityRewardState.FAIL_CONT_REWARD:
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_fail_contreward", tipShow));
                break;
        }
    }

    /// <summary>
    /// Builds the whole window. It draws the frame, the title and the close button, creates the
    /// left scroll list of activity and SDK buttons, and finishes by drawing the right panel for
    /// the selected id.
    /// </summary>
    protected override void OnCreateUI()
    {
        activeButtons.Clear();
        // With no activities at all, the window closes itself and shows a hint instead of an empty
        // frame.
        if (LSingleton<MActivity>.Instance.Activies.Count <= 0) {
            DestoryUI();
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("no_activity"), null, null, null, "", "", "", NoMoreTipType.Default);
            return;
        }
        //底
        FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new FVector4(1120f, 600f, 0f, 0f));
        //标题显示 
        if (panelType == EActivityPanelType.Activity) {
            // The title depends on panelType: the Activity panel gets the "activity" string, and
            // any other type gets "rechargeBack".
            FUI.Label(Center, LSingleton<MCsv>.Instance.Str("activity"), activityTitleLabelId, UIWidget.Pivot.TopLeft, new FVector2(0, 264f));
        } else {
            FUI.Label(Center, LSingleton<MCsv>.Instance.Str("rechargeBack"), activityTitleLabelId, UIWidget.Pivot.TopLeft, new FVector2(0, 264f));
        }
        //返回按钮
        FUIButton click = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0f, 0f, 528f, 259f));
        // The close button's collider is enlarged to 80 by 80, so the hit area does not depend on
        // the sprite size.
        click.BoxCollider.size = new Vector2(80, 80);
        click.AddEvent(FEventType.OnPress, OnClose);

        //左边底
        FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.TopLeft, new FVector4(200f, 512f, -428f, -28f));
        //右边底
        FUI.SpriteWithId(Center, 5006, UIWidget.Pivot.TopLeft, new FVector4(810f, 15f, 88f, 230f));
        //分割线
        FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.TopLeft, new FVector4(850f, 514f, 95f, -29f));

        FUIScrollGroup itemScrollGroup = new FUIScrollGroup(Center, new Vector2(-428f, 0f), new Vector4(0f, -25f, 200f, 480f),
                                  new Vector2(1f, 1f), FUIScrollGroup.STYLE.VERTICLE, true);

        //设置一个空对象给下方活动按钮使用
        GameObject itemBase = FUITool.AddEmptyObject(itemScrollGroup.GameObj, "item base");
        itemBase.transform.localPosition = new Vector3(0f, ButtonItemBaseY, 0f);
        
        //左侧按钮

        List<int[]> temp = new List<int[]>();
        //标注按钮的下表排序
        int sortIndex = -1000;

        foreach (var type in LSingleton<MActivity>.Instance.Activies) {
            bool isAdd = false;
            // Keys 1 and 2 never get the claimable boost. They always use their csv sort value.
            if (type.Key > 2) {//type<3:七日,一行文本
                foreach (var item in type.Value.Values) {
                    // Stops at the first claimable reward, so each activity enters the list once
                    // whatever number of its rewards are claimable.
                    if (item == EActivityShowState.CanAccept) {
                        sortIndex++;
                        isAdd = true;
                        temp.Add(new int[] { type.Key, sortIndex });
                        break;
                    }
                }
            }
            // Without a claimable reward, the csv sort value is the key. A missing csv row ends
            // OnCreateUI here, before any button or right panel is built.
            if (!isAdd) {
                ECsvActivity l = LSingleton<MCsv>.Instance.Get<ECsvActivity>((uint)type.Key);
                if (l != null) {
                    temp.Add(new int[] { type.Key, l.sort });
                } else {
                    return;
                }
            }
        }
            
        // Ascending by sort key. List.Sort is not stable, so two activities with equal keys may
        // appear in either order.
        temp.Sort((int[] a, int[] b) => { return a[1].CompareTo(b[1]); });
        // From here, sortIndex counts visible button slots, starting at 0. The dynamic and SDK
        // buttons that follow keep counting from where this loop stops.
        sortIndex = 0;
        foreach (var item in temp) {
            int index = item[0];
            ECsvActivity line = LSingleton<MCsv>.Instance.Get<ECsvActivity>((uint)index);
            if (line == null) {
                LUtil.LogError("activity id error : " + index);
                return;
            }
            // Rows that belong to another panel type are skipped and take no slot.
            if ((int)line.panelType != (int)panelType) {
                continue;
            }
            //如果没有选中活动，则默认选中第一个活动
            if (ChooseId <= 0) {
                ChooseId = index;
            }
            //创建活动按钮
            FUIButton button = new FUIButton(itemBase, (index == ChooseId ? ButtonBackChooseIconId : ButtonBackNoChooseIconId), line.des, 11102315);
            button.LocalPosition = new Vector3(0f, -sortIndex * offsetY, 0f);
            button.BottomSprite.transform.localScale = ButtonBottomScal;
            // The collider is 10 units taller than the background, so the gap between neighbouring
            // buttons also counts as a hit.
            button.BoxCollider.size = new Vector3(ButtonBottomScal.x, ButtonBottomScal.y + 10f, 0f);
            button.AddEvent(FEventType.OnClick, OnButtonPress, index);

            // EN_TIP_TYPE must have a member named "activity_" plus the id, for example
            // "activity_7" for id 7. Enum.Parse throws when the name is not found. The resulting
            // tip type is then mapped onto the button.
            EN_TIP_TYPE tiptype = (EN_TIP_TYPE)Enum.Parse(typeof(EN_TIP_TYPE), "activity_" + index.ToString());
            LSingleton<CTip>.Instance.Map(tiptype, button, 84f, 28f, 3060);
            // Registered under its id, so the selection handlers and CreateItemActivity can find
            // it.
            activeButtons[index] = button;
            sortIndex++;
        }
        
        // Adds dynamic activities after the csv ones. An entry appears only if it exists, has
        // json, is in progress, has "panel_type" equal to panelType, has "btn_is_show" missing or
        // equal to 1, and has "btn_name". Its button id is the enum's integer value.
        foreach (EDynamicActType item in Enum.GetValues(typeof(EDynamicActType))) {
            
            EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(item);
            if (dynamicInfo == null) {
                continue;
            }
            if (dynamicInfo.jsonOfInfo == null) {
                continue;
            }
            if (dynamicInfo.state != EDynamicActState.Progress) {
                continue;
            }
            if (dynamicInfo.jsonOfInfo.Contains("panel_type")) {
                if (dynamicInfo.jsonOfInfo["panel_type"].ToInt32() != (int)panelType) {
                    continue;
                }
            } else {
                continue;
            }
            // A missing "btn_is_show" counts as shown. Only an explicit value other than 1 hides
            // the button.
            if (dynamicInfo.jsonOfInfo.Contains("btn_is_show")) {
                if (dynamicInfo.jsonOfInfo["btn_is_show"].ToInt32() != 1) {
                    continue;
                }
            }
            if (dynamicInfo.jsonOfInfo.Contains("btn_name") == false) {
                continue;
            }
            // Dynamic buttons continue the slot count. For example, after three csv buttons the
            // first dynamic button lands at y = -270.
            int index = (int)item;
            //如果没有选中活动，则默认选中第一个活动
            if (ChooseId <= 0) {
                ChooseId = index;
            }
            //创建活动按钮
            FUIButton button = new FUIButton(itemBase, (index == ChooseId ? ButtonBackChooseIconId : ButtonBackNoChooseIconId), dynamicInfo.jsonOfInfo["btn_name"].ToString(), 11102315);
            button.LocalPosition = new Vector3(0f, -sortIndex * offsetY, 0f);
            button.BottomSprite.transform.localScale = ButtonBottomScal;
            button.BoxCollider.size = new Vector3(ButtonBottomScal.x, ButtonBottomScal.y + 10f, 0f);
            button.AddEvent(FEventType.OnClick, OnButtonPress, index);
            EN_TIP_TYPE tiptype = (EN_TIP_TYPE)Enum.Parse(typeof(EN_TIP_TYPE), "activity_" + index.ToString());
            LSingleton<CTip>.Instance.Map(tiptype, button, 84f, 28f, 3060);

            activeButtons[index] = button;
            sortIndex++;
        }
        // SDK action buttons go at the bottom of the list, and only on the Activity panel.
        if (panelType == EActivityPanelType.Activity) {
            CreateLeftGo(itemBase, sortIndex);
        }
        // The container is handed to the scroll group after all its buttons are attached.
        // CreateItemActivity then draws the right side for the final ChooseId.
        itemScrollGroup.AddObject(itemBase);
        CreateItemActivity();
    }


    //添加非活动类型标签[比如退出登录，游客绑定账号等]
    private void CreateLeftGo(GameObject itemBase, int initSort)
    {
        // SDK button ids start at 21111 and increase by one per added button. For example, a guest
        // with both features on gets 21111 for binding and 21112 for the BBS button.
        int unSortNum = 20000;
        int buttonID = unSortNum + 1111;
        //绑定账号
        
        if (SdkFunc.Instance.IsActBindOn() && SdkFunc.Instance.IsGuest()) {
            createOneLeftGOButton(itemBase, initSort, LSingleton<MCsv>.Instance.Str("zalmevia_bind"), buttonID);
            goEvent[buttonID] = () => {
                LUtil.Log("SdkFunc.Instance.BindAccount(); ");
                SdkFunc.Instance.BindAccount();
                return true;
            };
            initSort++;
            buttonID++;
        }
        //call us
        if (SdkFunc.Instance.IsActBBS())//激活BBS
        {
            createOneLeftGOButton(itemBase, initSort, LSingleton<MCsv>.Instance.Str("zalmevia_callus"), buttonID);
            goEvent[buttonID] = () => {
                LUtil.Log("SdkFunc.Instance.ShowUserCenter(); ");
                SdkFunc.Instance.ShowUserCenter();
                return true;
            };
            initSort++;
            buttonID++;
        }
    }

    /// <summary>
    /// Builds one SDK action button at slot initSort. With goOut (the default, and the only form
    /// CreateLeftGo uses) it gets icon 3073 and a background 10 wider and 7 taller. Otherwise it
    /// gets the selection icons of an activity button. It is registered in activeButtons so
    /// selection changes treat it like any other button.
    /// </summary>
    private void createOneLeftGOButton(GameObject itemBase, int initSort, string buttonName, int buttonID, bool goOut = true)
    {
        FUIButton button;
        if (goOut) {
            button = new FUIButton(itemBase, 3073, buttonName, 11102315);
            button.LocalPosition = new Vector3(0f, -initSort * offsetY, 0f);
            button.BottomSprite.transform.localScale = new Vector3(ButtonBottomScal.x+10f, ButtonBottomScal.y+7f, ButtonBottomScal.z);
        } else {
            button = new FUIButton(itemBase, (buttonID == ChooseId ? ButtonBackChooseIconId : ButtonBackNoChooseIconId), buttonName, 11102315);
            button.LocalPosition = new Vector3(0f, -initSort * offsetY, 0f);
            button.BottomSprite.transform.localScale = ButtonBottomScal;
        }

        button.BoxCollider.size = new Vector3(ButtonBottomScal.x, ButtonBottomScal.y + 10f, 0f);
        activeButtons[buttonID] = button;
        //添加即可
        button.AddEvent(FEventType.OnClick, OnButtonPressGo, buttonID);
    }

    /// <summary>
    /// Click handler for SDK buttons. The selection swap matches OnButtonPress: the previous button
    /// is repainted before ChooseId changes. Then the registered callback runs, and a true result
    /// closes the window.
    /// </summary>
    private void OnButtonPressGo(object obj, object arg, object isPress)
    {
        int argint = (int)arg;
        if (argint == ChooseId) {
            return;
        }
        FUIButton button;
        if (activeButtons.TryGetValue(ChooseId, out button)) {
            button.BottomSprite.IconId = ButtonBackNoChooseIconId;
        }
        ChooseId = argint;
        (obj as FUIButton).BottomSprite.IconId = ButtonBackChooseIconId;
        OnPressDestory dest;
        if (goEvent.TryGetValue(ChooseId, out dest)) {
            if (dest()) {
                mIsPlayerClose = true;
                DestoryUI();
                return;
            }
        }
        // Reached when no callback is registered or the callback returned false; the right panel
        // is rebuilt for the new ChooseId.
        CreateItemActivity();
    }

    /// <summary>
    /// Builds an ECsvActivity in memory from a dynamic entry's json. This lets dynamic activities
    /// reuse CreateTypeActivity and ShowRewardTips. The json must carry btn_name, panel_type,
    /// act_time, act_rule, show_type and award; the entry's type becomes the row id.
    /// </summary>
    private ECsvActivity GetLineForDynAct(int actId)
    {
        EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get((EDynamicActType)actId);
        ECsvActivity line = new ECsvActivity();
        line.SetField("id", (int)dynamicInfo.type);
        line.SetField("des", dynamicInfo.jsonOfInfo["btn_name"].ToString());
        line.SetField("panelType", dynamicInfo.jsonOfInfo["panel_type"].ToInt32());
        line.SetField("actTimeTips", dynamicInfo.jsonOfInfo["act_time"].ToString());
        line.SetField("actRuleTips", dynamicInfo.jsonOfInfo["act_rule"].ToString());
        line.SetField("showType", dynamicInfo.jsonOfInfo["show_type"].ToInt32());
        // Serialising and reparsing "award" gives the row's gift its own JsonData tree, separate
        // from the one held in jsonOfInfo.
        JsonData jd = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["award"].ToJson());
        line.SetField("gift", jd);
        return line;
    }

    // 创建item节点
    private void CreateItemActivity()
    {
        if (RightPanelBase != null) {
            // DestroyImmediate removes the old content within this call rather than at the end of
            // the frame, so the old and new "des base" objects never exist side by side.
            UnityEngine.Object.DestroyImmediate(RightPanelBase);
        }
        RightPanelBase = FUITool.AddEmptyObject(Center, "des base");
        // With no left-hand buttons, the right side is left as an empty "des base".
        if (activeButtons.Count == 0) {
            return;
        }
        // A ChooseId with no button, such as a preselected id from another panel type, falls back
        // to the first key the dictionary enumerates.
        if (!activeButtons.ContainsKey(ChooseId)) {
            foreach (int key in activeButtons.Keys) {
                ChooseId = key;
                break;
            }
        }
        //动态运营活动的显示
        if (ChooseId >= 100) {
            switch ((EDynamicActType)ChooseId) {
                //成长礼包
                case EDynamicActType.Recharge_Gift:
                    // The growth gift reuses the standard reward-row layout, fed by a row built
                    // from its json.
                    ECsvActivity l = GetLineForDynAct(ChooseId);
                    CreateTypeActivity(l);
                    break;
                // Group buy, daily discount and stone sale only send a request here. Their Refresh
                // methods draw the content later and ignore the reply if the selection has moved
                // on.
                case EDynamicActType.Group_Buy:
                    CreateTypeGroupBuy();
                    break;
                case EDynamicActType.Daily_Discount:
                    CreateTypeDailyDiscount();
                    break;
                case EDynamicActType.Stone_Sale:
                    CreateTypeStoneSale();
                    break;
                case EDynamicActType.Virgo_Box:
                    CreateTypeVirgoBox();
                    break;
                case EDynamicActType.Pay_Soul:
                    CreateTypePaySoul();
                    break;
                // These types draw nothing here, so the right side stays an empty "des base".
                case EDynamicActType.Recharge_Rank:
                case EDynamicActType.Recharge_Rebate2:
                //界面特殊处理
                case EDynamicActType.Notice_Tip:
                    
                //临时大轮盘
                case EDynamicActType.Act_Tmp_One:
                    break;
            }
        }
        //原有的活动的处理
        else {
            // Any model left by the previous csv activity is released before a new layout is
            // built. First recharge and wing buy spawn their own model afterwards.
            ECsvActivity line = LSingleton<MCsv>.Instance.Get<ECsvActivity>((uint)ChooseId);
            if (eActor != null) {
                AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
                eActor = null;
            }
            ClearPartnerActor();
            switch (line.showType) {
                case EActivityType.Activity:
                    CreateTypeActivity(line);
                    break;
                case EActivityType.Gift:
                    CreateTypeGift();
                    break;
                case EActivityType.Notice:
                    CreateTypeNotice(line);
                    break;
                case EActivityType.FirstRecharge:
                    // First recharge and month card clip their content to a 1060 by 500 area with
                    // a 10-unit soft edge. The clipping panel is added before the content is
                    // created under it.
                    UIPanel panel = RightPanelBase.AddComponent<UIPanel>() as UIPanel;
                    panel.clipping = UIDrawCall.Clipping.SoftClip;
                    panel.clipRange = new Vector4(0f, 0f, 1060f, 500f);
                    panel.clipSoftness = new Vector2(10, 10);
                    CreateTypeFirstRecharge(line);
                    break;
                case EActivityType.OldPlayerRecharge:
                    CreateOldPlayerRecharge(line);
                    break;
                case EActivityType.MonthCard:
                    UIPanel monthPanel = RightPanelBase.AddComponent<UIPanel>() as UIPanel;
                    monthPanel.clipping = UIDrawCall.Clipping.SoftClip;
                    monthPanel.clipRange = new Vector4(0f, 0f, 1060f, 500f);
                    monthPanel.clipSoftness = new Vector2(10, 10);
                    CreateTypeMonthCard(line);
                    break;
                case EActivityType.FlashSale:
                    CreateTypeFlashSale(line);
                    break;
                case EActivityType.PartnerCharge:
                    CreateTypePartner(line);
                    break;
                case EActivityType.OneLine:
                    CreateTypeOnLine(line);
                    break;
                case EActivityType.WingBuy:
                    CreateTypeWingBuy(line);
                    break;
                case EActivityType.SectionStar:
                    CreateSectionStar(line);
                    break;
                case EActivityType.UniqueKey:
                    CreateTypeUniqueKey();
                    break;
            }
        }
    }
    void OnLookRank(object obj, object arg, object isPress)
    {
        // The argument is the activity's rule value: 1 opens the force ranking and 2 the level
        // ranking. The interaction window is opened on its chart tab, with this window and
        // ChooseId passed to CreateUI.
        int type = (int)arg;
        UISingleton<UIInteraction>.Instance.mStartIndex = UIInteraction.Header.chart;
        LSingleton<CFriend>.Instance.AttetionRate();
        if (type == 1) {
            UISingleton<UIInteraction>.Instance.mChartInitMenu = UIInteraction.RankType.Force_Rank;
        } else if (type == 2) {
            UISingleton<UIInteraction>.Instance.mChartInitMenu = UIInteraction.RankType.Level_Rank;
        }
        UISingleton<UIInteraction>.Instance.CreateUI(this, ChooseId);
    }
    void OnToVip(object obj, object arg, object isPress)
    {
        // With an SDK shop, the SDK recharge is started with fixed arguments; otherwise VIP info
        // is requested. The activity window closes in both cases.
        if (SdkFunc.Instance.IsSDKShop()) {
            SdkFunc.Instance.ReCharge("", "", "", "", 1.0, 1, "", 1, "", 0);
        } else {
            LSingleton<CVip>.Instance.VipInfo(false);
        }
        DestoryUI();
    }

    void OnToCharge(object obj, object arg, object isPress)
    {
        // Asks the shop for recharge data. The activity window stays open.
        LSingleton<CShop>.Instance.ReqGetRecharge(null, null);
    }
    #region 具体的活动类型分别处理：
    private void CreateTypeActivity(ECsvActivity line)
    {
        // Draws the standard reward-row layout. It shows the time and rule text, an optional
        // recharge note and rank link, and then one scrolling row per reward index with its items
        // and a state-dependent button.
        EDynamicActInfo dynamicInfo = null;
        //活动时间：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), activityRuleTipsTitle,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 193f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actTimeTips, activityRuleTips,
            UIWidget.Pivot.Center, new FVector2(-194f, 193f));

        //活动规则：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), activityRuleTipsTitle,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 155f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actRuleTips, activityRuleTips,
            UIWidget.Pivot.Center, new FVector2(-194f, 155f));


        // When ChooseId is 100, the Recharge_Gift entry's recharge_mode is read. Modes 20 and 21
        // add a label pair that shows "recharge_money" followed by a suffix string.
        if (ChooseId == 100) {
            dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Recharge_Gift);
            if (dynamicInfo.jsonOfInfo["recharge_mode"].ToInt32() == 20 ||
                dynamicInfo.jsonOfInfo["recharge_mode"].ToInt32() == 21) {
                FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("recharge1"), activityRuleTipsTitle,
                   UIWidget.Pivot.TopLeft, new FVector2(420f, 193f));
                FUI.Label(RightPanelBase, dynamicInfo.jsonOfInfo["recharge_money"].ToString() + LSingleton<MCsv>.Instance.Str("recharge2"), activityRuleTips,
                   UIWidget.Pivot.Center, new FVector2(420f - 35f, 155f));
            }
        }
        //活动的类型是 活动类型 排行榜领奖 量化战力提升排行  
        if (line.rule == 1 || line.rule == 2) {
            if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Friend)) {
                // 排行榜按钮
                GameObject lookRank = FUITool.AddEmptyObject(RightPanelBase, "look rank");
                lookRank.transform.localPosition = new Vector3(416f, 176f, 0f);
                //排行榜文字
                FUILabel label = FUI.Label(lookRank, LSingleton<MCsv>.Instance.Str("act_look_rank"), activityRuleTips,
                                    UIWidget.Pivot.TopLeft, null);
                //排行榜筛子
                FUI.SpriteWithId(lookRank, 3085, UIWidget.Pivot.TopLeft, new FVector4(label.LocalScal.x, 3f, 0f, -15f));

                FUITool.AddCollider(lookRank);
                FUITool.AddEvent(lookRank, FEventType.OnClick, OnLookRank, line.rule);
            }
        }

        JsonData jd = line.gift;
        // Without gift data nothing below is drawn, so only the header labels remain.
        if (jd == null) {
            LUtil.LogError("activity gift error : " + ChooseId);
            return;
        }

        FUIScrollGroup itemScrollGroup = new FUIScrollGroup(RightPanelBase, new Vector2(offsetY, -100f), new Vector4(0f, 0f, 1000f, 320f),
                             new Vector2(1f, 1f), FUIScrollGroup.STYLE.VERTICLE, true);

        GameObject itemBase = FUITool.AddEmptyObject(itemScrollGroup.GameObj, "item base");
        itemBase.transform.localPosition = new Vector3(-280f, 100f, 0f);

        Vector3 itemBaseScal = new Vector3(0f, 0f, 0f);
        int jdSize = 0;
        List<int> list = new List<int>();
        // Row keys. Dynamic rows are numbered 1 to jd.Count, so three award entries give [1,2,3].
        // Csv rows take the reward indexes present in Activies[ChooseId], sorted ascending, so
        // keys {3,1,2} become [1,2,3]. Each key is looked up in jd as a string.
        if (ChooseId >= 100) {
            int count = jd.Count;

            for (int i = 1; i <= count; i++) {
                list.Add(i);
            }
        } else {
            list = new List<int>(LSingleton<MActivity>.Instance.Activies[ChooseId].Keys);
        }
        
        list.Sort();
        
        foreach (int k in list) {
            string sort = k.ToString();

            EActivityShowState state = EActivityShowState.NotCont;
            // For ChooseId 100 the state comes from the entry's "get_award" json under the row
            // key. A missing key or a value that cannot be converted throws, and the catch turns
            // that into NotCont.
            if (ChooseId == 100) { //动态运营
                dynamicInfo = LSingleton<MDynamicAct>.Instance.Get((EDynamicActType)ChooseId);
                JsonData get_award = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["get_award"].ToJson());
                try {
                    state = (EActivityShowState)get_award[sort].ToInt32();
                } catch (Exception) {
                    state = EActivityShowState.NotCont;
                }
            } else {
                state = LSingleton<MActivity>.Instance.Activies[ChooseId][k];
            }

            // The object name joins id, key and state; for example, activity 5, row 2, CanAccept
            // gives "5_2CanAccept".
            GameObject itemObj = FUITool.AddEmptyObject(itemBase, "" + ChooseId + "_" + sort + "" + state);
            if (jd[sort].Contains("tips")) {
                FUI.Label(itemObj, jd[sort]["tips"].ToString(),
                    rewardTipsId, UIWidget.Pivot.TopLeft, new FVector2(-57, 0));
            } else {
                // A row without "tips" shifts the running x offset to -70, because no tip label is
                // drawn on the left.
                itemBaseScal.x = -70f;
            }
            // Reward ids are stored per career under "reward" plus the career's integer value. For
            // example, a career whose value is 2 reads "reward2".
            LSingleton<UIBattleRefReward>.Instance.CreateRewardList(itemObj,
            LSingleton<MActivity>.Instance.GetRewardList(jd[sort]["reward" + ((int)LSingleton<MRole>.Instance.eRole.career).ToString()].ToUInt32()), new Vector3(5f, 0f, 0f), 10f);

            // HasAccept shows a done label. CanAccept gets an active claim button carrying the row
            // key. NotCont shows a VIP button for rule 9, a recharge button for ChooseId 100, or
            // otherwise a greyed, non-clickable button.
            switch (state) {
                case EActivityShowState.HasAccept:
                    FUI.Label(itemObj, LSingleton<MCsv>.Instance.Str("activity_done"),
                        activeDoneLabelId, UIWidget.Pivot.TopLeft, new FVector2(610f, 0f));
                    break;
                case EActivityShowState.CanAccept:
                    FUIButton getbutton = new FUIButton(itemObj, 3073, LSingleton<MCsv>.Instance.Str("activity_todone"),
                        duihuananniu);
                    getbutton.LocalPosition = new Vector3(610f, 0f, 0f);
                    getbutton.AddEvent(FEventType.OnClick, OnGetRewardButtonPress, k);
                    break;
                case EActivityShowState.NotCont:
                    if (line.rule == 9) {   // vip消费和
                        FUIButton vipButton = new FUIButton(itemObj, 3073, LSingleton<MCsv>.Instance.Str("VIPText10"), toActiveLabelId);
                        vipButton.LocalPosition = new Vector3(610f, 0f, 0f);
                        vipButton.AddEvent(FEventType.OnClick, OnToVip, k);
                    } else if (ChooseId == 100) {
                        FUIButton vip = new FUIButton(itemObj, 3073, LSingleton<MCsv>.Instance.Str("VIPText10"), toActiveLabelId);
                        vip.LocalPosition = new Vector3(610f, 0f, 0f);
                        vip.AddEvent(FEventType.OnClick, OnToCharge, k);
                    } else {
                        FUIButton getAward = new FUIButton(itemObj, 14501, LSingleton<MCsv>.Instance.Str("activity_todone"), toActiveLabelId);
                        getAward.LocalPosition = new Vector3(610f, 0f, 0f);
                        getAward.BoxCollider.enabled = false;
                        getAward.Label.Alpha = 0.6f;
                    }
                    break;
            }
            FUI.SpriteWithId(itemObj, 5007, UIWidget.Pivot.TopLeft, new FVector4(700f, 37f, 260f, -70f));

            itemObj.transform.localPosition = itemBaseScal;

            // Rows stack downward 140 apart: the first row at y 0, the second at -140, the third
            // at -280.
            itemBaseScal.y -= 140f;
            jdSize++;
        }
        // With fewer than two rows, the container moves down from y 100 to 0. The reward banner
        // below also switches from y 96 to 45 to follow it.
        if (jdSize < 2) {
            itemBase.transform.localPosition = new Vector3(-280f, 0f, 0f);
        }

        itemScrollGroup.AddObject(itemBase);

        FUI.SpriteWithId(RightPanelBase, 3059, UIWidget.Pivot.TopLeft, new FVector4(810f, 58f, 86f, jdSize < 2 ? 45 : 96));
        //活动奖励：
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_reward"), activityRewardlabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, jdSize < 2 ? 45 : 96));
    }

    private void CreateTypeGift()
    {
        // Code-redemption panel. It draws a header, a gift picture, an input field restricted to
        // one line of at most 300 width, and an exchange button. The button's OnPress handler
        // submits on release.
        FUI.SpriteWithId(RightPanelBase, 3059, UIWidget.Pivot.TopLeft, new FVector4(810f, 58f, 95f, 0f));

        string colorGrill = LSingleton<MCsv>.Instance.Str("activity_gift_CDKey");

        FUIPanel panel = FUI.SpritePanelWidthId(RightPanelBase, 1405005, new FVector4(0f, 0f, 95f, 130f));
        FUI.Label(panel.GameObj, LSingleton<MCsv>.Instance.Str("activity_gift_CDKey"),
           rewardTipsId, UIWidget.Pivot.TopLeft, new FVector2(0, -75f));

        FUI.SpriteWithId(RightPanelBase, 14502, UIWidget.Pivot.TopLeft, new FVector4(0f, 0f, 95f, 130f));
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_gift_tips"),
            activityRewardlabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, 0f));

        GiftInput = new FUIInput(
            RightPanelBase,
            7054,
            duihuanmatishi,
            LSingleton<MCsv>.Instance.Str("activity_duihuanma")); //"请输入兑换码"

        GiftInput.Sprite.LocalScal = new Vector3(350, 80, 1);
        GiftInput.transform.localPosition = new Vector3(95f, -100f, 0f);
        Vector3 VectorLabel = GiftInput.Label.transform.localPosition;
        VectorLabel.x = -145f;
        VectorLabel.y = -5f;
        // The chained assignment places the typed-text label and the placeholder label at the same
        // point, (-145, -5).
        GiftInput.DefauleTextLabel.transform.localPosition = GiftInput.Label.transform.localPosition = VectorLabel;
        GiftInput.Label.MaxWidth = 300;
        GiftInput.Label.MaxLineCount = 1;

        DuiHuanButton = new FUIButton(RightPanelBase, 3073, LSingleton<MCsv>.Instance.Str("activity_duihuan"), duihuananniu);
        DuiHuanButton.LocalPosition = new Vector3(95f, -200f, 0f);
        DuiHuanButton.AddEvent(FEventType.OnPress, OnGiftGetRewardButtonPress);

    }
    private void CreateTypeNotice(ECsvActivity line)
    {
        // Notice panel: one wrapped label (width 800) holding MActivity.FetchUpdateContent inside
        // a vertical scroll group. The label style depends on the SDK's wide-character flag.
        FUIScrollGroup itemScrollGroup = new FUIScrollGroup(RightPanelBase, new Vector2(offsetY, -30), new Vector4(0f, 0f, 1000f, 460f),
                                   new Vector2(1f, 1f), FUIScrollGroup.STYLE.VERTICLE, true);

        FUILabel des = FUI.Label(itemScrollGroup.GameObj, LSingleton<MActivity>.Instance.FetchUpdateContent(), SdkFunc.Instance.IsCharWideOne() ? 12101815 : 10101815, UIWidget.Pivot.Top, new FVector2(-380f, 220f));
        des.MaxWidth = 800;
   
        itemScrollGroup.AddObject(des.GameObj);
    }

    private void checkAndAddAttr(ECsvAvatar avatar, float[] attrs)
    {
        // Adds the avatar row's three attribute/value pairs into attrs, indexed by attribute id.
        // For example, attr0 3 and value0 50 add 50 to attrs[3]. Attribute ids must fit the array;
        // callers here pass 17 slots, so ids 0 to 16.
        attrs[avatar.attr0] += avatar.value0;
        attrs[avatar.attr1] += avatar.value1;
        attrs[avatar.attr2] += avatar.value2;
    }

    private void CreateTypeFirstRecharge(ECsvActivity line)
    {
        // First-recharge panel. It shows a dressed-up copy of the player model, the reward lists,
        // and one claim-or-recharge button. The model's clothes come from avatar items found in
        // the rewards.
        FUIPanel panel = FUI.NoSpritePanel(RightPanelBase, "role pan base", new FVector4(1280f, 720f, 0f, 0f));

        //底
        FUISprite back = FUISprite.Create(panel.GetAnchor(UIWidget.Pivot.TopRight), 9053, null, UIWidget.Pivot.TopLeft);
        back.LocalScal = new Vector3(309f, 382f);
        back.LocalPosition = new Vector3(-158f, -340f, 0);

        // Dragging the model background rotates the model, and clicking it plays a career voice
        // line.
        back.AddCollider();
        back.AddEvent(FEventType.OnDrag, OnDarg);
        back.AddEvent(FEventType.OnClick, OnClickRoleModel);

        Dictionary<string, uint> roleItemDic = new Dictionary<string, uint>();
        FUIScrollGroup itemScrollGroup = new FUIScrollGroup(RightPanelBase, new Vector2(285f, 80f), new Vector4(-50f, 0f, 478f, 160f),
                                                    new Vector2(20f, 1f), FUIScrollGroup.STYLE.HORIZONTAL, true);

        //所有道具
        int count = 3;
        ECsvActivity l = LSingleton<MCsv>.Instance.Get<ECsvActivity>(11u);
        JsonData jsonData = l.gift;
        Dictionary<uint, int> sharpRewards = new Dictionary<uint, int>();
        if (jsonData == null) {
            LUtil.LogError("activity gift error : " + ChooseId);
        } else {
            // Merges positional gift entries 2, 1 and 0 of csv row 11, feeding the previous result
            // back into GetRewardList on each pass. A missing gift only logs an error, and the
            // empty dictionary flows on.
            for (int i = count - 1; i >= 0; i--) {
                sharpRewards = LSingleton<MActivity>.Instance.GetRewardList(jsonData[i]["reward" + ((int)LSingleton<MRole>.Instance.eRole.career).ToString()].ToUInt32(), sharpRewards);
            }
        }
        foreach (var item in sharpRewards.Keys) {
            uint itemId = item;
            // Item ids whose top part (id / 1000000) is 1131 are avatar pieces, sorted by last
            // digit: 1 body, 2 head, 3 weapon. For example, 1131300071 has top part 1131 and last
            // digit 1, so it is a body piece. A later piece with the same digit replaces the
            // earlier one.
            uint itemType = itemId / 1000000;
            if (itemType == 1131) {
                switch (itemId - itemId / 10 * 10) {
                    case 1:
                        roleItemDic["bodyItem"] = itemId;
                        break;
                    case 2:
                        roleItemDic["headItem"] = itemId;
                        break;
                    case 3:
                        roleItemDic["wenponItem"] = itemId;
                        break;
                }
            }
        }

        GameObject itemObj = LSingleton<UIBattleRefReward>.Instance.CreateRewardList(itemScrollGroup.GameObj,
            sharpRewards, new Vector3(-350, 0, 0));
        itemObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        itemScrollGroup.AddObject(itemObj);

        if (SConfig.IsEN()) {
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("act_fir_rech_res1"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(56.7f, -4f));
            FUI.SpriteWithId(RightPanelBase, 16018, UIWidget.Pivot.TopLeft, new FVector4(115f, 29f, 180f, -3f));
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("could_get_super"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(297, -4f));
            FUI.SpriteWithId(RightPanelBase, 16019, UIWidget.Pivot.TopLeft, new FVector4(150f, 31f, 432f, -5f));
        } else {
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("act_fir_rech_res1"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(35f, -4f));
            FUI.SpriteWithId(RightPanelBase, 16018, UIWidget.Pivot.TopLeft, new FVector4(115f, 29f, 145f, -3f));
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("could_get_super"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(268f, -4));
            FUI.SpriteWithId(RightPanelBase, 16019, UIWidget.Pivot.TopLeft, new FVector4(0f, 0f, 416f, -5f));
        }

        itemScrollGroup = new FUIScrollGroup(RightPanelBase, new Vector2(285f, -110f), new Vector4(-50f, 0f, 478f, 160f),
                                                    new Vector2(20f, 1f), FUIScrollGroup.STYLE.HORIZONTAL, true);

        Dictionary<uint, int> qRewardsDic = new Dictionary<uint, int>();
        // The second list is this row's own reward "1". Its avatar pieces are scanned after row
        // 11's, so they override any piece of the same kind.
        qRewardsDic = LSingleton<MActivity>.Instance.GetRewardList(line.gift["1"]["reward" + ((int)LSingleton<MRole>.Instance.eRole.career).ToString()].ToUInt32());
        GameObject itemQObj = LSingleton<UIBattleRefReward>.Instance.CreateRewardList(
            itemScrollGroup.GameObj, qRewardsDic, new Vector3(-350, 0, 0));

        itemQObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        itemScrollGroup.AddObject(itemQObj);
        foreach (var item in qRewardsDic.Keys) {
            uint itemId = item;
            uint itemType = itemId / 1000000;
            if (itemType == 1131) {
                switch (itemId - itemId / 10 * 10) {
                    case 1:
                        roleItemDic["bodyItem"] = itemId;
                        break;
                    case 2:
                        roleItemDic["headItem"] = itemId;
                        break;
                    case 3:
                        roleItemDic["wenponItem"] = itemId;
                        break;
                }
            }
        }


        // The claim state is read for reward index 1. Activies[ChooseId] must contain that key, or
        // the indexer throws.
        EActivityShowState state = LSingleton<MActivity>.Instance.Activies[ChooseId][1];
        String stateStr = "";

        switch (state) {
            case EActivityShowState.CanAccept:
                stateStr = LSingleton<MCsv>.Instance.Str("activity_todone");
                break;
            case EActivityShowState.HasAccept:
                stateStr = LSingleton<MCsv>.Instance.Str("activity_done");
                break;
            case EActivityShowState.NotCont:
                stateStr = LSingleton<MCsv>.Instance.Str("act_fir_rech_button");
                break;
        }
        // Once claimed, only a label is shown. Otherwise a button carries the state into
        // OnFirstRecharge, which either claims or opens recharge.
        if (state == EActivityShowState.HasAccept) {
            FUI.Label(RightPanelBase, stateStr,
                13102315, UIWidget.Pivot.TopLeft, new FVector2(218f, -220f));
        } else {
            FUIButton getbutton = new FUIButton(RightPanelBase, 3072, stateStr, 13102315);
            getbutton.LocalPosition = new Vector3(218f, -220f, 0f);
            getbutton.AddEvent(FEventType.OnPress, OnFirstRecharge, state);
        }
        uint bodyItem = 0;
        uint headItem = 0;
        uint wepenItem = 0;

        if (eActor != null) {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
            eActor = null;
        }
        // A new actor is built from the player's actor, and only the body, head and weapon ids
        // found above are changed before it is spawned.
        eActor = new EActor(LSingleton<MRole>.Instance.eActor);
        // The 17 slots collect the attributes of the displayed pieces for the combat figure below.
        float[] attrs = new float[17];
        if (roleItemDic.ContainsKey("bodyItem")) {
            bodyItem = roleItemDic["bodyItem"];
            if (bodyItem != 0u) {
                ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(bodyItem);
                eActor.avatar.Body.id = avatar.body;
                checkAndAddAttr(avatar, attrs);
            }
        }

        if (roleItemDic.ContainsKey("headItem")) {
            headItem = roleItemDic["headItem"];
            if (headItem != 0u) {
                ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(headItem);
                eActor.avatar.Head.id = avatar.head;
                checkAndAddAttr(avatar, attrs);
            }
        }

        if (roleItemDic.ContainsKey("wenponItem")) {
            wepenItem = roleItemDic["wenponItem"];
            if (wepenItem != 0u) {
                ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(wepenItem);
                eActor.avatar.LWeapon.id = avatar.lefthand;
                eActor.avatar.RWeapon.id = avatar.righthand;
                checkAndAddAttr(avatar, attrs);
            }
        }
        Vector2 pos = new Vector2(-162f, -128f);
        // Spawned after the avatar ids are set, so the model appears already wearing the reward
        // pieces.
        AssetManager<ActorManager>.Instance.UISpawn(eActor, panel.transform, pos);


        #region 战力值的计算和显示
        // This combat value comes only from the attributes of the shown pieces, summed in attrs,
        // together with the player's career.
        int combat = SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eActor.career, attrs);
        FUI.SpriteWithId(panel.GameObj, 2064, UIWidget.Pivot.TopLeft, new FVector4(240f, 35f, -173f, -228f));//背景条
        FUI.SpriteWithId(panel.GameObj, 1052, UIWidget.Pivot.TopLeft, new FVector4(71f, 33f, -225f, -227f));
        UIFontSprite fontsprGS = new UIFontSprite(panel.GameObj, combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        fontsprGS.LocalPosition = new Vector3(-168f, -230f);
        Debug.Log("FUITool.GetObjScal(fontsprGS.GameObj).x:" + FUITool.GetObjScal(fontsprGS.GameObj).x);

        // The arrow sprite is placed 80 units right of the combat number's x position.
        FUI.SpriteWithId(panel.GameObj, 10069, UIWidget.Pivot.TopLeft,
            new FVector4(45f, 60f, fontsprGS.LocalPosition.x + 80f, -227));
        #endregion
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("all_fanshion"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(-247f, -170f));
        FUI.SpriteWithId(RightPanelBase, 16014, UIWidget.Pivot.TopLeft, new FVector4(133f, 34f, -123, -170f));

        if (SConfig.IsEN()) {
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("recharge_all"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(15, 180f));
            FUI.SpriteWithId(RightPanelBase, 16015, UIWidget.Pivot.TopLeft, new FVector4(92f, 29f, 126, 180f));
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("counld_get"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(212.3f, 180f));
            FUI.SpriteWithId(RightPanelBase, 16016, UIWidget.Pivot.TopLeft, new FVector4(80f, 29f, 290.9f, 180f));
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("have_douhao"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(375, 180f));
            FUI.SpriteWithId(RightPanelBase, 16017, UIWidget.Pivot.TopLeft, new FVector4(90f, 29f, 465f, 181f));
        } else {
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("recharge_all"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(15, 180f));
            FUI.SpriteWithId(RightPanelBase, 16015, UIWidget.Pivot.TopLeft, new FVector4(92f, 29f, 104f, 180f));
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("counld_get"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(182f, 180f));
            FUI.SpriteWithId(RightPanelBase, 16016, UIWidget.Pivot.TopLeft, new FVector4(142f, 29f, 285f, 180f));
            FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("have_douhao"), activityRuleTips, UIWidget.Pivot.TopLeft, new FVector2(366f, 180f));
            FUI.SpriteWithId(RightPanelBase, 16017, UIWidget.Pivot.TopLeft, new FVector4(134f, 34, 445, 183f));
        }
    }

    //聚宝盆
    public void CreateFxWithObj(uint id, Vector3 pos, Vector3 dir, Transform tras)
    {
        // Effects are kept only while activity 8 is selected. Each handle is stored under its
        // effect id, and DistoryButtonFx later despawns every stored handle.
        if (ChooseId != 8) {
            return;
        }
        if (mEquipVipExDic == null) {
            mEquipVipExDic = new Dictionary<uint, AssetHandler>();
        }
        Debug.Log("CreateFxWithObj:" + id);
        mEquipVipExDic[id] = AssetManager<FxManager>.Instance.ReqEasySpawn(id, pos, dir, tras);
    }

    private Dictionary<uint, AssetHandler> mEquipVipExDic = null;
    //退出聚宝盆按钮后释放聚宝盆特效
    private void DistoryButtonFx()
    {
        // Despawns every stored effect handle and empties the dictionary, so a second call does
        // nothing.
        if (mEquipVipExDic == null) {
            return;
        }
        foreach (var item in mEquipVipExDic.Values) {
            AssetManager<FxManager>.Instance.ReqDespawn(item);
        }
        mEquipVipExDic.Clear();
    }


    private void OnDarg(object obj, object arg, object d)
    {
        // Turns eActor around its up axis by -delta.x degrees; a 10-unit drag to the right turns
        // it -10 degrees. Nothing happens before the model has a transform.
        Vector2 delta = (Vector2)d;
        if (eActor != null && eActor.xform != null) {
            eActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }
    // 点击模型恭维语
    private void OnClickRoleModel(object obj, object arg, object d)
    {
        // Picks a voice id per career: Warrior 400301, Runner 400101, others 400201. In odd whole
        // seconds of Time.time the id goes up by one; for example, a Warrior at 7.4 s plays
        // 400302. Any playing voice is stopped first.
        uint voice = 400201;
        switch (LSingleton<MRole>.Instance.eRole.career) {
            case CareerType.Warrior:
                voice = 400301;
                break;
            case CareerType.Runner:
                voice = 400101;
                break;
        }

        if ((int)Time.time % 2 == 1) voice++;
        LSingleton<CAudio>.Instance.StopVoice();
        LSingleton<CAudio>.Instance.PlayVoice(voice);
    }

    private void OnFirstRecharge(object obj, object arg, object isPress)
    {
        // Acts on press-down. The button is disabled at once so the request is not sent twice.
        // CanAccept claims reward index 1; NotCont asks for recharge data and, with an SDK shop,
        // also closes the window.
        if ((bool)isPress == true) {
            (obj as FUIButton).Enable = false;
            switch ((EActivityShowState)arg) {
                case EActivityShowState.CanAccept:
                    LSingleton<CActivity>.Instance.ReqGetReward(ChooseId, 1, null);
                    break;
                case EActivityShowState.NotCont:
                    LSingleton<CShop>.Instance.ReqGetRecharge(null, null);
                    if (SdkFunc.Instance.IsSDKShop())
                        DestoryUI();
                    break;
            }
        }
    }

    //月卡
    private void CreateTypeMonthCard(ECsvActivity line)
    {
        //山田  底
        if (LSingleton<MCsv>.Instance.Cost(MCsv.Cost_ShopGril) == 1) // 加载山田到活动表
        {
            // Drawn only when the ShopGril cost setting equals 1. The sprite is resized to 330 by
            // 512.5 if it was created.
            FUISprite vipSpriteFlag = FUI.SpriteWithId(RightPanelBase, 3225, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -160f, -15f));
            if (vipSpriteFlag != null)
                vipSpriteFlag.LocalScal = new Vector2(330f, 512.5f);
        }

        //月卡title
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("act_month_1"), 13101415, UIWidget.Pivot.TopLeft, new FVector2(235f, 160f));
        //复活
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("act_month_2"), activityTitleLabelId, UIWidget.Pivot.TopRight, new FVector2(235f, 130f)).MaxWidth = 500;

        // A fixed row of five sprites along y -94, with two caption labels under the first and
        // third.
        FUI.SpriteWithId(RightPanelBase, 1408108, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 65f, -94f));
        FUI.SpriteWithId(RightPanelBase, 3137, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 157f, -94f));
        FUI.SpriteWithId(RightPanelBase, 1408106, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 243f, -94f));
        FUI.SpriteWithId(RightPanelBase, 3139, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 340f, -94f));
        FUI.SpriteWithId(RightPanelBase, 3227, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 442f, -94f));

        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("act_month_3"), 15102015, UIWidget.Pivot.TopLeft, new
            FVector2(65f, -140f));
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("act_month_10"), 15102015, UIWidget.Pivot.TopLeft, new FVector2(243f, -140f));

        FUIButton click = new FUIButton(RightPanelBase, 3072,
            LSingleton<MCsv>.Instance.Str("act_month_11"), duihuananniu);
        click.LocalPosition = new Vector3(226f, -210f);
        // The month-card button only asks the shop for recharge data; it makes no claim request.
        click.AddEvent(FEventType.OnClick, OnToCharge);
    }

    //老玩家归来
    private void CreateOldPlayerRecharge(ECsvActivity line)
    {
        //活动时间：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 193f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actTimeTips, 10102315,
            UIWidget.Pivot.Center, new FVector2(-194f, 193f));

        //活动规则：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), 10101815,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 155f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actRuleTips, 10102315,
            UIWidget.Pivot.Center, new FVector2(-194f, 155f));

        // Returning-player panel: header text, a reward banner and picture, the row description,
        // and the same claim-or-recharge control as first recharge.
        FUI.SpriteWithId(RightPanelBase, 3059, UIWidget.Pivot.TopLeft, new FVector4(810f, 58f, 86F, 70));
        //活动奖励：
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_reward"), activityRewardlabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, 70f));

        FUI.SpriteWithId(RightPanelBase, 1408110, UIWidget.Pivot.TopLeft, new FVector4(0f, 0f, 95f, -40f));

        FUI.SpriteWithId(RightPanelBase, 14502, UIWidget.Pivot.TopLeft, new FVector4(0f, 0f, 95f, -40f));

        FUI.Label(RightPanelBase, line.des, activityRewardlabelId, UIWidget.Pivot.TopLeft,
                    new FVector2(95f, -116));

        // Reads reward index 1, which Activies[ChooseId] must contain. OnFirstRecharge also claims
        // index 1, so display and claim use the same key.
        EActivityShowState state = LSingleton<MActivity>.Instance.Activies[ChooseId][1];

        String stateStr = "";

        switch (state) {
            case EActivityShowState.CanAccept:
                stateStr = LSingleton<MCsv>.Instance.Str("activity_todone");
                break;
            case EActivityShowState.HasAccept:
                stateStr = LSingleton<MCsv>.Instance.Str("activity_done");
                break;
            case EActivityShowState.NotCont:
                stateStr = LSingleton<MCsv>.Instance.Str("act_fir_rech_button");
                break;
        }

        if (state == EActivityShowState.HasAccept) {
            //已领取
            FUI.Label(RightPanelBase, stateStr,
                    13102315,
                    UIWidget.Pivot.TopLeft, new FVector2(95f, -200f));
        } else {
            //领取按钮
            FUIButton getbutton = new FUIButton(RightPanelBase, 3072, stateStr,
                    13102315);
            getbutton.LocalPosition = new Vector3(95f, -200f, 0f);
            getbutton.AddEvent(FEventType.OnPress, OnFirstRecharge, state);
        }
    }

    private void CreateTypeOnLine(ECsvActivity line)
    {
        //活动时间：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), activityRuleTipsTitle,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 193f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actTimeTips, activityRuleTips,
            UIWidget.Pivot.Center, new FVector2(-194f, 193f));

        //活动规则：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), activityRuleTipsTitle,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 155f));

        //活动时间和规则的文字
        FUILabel ruleContentLabel = FUI.Label(
                RightPanelBase, line.actRuleTips, activityRuleTips,
            UIWidget.Pivot.Top, new FVector2(-194f, 170f));
        // The rule text here wraps at 700 and is anchored at its top, unlike the centred
        // single-line rule text of the other layouts.
        ruleContentLabel.MaxWidth = 700;

        FUI.SpriteWithId(RightPanelBase, 3059, UIWidget.Pivot.TopLeft, new FVector4(810f, 58f, 86f, 45f));
        //活动奖励：
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_reward"), activityRewardlabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, 45f));

        // Single-reward layout that uses gift entry "1" only. With no gift or no "1", it logs and
        // draws no rewards and no button.
        JsonData jd = line.gift;
        String indexStr = "1";

        //奖品是空 或者 数据长度小于1个
        if (jd == null || !jd.Contains(indexStr)) {
            LUtil.LogError("activity gift error : " + ChooseId);
        } else {
            EActivityShowState state = LSingleton<MActivity>.Instance.Activies[ChooseId][1];
            Dictionary<uint, int> reward = LSingleton<MActivity>.Instance.GetRewardList(jd[indexStr]["reward" + ((int)LSingleton<MRole>.Instance.eRole.career).ToString()].ToUInt32());
            // The item scroll list is drawn only when entry "1" expands to at least one item. The
            // button below still reflects the claim state either way.
            if (reward.Count > 0) {
                //道具滚动条
                FUIScrollGroup itemScrollGroup = new FUIScrollGroup(RightPanelBase, new Vector2(-320, -86f), new Vector4(410f, 0f, 820f, 141f),
                        new Vector2(10f, 0f), FUIScrollGroup.STYLE.HORIZONTAL, true);

                GameObject itemScroll = LSingleton<UIBattleRefReward>.Instance.CreateRewardList(
                    itemScrollGroup.GameObj, reward, new Vector3(5f, 0f, 0f));

                FUITool.GetObjScal(itemScroll);

                itemScrollGroup.AddObject(itemScroll);
            }
            switch (state) {
                case EActivityShowState.HasAccept:
                    //已完成
                    FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_done"),
                        activeDoneLabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, -215f));
                    break;
                case EActivityShowState.CanAccept:
                    //完成按钮
                    FUIButton getbutton = new FUIButton(RightPanelBase, 3073, LSingleton<MCsv>.Instance.Str("activity_todone"),
                        toActiveLabelId);
                    getbutton.LocalPosition = new Vector3(95f, -215f, 0f);
                    // Passes reward index 1, matching the entry read above.
                    getbutton.AddEvent(FEventType.OnClick, OnGetRewardButtonPress, 1);
                    break;

                case EActivityShowState.NotCont:
                    //完成按钮
                    FUIButton getAward = new FUIButton(RightPanelBase, 14501, LSingleton<MCsv>.Instance.Str("activity_todone"),
                        toActiveLabelId);
                    getAward.LocalPosition = new Vector3(95f, -215f, 0f);
                    getAward.BoxCollider.enabled = false;
                    getAward.Label.Alpha = 0.6f;
                    break;
            }
        }
    }

    private void CreateTypeWingBuy(ECsvActivity line)
    {
        // Reads stage, level and diamond cost from gift entry "1". The cost stays in mCost for
        // OnBuyWing.
        uint stage = (uint)line.gift["1"]["stage"].ToInt32();
        uint lv = (uint)line.gift["1"]["level"].ToInt32();

        mCost = (uint)line.gift["1"]["cost"].ToInt32();

        ECsvWingStage curWingStage = LSingleton<MCsv>.Instance.Get<ECsvWingStage>(stage);
        // The level row id is built from stage and level by MWing.WingLevelID. That row's
        // attributes give the combat figure and description shown below.
        uint ID = MWing.WingLevelID(stage, lv);
        ECsvWingLevel wingInfo = LSingleton<MCsv>.Instance.Get<ECsvWingLevel>(ID);

        //人物底
        FUIPanel leftBack = new FUIPanel(RightPanelBase, "Panel_Left", 5004);
        leftBack.LocalScal = new Vector3(497f, 480);
        leftBack.LocalPosition = new Vector3(-68f, -28.5f);

        leftBack.AddCollider();
        leftBack.AddEvent(FEventType.OnDrag, OnDarg);

        FUISprite leftUp = FUISprite.Create(leftBack.GameObj, 5006, new FVector2(0, 244.8f), UIWidget.Pivot.TopLeft);
        leftUp.LocalScal = new Vector3(500, 15f, 1f);

        if (eActor != null) {
            AssetManager<ActorManager>.Instance.ReqDespawn(eActor);
            eActor = null;
        }
        // The preview model is the player's role wearing the stage's wing for its job, scaled up
        // by 1.25.
        eActor = new EActor(LSingleton<MRole>.Instance.eRole);
        eActor.avatar.Pendant.id = curWingStage.wing[eActor.job];//翅膀的ID
        eActor.avatar.scale *= 1.25f;
        AssetManager<ActorManager>.Instance.UISpawn(eActor, leftBack.transform, new Vector2(0f, -160f), new Vector3(0f, 175f));

        FUILabel wingName = new FUILabel(leftBack.GameObj, line.actTimeTips, 10101815, new FVector2(0f, -190f), UIWidget.Pivot.TopLeft);
        //右边翅膀内容
        FUIPanel right = new FUIPanel(RightPanelBase, "Panel_Right", 5004);
        right.LocalScal = new Vector3(312f, 480);
        right.LocalPosition = new Vector3(345.5f, -28.5f);

        FUISprite rightUp = FUISprite.Create(leftBack.GameObj, 5006, new FVector2(0, 244.8f), UIWidget.Pivot.TopLeft);
        rightUp.LocalScal = new Vector3(300, 15f, 1f);
        //翅膀的等阶背景
        FUISprite stageName = FUISprite.Create(right.GameObj, 6036, new FVector2(0, 150f), UIWidget.Pivot.TopLeft);//背景 PNC 切割
        FUILabel ordLvName = new FUILabel(right.GameObj, curWingStage.name, 11101415, new FVector2(-23, 150f), UIWidget.Pivot.TopLeft);
        //翅膀的名字
        FUILabel curstageName = new FUILabel(right.GameObj, curWingStage.stageName, 11111415, new FVector2(100, 174), UIWidget.Pivot.TopRight);
        FUISprite lvName = FUISprite.Create(right.GameObj, 2091, null, UIWidget.Pivot.TopLeft);  //背景 PNC 切割
        lvName.LocalScal = new Vector3(62f, 115f, 1f);
        lvName.LocalPosition = new Vector3(100.5f, 150f, lvName.LocalPosition.z);

        FUISprite forceName = FUISprite.Create(right.GameObj, 1052, null, UIWidget.Pivot.TopLeft);  //背景 PNC 切割
        forceName.LocalPosition = new Vector3(-45f, 105, forceName.LocalPosition.z);
        //战力值
        uint combat = 0;
        string attr_description = "";
        // Fills both the combat number and the attribute text from the wing level's attributes.
        UIWing.CalcCombat(wingInfo.attr, out combat, out attr_description);
        UIFontSprite upPowerSprt = new UIFontSprite(right.GameObj, combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        upPowerSprt.LocalPosition = new Vector3(0, 104, upPowerSprt.LocalPosition.z);
        //翅膀一
        FUISprite propertyBack = FUISprite.Create(right.GameObj, 5008, null, UIWidget.Pivot.TopLeft);  //背景 PNC 切割
        propertyBack.LocalScal = new Vector3(305f, 7f);
        propertyBack.LocalPosition = new Vector3(0, 76.8f, propertyBack.LocalPosition.z);
        //翅膀提高的旁边
        if (SConfig.IsEN()) {
            FUILabel contentLabel = new FUILabel(right.GameObj, attr_description,
                    activityRuleTips, new FVector2(-140, 70), UIWidget.Pivot.Top);
            contentLabel.LabelScal = new Vector3(16f, 17f);
        } else {
            FUILabel contentLabel = new FUILabel(right.GameObj, attr_description,
                    activityRuleTips, new FVector2(-130, 70), UIWidget.Pivot.Top);
        }

        FUISprite borderLine1 = FUISprite.Create(right.GameObj, 5008, null, UIWidget.Pivot.TopLeft); //背景 PNC 切割
        borderLine1.LocalScal = new Vector3(305f, 7f);
        borderLine1.LocalPosition = new Vector3(0f, -32.6f, borderLine1.LocalPosition.z);

        //钻石价格
        FUISprite dizamon = FUISprite.Create(right.GameObj, 3023, new FVector2(-46, 195 - 260), UIWidget.Pivot.TopLeft); //背景 PNC 切割
        dizamon.LocalScal = new Vector3(41.6f, 44, 1);
        FUILabel diPanel = new FUILabel(right.GameObj, mCost.ToString(), activityRuleTips, new FVector2(-20, 82 - 128), UIWidget.Pivot.Top);

        //立即购买按钮
        FUIButton fastPurchase = new FUIButton(right.GameObj, 3073, LSingleton<MCsv>.Instance.Str("fast_buy"), duihuananniu);
        fastPurchase.LocalPosition = new Vector3(0, 195 - 320, fastPurchase.LocalPosition.z);
        // Both buttons go to OnBuyWing. true means buy first, then open the wing tab; false opens
        // the wing tab directly.
        fastPurchase.AddEvent(FEventType.OnClick, OnBuyWing, true);

        //免费阵位按钮
        FUIButton freeFuFormation = new FUIButton(right.GameObj, 3072, LSingleton<MCsv>.Instance.Str("wing_open"), duihuananniu);
        freeFuFormation.LocalScal = fastPurchase.LocalScal;
        freeFuFormation.LocalPosition = new Vector3(0, -200, freeFuFormation.LocalPosition.z);
        freeFuFormation.AddEvent(FEventType.OnClick, OnBuyWing, false);
    }

    public void OnBuyWing(object obj, object args, object backargs)
    {
        // For a purchase, the player must have at least mCost diamonds. If not, the method returns
        // and the window stays open. For example, a cost of 500 with 300 diamonds returns here.
        bool isBuy = (bool)args;
        if (isBuy) {
            if (SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)mCost)) {
                LSingleton<CWing>.Instance.ReqBuy();
            } else {
                return;
            }
        }
        //跳转到翅膀
        UISingleton<UIBaseSystem>.Instance.SystemTab = BaseSystemTabType.WingTab;
        UISingleton<UIBaseSystem>.Instance.CreateUI();
        DestoryUI();
    }

    private void CreateTypeFlashSale(ECsvActivity line)
    {
        //活动规则信息
        FUILabel rule1 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("flashsale_tip1"), 10101815, new FVector2(-301.5f, 188f), UIWidget.Pivot.Center);
        FUILabel rule2 = new FUILabel(RightPanelBase, "-", activityRuleTips, new FVector2(-195.2f, 187.3f), UIWidget.Pivot.Center);
        // The countdown needs a positive start time and a non-zero duration. End = start +
        // duration as Unix time. The text changes only while days, hours or minutes are above
        // zero; with 1 day 2 h 30 min left it gets (1, 2, 30), and otherwise the label keeps its
        // current text.
        if (LSingleton<MActivity>.Instance.flashSaleStartTime > 0 && LSingleton<MActivity>.Instance.flashSaleLastTime != 0) {
            DateTime leftTime = LUtil.UnixTime2DateTime(LSingleton<MActivity>.Instance.flashSaleStartTime + LSingleton<MActivity>.Instance.flashSaleLastTime);
            TimeSpan span = leftTime - DateTime.Now;
            if (span.Days > 0 || span.Hours > 0 || span.Minutes > 0) {
                rule2.text = string.Format(LSingleton<MCsv>.Instance.Str("flashsale_lefttime"), span.Days, span.Hours, span.Minutes);
            }
        }
        // The same countdown is recomputed on every update event, so the label keeps ticking while
        // it is shown.
        rule2.AddEvent(FEventType.OnUpdate, OnTimeUpdate);
        FUILabel rule3 = new FUILabel(RightPanelBase, string.Format(LSingleton<MCsv>.Instance.Str("flashsale_tip2")), 10101815, new FVector2(-301.5f, 150f), UIWidget.Pivot.Center);
        FUILabel rule4 = new FUILabel(RightPanelBase, string.Format(LSingleton<MCsv>.Instance.Str("flashsale_tip3")), activityRuleTips, new FVector2(-195.2f, 165f), UIWidget.Pivot.Top);
        rule4.MaxWidth = 700;

        //底黄色底板
        FUIPanel bk5 = new FUIPanel(RightPanelBase, "flashsale_tip_bk", 3059);
        bk5.LocalPosition = new Vector3(60f, 75.5f);
        bk5.LocalScal = new Vector3(446, 55f);

        //奖品详情：
        FUILabel priceLabel = new FUILabel(bk5.GameObj, LSingleton<MCsv>.Instance.Str("flashsale_tip4"), activityRewardlabelId, null, UIWidget.Pivot.TopLeft);

        Vector3 delta1 = new Vector3(280, 0);
        Vector3 pos = new Vector3(217f, 50f);

        // Columns for rows 1 to 3 step right by 280, starting at x 217. A missing sale row or item
        // row leaves that column empty, but it still takes its place.
        for (uint i = 1; i < 4; ++i) {
            //奖励对象
            GameObject bg = FUITool.AddEmptyObject(RightPanelBase, "" + i);
            bg.transform.localPosition = pos;

            //活动表里表
            ECsvFlashSale flashSale = null;
            if (LSingleton<MCsv>.Instance.TryGetValue<ECsvFlashSale>(i, out flashSale)) {
                //奖励道具的id
                uint flashsaleId = flashSale.item_id;
                ECsvItem itemInfo = null;
                if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(flashsaleId, out itemInfo)) {
                    //物品的列表相关信息
                    Dictionary<uint, int> itemList = LSingleton<MActivity>.Instance.GetRewardList(flashsaleId);
                    int count = itemList.Count;
                    //反算第一个的坐标
                    Vector3 delta2 = new Vector3(-465f * (count - 1), -60f);
                    Vector3 delta3 = new Vector3(120f, 0f);

                    ECsvItem itemLine = null;
                    foreach (var item in itemList) {
                        uint itemId = item.Key;
                        uint itemNum = (uint)item.Value;
                        itemLine = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
                        if (itemLine != null) {
                            CreateItemUI(bg, delta2, itemLine, itemNum);
                            delta2 += delta3;
                        }
                    }

                    //闪售的光亮线
                    FUIPanel fshline = new FUIPanel(bg, "line", 5008);
                    fshline.LocalPosition = new Vector3(-402, -115);
                    fshline.LocalScal = new Vector3(200, 5f);

                    FUILabel nameitemInfo = new FUILabel(bg, itemInfo.name, 10101015, new FVector2(-495, -142), UIWidget.Pivot.Center);
                    nameitemInfo.color = CPackage.GetItemColor(itemInfo.color);
                    //闪售原价是
                    StringBuilder issPricestr = new StringBuilder(LSingleton<MCsv>.Instance.Str("limited_price"));
                    issPricestr.AppendFormat(":{0}", flashSale.price);

                    FUILabel nomalPriceValue = new FUILabel(bg, issPricestr.ToString(), activityRuleTips, new FVector2(-495, -183), UIWidget.Pivot.Center);

                    FUIPanel jewel = new FUIPanel(bg, "diamond", 3023);
                    jewel.LocalPosition = new Vector3(-353, -185);
                    jewel.LocalScal = new Vector3(40, 41f);

                    StringBuilder vipLimtStrBuild = new StringBuilder(LSingleton<MCsv>.Instance.Str("VIPText7"));
                    vipLimtStrBuild.AppendFormat("{0} {1}:{2}", flashSale.vip_level, LSingleton<MCsv>.Instance.Str("limited_price"), flashSale.vip_price);

                    FUIPanel vipJewel = new FUIPanel(bg, "VIP_diamond", 3023);
                    vipJewel.LocalScal = new Vector3(40, 41f);
                    vipJewel.LocalPosition = new Vector3(-312, -233);

                    FUILabel vipLimPriceValue = new FUILabel(bg, vipLimtStrBuild.ToString(), 10101315, new FVector2(-495, -231), UIWidget.Pivot.Center);

                    //immediate_buy
                    FUIButton buyNow = new FUIButton(bg, 3073, LSingleton<MCsv>.Instance.Str("flashsale_buy"), toActiveLabelId);
                    buyNow.LocalPosition = new Vector3(-399, -288);
                    buyNow.LocalScal = new Vector3(194, 68f);
                    // The buy button passes the flash-sale row id to OnExchange.
                    buyNow.AddEvent(FEventType.OnClick, OnExchange, i);
                }
            }

            pos += delta1;
        }
    }

    void OnTimeUpdate(object obj, object arg, object isPress)
    {
        // Same countdown rule as at creation. Once all three components reach zero, the label
        // stops changing.
        FUILabel label = (FUILabel)obj;
        if (LSingleton<MActivity>.Instance.flashSaleStartTime > 0 && LSingleton<MActivity>.Instance.flashSaleLastTime != 0) {
            DateTime leftTime = LUtil.UnixTime2DateTime(LSingleton<MActivity>.Instance.flashSaleStartTime + LSingleton<MActivity>.Instance.flashSaleLastTime);
            TimeSpan span = leftTime - DateTime.Now;
            if (span.Days > 0 || span.Hours > 0 || span.Minutes > 0) {
                label.text = string.Format(LSingleton<MCsv>.Instance.Str("flashsale_lefttime"), span.Days, span.Hours, span.Minutes);
            }
        }
        return;
    }

    private void OnItemInfo(object obj, object args, object backargs)
    {
        uint itemid = (uint)args;
        TipsSingleton<UIFlashSaleTip>.Instance.Show(itemid);
    }

    /// <summary>
    /// Buy flow for one sale row. Below the row's VIP level, a two-choice hint offers becoming VIP
    /// (OnBeVip) or buying at the normal price (OnBuyNow). At or above it, a confirm window offers
    /// the VIP price (OnVipBuyNow). The row id rides along as the callback argument.
    /// </summary>
    public void OnExchange(object obj, object args, object backargs)
    {
        uint activeId = (uint)args;
        ECsvFlashSale flashSale = null;
        if (LSingleton<MCsv>.Instance.TryGetValue<ECsvFlashSale>(activeId, out flashSale)) {
            //vip
            uint vipLevel = LSingleton<MVip>.Instance.mLv;
            StringBuilder buildString;
            if (vipLevel < flashSale.vip_level) {
                buildString = new StringBuilder();
                buildString.AppendFormat(LSingleton<MCsv>.Instance.Str("flashsale_tip7"), flashSale.vip_level, flashSale.vip_level);
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(buildString.ToString(), OnBeVip, activeId, OnBuyNow, null, LSingleton<MCsv>.Instance.Str("flashsale_btn1"), LSingleton<MCsv>.Instance.Str("flashsale_btn2"));
            } else {
                ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(flashSale.item_id);
                buildString = new StringBuilder();
                buildString.AppendFormat(LSingleton<MCsv>.Instance.Str("flashsale_tip8"), flashSale.vip_level, flashSale.vip_price, item.name);
                ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(buildString.ToString(), OnVipBuyNow, activeId);
            }
        }
    }

    public void OnBeVip(object obj, object args, object backargs)
    {
        // Acts only when the hint window passes false as its third argument.
        if (!(bool)backargs) {
            UISingleton<UIVip>.Instance.Show();
        }
    }

    public void OnBuyNow(object obj, object args, object backargs)
    {
        if (!(bool)backargs) {
            uint activeId = (uint)args;
            // Buy mode 1 is sent from OnBuyNow, and mode 2 from OnVipBuyNow.
            LSingleton<CActivity>.Instance.GetFlashSale(activeId, 1);
        }
    }

    public void OnVipBuyNow(object obj, object args, object backargs)
    {
        if (!(bool)backargs) {
            uint activeId = (uint)args;
            LSingleton<CActivity>.Instance.GetFlashSale(activeId, 2);
        }
    }

    /// <summary>
    /// Draws one item tile at pos: a 100-unit frame chosen by the item's color, the icon as a
    /// button, and the count at the lower right. Clicking opens OnItemInfo_ext with the item id.
    /// </summary>
    public void CreateItemUI(GameObject parent, Vector3 pos, ECsvItem item, uint num)
    {
        FUIPanel bk = new FUIPanel(parent, "BK", UI_ItemBk[item["color"].ToInt() - 1]);
        bk.LocalPosition = pos;
        bk.LocalScal = new Vector3(100f, 100f);

        FUIButton iButton = new FUIButton(bk.GameObj, item["icon"].ToInt(), 14502, 14503, "", -1);
        #region 物品颜色底板按钮设置
        iButton.MiddleSprite.Active = false;
        iButton.FrontSprite.Active = false;
        iButton.LocalScal = new Vector3(75f, 75f);
        iButton.BackSprite.LocalScal = new Vector3(100, 100);
        iButton.MiddleSprite.LocalScal = new Vector3(78f, 78f);
        #endregion


        //数量
        FUILabel nameLabel = new FUILabel(bk.GameObj, num.ToString(), activityRuleTips, new FVector2(44f, -33), UIWidget.Pivot.Right);
        nameLabel.LocalScal = new Vector3(20, 20);

        iButton.AddEvent(FEventType.OnClick, OnItemInfo_ext, item.id);
    }

    /// <summary>
    /// Same tile as CreateItemUI, but the frame is parented to the scroll group's object and then
    /// registered with the group so it scrolls.
    /// </summary>
    public void CreateItemCommon(FUIScrollGroup parent, Vector3 pos, ECsvItem item, uint num)
    {
        FUIPanel bk = new FUIPanel(parent.GameObj, "BK", UI_ItemBk[item["color"].ToInt() - 1]);
        bk.LocalPosition = pos;
        bk.LocalScal = new Vector3(100f, 100f);

        FUIButton iButton = new FUIButton(bk.GameObj, item["icon"].ToInt(), 14502, 14503, "", -1);
        #region 物品颜色底板按钮设置
        iButton.MiddleSprite.Active = false;
        iButton.FrontSprite.Active = false;
        iButton.LocalScal = new Vector3(75f, 75f);
        iButton.BackSprite.LocalScal = new Vector3(100, 100);
        iButton.MiddleSprite.LocalScal = new Vector3(78f, 78f);
        #endregion


        //数量
        FUILabel nameLabel = new FUILabel(bk.GameObj, num.ToString(), activityRuleTips, new FVector2(44f, -33), UIWidget.Pivot.Right);
        nameLabel.LocalScal = new Vector3(20, 20);

        iButton.AddEvent(FEventType.OnClick, OnItemInfo_ext, item.id);
        parent.AddObject(bk.GameObj);
    }

    public void OnItemInfo_ext(object obj, object args, object backargs)
    {
        uint itemid = (uint)args;
        // The item id is set on the tips singleton before CreateUI is called.
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = itemid;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }

    /// <summary>
    /// Partner-recharge panel. It shows a recharge button, rule text, a fixed item 1307101305 with
    /// its contents in a scroll list, and a rotatable model of partner 200. Language settings only
    /// move the text and pictures.
    /// </summary>
    private void CreateTypePartner(ECsvActivity line)
    {
        //充值按钮：
        FUIButton getbutton = new FUIButton(RightPanelBase, 3073, LSingleton<MCsv>.Instance.Str("cost_judge_diamondB"),
                                                        duihuananniu);
        getbutton.LocalPosition = new Vector3(209F, -225f, 0);
        getbutton.LocalScal = new Vector3(194f, 68f);
        getbutton.AddEvent(FEventType.OnClick, OnRecharge);

        FUILabel rule1 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_1"), activityRuleTips, new FVector2(42f, 183f), UIWidget.Pivot.TopLeft);
        FUILabel rule2 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_2"), activityRuleTips, new FVector2(214f, 145f), UIWidget.Pivot.TopLeft);
        //线
        FUIPanel line1 = new FUIPanel(RightPanelBase, "line1", 5008);
        line1.LocalPosition = new Vector3(195f, 20f);
        line1.LocalScal = new Vector3(600f, 10f);
        FUIPanel line2 = new FUIPanel(RightPanelBase, "line2", 5008);
        line2.LocalPosition = new Vector3(195f, -170f);
        line2.LocalScal = new Vector3(600f, 10f);

        if (SConfig.IsEN()) {
            FUILabel rule3 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_3"), activityRuleTips, new FVector2(44f, -14f), UIWidget.Pivot.TopLeft);
            FUILabel rule4 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_4"), activityRuleTips, new FVector2(337f, -14f), UIWidget.Pivot.TopLeft);
            FUIPanel pic = new FUIPanel(RightPanelBase, "pic", 16021);
            pic.LocalPosition = new Vector3(400, 182f);
            FUIPanel pic2 = new FUIPanel(RightPanelBase, "pic2", 16022);
            pic2.LocalPosition = new Vector3(360f, 146f);
            pic2.LocalScal = new Vector3(125f, 30f);
            FUIPanel pic3 = new FUIPanel(RightPanelBase, "pic3", 16023);
            pic3.LocalPosition = new Vector3(195f, -16f);
            pic3.LocalScal = new Vector3(110f, 27f);
            FUIPanel pic4 = new FUIPanel(RightPanelBase, "pic4", 16024);
            pic4.LocalPosition = new Vector3(456f, -14f);
            pic4.LocalScal = new Vector3(60f, 25f);
        } else {
            FUILabel rule3 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_3"), activityRuleTips, new FVector2(9f, -14f), UIWidget.Pivot.TopLeft);
            FUILabel rule4 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_4"), activityRuleTips, new FVector2(278f, -14f), UIWidget.Pivot.TopLeft);
            FUIPanel pic = new FUIPanel(RightPanelBase, "pic", 16021);
            pic.LocalPosition = new Vector3(201f, 182f);
            FUIPanel pic2 = new FUIPanel(RightPanelBase, "pic2", 16022);
            pic2.LocalPosition = new Vector3(327f, 146f);
            FUIPanel pic3 = new FUIPanel(RightPanelBase, "pic3", 16023);
            pic3.LocalPosition = new Vector3(164f, -11f);
            FUIPanel pic4 = new FUIPanel(RightPanelBase, "pic4", 16024);
            pic4.LocalPosition = new Vector3(378f, -11f);
        }

        //道具
        uint itemId = 1307101305;
        ECsvItem itemLine = null;
        if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(itemId, out itemLine)) {
            FUIPanel frame1 = new FUIPanel(RightPanelBase, "BK", UI_ItemBk[itemLine["color"].ToInt() - 1]);
            frame1.LocalPosition = new Vector3(163, 76f);
            frame1.LocalScal = new Vector3(100f, 100f);

            FUIButton fbtn1 = new FUIButton(frame1.GameObj, itemLine["icon"].ToInt(), 14502, 14503, "", -1);
            fbtn1.MiddleSprite.Active = false;
            fbtn1.FrontSprite.Active = false;
            fbtn1.LocalScal = new Vector3(75f, 75f);
            fbtn1.BackSprite.LocalScal = new Vector3(85, 85);
            fbtn1.MiddleSprite.LocalScal = new Vector3(78f, 78f);

            FUIScrollGroup g1 = new FUIScrollGroup(RightPanelBase, new Vector2(216, -132), new Vector4(0f, 0f, 542f, 150f), new Vector2(3f, 3f), FUIScrollGroup.STYLE.HORIZONTAL, true);
            Dictionary<uint, int> itemList = LSingleton<MActivity>.Instance.GetRewardList(itemId);
            int count = itemList.Count;
            // Content tiles start at (-200, 24) and step right by 110, so the third tile sits at x
            // 20.
            Vector3 delta2 = new Vector3(-200, 24);//道具位置：
            Vector3 delta3 = new Vector3(110, 0f);

            ECsvItem itemLine2 = null;
            foreach (var item in itemList) {
                uint itemId2 = item.Key;
                uint itemNum = (uint)item.Value;
                itemLine2 = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId2);
                if (itemLine2 != null) {
                    CreateItemCommon(g1, delta2, itemLine2, itemNum);
                    delta2 += delta3;
                }
            }
        }

        FUILabel rule5 = new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_5"), activityRuleTips, new FVector2(-315, -233f), UIWidget.Pivot.Center);
        FUIPanel backOne = new FUIPanel(RightPanelBase, "bk", 9053);
        backOne.LocalPosition = new Vector3(-200f, 1f, 0);
        backOne.LocalScal = new Vector3(278f, 405f);

        backOne.AddCollider();
        backOne.AddEvent(FEventType.OnDrag, OnDrag);
        // Any earlier partner model is released before a new one is created on the draggable
        // background.
        ClearPartnerActor();
        m_PartnerActor = new EActor(200, false);
        // Works out to (3, -54) inside the background.
        Vector2 pos = new Vector2(-197f + 200, -160f + 106f);
        AssetManager<ActorManager>.Instance.UISpawn(m_PartnerActor, backOne.transform, pos);
    }

    private EActor m_PartnerActor = null;
    /// <summary>
    /// An 85-unit variant of CreateItemUI, with its count label moved in to match the smaller
    /// frame.
    /// </summary>
    public void CreateItemUIExt(GameObject parent, Vector3 pos, ECsvItem item, uint num)
    {
        FUIPanel bk = new FUIPanel(parent, "BK", UI_ItemBk[item["color"].ToInt() - 1]);
        bk.LocalPosition = pos;
        bk.LocalScal = new Vector3(85f, 85f);

        FUIButton iButton = new FUIButton(bk.GameObj, item["icon"].ToInt(), 14502, 14503, "", -1);

        #region 物品颜色底板按钮设置
        iButton.MiddleSprite.Active = false;
        iButton.FrontSprite.Active = false;
        iButton.LocalScal = new Vector3(75f, 75f);
        iButton.BackSprite.LocalScal = new Vector3(85, 85);
        iButton.MiddleSprite.LocalScal = new Vector3(78f, 78f);
        #endregion

        //数量
        FUILabel nameLabel = new FUILabel(bk.GameObj, num.ToString(), activityRuleTips, new FVector2(36f, -26), UIWidget.Pivot.Right);
        nameLabel.LocalScal = new Vector3(20, 20);
        iButton.AddEvent(FEventType.OnClick, OnItemInfo_ext, item.id);
    }

    public void OnRecharge(object obj, object args, object backargs)
    {
        LSingleton<CShop>.Instance.ReqGetRecharge(null, null);
    }

    private void OnDrag(object obj, object arg, object d)
    {
        // Turns the partner model; OnDarg and OnDragVirgo do the same for eActor and mActor.
        Vector2 delta = (Vector2)d;
        if (m_PartnerActor != null && m_PartnerActor.xform != null) {
            m_PartnerActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }

    private void ClearPartnerActor()
    {
        // Despawns only a model that has a transform, then drops the reference either way, so
        // calling this twice does nothing more.
        if (m_PartnerActor != null) {
            if (m_PartnerActor.xform != null) {
                AssetManager<ActorManager>.Instance.ReqDespawn(m_PartnerActor);
            }
            m_PartnerActor = null;
        }
    }

    /// <summary>
    /// Unique-key panel. It uses the same input setup as the gift panel, with two buttons:
    /// "inquire" passes true and exchange passes false to OnExchangeUniqueKey. DuiHuanButton ends
    /// up holding the exchange button.
    /// </summary>
    private void CreateTypeUniqueKey()
    {
        FUI.SpriteWithId(RightPanelBase, 3059, UIWidget.Pivot.TopLeft, new FVector4(810f, 58f, 95f, 0f));
        FUIPanel panel = FUI.SpritePanelWidthId(RightPanelBase, 1405005, new FVector4(0f, 0f, 95f, 130f));
        FUI.Label(panel.GameObj, LSingleton<MCsv>.Instance.Str("activity_gift_CDKey"), rewardTipsId, UIWidget.Pivot.TopLeft, new FVector2(0, -75f));
        FUI.SpriteWithId(RightPanelBase, 14502, UIWidget.Pivot.TopLeft, new FVector4(0f, 0f, 95f, 130f));
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_gift_tips"), activityRewardlabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, 0f));
        GiftInput = new FUIInput(RightPanelBase, 7054, duihuanmatishi,
            LSingleton<MCsv>.Instance.Str("activity_duihuanma")); //"请输入兑换码"

        GiftInput.Sprite.LocalScal = new Vector3(350, 80, 1);
        GiftInput.transform.localPosition = new Vector3(95f, -100f, 0f);
        Vector3 VectorLabel = GiftInput.Label.transform.localPosition;
        VectorLabel.x = -145f;
        VectorLabel.y = -5f;
        GiftInput.DefauleTextLabel.transform.localPosition = GiftInput.Label.transform.localPosition = VectorLabel;
        GiftInput.Label.MaxWidth = 300;
        GiftInput.Label.MaxLineCount = 1;

        DuiHuanButton = new FUIButton(RightPanelBase, 3073, LSingleton<MCsv>.Instance.Str("inquire"), duihuananniu);
        DuiHuanButton.LocalPosition = new Vector3(20f, -200f, 0f);
        DuiHuanButton.AddEvent(FEventType.OnPress, OnExchangeUniqueKey, true);

        DuiHuanButton = new FUIButton(RightPanelBase, 3073, LSingleton<MCsv>.Instance.Str("activity_duihuan"), duihuananniu);
        DuiHuanButton.LocalPosition = new Vector3(180f, -200f, 0f);
        DuiHuanButton.AddEvent(FEventType.OnPress, OnExchangeUniqueKey, false);
    }

    private void OnExchangeUniqueKey(object obj, object arg, object isPress)
    {

        // On release, the code must pass LUtil.CheckGiftKeyChar, and the bool from the button is
        // passed on as checkWithNet. On press-down, only the button animation plays. Neither
        // button is greyed after sending.
        if (!(bool)isPress) {
            //进行兑换码检查
            if (GiftInput == null || GiftInput.GameObj == null || !LUtil.CheckGiftKeyChar(GiftInput.text)) {
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("activity_input_error"));
                GiftInput.text = "";
                return;
            }

            bool checkWithNet = (bool)arg;
            LSingleton<CActivity>.Instance.ReqExchangeUniqueKey(GiftInput.text, checkWithNet);
        } else {
            FUITool.UIAnimation((obj as FUIButton).transform, 7u, null, null);
        }
    }
    /// <summary>
    /// Section-star layout. Each row names a section, shows its star progress and a gift amount,
    /// and offers a claim button. Rows are keyed 1 to jd.Count, and each key is both a section id
    /// and a gift key.
    /// </summary>
    private void CreateSectionStar(ECsvActivity line)
    {
        //活动时间：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), activityRuleTipsTitle,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 193f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actTimeTips, activityRuleTips,
            UIWidget.Pivot.Center, new FVector2(-194f, 193f));

        //活动规则：
        FUI.Label(
            RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), activityRuleTipsTitle,
            UIWidget.Pivot.TopLeft, new FVector2(-248f, 155f));

        //活动时间和规则的文字
        FUI.Label(
            RightPanelBase, line.actRuleTips, activityRuleTips,
            UIWidget.Pivot.Center, new FVector2(-194f, 155f));

        JsonData jd = line.gift;
        if (jd == null) {
            LUtil.LogError("activity gift error : " + ChooseId);
            return;
        }

        FUIScrollGroup itemScrollGroup = new FUIScrollGroup(RightPanelBase, new Vector2(offsetY, -100f), new Vector4(0f, 0f, 1000f, 320f),
                                  new Vector2(1f, 1f), FUIScrollGroup.STYLE.VERTICLE, true);

        GameObject itemBase = FUITool.AddEmptyObject(itemScrollGroup.GameObj, "item base");
        itemBase.transform.localPosition = new Vector3(-280f, 100f, 0f);

        Vector3 itemBaseScal = new Vector3(0f, 0f, 0f);
        int jdSize = 0;
        List<int> list = new List<int>();
        int count = jd.Count;
        for (int i = 1; i <= count; i++) {
            list.Add(i);
        }
        list.Sort();

        foreach (int k in list) {
            ECsvSection sectionLine;
            // A key with no section row is logged and skipped. It takes no vertical slot and does
            // not count toward the two-row check below.
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvSection>((uint)k, out sectionLine) || sectionLine == null) {
                LUtil.LogError("ECsvSection has no id: " + k);
                continue;
            }

            EActivityShowState state = LSingleton<MActivity>.Instance.Activies[ChooseId][k];


            GameObject itemObj = FUITool.AddEmptyObject(itemBase, "" + ChooseId + "_" + k + "" + state);
            FUI.SpriteWithId(itemObj, 5004, UIWidget.Pivot.TopLeft, new FVector4(808f, 120f, 80 + 210, 0));//背景
            //右侧图片
            FUIButton imageBtn = FUI.OneSpriteButtonWidthId(itemObj, sectionLine.icon, new FVector4(110f, 110f, -50f, 0f));
            // The section picture becomes a jump to that section only once the TaskSection
            // function is open.
            if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.TaskSection)) {
                imageBtn.AddEvent(FEventType.OnClick, OnToSection, k);
            }
            //关卡名
            FUI.Label(itemObj, sectionLine.title, 10101815, UIWidget.Pivot.Center, new FVector2(20f, 0f));

            // The target is the highest value in the section's star thresholds. For example,
            // thresholds {3, 6, 9} give 9.
            int maxLimit = 0;
            foreach (int star in sectionLine.stars) {
                if (maxLimit < star) {
                    maxLimit = star;
                }
            }

            int curValue = 0;
            SectionProgress section = LSingleton<MTask>.Instance.GetSection(sectionLine.id);
            if (section != null) {
                curValue = section.cur;
            }

            string des = curValue + "/" + maxLimit;
            // Progress below the target is wrapped in the [10101715] colour markup. For example, 4
            // of 9 becomes "[10101715]4[-]/9", while 9 of 9 stays plain "9/9". A section with no
            // progress record counts as 0.
            if (curValue < maxLimit) {
                des = "[10101715]" + curValue + "[-]/" + maxLimit;
            }
            //白色背景
            FUI.SpriteWithId(itemObj, 3068, UIWidget.Pivot.TopLeft, new FVector4(0f, 0f, 190, 0));//背景
            //当前星星/总星星
            FUI.Label(itemObj, des, activityRuleTips, UIWidget.Pivot.Center, new FVector2(220f, 0f));            

            FUI.SpriteWithId(itemObj, 3023, UIWidget.Pivot.TopLeft, new FVector4(36f, 37f, 400f, 0f));//钻石背景
            // The amount shown beside the gift sprite is gift entry k, prefixed with "+".
            FUI.Label(itemObj, "+" + jd[k.ToString()].ToString(), activityRuleTips, UIWidget.Pivot.Center, new FVector2(430f, 0f));//数量

            switch (state) {
                case EActivityShowState.HasAccept:
                    FUI.Label(itemObj, LSingleton<MCsv>.Instance.Str("activity_done"),
                        11102315, UIWidget.Pivot.TopLeft, new FVector2(610f, 0f));
                    break;
                case EActivityShowState.CanAccept:
                    FUIButton getbutton = new FUIButton(itemObj, 3073, LSingleton<MCsv>.Instance.Str("activity_todone"),
                        duihuananniu);
                    getbutton.LocalPosition = new Vector3(610f, 0f, 0f);
                    getbutton.AddEvent(FEventType.OnClick, OnGetRewardButtonPress, k);
                    break;
                case EActivityShowState.NotCont:
                    FUIButton getAward = new FUIButton(itemObj, 14501, LSingleton<MCsv>.Instance.Str("activity_todone"),
                        duihuananniu);
                    getAward.LocalPosition = new Vector3(610f, 0f, 0f);
                    getAward.BoxCollider.enabled = false;
                    getAward.Label.Alpha = 0.6f;
                    break;
            }
            FUI.SpriteWithId(itemObj, 5007, UIWidget.Pivot.TopLeft, new FVector4(700f, 37f, 260f, -70f));

            itemObj.transform.localPosition = itemBaseScal;

            itemBaseScal.y -= 140f;
            jdSize++;
        }
        if (jdSize < 2) {
            itemBase.transform.localPosition = new Vector3(-280f, 0f, 0f);
        }

        itemScrollGroup.AddObject(itemBase);

        FUI.SpriteWithId(RightPanelBase, 3059, UIWidget.Pivot.TopLeft, new FVector4(810f, 58f, 86f, jdSize < 2 ? 45 : 96));
        FUI.Label(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_reward"), activityRewardlabelId, UIWidget.Pivot.TopLeft, new FVector2(95f, jdSize < 2 ? 45 : 96));
    }

    void OnToSection(object obj, object args, object backargs)
    {
        // The activity window closes before the task window is set to open on the section tab at
        // the clicked section id.
        mIsPlayerClose = true;
        DestoryUI();
        UISingleton<UITask>.Instance.InitOpenType = UITask.TableType.Section;
        UISingleton<UITask>.Instance.SectionInitId = (uint)(int)args;
        UISingleton<UITask>.Instance.CreateUI(this, ChooseId);
    }
    #endregion
    #region -----四海之内皆兄弟-----
    private void CreateTypeGroupBuy()
    {
        // Only sends the request; RefreshTypeGroupBuy draws the content.
        LSingleton<CActivity>.Instance.GetGroupActInfo();
    }

    /// <summary>
    /// Draws group buy from the reply, but only while activity 103 is still selected. An entry that
    /// is not in progress leaves an empty "des base". The top half shows rules, point progress and
    /// a super-award claim; the bottom half shows the current day's two-item bundle.
    /// </summary>
    public void RefreshTypeGroupBuy(GroupActInfoMsg rsp)
    {
        if (ChooseId != 103) {
            return;
        }
        if (RightPanelBase != null) {
            UnityEngine.Object.DestroyImmediate(RightPanelBase);
        }
        RightPanelBase = FUITool.AddEmptyObject(Center, "des base");
        EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Group_Buy);
        if (dynamicInfo.state != EDynamicActState.Progress) {
            return;
        }

        FUIPanel title_bk = new FUIPanel(RightPanelBase, "title_bk", 3059);
        title_bk.LocalScal = new Vector3(805f, 57f);
        title_bk.LocalPosition = new Vector3(72, 193);
        if (dynamicInfo.jsonOfInfo.Contains("btn_name")) {
            new FUILabel(title_bk.GameObj, dynamicInfo.jsonOfInfo["btn_name"].ToString(), 12101715, null, UIWidget.Pivot.TopLeft);
        }

        FUIPanel top_bk = new FUIPanel(RightPanelBase, "top_bk", 5004);
        top_bk.LocalPosition = new Vector3(97, 56f);
        top_bk.LocalScal = new Vector3(805f, 224f);

        FUIPanel bottom_bk = new FUIPanel(RightPanelBase, "bottom_bk", 5004);
        bottom_bk.LocalPosition = new Vector3(97, -167f);
        bottom_bk.LocalScal = new Vector3(805f, 204f);

        new FUILabel(top_bk.GameObj, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815, new FVector2(
            -321, 83), UIWidget.Pivot.TopLeft);

        new FUILabel(top_bk.GameObj, LSingleton<MCsv>.Instance.Str("activity_rule"), 10101815, new FVector2(
            -321, 47), UIWidget.Pivot.TopLeft);
        if (dynamicInfo.jsonOfInfo.Contains("timedesc")) {
            new FUILabel(top_bk.GameObj, dynamicInfo.jsonOfInfo["timedesc"].ToString(), activityRuleTips, new FVector2(
            -263, 98), UIWidget.Pivot.Top).MaxWidth = 476;
        }
        if (dynamicInfo.jsonOfInfo.Contains("content")) {
            new FUILabel(top_bk.GameObj, dynamicInfo.jsonOfInfo["content"].ToString(), activityRuleTips, new FVector2(-263, 60), UIWidget.Pivot.Top).MaxWidth = 476;
        }

        new FUILabel(top_bk.GameObj, LSingleton<MCsv>.Instance.Str("group_buy_tip1"), 10101815, new FVector2(-84, -48), UIWidget.Pivot.TopLeft);

        if (dynamicInfo.jsonOfInfo.Contains("points")) {
            FUIPanel progressbk = new FUIPanel(top_bk.GameObj, "progress", 2073);
            progressbk.LocalScal = new Vector3(575f, 28f);
            progressbk.LocalPosition = new Vector3(-82f, -84f);

            FUISprite progress = FUI.SpriteWithId(progressbk.GameObj, 1014, UIWidget.Pivot.Center, new FVector4(567f, 18.5f, -284f, 0));
            progress.Type = UISprite.Type.Filled;
            progress.FillDirection = UISprite.FillDirection.Horizontal;
            // Fill = reply points / target points, clamped to 0..1. For example, 150 of 300 fills
            // half, and 450 of 300 fills the whole bar.
            float fillRealtive = (float)rsp.points / dynamicInfo.jsonOfInfo["points"].ToFloat();
            if (fillRealtive < 0) {
                fillRealtive = 0;
            } else if (fillRealtive > 1) {
                fillRealtive = 1;
            }
            progress.FillAmount = fillRealtive;

            new FUILabel(progressbk.GameObj, string.Format("{0}/{1}", rsp.points, dynamicInfo.jsonOfInfo["points"].ToUInt32()), 11102315, null, UIWidget.Pivot.TopLeft);
        }
        if (dynamicInfo.jsonOfInfo.Contains("super_award1") && dynamicInfo.jsonOfInfo.Contains("super_award2")) {
            JsonData awardJson = null;
            // Knight and Runner read super_award1; every other career reads super_award2.
            if (LSingleton<MRole>.Instance.eRole.career == CareerType.Knight || LSingleton<MRole>.Instance.eRole.career == CareerType.Runner) {
                awardJson = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["super_award1"].ToJson());
            } else {
                awardJson = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["super_award2"].ToJson());
            }
            if (awardJson != null && awardJson.Contains("id") && awardJson.Contains("amount")) {
                ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(awardJson["id"].ToUInt32());
                FUIPanel itempanel = new FUIPanel(top_bk.GameObj, "BK", UI_ItemBk[item["color"].ToInt() - 1]);
                itempanel.LocalPosition = new Vector3(301f, 47, 0);
                itempanel.LocalScal = new Vector3(96f, 96f);
                FUIButton itembtn = new FUIButton(itempanel.GameObj, item["icon"].ToInt(), 14502, 14503, "", -1);
                itembtn.MiddleSprite.Active = false;
                itembtn.FrontSprite.Active = false;
                itembtn.BackSprite.LocalScal = new Vector3(96, 96);
                new FUILabel(itempanel.GameObj, awardJson["amount"].ToString(), activityRuleTips, new FVector2(38, -30), UIWidget.Pivot.Right).LocalScal = new Vector3(15, 15);
                itembtn.AddEvent(FEventType.OnClick, OnItemInfo_ext, item.id);

                new FUILabel(top_bk.GameObj, item.name, 10101415, new FVector2(301f, -19), UIWidget.Pivot.TopLeft);

                FUIButton getbutton = new FUIButton(top_bk.GameObj, 3072, LSingleton<MCsv>.Instance.Str("activity_todone"), toActiveLabelId);
                getbutton.LocalPosition = new Vector3(301f, -72, 0f);
                getbutton.LocalScal = new Vector3(122f, 68f);
                // The super-award button is disabled when the reply says it was already taken, or
                // when points are still below the target. Otherwise it claims through OnSuper.
                if (rsp.super_box || rsp.points < dynamicInfo.jsonOfInfo["points"].ToUInt32()) {
                    getbutton.Enable = false;
                } else {
                    getbutton.AddEvent(FEventType.OnClick, OnSuper, null);
                }
            }
        }

        FUIPanel bg = new FUIPanel(bottom_bk.GameObj, "top_bk", 5004);
        bg.LocalPosition = new Vector3(-290f, 1f, 0f);
        bg.LocalScal = new Vector3(175f, 175f);
        FUIPanel bg2 = new FUIPanel(bottom_bk.GameObj, "top_bk", 5004);
        bg2.LocalPosition = new Vector3(-46f, 1f, 0f);
        bg2.LocalScal = new Vector3(175f, 175f);
        FUIPanel bg3 = new FUIPanel(bottom_bk.GameObj, "top_bk", 5004);
        bg3.LocalPosition = new Vector3(248f, 1f, 0f);
        bg3.LocalScal = new Vector3(260f, 175f);

        FUIPanel bg4 = new FUIPanel(bottom_bk.GameObj, "top_bk", 3137);
        bg4.LocalPosition = new Vector3(-167f, 1f, 0f);

        FUIPanel bg5 = new FUIPanel(bottom_bk.GameObj, "top_bk", 3136);
        bg5.LocalPosition = new Vector3(77f, 15, 0f);
        FUIPanel bg6 = new FUIPanel(bottom_bk.GameObj, "top_bk", 3136);
        bg6.LocalPosition = new Vector3(77f, -13, 0f);

        JsonData awards = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["award"].ToJson());
        int count = awards.Count;
        int day = (int)rsp.current_day;
        // The bundle comes from award[day - 1]. With fewer award entries than the current day, the
        // bottom half stays empty.
        if (count < day) {
            return;
        }

        uint itemLeftId = awards[day - 1][0]["id"].ToUInt32();
        uint itemRightId = awards[day - 1][1]["id"].ToUInt32();
        uint itemleftPrice = awards[day - 1][0]["normal"].ToUInt32();
        uint itemrigthPrice = awards[day - 1][1]["normal"].ToUInt32();
        uint itemleftPriceSale = awards[day - 1][0]["discount"].ToUInt32();
        uint itemrigthPriceSale = awards[day - 1][1]["discount"].ToUInt32();
        uint itemleftContent = awards[day - 1][0]["amount"].ToUInt32();
        uint itemRightContent = awards[day - 1][1]["amount"].ToUInt32();
        // The bundle price is the sum of both discount prices; for example, 60 and 40 give 100.
        // This total is shown and passed to OnGroupBuy as the diamond cost.
        uint outPriceSale = itemleftPriceSale + itemrigthPriceSale;
        bool isBuy = false;
        List<uint> buyedBox = rsp.buy_box;
        // A day already listed in the reply's buy_box gets a disabled buy button.
        if (buyedBox.Contains((uint)day)) {
            isBuy = true;
        }

        ECsvItem bg_left = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemLeftId);
        FUIPanel graph0 = new FUIPanel(bg.GameObj, "BK", UI_ItemBk[bg_left["color"].ToInt() - 1]);
        graph0.LocalPosition = new Vector3(1.5f, 24, 0);
        graph0.LocalScal = new Vector3(96f, 96f);
        FUIButton itembtn0 = new FUIButton(graph0.GameObj, bg_left["icon"].ToInt(), 14502, 14503, "", -1);
        itembtn0.MiddleSprite.Active = false;
        itembtn0.FrontSprite.Active = false;
        itembtn0.BackSprite.LocalScal = new Vector3(96, 96);
        new FUILabel(graph0.GameObj, itemleftContent.ToString(), activityRuleTips, new FVector2(38, -30), UIWidget.Pivot.Right).LocalScal = new Vector3(15, 15);
        itembtn0.AddEvent(FEventType.OnClick, OnItemInfo_ext, bg_left.id);
        new FUILabel(bg.GameObj, bg_left.name, 10101015, new FVector2(1.5f, -35), UIWidget.Pivot.TopLeft);

        FUIPanel price_bk = new FUIPanel(bg.GameObj, "price_bk", 3059);
        price_bk.LocalScal = new Vector3(145f, 30f);
        price_bk.LocalPosition = new Vector3(0f, -65f);
        new FUILabel(price_bk.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("group_buy_tip2"), itemleftPrice), 15102015, null, UIWidget.Pivot.TopLeft);
        // A row of underscores 10 units above the price label's anchor, drawn over the normal
        // price.
        new FUILabel(price_bk.GameObj, "_________", 15102015, null, UIWidget.Pivot.TopLeft).LocalPosition = new Vector3(0, 10);

        ECsvItem bg_right = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemRightId);
        FUIPanel graph1 = new FUIPanel(bg2.GameObj, "BK", UI_ItemBk[bg_right["color"].ToInt() - 1]);
        graph1.LocalPosition = new Vector3(1.5f, 24, 0);
        graph1.LocalScal = new Vector3(96f, 96f);
        FUIButton itembtn1 = new FUIButton(graph1.GameObj, bg_right["icon"].ToInt(), 14502, 14503, "", -1);
        itembtn1.MiddleSprite.Active = false;
        itembtn1.FrontSprite.Active = false;
        itembtn1.BackSprite.LocalScal = new Vector3(96, 96);
        new FUILabel(graph1.GameObj, itemRightContent.ToString(), activityRuleTips, new FVector2(38, -30), UIWidget.Pivot.Right).LocalScal = new Vector3(15, 15);
        itembtn1.AddEvent(FEventType.OnClick, OnItemInfo_ext, bg_right.id);
        new FUILabel(bg2.GameObj, bg_right.name, 10101015, new FVector2(1.5f, -35), UIWidget.Pivot.TopLeft);

        FUIPanel price_bk2 = new FUIPanel(bg2.GameObj, "price_bk", 3059);
        price_bk2.LocalScal = new Vector3(145f, 30f);
        price_bk2.LocalPosition = new Vector3(0f, -65f);
        new FUILabel(price_bk2.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("group_buy_tip2"), itemrigthPrice), 15102015, null, UIWidget.Pivot.TopLeft);
        new FUILabel(price_bk2.GameObj, "_________", 15102015, null, UIWidget.Pivot.TopLeft).LocalPosition = new Vector3(0, 10);

        new FUILabel(bg3.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("group_buy_tip2"), (itemleftPrice + itemrigthPrice)), duihuantishi, null, UIWidget.Pivot.TopLeft).LocalPosition = new Vector3(0, 50);
        new FUILabel(bg3.GameObj, "_________", duihuantishi, null, UIWidget.Pivot.TopLeft).LocalPosition = new Vector3(0, 60);
        new FUILabel(bg3.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("group_buy_tip3"), outPriceSale), 10101815, null, UIWidget.Pivot.TopLeft).LocalPosition = new Vector3(0, 8);
        FUIButton buybutton = new FUIButton(bg3.GameObj, 3072, LSingleton<MCsv>.Instance.Str("group_buy_tip4"), toActiveLabelId);
        buybutton.LocalPosition = new Vector3(0, -47, 0f);
        if (isBuy) {
            buybutton.Enable = false;
        } else {
            buybutton.AddEvent(FEventType.OnClick, OnGroupBuy, outPriceSale);
        }
    }
    void OnSuper(object obj, object arg, object d)
    {
        // Requests group box 2, the super award; OnGroupBuySure requests box 1, the daily bundle.
        LSingleton<CActivity>.Instance.GetGroupBox(2);
    }

    void OnGroupBuy(object obj, object arg, object d)
    {
        uint cost = (uint)arg;
        // The confirm window appears only when the player has enough diamonds for the bundle.
        if (SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)cost)) {
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(string.Format(LSingleton<MCsv>.Instance.Str("group_buy_tip5"), cost), OnGroupBuySure);
        }
    }

    void OnGroupBuySure(object obj, object arg, object isPress)
    {
        // The purchase is sent only when the confirm window passes false as its third argument.
        if (!(bool)isPress) {
            LSingleton<CActivity>.Instance.GetGroupBox(1);
        }
    }
    #endregion
    #region -----每日优惠-----
    private void CreateTypeDailyDiscount()
    {
        // Only sends the request; RefreshTypeDailyDiscount draws the content.
        LSingleton<CActivity>.Instance.DailyDiscountInfoReq();
    }

    /// <summary>
    /// Draws daily discount from the reply, if the entry is in progress and activity 106 is still
    /// selected. It lays out up to five day columns from award entries "1" to "5", 165 apart
    /// starting at x -236.
    /// </summary>
    public void RefreshTypeDailyDiscount(DailyDiscountInfoMsg rsp)
    {
        EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Daily_Discount);
        if (dynamicInfo.state != EDynamicActState.Progress) {
            return;
        }
        if (ChooseId != 106) {
            return;
        }
        if (RightPanelBase != null) {
            UnityEngine.Object.DestroyImmediate(RightPanelBase);
        }
        RightPanelBase = FUITool.AddEmptyObject(Center, "des base");
        FUIPanel title_bk = new FUIPanel(RightPanelBase, "title_bk", 3059);
        title_bk.LocalScal = new Vector3(805f, 57f);
        title_bk.LocalPosition = new Vector3(72, 193);
        if (dynamicInfo.jsonOfInfo.Contains("btn_name")) {
            new FUILabel(title_bk.GameObj, dynamicInfo.jsonOfInfo["btn_name"].ToString(), 12101715, null, UIWidget.Pivot.TopLeft);
        }

        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815, new FVector2(-253f, 141f), UIWidget.Pivot.TopLeft);
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), 10101815, new FVector2(-253f, 101f), UIWidget.Pivot.TopLeft);
        if (dynamicInfo.jsonOfInfo.Contains("timedesc")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["timedesc"].ToString(), activityRuleTips, new FVector2(
            -195, 155), UIWidget.Pivot.Top).MaxWidth = 476;
        }
        if (dynamicInfo.jsonOfInfo.Contains("content")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["content"].ToString(), activityRuleTips, new FVector2(-195, 115), UIWidget.Pivot.Top).MaxWidth = 670;
        }

        FUIPanel line = new FUIPanel(RightPanelBase, "line", 5008);
        line.LocalPosition = new Vector3(95f, 80f);
        line.LocalScal = new Vector3(850f, 5f);
        JsonData awards = null;
        int awardNum = 0;
        if (dynamicInfo.jsonOfInfo.Contains("award")) {
            awards = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["award"].ToJson());
            awardNum = awards.Count;
        }
        if (awards == null) {
            return;
        }

        uint day = rsp.day;
        List<DailyDiscountInfoMsg.item> items = rsp.items;
        Vector3 begin = new Vector3(-236, -70f);
        Vector3 height = new Vector3(165f, 0f);
        for (uint i = 1; i <= 5u; i++) {
            FUIPanel bottom = new FUIPanel(RightPanelBase, "panel" + i.ToString(), 5004);
            bottom.LocalPosition = begin;
            bottom.LocalScal = new Vector3(161, 280);
            uint index1st = 0;
            uint index1stTotal = 0;
            uint normal1st = 0;
            uint discount1st = 0;
            if (awards.Contains(i.ToString())) {
                index1st = awards[i.ToString()]["id"].ToUInt32();
                index1stTotal = awards[i.ToString()]["amount"].ToUInt32();
                normal1st = awards[i.ToString()]["normal"].ToUInt32();
                discount1st = awards[i.ToString()]["discount"].ToUInt32();
            }

            uint cur_1st = 0;
            // Bought count for this column comes from the reply item with a matching index; if
            // several match, the last one wins.
            foreach (DailyDiscountInfoMsg.item item in items) {
                if (item.index == i) {
                    cur_1st = item.num;
                }
            }

            // Remaining stock = amount - bought; for example, 5 - 2 = 3.
            uint left_1st = index1stTotal - cur_1st;

            // A column with no item id is skipped without advancing the position, so the next
            // column moves left into its place.
            if (index1st != 0) {
                ECsvItem graphStyle = LSingleton<MCsv>.Instance.Get<ECsvItem>(index1st);
                // Days up to the reply's current day show the item, prices and stock. Later days
                // are covered with a waiting overlay.
                if (i <= day) {
                    new FUILabel(bottom.GameObj, LSingleton<MCsv>.Instance.Str("daily_discount_week" + i.ToString()), 10101715, new FVector2(0f, 115), UIWidget.Pivot.TopLeft);
                    FUIButton green = new FUIButton(new FUIPanel(bottom.GameObj, "BK", UI_ItemBk[graphStyle["color"].ToInt() - 1]) { LocalPosition = new Vector3(0, 13), LocalScal = new Vector3(96f, 96f) }.GameObj, graphStyle["icon"].ToInt(), 14502, 14503, "", -1);
                    #region 物品颜色底板按钮设置
                    green.MiddleSprite.Active = false;
                    green.FrontSprite.Active = false;
                    green.BackSprite.LocalScal = new Vector3(96, 96);
                    #endregion
                    green.AddEvent(FEventType.OnClick, OnItemInfo_ext, graphStyle.id);

                    FUIPanel namePanel = new FUIPanel(bottom.GameObj, "name", 3059);
                    namePanel.LocalScal = new Vector3(145f, 30);
                    namePanel.LocalPosition = new Vector3(0, 81);
                    new FUILabel(namePanel.GameObj, graphStyle.name, 10101015, null, UIWidget.Pivot.TopLeft);

                    FUIPanel descriptPanel = new FUIPanel(bottom.GameObj, "num", 3059);
                    descriptPanel.LocalScal = new Vector3(145f, 30);
                    descriptPanel.LocalPosition = new Vector3(0, -57);
                    new FUILabel(descriptPanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("daily_discount_tip"), left_1st), 15101815, null, UIWidget.Pivot.TopLeft);

                    new FUILabel(bottom.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("group_buy_tip2"), normal1st), 15102015, new FVector2(0, -90), UIWidget.Pivot.TopLeft);
                    new FUILabel(bottom.GameObj, "__________", 15102015, new FVector2(0, -85), UIWidget.Pivot.TopLeft);
                    new FUILabel(bottom.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("daily_discount_tip1"), discount1st), 15101815, new FVector2(0, -118), UIWidget.Pivot.TopLeft);
                } else {
                    FUIPanel tap = new FUIPanel(bottom.GameObj, "bk", 5014);
                    tap.LocalPosition = new Vector3(0, 0);
                    tap.LocalScal = new Vector3(160, 278);
                    new FUILabel(bottom.GameObj, LSingleton<MCsv>.Instance.Str("battleEnter_wait"), 11111710, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
                }

                FUIButton buybtn = new FUIButton(bottom.GameObj, 3073, LSingleton<MCsv>.Instance.Str("daily_discount_tip2"), duihuananniu);
                buybtn.LocalPosition = new Vector3(0f, -178, 0f);
                buybtn.LocalScal = new Vector3(156f, 65f);
                // Buying requires the day to be unlocked and stock to remain. For example, with
                // day 3, columns 4 and 5 are disabled, as is any column whose stock has reached 0.
                if (i > day || left_1st == 0) {
                    buybtn.Enable = false;
                } else {
                    DiscountItemInfo cont = new DiscountItemInfo(left_1st, discount1st, graphStyle.name, i, EDynamicActType.Daily_Discount);
                    // The buy-amount window gets remaining stock, discount price, item name,
                    // column index and the activity type.
                    buybtn.AddEvent(FEventType.OnClick, OnDailyDiscountBuy, cont);
                }
                begin += height;
            }
        }
    }
    void OnDailyDiscountBuy(object obj, object arg, object d)
    {
        DiscountItemInfo content = arg as DiscountItemInfo;
        TipsSingleton<UIBuyNum>.Instance.Show(content);
    }
    #endregion
    #region -----每周优惠-----
    private void CreateTypeStoneSale()
    {
        // Only sends the request; RefreshTypeStoneSale draws the content.
        LSingleton<CActivity>.Instance.StoneSaleInfoReq();
    }

    /// <summary>
    /// Draws stone sale from the reply, if the entry is in progress and activity 107 is still
    /// selected. It lists award rows 1 to Count in a vertical scroll, 127 apart starting at y 150.
    /// Each row shows a main item, its first content, the stock left, the price, an extra item and
    /// a buy button.
    /// </summary>
    public void RefreshTypeStoneSale(StoneSaleInfoMsg rsp)
    {
        EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Stone_Sale);
        if (dynamicInfo.state != EDynamicActState.Progress) {
            return;
        }
        if (ChooseId != 107) {
            return;
        }
        if (RightPanelBase != null) {
            UnityEngine.Object.DestroyImmediate(RightPanelBase);
        }
        RightPanelBase = FUITool.AddEmptyObject(Center, "des base");
        FUIPanel title_bk = new FUIPanel(RightPanelBase, "title_bk", 3059);
        title_bk.LocalScal = new Vector3(805f, 57f);
        title_bk.LocalPosition = new Vector3(72, 193);
        if (dynamicInfo.jsonOfInfo.Contains("btn_name")) {
            new FUILabel(title_bk.GameObj, dynamicInfo.jsonOfInfo["btn_name"].ToString(), 12101715, null, UIWidget.Pivot.TopLeft);
        }

        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815, new FVector2(-253f, 141f), UIWidget.Pivot.TopLeft);
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), 10101815, new FVector2(-253f, 101f), UIWidget.Pivot.TopLeft);
        if (dynamicInfo.jsonOfInfo.Contains("timedesc")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["timedesc"].ToString(), activityRuleTips, new FVector2(
            -195, 155), UIWidget.Pivot.Top).MaxWidth = 476;
        }
        if (dynamicInfo.jsonOfInfo.Contains("content")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["content"].ToString(), activityRuleTips, new FVector2(-195, 115), UIWidget.Pivot.Top).MaxWidth = 670;
        }

        FUIPanel line = new FUIPanel(RightPanelBase, "line", 5008);
        line.LocalPosition = new Vector3(95f, 72f);
        line.LocalScal = new Vector3(850f, 5f);
        FUIScrollGroup mScroll = new FUIScrollGroup(RightPanelBase, new Vector2(100f, -110f), new Vector4(0f, 0f, 840f, 338f),
                               new Vector2(1f, 1f), FUIScrollGroup.STYLE.VERTICLE, true);

        JsonData prices = null;
        if (dynamicInfo.jsonOfInfo.Contains("award")) {
            prices = JsonMapper.ToObject(dynamicInfo.jsonOfInfo["award"].ToJson());
        }
        if (prices == null) {
            return;
        }

        Vector3 beginPos = new Vector3(0f, 150f);
        Vector3 align = new Vector3(0f, -127f);
        for (uint index = 1; index <= prices.Count; index++) {
            uint itemId = 0;
            uint itemTotal = 0;
            uint defaultPrice = 0;
            uint itemIdExtra = 0;
            if (prices.Contains(index.ToString())) {
                itemId = prices[index.ToString()]["id"].ToUInt32();
                itemTotal = prices[index.ToString()]["amount"].ToUInt32();
                defaultPrice = prices[index.ToString()]["price"].ToUInt32();
                itemIdExtra = prices[index.ToString()]["extra_id"].ToUInt32();
            }
            uint cur_1st = 0;
            foreach (StoneSaleInfoMsg.item item in rsp.items) {
                if (item.index == index) {
                    cur_1st = item.num;
                }
            }
            uint left_1st = itemTotal - cur_1st;
            // A row whose id is 0, including one with no award entry, is logged and skipped
            // without advancing the position.
            if (itemId == 0) {
                LUtil.LogError("--------------stone sale args is error-----------itemid:" + itemId);
                continue;
            }

            GameObject group = FUITool.AddEmptyObject(mScroll.GameObj, index.ToString());
            group.transform.localPosition = beginPos;
            //---------------分割线---------------
            FUIPanel line2 = new FUIPanel(group, "line", 5008);
            line2.LocalPosition = new Vector3(-8, -102, 0);
            line2.LocalScal = new Vector3(850f, 5f);

            //---------------标题名字---------------
            ECsvItem graphStyle0 = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
            new FUILabel(group, graphStyle0.name, 10101715, new FVector2(-335, -40), UIWidget.Pivot.TopLeft);

            FUIButton btn = new FUIButton(new FUIPanel(group, "BK", UI_ItemBk[graphStyle0["color"].ToInt() - 1]) { LocalPosition = new Vector3(-210, -40), LocalScal = new Vector3(96f, 96f) }.GameObj, graphStyle0["icon"].ToInt(), 14502, 14503, "", -1);
            #region 物品颜色底板按钮设置
            btn.MiddleSprite.Active = false;
            btn.FrontSprite.Active = false;
            btn.BackSprite.LocalScal = new Vector3(96, 96); 
            #endregion
            btn.AddEvent(FEventType.OnClick, OnItemInfo_ext, graphStyle0.id);

            FUILabel itemTotalLabel = new FUILabel(new FUIPanel(btn.GameObj, "corner", 2089) { LocalPosition = new Vector3(-10, 11), LocalScal = new Vector3(70f, 70f) }.GameObj, LSingleton<MCsv>.Instance.Str("stone_sale_tip1"), activityRuleTips, null, UIWidget.Pivot.TopLeft);
            // The corner tag's label is rotated 40 degrees about the z axis.
            itemTotalLabel.transform.Rotate(Vector3.forward, 40);
            itemTotalLabel.LocalScal = new Vector3(20, 20);
            itemTotalLabel.LocalPosition = new Vector3(-10, 8);

            Dictionary<uint, int> itemList = LSingleton<MActivity>.Instance.GetRewardList(itemId);
            foreach (var item in itemList) {
                uint itemId1 = item.Key;
                uint itemNum = (uint)item.Value;
                ECsvItem itemLine = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId1);
                StringBuilder singleItemTotal = new StringBuilder(itemLine.name);
                singleItemTotal.AppendFormat("[10102315]*{0}[-]", itemNum);
                
                new FUILabel(group, singleItemTotal.ToString(), 10101815, new FVector2(-35-108, -6.6f), UIWidget.Pivot.Center);

                // Only the first entry of the item's reward list is shown, because of the break.
                break;
            }

            new FUILabel(group, string.Format(LSingleton<MCsv>.Instance.Str("stone_sale_tip2"), left_1st), 10101815, new FVector2(-35 - 108, -35), UIWidget.Pivot.Center);
            new FUILabel(new FUIPanel(group, "price", 3059) { LocalScal = new Vector3(145f, 30), LocalPosition = new Vector3(-35 - 59, -69) }.GameObj,
                string.Format(LSingleton<MCsv>.Instance.Str("stone_sale_tip3"), defaultPrice), 10101815, new FVector2(-50, 0), UIWidget.Pivot.Center);

            ECsvItem graphStyle1 = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemIdExtra);
            FUIButton btn1 = new FUIButton(new FUIPanel(group, "BK", UI_ItemBk[graphStyle1["color"].ToInt() - 1]) { LocalPosition = new Vector3(57, -40), LocalScal = new Vector3(96f, 96f) }.GameObj, graphStyle1["icon"].ToInt(), 14502, 14503, "", -1);
            #region 物品颜色底板按钮设置
            btn1.MiddleSprite.Active = false;
            btn1.FrontSprite.Active = false;
            btn1.BackSprite.LocalScal = new Vector3(96, 96); 
            #endregion
            btn1.AddEvent(FEventType.OnClick, OnItemInfo_ext, graphStyle1.id);
            new FUILabel(group, LSingleton<MCsv>.Instance.Str("stone_sale_tip4"), 10101815, new FVector2(258 - 105, -30), UIWidget.Pivot.TopLeft);


            Dictionary<uint, int> itemList1 = LSingleton<MActivity>.Instance.GetRewardList(itemIdExtra);
            foreach (var item in itemList1) {
                uint itemId1 = item.Key;
                uint itemNum = (uint)item.Value;
                ECsvItem itemLine = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId1);
                StringBuilder singleItemTotal = new StringBuilder(itemLine.name);
                singleItemTotal.AppendFormat("[10102315]*{0}[-]", itemNum);
                //第一行右下角显示第一个物品
                new FUILabel(group, singleItemTotal.ToString(), 10101015, new FVector2(117, -56), UIWidget.Pivot.Center);

                break;
            }

            FUIButton buybtn = new FUIButton(group, 3073, LSingleton<MCsv>.Instance.Str("daily_discount_tip2"), duihuananniu);
            buybtn.LocalPosition = new Vector3(327, -33, 0f);
            buybtn.LocalScal = new Vector3(160f, 62f);
            // Stock left at 0 disables buying. Otherwise the same buy-amount flow as daily
            // discount runs, with the normal price and the Stone_Sale type.
            if (left_1st == 0) {
                buybtn.Enable = false;
            } else {
                DiscountItemInfo cont = new DiscountItemInfo(left_1st, defaultPrice, graphStyle0.name, index, EDynamicActType.Stone_Sale);
                buybtn.AddEvent(FEventType.OnClick, OnDailyDiscountBuy, cont);
            }

            mScroll.AddObject(group);
            beginPos += align;
        }
    }
    void OnStoneSaleBuy(object obj, object arg, object d)
    {
        DiscountItemInfo content = arg as DiscountItemInfo;
        TipsSingleton<UIBuyNum>.Instance.Show(content);
    }
    #endregion
    #region -----处女座活动-----
    private void CreateTypeVirgoBox()
    {
        // Virgo box panel, drawn directly with no server request, if the entry is in progress and
        // activity 108 is selected. It shows the career's box item and contents, and a model in
        // two fixed avatar rows with the combat power of those rows. The button below only opens
        // recharge.
        EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Virgo_Box);
        if (dynamicInfo.state != EDynamicActState.Progress) {
            return;
        }
        if (ChooseId != 108) {
            return;
        }
        if (RightPanelBase != null) {
            UnityEngine.Object.DestroyImmediate(RightPanelBase);
        }
        RightPanelBase = FUITool.AddEmptyObject(Center, "des base");
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815, new FVector2(21f, 188), UIWidget.Pivot.TopLeft);
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), 10101815, new FVector2(21f, 148), UIWidget.Pivot.TopLeft);
        if (dynamicInfo.jsonOfInfo.Contains("timedesc")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["timedesc"].ToString(), activityRuleTips, new FVector2(
            78, 202), UIWidget.Pivot.Top).MaxWidth = 476;
        }
        if (dynamicInfo.jsonOfInfo.Contains("content")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["content"].ToString(), activityRuleTips, new FVector2(78, 164), UIWidget.Pivot.Top).MaxWidth = 670;
        }

        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_3"), activityRuleTips, new FVector2(52, -25), UIWidget.Pivot.TopLeft);
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("partner_recharge_4"), activityRuleTips, new FVector2(309, -25), UIWidget.Pivot.TopLeft);
        new FUIPanel(RightPanelBase, "virgo", 16027).LocalPosition = new Vector3(204, -23);
        new FUIPanel(RightPanelBase, "good", 16028).LocalPosition = new Vector3(412, -20);

        FUIPanel line1 = new FUIPanel(RightPanelBase, "line", 5008);
        line1.LocalPosition = new Vector3(227, 10);

        FUIPanel line2 = new FUIPanel(RightPanelBase, "line", 5008);
        line2.LocalPosition = new Vector3(227, -178);

        uint bodyId = 0u;
        // Warrior reads "box_carrer1"; every other career reads "box_carrer2". A missing key or a
        // value of 0 hides the box and its contents.
        if (LSingleton<MRole>.Instance.eRole.career == CareerType.Warrior) {
            if (dynamicInfo.jsonOfInfo.Contains("box_carrer1")) {
                bodyId = dynamicInfo.jsonOfInfo["box_carrer1"].ToUInt32();
            }
        } else {
            if (dynamicInfo.jsonOfInfo.Contains("box_carrer2")) {
                bodyId = dynamicInfo.jsonOfInfo["box_carrer2"].ToUInt32();
            }
        }
        if (bodyId != 0) {
            ECsvItem bodyLine = LSingleton<MCsv>.Instance.Get<ECsvItem>(bodyId);
            FUIButton bodybtn = new FUIButton(new FUIPanel(RightPanelBase, "BK", UI_ItemBk[bodyLine["color"].ToInt() - 1]) { LocalPosition = new Vector3(200f, 72), LocalScal = new Vector3(96f, 96f) }.GameObj, bodyLine["icon"].ToInt(), 14502, 14503, "", -1);
            #region 物品颜色底板按钮设置
            bodybtn.MiddleSprite.Active = false;
            bodybtn.FrontSprite.Active = false;
            bodybtn.BackSprite.LocalScal = new Vector3(96, 96); 
            #endregion
            bodybtn.AddEvent(FEventType.OnClick, OnItemInfo_ext, bodyLine.id);

            FUIScrollGroup itemgp = new FUIScrollGroup(RightPanelBase, new Vector2(235, -132), new Vector4(0f, 0f, 450f, 150f),
                           new Vector2(3f, 3f), FUIScrollGroup.STYLE.HORIZONTAL, true);
            Dictionary<uint, int> itemDic = LSingleton<MActivity>.Instance.GetRewardList(bodyId);
            int count = itemDic.Count;
            Vector3 delta2 = new Vector3(-170, 24);//道具位置：
            Vector3 delta3 = new Vector3(110, 0f);

            ECsvItem itemSub = null;
            foreach (var item in itemDic) {
                uint itemId2 = item.Key;
                uint itemNum = (uint)item.Value;
                itemSub = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId2);
                if (itemSub != null) {
                    CreateItemCommon(itemgp, delta2, itemSub, itemNum);
                    delta2 += delta3;
                }
            }
        }
        GameObject itemBase = FUITool.AddEmptyObject(RightPanelBase, "achor");
        itemBase.transform.localPosition = new Vector3(118, 30);

        FUIPanel backOne = new FUIPanel(itemBase, "bk", 9053);
        backOne.LocalPosition = new Vector3(-302f, 7);
        backOne.LocalScal = new Vector3(278, 405);

        backOne.AddCollider();
        backOne.AddEvent(FEventType.OnDrag, OnDragVirgo);

        new FUILabel(itemBase, LSingleton<MCsv>.Instance.Str("all_fanshion"), 11102315, new FVector2(-362, -200f), UIWidget.Pivot.TopLeft);//显示衣一场
        new FUIPanel(itemBase, "up_force", 16014).LocalPosition = new Vector3(-231, -197); //背景
        new FUIPanel(itemBase, "combat", 1052).LocalPosition = new Vector3(-359f, -245f); //战力

        new FUIPanel(itemBase, "arrow", 10069).LocalPosition = new Vector3(-234, -244);
        FUIPanel white = new FUIPanel(itemBase, "white", 2064);
        white.LocalScal = new Vector3(220, 48);
        white.LocalPosition = new Vector3(-303, -246); //背景
        // Any earlier Virgo model is released before a new one is built from the player's role.
        if (mActor != null) {
            if (mActor.xform != null) {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            }
            mActor = null;
        }
        mActor = new EActor(LSingleton<MRole>.Instance.eRole);

        uint defBody = 0;
        uint defHead = 0;
        // Knight and Runner use avatar rows 1131300071 and 1131300072, and the other careers use
        // 1131400071 and 1131400072. SetAvatar applies each row to the model before it is spawned.
        if (LSingleton<MRole>.Instance.eRole.career == CareerType.Knight || LSingleton<MRole>.Instance.eRole.career == CareerType.Runner) {
            ECsvAvatar avatarHead = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(1131300071);
            SetAvatar(mActor, avatarHead);

            ECsvAvatar avatarBody = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(1131300072);
            SetAvatar(mActor, avatarBody);
            defBody = 1131300071;
            defHead = 1131300072;
        } else {
            ECsvAvatar avatarBody = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(1131400071);
            SetAvatar(mActor, avatarBody);
            ECsvAvatar avatarHead = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(1131400072);
            SetAvatar(mActor, avatarHead);
            defBody = 1131400071;
            defHead = 1131400072;
        }
        Vector2 pos = new Vector2(3f, -152f);
        AssetManager<ActorManager>.Instance.UISpawn(mActor, backOne.transform, pos);
        // Combat is worked out from the attributes of the two rows only, summed into 17 slots.
        float[] attrs = new float[17];
        if (defBody != 0) {
            ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(defBody);
            mActor.avatar.Body.id = avatar.body;
            checkAndAddAttr(avatar, attrs);
        }
        if (defHead != 0) {
            ECsvAvatar avatar = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(defHead);
            mActor.avatar.Head.id = avatar.head;
            checkAndAddAttr(avatar, attrs);
        }
        int combat = SCommon.CalcCombat((SCommon.Career)LSingleton<MRole>.Instance.eActor.career, attrs);

        UIFontSprite fontsprGS = new UIFontSprite(itemBase, combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        fontsprGS.LocalPosition = new Vector3(-311f, -247f);
        //花费钻石数
        FUIButton getbutton = new FUIButton(RightPanelBase, 3073, LSingleton<MCsv>.Instance.Str("cost_judge_diamondB"), duihuananniu);
        getbutton.LocalPosition = new Vector3(209F, -236f, 0);
        getbutton.LocalScal = new Vector3(194f, 68f);
        getbutton.AddEvent(FEventType.OnClick, OnRecharge);
        return;
    }

    /// <summary>
    /// Applies an avatar row to an actor. Non-zero head, body and weapon ids replace the actor's,
    /// and a zero keeps the current piece. Weapon and body levels are then copied from the player's
    /// actor in every case.
    /// </summary>
    private void SetAvatar(EActor eActor, ECsvAvatar line)
    {
        uint defHead = 0;
        uint defBody = 0;
        uint defLWeapon = 0;
        uint defRWeapon = 0;

        defHead = line.head;
        defBody = line.body;
        defLWeapon = line.lefthand;
        defRWeapon = line.righthand;

        if (defHead != 0) {
            eActor.avatar.Head.id = defHead;
        }
        if (defBody != 0) {
            eActor.avatar.Body.id = defBody;
        }
        if (defLWeapon != 0) {
            eActor.avatar.LWeapon.id = defLWeapon;
        }
        if (defRWeapon != 0) {
            eActor.avatar.RWeapon.id = defRWeapon;
        }
        eActor.avatar.RWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.level;
        eActor.avatar.LWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.level;
        eActor.avatar.Body.level = LSingleton<MRole>.Instance.eActor.avatar.Body.level;
    }

    private void OnDragVirgo(object obj, object arg, object d)
    {
        Vector2 delta = (Vector2)d;
        // Turns the Virgo model; the other drag handlers do the same for their own models.
        if (mActor != null && mActor.xform != null) {
            mActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }
    #endregion
    #region -----特权支付-----
    /// <summary>
    /// Pay-soul panel for activity 116 while it is in progress. It shows the time, rule and box
    /// text, the box item from "box_id", and a recharge button.
    /// </summary>
    private void CreateTypePaySoul()
    {
        EDynamicActInfo dynamicInfo = LSingleton<MDynamicAct>.Instance.Get(EDynamicActType.Pay_Soul);
        if (dynamicInfo == null || dynamicInfo.state != EDynamicActState.Progress) {
            return;
        }
        if (ChooseId != 116) {
            return;
        }
        if (RightPanelBase != null) {
            UnityEngine.Object.DestroyImmediate(RightPanelBase);
        }
        RightPanelBase = FUITool.AddEmptyObject(Center, "des base");
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_time"), 10101815, new FVector2(-195f, 188), UIWidget.Pivot.TopLeft);
        new FUILabel(RightPanelBase, LSingleton<MCsv>.Instance.Str("activity_rule"), 10101815, new FVector2(-195f, 148), UIWidget.Pivot.TopLeft);
        if (dynamicInfo.jsonOfInfo.Contains("timedesc")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["timedesc"].ToString(), activityRuleTips, new FVector2(
            -134, 202), UIWidget.Pivot.Top).MaxWidth = 476;
        }
        if (dynamicInfo.jsonOfInfo.Contains("content")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["content"].ToString(), activityRuleTips, new FVector2(-134, 164), UIWidget.Pivot.Top).MaxWidth = 670;
        }
        if (dynamicInfo.jsonOfInfo.Contains("box_content")) {
            new FUILabel(RightPanelBase, dynamicInfo.jsonOfInfo["box_content"].ToString(), activityRuleTips, new FVector2(-245, -47), UIWidget.Pivot.Top).MaxWidth = 670;
        }

        FUIPanel line1 = new FUIPanel(RightPanelBase, "line", 5008);
        line1.LocalPosition = new Vector3(97, 10);

        FUIPanel line2 = new FUIPanel(RightPanelBase, "line", 5008);
        line2.LocalPosition = new Vector3(97, -178);

        uint itemId = 0u;
        if (dynamicInfo.jsonOfInfo.Contains("box_id")) {
            itemId = dynamicInfo.jsonOfInfo["box_id"].ToUInt32();
        }
        // A missing or zero "box_id" is logged and the method returns. The text drawn above stays,
        // but there is no item and no recharge button.
        if (itemId == 0) {
            LUtil.LogError("------------------act pay soul itemID is 0--------------------------------");
            return;
        }

        ECsvItem itemLine = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
        FUIButton itembp = new FUIButton(new FUIPanel(RightPanelBase, "BK", UI_ItemBk[itemLine["color"].ToInt() - 1]) { LocalPosition = new Vector3(70f, 72f), LocalScal = new Vector3(96f, 96f) }.GameObj, itemLine["icon"].ToInt(), 14502, 14503, "", -1);
        #region 物品颜色底板按钮设置
        itembp.MiddleSprite.Active = false;
        itembp.FrontSprite.Active = false;
        itembp.BackSprite.LocalScal = new Vector3(96, 96);
        #endregion


        itembp.AddEvent(FEventType.OnClick, OnItemInfo_ext, itemLine.id);

        FUIScrollGroup pgp = new FUIScrollGroup(RightPanelBase, new Vector2(105, -132), new Vector4(0f, 0f, 450f, 150f),
                           new Vector2(3f, 3f), FUIScrollGroup.STYLE.HORIZONTAL, true);
        Dictionary<uint, int> pdic = LSingleton<MActivity>.Instance.GetRewardList(itemId);
        int count = pdic.Count;
        Vector3 delta2 = new Vector3(-170, 24);//道具位置：
        Vector3 delta3 = new Vector3(110, 0f);

        ECsvItem itemSub = null;
        // The recharge button only asks the shop for recharge data.
        FUIButton rebutton = new FUIButton(RightPanelBase, 3074, LSingleton<MCsv>.Instance.Str("cost_judge_diamondB"), duihuananniu);
        rebutton.LocalPosition = new Vector3(79F, -236f);
        rebutton.LocalScal = new Vector3(194f, 68f);
        rebutton.AddEvent(FEventType.OnClick, OnRecharge);
    }
    #endregion
}
