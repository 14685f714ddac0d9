/*
 * Drives a dress-drawing screen: a list of selectable dresses, an eight-sector spinning wheel, a
 * row of eight collected chips and a rotatable preview of the player wearing the chosen dress.
 * OnCreateUI builds the static frame and calls Refresh, which fills the list and selects a dress;
 * SuitSelect then rebuilds the wheel through RefreshMiddle, which in turn rebuilds the chip row
 * through RefreshLeft. A spin starts in OnStart with a request; RotateStart is expected to run
 * afterwards with chooseChipIndex set. iTween completion messages then lead through
 * OnRotateChipMove to OnRotateDone, which clears is_rotating and redraws the chip row and confirm
 * button from MFashion data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDATO;

/// <summary>
/// Singleton window; the dictionaries of buttons and chip sprites are rebuilt together with the
/// GameObjects they point at, so they stay valid only until the next rebuild.
/// </summary>
public class UIRotateDress : UISingleton<UIRotateDress>
{
	GameObject	mSuitRoot = null;
	/// <summary>
	/// Selected dress id, 0 meaning none; it survives list rebuilds and wins over the default
	/// choice in ShowDressList, and OnDestoryUI resets it.
	/// </summary>
	public uint	dressChooseId = 0;
    /// <summary>
    /// Keyed by dress id so the highlight of the old and new selection can be toggled without
    /// rebuilding the list.
    /// </summary>
    Dictionary<uint, FUIButton> mDressCacheButton = new Dictionary<uint, FUIButton>();
	//中间的转盘root
    GameObject mMiddleObj = null;
    GameObject mMiddleChipRoot = null;
    GameObject mLeftChipRoot = null;
    FUIPanel mMainPanel = null;
    FUIPanel mLeftPanel = null;
    /// <summary>
    /// Both chip dictionaries use the sector index 0..7 as key, the same index used for
    /// chooseChipIndex and for the keys of MFashion.mDressInfo.
    /// </summary>
    Dictionary<int, FUISprite> chips_left = new Dictionary<int, FUISprite>();
    Dictionary<int, FUISprite> chips_middle = new Dictionary<int, FUISprite>();
    FUISprite RotateImage;
    FUILabel chipNum = null;
    FUILabel chipMaxNum = null;
    FUILabel dressAttr = null;
    FUILabel chipAttr = null;
    FUILabel chipAttrSprit = null;
    FUIButton mConfirmButton = null;
    public int goldNum = 0;
    //摇号相关参数
	float radius = 120;
	/// <summary>
	/// Whole turns the wheel makes before the extra fraction that lands it on the chosen sector;
	/// RotateStart passes it to iTween.RotateBy, whose amount counts full revolutions.
	/// </summary>
	float rotate_num = 5;
    float rotate_time = 6;
    iTween.EaseType easyType = iTween.EaseType.easeInOutCubic;
    int preChooseIndex = 0;  //上次选中了第几盘
	/// <summary>
	/// Sector the next spin must land on; RotateStart reads it and OnRotateChipMove uses it to find
	/// the left chip to fly to.
	/// </summary>
	public int chooseChipIndex = 5;  //这次选中了第几盘
	MFashion.ChipChooseState ten_times = MFashion.ChipChooseState.NoTenTime;
    /// <summary>
    /// Copy of ten_times taken when a request is sent, so toggling the checkbox during a spin does
    /// not change how the finished spin is handled.
    /// </summary>
    MFashion.ChipChooseState pre_ten_times;
    FUISprite chip_choose;
    /// <summary>
    /// Blocks new spin requests from the moment one is sent until OnRotateDone, including the whole
    /// animation.
    /// </summary>
    bool is_rotating = false;
    /// <summary>
    /// cowType and costNum come from the selected dress's ECsvDress row in RefreshMiddle and are
    /// checked in OnStart.
    /// </summary>
    SCommon.CowType cowType = SCommon.CowType.cowwool;
    int costNum = 0;     //消耗数量

    EActor mPreviewActor = null;

    Vector2 UIPos = new Vector2(0, -204f);
	/// <summary>
	/// Clears selection and spin lock and returns the preview actor to the actor manager so the
	/// next opening spawns a fresh one.
	/// </summary>
	protected override void OnDestoryUI()
	{
		dressChooseId = 0;
		is_rotating = false;
		
		if(mPreviewActor != null)
		{
			AssetManager<ActorManager>.Instance.ReqDespawn(mPreviewActor);
			mPreviewActor = null;
		}
	}

    /// <summary>
    /// Builds the fixed parts once: background, main panel, close button, title, resource bar, and
    /// the left panel whose drag rotates the preview.
    /// </summary>
    protected override void OnCreateUI()
    {
		FUISprite bg = FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new FVector4(1280, 720, 0, 0));
		bg.Name = "Panel_Main";
		//绘制主窗口
        mMainPanel = new FUIPanel(Center, "main", new Vector3(1250, 720, 0));
        mMainPanel.LocalPosition = new Vector3(0, -50, 0);
		
		//绘制关闭按钮
		FUIButton btnClose = FUI.OneSpriteButtonWidthId(Top, 3222);
		btnClose.LocalPosition = new Vector3(608, -41, btnClose.LocalPosition.z);
		btnClose.BoxCollider.size = new Vector3(80, 80, 0);
		btnClose.AddEvent(FEventType.OnPress, OnClose);
		
		//绘制界面标题
		FUILabel Name = new FUILabel(Top, LSingleton<MCsv>.Instance.Str("suit_call"), 12102315, new FVector2(0, -15), UIWidget.Pivot.TopRight);
		LUtil.UseVariable(Name);
		
		//绘制资源信息
		new UIRes(Top, new UIRes.EN_RES_TYPE[]{ UIRes.EN_RES_TYPE.COWWOOL, UIRes.EN_RES_TYPE.GOLDCOWWOOL }, new Vector2(270f, -100f));
        //左侧详细信息
        mLeftPanel = new FUIPanel(mMainPanel.GameObj, "left", 9053); ;
        mLeftPanel.LocalPosition = new Vector3(-436, 92);
        mLeftPanel.LocalScal = new Vector3(369, 465);
		mLeftPanel.Sprite.LocalPosition = new Vector3(0, -19, 0);
		mLeftPanel.AddCollider();
		mLeftPanel.AddEvent(FEventType.OnDrag, OnDarg);

		// The preview is a copy of the player's role, scaled up by 1.3 and parented to the left
		// panel; RefreshLeft later swaps its avatar parts.
		if(mPreviewActor == null)
		{
			mPreviewActor = new EActor(LSingleton<MRole>.Instance.eRole);
			mPreviewActor.avatar.scale *= 1.3f;
			AssetManager<ActorManager>.Instance.UISpawn(mPreviewActor, mLeftPanel.transform, UIPos);
		}

		// Must run after mMainPanel and mLeftPanel exist, because the list, wheel and chip row are
		// parented to them.
		Refresh();
    }

	public void Refresh()
	{
		// Guard lets Refresh be called from outside while the window is closed or its panel
		// already destroyed.
		if(mMainPanel == null || mMainPanel.GameObj == null)
			return;

		// Lists dresses whose id decodes to group 31 and part 1, then selects the returned id.
		uint suitid =ShowDressList(31,1);
		
		SuitSelect(suitid);
	}

    /// <summary>
    /// Returns the dress to select: the first listed one, replaced by one the player is wearing in
    /// its part, replaced in turn by a previous selection; 0 if nothing is listed and nothing was
    /// chosen.
    /// </summary>
    private uint ShowDressList(int highMask, int lowMask)
    {
        if (mSuitRoot != null)
            UnityEngine.Object.DestroyImmediate(mSuitRoot);
		
        mSuitRoot = FUITool.AddEmptyObject(mMainPanel.GameObj, "dress");
        mSuitRoot.transform.localPosition = new Vector3(333f, 10);
        FUIPanel dresspanel = null;

        dresspanel = new FUIPanel(mSuitRoot, "dressPanel", 5004);
        dresspanel.LocalScal = new Vector3(332f, 545f);
        dresspanel.LocalPosition = new Vector3(111f, 0);

        FUIScrollGroup scrollGroup = new FUIScrollGroup(dresspanel.GameObj, new Vector2(-150, 286),
         new Vector4(150, -246.5f, 320, 480), new Vector2(5f, 5f), FUIScrollGroup.STYLE.VERTICLE);

        //默认选中遍历的第一个皮肤
        uint deid = 0;
        // Cleared together with the old list root so no cached button points at a destroyed
        // object.
        mDressCacheButton.Clear();
        float py = -58f;

        Dictionary<UInt32, ECsvBase> csv = LSingleton<MCsv>.Instance.GetDict<ECsvAvatar>();
        foreach (var item in csv.Values)
        {
            ECsvAvatar sitem = (ECsvAvatar)item;
            // Only avatar rows with access equal to 5 are listed.
            if (sitem.access != 5) continue;
            // The id is split by decimal digits; e.g. 1131200001: 1131200001/1000000 = 1131, minus
            // 1100 gives 31; last digit 1 gives low; 1131200001/100000 = 11312, minus 11310 gives
            // career 2.
            int high = (int)item.id / 1000000 - 1100;
            if (high != highMask)
                continue;
            int low = (int)item.id - (int)item.id / 10 * 10;
            if (low != lowMask)
                continue;
            // The career value is tested as a bit mask against the player's career, so a dress
            // shows when any of its bits matches.
            int career = (int)item.id / 100000 - 11310;
            if ((career & (int)LSingleton<MRole>.Instance.eActor.career) == 0)
                continue;
            ECsvItem itemCfg = LSingleton<MCsv>.Instance.Get<ECsvItem>(item.id);
            FUIButton ButtonItem = new FUIButton(scrollGroup.GameObj, 5008, 10042, "", -1);
            ButtonItem.BackSprite.LocalScal = new Vector3(325, 7);
            ButtonItem.BackSprite.LocalPosition = new Vector3(0, -30);
            ButtonItem.MiddleSprite.LocalScal = new Vector3(310, 55);
            ButtonItem.MiddleSprite.Active = false;
            ButtonItem.LocalPosition = new Vector3(150, py);

            string caption = "";
            // Dresses not yet in the package get a colour-tagged caption; owned ones use the plain
            // name unless they are currently worn.
            if (!LSingleton<MFashion>.Instance.mPackage.ContainsKey(item.id))
            {
                caption = string.Format("[9b816b]{0}[-]", itemCfg.name);
            }
            else
            {
                caption = itemCfg.name;
                // Part is the id's last digit; with lowMask 1 every listed dress falls in part 1.
                uint mid = item.id - (item.id / 10) * 10;
                if (LSingleton<MFashion>.Instance.mPuton.ContainsKey((MFashion.Part)mid))
                {
                    if (LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)mid] == item.id)
                    {
                        caption = string.Format("[00ff00]{0}[-]", itemCfg.name);
                        FUISprite dessc = FUISprite.Create(ButtonItem.GameObj, 3138, new FVector2(128, 0), UIWidget.Pivot.TopLeft);
                        // A worn dress overrides the first-item default set on earlier iterations,
                        // and the check below then leaves it alone.
                        deid = item.id;
                    }
                }
            }
            new FUILabel(ButtonItem.GameObj, caption, 10102315, new FVector2(-135, 0), UIWidget.Pivot.Center);
            ButtonItem.AddCollider();
            ButtonItem.AddEvent(FEventType.OnClick, OnDressSelect, item.id);
            scrollGroup.AddObject(ButtonItem.GameObj);
            mDressCacheButton[item.id] = ButtonItem;
            py -= 61f;
            if (deid == 0) deid = item.id;
        }

		// A dress chosen before the rebuild stays selected across refreshes.
		if(dressChooseId != 0)
		{
			deid = dressChooseId;
		}
		
		return deid;
    }

    /// <summary>
    /// Click handler; args carries the dress id bound in ShowDressList. Re-clicking the selected
    /// dress does nothing, otherwise the old highlight is cleared first.
    /// </summary>
    public void OnDressSelect(object obj, object args, object backargs)
    {
        uint id = (uint)args;
		if(dressChooseId == id)return;
        if (dressChooseId != 0)
        {
            object oldbutton = mDressCacheButton[dressChooseId];
            (oldbutton as FUIButton).MiddleSprite.Active = false;
        }
        SuitSelect(id);
    }
    /// <summary>
    /// Highlights the cached button, stores the id and rebuilds the wheel and chip row for it.
    /// </summary>
    public void SuitSelect(uint suitid)
    {
        object chbutton = mDressCacheButton[suitid];
        (chbutton as FUIButton).MiddleSprite.Active = true;
        dressChooseId = suitid;
        RefreshMiddle(suitid);
    }
    /*刷新中间*/
    public void RefreshMiddle(uint id)
    {
        // The wheel is destroyed and rebuilt on every selection, so its rotation starts at zero.
        if (mMiddleObj != null)
            UnityEngine.Object.DestroyImmediate(mMiddleObj);
        
        //层级底图
        mMiddleObj = FUITool.AddEmptyObject(mMainPanel.GameObj, "middleObj");
        mMiddleObj.transform.localPosition = new Vector3(2f, 10f);
        FUISprite bg = FUISprite.Create(mMiddleObj, 5004);
        bg.LocalScal = new Vector3(555, 550);

        //中间的大背景
        FUISprite mRotateImageSp = FUISprite.Create(mMiddleObj, 100601017);
        mMiddleChipRoot = FUITool.AddEmptyObject(mMiddleObj, "middleChips");
        RotateImage = FUISprite.Create(mMiddleChipRoot, 100601016);
        // Emptied before the loop refills keys 0..7 so no sprite from the destroyed wheel remains.
        chips_middle.Clear();

        // The new wheel has no rotation, so the reference sector is reset to 0 and any spin lock
        // is released.
        preChooseIndex = 0;
        is_rotating = false;

        goldNum = 0;  //编辑使用的金棉花

        for (int i = 0; i < 8; i++)
        {
            //背景图
            chips_middle[i] = FUISprite.Create(mMiddleChipRoot, 100601004 + i);
            // Sector i sits i*45 degrees clockwise from the top: i=0 gives (0, 120), i=2 gives a =
            // PI/2 and (120, 0).
            double a = Math.PI * 2 * i * 45 / 360;
            chips_middle[i].LocalPosition = new Vector3((float)(radius * Math.Sin(a)), (float)(radius * Math.Cos(a)));
        }
        FUIButton btMiddle = FUI.OneSpriteButtonWidthId(mMiddleObj, 100601015);
        btMiddle.LocalPosition = new Vector3(2.5f, 15);
        btMiddle.AddEvent(FEventType.OnPress, OnStart);

        // Cost currency and amount come from the dress table; goldcowwool selects the second cost
        // icon.
        ECsvDress d = LSingleton<MCsv>.Instance.Get<ECsvDress>(id);
        cowType = (SCommon.CowType)d.costtype;
        costNum = (int)d.cost;
        
        //绘制花费
        new FUILabel(mMiddleObj, LSingleton<MCsv>.Instance.Str("Cost"), 10102315, new FVector2(-67, 240), UIWidget.Pivot.TopLeft);
        int iconid = 100601013;
        if (cowType == SCommon.CowType.goldcowwool)
        {
            iconid = 100601014;
        }
        FUISprite.Create(mMiddleObj, iconid, new FVector2(-17, 240), UIWidget.Pivot.TopLeft);
        string cost_str = string.Format(LSingleton<MCsv>.Instance.Str("cost_time"), costNum.ToString());
        new FUILabel(mMiddleObj, cost_str, 10102315, new FVector2(48, 240), UIWidget.Pivot.TopLeft);

        // Each rebuild starts unchecked, but ten_times is not reset here, so it keeps the value
        // last set by OnCheck.
        FUICheckBox mBox = new FUICheckBox(mMiddleObj, 3141, 3138, "", -1, 5f);      //复选框
        mBox.SetVector2Pos(-95, -244);
        mBox.CheckBoxCom.isChecked = false;//默认未选中 
        mBox.CheckBoxCom.onStateChange = OnCheck;

        string str = string.Format(LSingleton<MCsv>.Instance.Str("quick_rotate"), "10");
        new FUILabel(mMiddleObj, str, 10102315, new FVector2(-40, -243), UIWidget.Pivot.Center);
        // Called last because ReflashLeftElements changes icons in chips_middle, which must
        // already hold the new wheel's sprites.
        RefreshLeft(id);
    }

/// 界面底部的一键摇号勾选框
    void OnCheck(bool isCheck)
    {
        LUtil.Log("--------------------------------OnCheck------------------------" + isCheck.ToString());
        if (isCheck)
            ten_times = MFashion.ChipChooseState.TenTime;
        else
            ten_times = MFashion.ChipChooseState.NoTenTime;
    }

    /// <summary>
    /// Press handler: on press it only animates the button; on release it checks the lock and the
    /// cost, ten times the base cost when ten draws are selected, and sends the draw request.
    /// </summary>
    public void OnStart(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            if (is_rotating) return;  // 摇号状态中，禁止继续摇号
            // The lock is taken before the cost check and released again if the player cannot pay.
            is_rotating = true;
            int num = costNum;
            if (ten_times == MFashion.ChipChooseState.TenTime)
            {
                num = num * 10;
            }
            if (!SCommon.CowCostEnough(cowType, num))
            {
                is_rotating = false;
                return;
            }
            // Snapshot read by OnRotateChipMove once the spin ends.
            pre_ten_times = ten_times;

            goldNum = 0;  //每次请求时置为0

            LSingleton<CEquipment>.Instance.ChipChooseReq(dressChooseId, ten_times);
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7u);
        }
    }

    /// <summary>
    /// Turns the wheel from preChooseIndex to chooseChipIndex. The step count wraps over 8 sectors:
    /// from 5 to 2 gives (2-5+8)%8 = 3 steps.
    /// </summary>
    public void RotateStart()
    {
        int steps = 0;
        if (chooseChipIndex > preChooseIndex)
            steps = chooseChipIndex - preChooseIndex;
        else
            steps = (chooseChipIndex - preChooseIndex + chips_middle.Keys.Count) % chips_middle.Keys.Count;
        // Extra fraction counted in eighths of a turn: with 3 steps, offset = 5 + 0.125*5 = 5.625
        // turns; a negative z turns clockwise. The same index gives 0 steps and 6 full turns.
        float offset = rotate_num + 0.125f * (chips_middle.Keys.Count - steps);
        iTween.RotateBy(mMiddleChipRoot, iTween.Hash("amount", new Vector3(0, 0, -offset),
            "time", rotate_time, "easetype", easyType, "oncompletetarget",
                    Main.Instance.gameObject, "oncomplete", "OnRotateChipMove"));
        // Rotation accumulates on mMiddleChipRoot, so the landing sector becomes the reference for
        // the next spin.
        preChooseIndex = chooseChipIndex;
    }

    /// <summary>
    /// iTween sends a message of this name to Main's game object when the spin ends. A single draw
    /// that lands on a newly set chip animates a copy flying to its slot; any other case finishes
    /// at once.
    /// </summary>
    public void OnRotateChipMove()
    {
        if (pre_ten_times == MFashion.ChipChooseState.NoTenTime)   //非十连摇一次弹获得
        {
            // Reaches this branch when the left slot is still disabled while the fashion data
            // already marks that sector as obtained.
            if (!chips_left[chooseChipIndex].Enable && LSingleton<MFashion>.Instance.mDressInfo[dressChooseId][(uint)chooseChipIndex] == 1)
            {//未获得该芯片               
				chip_choose = FUISprite.Create(mMiddleChipRoot, 100601004 + chooseChipIndex);
				double a = Math.PI * 2 * chooseChipIndex * 45 / 360;
				chip_choose.LocalPosition = new Vector3((float)(radius * Math.Sin(a)), (float)(radius * Math.Cos(a)));

                // World position is used because the flying copy and the left slot have different
                // parents.
                Vector3 to_pos = chips_left[chooseChipIndex].transform.position;
                float time = 1.5f;
                iTween.MoveTo(chip_choose.transform.gameObject, iTween.Hash("position", to_pos, "time", time, "oncompletetarget",
                    Main.Instance.gameObject, "oncomplete", "OnRotateChipMoveDone"));
                // Scales toward 36, the size RefreshLeft gives the chips in the left row.
                iTween.ScaleTo(chip_choose.transform.gameObject, new Vector3(36f / 1, 36f / 1), time);
            }
            else     //已经获得该芯片
                OnRotateDone();
        }
        else  //十连摇
           OnRotateDone();
    }

    /// <summary>
    /// End of the flight: removes the temporary copy, then finishes like any other spin.
    /// </summary>
    public void OnRotateChipMoveDone()
    {
        chip_choose.Destroy();
        OnRotateDone();
    }

    /// <summary>
    /// Releasing the lock here, not at request time, keeps the player from spinning again before
    /// the animation ends.
    /// </summary>
    public void OnRotateDone()
    {
        is_rotating = false;
        Debug.Log("OnRotateDone！");
        ReflashLeftElements(); //芯片摇到后重新绘制左侧界面
    }
    
    /// <summary>
    /// Redraws chip state from MFashion.mDressInfo for the selected dress and recreates the confirm
    /// button. It enables the button only when all 8 chips are set and the dress can be claimed, or
    /// is owned and expired or not worn in its part.
    /// </summary>
    public void ReflashLeftElements()
    {
        int num = 0;
        // Every entry with value 1 counts, whether it came from one draw or ten; newly set chips
        // are lit on the left and get a new wheel icon.
        foreach (var ele in LSingleton<MFashion>.Instance.mDressInfo[dressChooseId])
        { //遍历返回王后的新芯片数据
            if (ele.Value == 1)  //性信息值中无论是摇了一次还是10次，返回的值都是以ID为KEY都置为1
            {
               num ++;
               if (!chips_left[(int)ele.Key].Enable)
               {
                   chips_left[(int)ele.Key].Enable = true;
                   chips_middle[(int)ele.Key].IconId = 100601012;
               }
            }
        }

        // goldNum is zeroed when a request is sent, so the tip only reports what the last draw
        // produced.
        if (goldNum > 0)   //跳出摇出的黄金棉花的提示
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("rotate_gold", new string[] { goldNum.ToString() }), false, 1.5f);
        }

        string str = string.Format(LSingleton<MCsv>.Instance.Str("chip_attr"), num.ToString(), chips_left.Keys.Count.ToString());
        chipAttr.text = str;
        // The button is created again on each call, under the chip-row root that RefreshLeft
        // rebuilds.
        mConfirmButton = CreateConfirmButton(mLeftChipRoot);

        bool is_chip_enough = false;
        // Complete only when every one of the 8 left slots has a set entry.
        if (num == chips_left.Keys.Count)
        {
            is_chip_enough = true;
        }
        bool can_reach = false;   /*能否领取*/
        bool can_chuanshang = false; /*分情况讨论，1. 当前时装已经拥有，能否穿戴 2. 还没有拥有，能否领取*/
        ECsvAvatar dressCsv = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(dressChooseId);

        // Owned dress: the button wears it, and the label shows permanent, expired, or a
        // countdown.
        if (LSingleton<MFashion>.Instance.mPackage.ContainsKey(dressChooseId))
        {//已经满足芯片数量并且领取了，显示穿戴
            mConfirmButton.Label.text = LSingleton<MCsv>.Instance.Str("dress_wear");
            mConfirmButton.AddEvent(FEventType.OnPress, OnConfirm_Wear);
            MFashion.Item item = LSingleton<MFashion>.Instance.mPackage[dressChooseId];
            // A table time of 0 or an item interval of 0 means the dress never expires.
            if (dressCsv.time == 0 || item.interval == 0)
                dressAttr.text = LSingleton<MCsv>.Instance.Str("dress_forever");
            else
            {
                // Remaining = interval - (now - tick) - start; e.g. interval 3600, start 600, tick
                // 1000, now 2000 gives 3600 - 1000 - 600 = 2000.
                long time = LUtil.GetTime() - (long)item.tick;
                if ((long)time + (long)item.start >= (long)item.interval)
                {//领取后的时装时间用完
                    dressAttr.text = LSingleton<MCsv>.Instance.Str("dress_time");
                    can_chuanshang = true;
                }
                else
                {
                    long timeLeft = (long)item.interval - (long)time - (long)item.start;
                    string str1 = SCommon.FormatTime(timeLeft);
                    dressAttr.text = str1;
                    // Keeps the countdown running each update through OnUpdate, which gets the
                    // dress id as its argument.
                    dressAttr.AddEvent(FEventType.OnUpdate, OnUpdate, dressChooseId);
                }
            }

            // Same last-digit part rule as ShowDressList; wearing is allowed only when another
            // dress occupies that part.
            uint mid = dressChooseId - (dressChooseId / 10) * 10; //当前时装的部位
            if (LSingleton<MFashion>.Instance.mPuton.ContainsKey((MFashion.Part)mid))
            {
                if (LSingleton<MFashion>.Instance.mPuton[(MFashion.Part)mid] != dressChooseId)
                {
                    can_chuanshang = true;
                }
            }
        }

        else
        { //未满足集齐芯片数量或者未领取，显示领取
            mConfirmButton.Label.text = LSingleton<MCsv>.Instance.Str("SuitText8");
            mConfirmButton.AddEvent(FEventType.OnPress, OnConfirm_Recieve);
            can_reach = true; //时装已经集齐或者和以往时装不同则领取
            if (dressCsv.time != 0)
                dressAttr.text = LSingleton<MCsv>.Instance.Str("dress_time");

        }

        // Without the full chip set the button stays disabled whatever the ownership state.
        if (is_chip_enough && (can_reach || can_chuanshang))
            mConfirmButton.Enable = true;
        else
            mConfirmButton.Enable = false;
    }

    /// <summary>
    /// Per-update countdown for the owned dress; once time runs out it asks CEquipment for fresh
    /// fashion info and shows zero.
    /// </summary>
    void OnUpdate(object obj, object args, object backargs)
    {
        FUILabel TimeStr = (FUILabel)obj;
        uint id = (uint)args;
        MFashion.Item item = LSingleton<MFashion>.Instance.mPackage[id];
        long time = LUtil.GetTime() - (long)item.tick;
        long timeLeft = (long)item.interval - (long)time - (long)item.start;
        if (timeLeft < 0)
        {
            LSingleton<CEquipment>.Instance.FashionInfo();
            timeLeft = 0;
        }
        string item_str = SCommon.FormatTime(timeLeft);
        TimeStr.text = item_str;
    }

    /// <summary>
    /// Rebuilds the eight chip slots and the two labels, fills them through ReflashLeftElements,
    /// then dresses the preview in dress id's body.
    /// </summary>
    public void RefreshLeft(uint id = 0)
    {
        if (mLeftChipRoot != null)
            UnityEngine.Object.DestroyImmediate(mLeftChipRoot);

        mLeftChipRoot = FUITool.AddEmptyObject(mLeftPanel.GameObj, "leftChips");
        mLeftChipRoot.transform.localPosition = new Vector3(0, 42);

        // Slots are created disabled; ReflashLeftElements enables those whose data is set. They
        // sit 40 apart starting at x = -150, so slot 7 lands at 130.
        chips_left.Clear();
        float interval = 40;
        for (int i = 0; i < 8; i++)
        {
            chips_left[i] = FUISprite.Create(mLeftChipRoot, 100601004 + i);
            chips_left[i].LocalPosition = new Vector3(-150 + i * interval, -290, -195);
            chips_left[i].LocalScal = new Vector3(36, 36);
            chips_left[i].Enable = false;
        }
        // dressAttr and chipAttr must exist before ReflashLeftElements, which writes both.
        dressAttr = new FUILabel(mLeftChipRoot, LSingleton<MCsv>.Instance.Str("dress_forever"), 10102315, new FVector2(-3, 141));
        chipAttr = new FUILabel(mLeftChipRoot, LSingleton<MCsv>.Instance.Str("chip_attr"), 15102015, new FVector2(-32, -405), UIWidget.Pivot.TopLeft);
        ReflashLeftElements();

		uint head = 0;
		uint body = 0;
		uint lweapon = 0;
		uint rweapon = 0;
		// Head and weapons keep the preview's current parts; only the body is taken from the dress
		// table.
		head = mPreviewActor.avatar.Head.id;
		body = mPreviewActor.avatar.Body.id;
		lweapon = mPreviewActor.avatar.LWeapon.id;
		rweapon = mPreviewActor.avatar.RWeapon.id;
		
		ECsvAvatar dressCsv = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(id);
		body = dressCsv.body;

		// Any slot left at 0 falls back to the player's own avatar part.
		if(head == 0)
		head = LSingleton<MRole>.Instance.eActor.avatar.Head.id;
		
		if(body == 0)
		body = LSingleton<MRole>.Instance.eActor.avatar.Body.id;
		
		if(lweapon == 0)
		lweapon = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.id;
		
		if(rweapon == 0)
		rweapon = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.id;
		
		mPreviewActor.avatar.Head.id = head;
		mPreviewActor.avatar.Body.id = body;
		mPreviewActor.avatar.LWeapon.id = lweapon;
		mPreviewActor.avatar.RWeapon.id = rweapon;
		// Levels are always copied from the player so the preview matches the player's gear.
		mPreviewActor.avatar.RWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.level;
		mPreviewActor.avatar.LWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.level;
		mPreviewActor.avatar.Body.level = LSingleton<MRole>.Instance.eActor.avatar.Body.level;
		// Applies the changed part ids and levels to the spawned preview model.
		AssetManager<ActorManager>.Instance.UpdateAvatar(mPreviewActor);
    }

    //绘制左侧确认按钮
    FUIButton CreateConfirmButton(GameObject parent)
    {
        // Created with the claim caption; ReflashLeftElements relabels it and attaches the
        // handler.
        FUIButton button = new FUIButton(parent, 3072, LSingleton<MCsv>.Instance.Str("SuitText8"), 11102315);
        button.BackSprite.LocalScal = new Vector3(130, 68);
        button.LocalPosition = new Vector3(-11, -352);
        return button;
    }
    /// <summary>
    /// On release sends the claim request for the selected dress and closes the window; on press
    /// only animates.
    /// </summary>
    public void OnConfirm_Recieve(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            LSingleton<CEquipment>.Instance.FashionRotateReq(dressChooseId);
            DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7u);
        }
    }

    /// <summary>
    /// On release asks CEquipment to put the selected dress on and closes the window; on press only
    /// animates.
    /// </summary>
    public void OnConfirm_Wear(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
        {
            LSingleton<CEquipment>.Instance.FashionPuton(dressChooseId);
            DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7u);
        }
    }

    /// <summary>
    /// Drag handler: the horizontal drag delta turns the preview about its vertical axis, negated
    /// so the model follows the drag.
    /// </summary>
    private void OnDarg(object obj, object arg, object d)
    {
        Vector2 eventData = (Vector2)d;
		if(mPreviewActor != null && mPreviewActor.xform != null)
		{
			mPreviewActor.xform.Rotate(Vector3.up, -eventData.x);
		}
    }

    void OnClose(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            // Marks the close as requested by the player before tearing the window down.
            mIsPlayerClose = true;
            DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7u);
        }
    }
}
