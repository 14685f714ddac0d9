/*
 * Builds and updates the national activity exchange window. The window shows a reward preview
 * chosen by the player's career, the activity rules and counters, a claim button and a rotatable
 * model of the player wearing two fixed avatar rows. Show is the entry point: it stores the
 * server's counts, then either builds the window or, if it already exists, calls RefreshUI.
 * OnCreateUI reads the coins-per-box price and the exchange cap from the activity JSON into
 * m_diamondBox and m_exchangeMax. RefreshUI uses those two values to recompute the box count, the
 * coins still needed and the button state. OnDestoryUI despawns the actor and the effects and
 * clears the references RefreshUI writes to.
 */
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
using SoulProtocol;

public class UINational : UISingleton<UINational>
{
   //玩家当前拥有的八戒币数量
    public uint m_currentDiamond = 0;
    //已兑换次数
    public uint m_exchangeNum = 0;
    //玩家已经兑换的物品个数
    public uint m_getNum = 0;
    /// <summary>
    /// Background sprite per item color: an item's "color" value selects entry color - 1, so the
    /// value must be from 1 to 6.
    /// </summary>
    static int[] UI_ItemBk = new int[] { 16004, 16005, 16006, 16007, 16008, 16009};
    private FUIPanel UI_BK = null;
    private EActor mActor = null;
    private FUILabel UI_ExchangeNum = null;
    private FUILabel UI_ExchangeInfo = null;
    private FUILabel UI_ExistNum = null;
    private FUIButton UI_GetBox = null;
    private FUIScrollGroup UI_ItemGroup = null;
    /// <summary>
    /// Effect handles spawned on the first and second displayed reward slots, kept so OnDestoryUI
    /// can despawn them.
    /// </summary>
    private AssetHandler ItemFx1 = null;
    private AssetHandler ItemFx2= null;
    /// <summary>
    /// Coins per box and the exchange cap. These defaults are replaced in OnCreateUI by values from
    /// the activity JSON, and RefreshUI reads them.
    /// </summary>
    private uint m_diamondBox = 50;
    private uint m_exchangeMax = 200;

    public void Show(NationalInfoMsg rsp)
    {
        // Subtracts the count stored on the previous call from the new server count, which gives
        // how many items were just obtained; for example, stored 3 and response 5 give 2. This
        // must run before m_exchangeNum is overwritten below.
        m_getNum = rsp.exchange_num - m_exchangeNum;
        if (m_getNum < 0)
        {
            m_getNum = 0;
        }
        m_currentDiamond = rsp.current_diamond;
        m_exchangeNum = rsp.exchange_num;
        // On first open the gain is reset, so the RefreshUI at the end of OnCreateUI shows no tip.
        // RefreshUI is called directly only when the window already exists, because it writes to
        // labels that OnCreateUI creates.
        if (UI_BK == null)
        {
            m_getNum = 0;
            CreateUI();
        }
        else
        {
            RefreshUI();
        }
    }

    protected override void OnCreateUI()
    {
        new FUILabel(Center, MCsv.Instance.Str("national_tittle"), 12102315, new FVector2(0f, 268f));

        UI_BK = new FUIPanel(Center, "BK", 5009);
        UI_BK.LocalScal = new Vector3(925, 613);
        FUIButton UI_Close = new FUIButton(Center, 3222, "");
        UI_Close.LocalPosition = new Vector3(428f + 3, 268f - 3);
        UI_Close.AddEvent(FEventType.OnClick, OnClose);


        FUIPanel FUI_LineBk = new FUIPanel(UI_BK.GameObj, "bk", 16025);
        FUI_LineBk.LocalPosition = new Vector3(-225f + 329, 165f - 3);


        FUIPanel UI_Line = new FUIPanel(UI_BK.GameObj, "line1", 5008);
        UI_Line.LocalPosition = new Vector3(134, -36);
        UI_Line.LocalScal = new Vector3(650f, 6f);

        //八戒珍藏
        uint ItemIndex = 0;
        // Knight and Runner share one preview item and one avatar set, and every other career gets
        // the other. The same test is repeated for the avatars below.
        if (MRole.Instance.eRole.career == CareerType.Knight || MRole.Instance.eRole.career == CareerType.Runner)
        {
            ItemIndex = 1307101307;
        }
        else
        {
            ItemIndex = 1307101306;
        }

        ECsvItem itemCsv = null;
        if (MCsv.Instance.TryGetValue(ItemIndex,out itemCsv))
        {
            new FUILabel(UI_BK.GameObj, itemCsv.name, 11102315, new FVector2(3f - 26f - 3, 268f - 470f), UIWidget.Pivot.Center);
            // The preview icon sits on a color background picked through UI_ItemBk. Its middle and
            // front sprites are hidden, so only the back sprite and the icon show.
            FUIButton UI_Heroine = new FUIButton(new FUIPanel(UI_BK.GameObj, "BK", UI_ItemBk[itemCsv["color"].ToInt() - 1]){ LocalPosition = new Vector3(-225f + 134f, 165f - 383f), LocalScal = new Vector3(100f, 100f) }.GameObj, itemCsv["icon"].ToInt(), 14502, 14503, "");
            UI_Heroine.MiddleSprite.Active = false;
            UI_Heroine.FrontSprite.Active = false ;
            UI_Heroine.LocalScal = new Vector3(75, 75);
            UI_Heroine.BackSprite.LocalScal = new Vector3(85, 85);
            UI_Heroine.MiddleSprite.LocalScal = new Vector3(78, 78);
                
            //道具列表
            UI_ItemGroup = new FUIScrollGroup(UI_BK.GameObj, new Vector2(151, 1), new Vector4(0, 0, 600, 150), new Vector2(3, 3), FUIScrollGroup.STYLE.HORIZONTAL, true);


            // Each entry maps an item id to a count. An entry whose item row is missing is skipped
            // without advancing index or BeginPos, so slots stay contiguous and the effects go on
            // the first two items actually shown.
            Dictionary<uint, int> dict = MActivity.Instance.GetRewardList(ItemIndex);
            int num = dict.Count;
            Vector3 BeginPos = new Vector3(-250f, 24f, 0);
            Vector3 Drift = new Vector3(99f, 0, 0);
            ECsvItem ei = null;
            int index = 0;
            foreach (var v in dict)
            {
				uint itemid = v.Key;
				uint Num = (uint)v.Value;

                ei = MCsv.Instance.Get<ECsvItem>(itemid);
                if (ei != null)
                {
                    ++index;
                    CreateItemUIExt(UI_ItemGroup.GameObj, BeginPos, ei, Num, index);
                    BeginPos += Drift;
                }
            }
        }
		
		//活动规则
        EDynamicActInfo act = MDynamicAct.Instance.Get(EDynamicActType.National_Activity);
        string timedesc = "";
        uint diamondbox = 50;
        uint exchangemax = 200;
        // Each key is optional: a missing activity, JSON or key keeps the defaults of empty time
        // text, 50 coins per box and a cap of 200.
        if (act != null && act.jsonOfInfo != null)
        {
            if (act.jsonOfInfo["timedesc"] != null)
            {
                timedesc = act.jsonOfInfo["timedesc"].ToString();
            }
            if (act.jsonOfInfo["diamond_box"] != null)
            {
                diamondbox = act.jsonOfInfo["diamond_box"].ToUInt32();
            }
            if (act.jsonOfInfo["exchange_max"] != null)
            {
                exchangemax = act.jsonOfInfo["exchange_max"].ToUInt32();
            }
        }
        m_diamondBox = diamondbox;
        m_exchangeMax = exchangemax;

        //文字信息
        new FUILabel(UI_BK.GameObj, MCsv.Instance.Str("activity_time"), 10101815, new FVector2(3f - 136f - 3, 268f - 331f), UIWidget.Pivot.Center);

        if (timedesc != "")
        {
            new FUILabel(UI_BK.GameObj, timedesc, 10102315, new FVector2(3f - 25f - 3, 268f - 331), UIWidget.Pivot.Center);
        }

        new FUILabel(UI_BK.GameObj, string.Format(MCsv.Instance.Str("national_tip1"), exchangemax), 10101815, new FVector2(3f - 136f - 2, 268f - 371f), UIWidget.Pivot.Center);

        //兑换次数信息
        UI_ExchangeNum = new FUILabel(UI_BK.GameObj, string.Format("{0}/{1}", m_exchangeNum, exchangemax), 10102315, new FVector2(3f - 251f + 505f - 3, 268f - 371f), UIWidget.Pivot.Center);

        // Example with 50 per box and 120 coins: boxCount is 2 and left is 50 - 20 = 30. With
        // exactly 100 coins, left is 50, not 0, because the remainder is 0. RefreshUI repeats this
        // sum with the stored fields.
        uint boxCount = m_currentDiamond / diamondbox;
        uint left = diamondbox - m_currentDiamond % diamondbox;
        //多少个八戒币获得宝箱
        UI_ExchangeInfo = new FUILabel(UI_BK.GameObj, string.Format(MCsv.Instance.Str("national_tip2"), left), 10102015, new FVector2(3f - 136f - 2, 268f - 413f), UIWidget.Pivot.Center);

        //当前拥有的道具数量
        UI_ExistNum = new FUILabel(UI_BK.GameObj, string.Format(MCsv.Instance.Str("national_tip3"), boxCount), 10101815, new FVector2(3f - 25f - 2, 268f - 518f), UIWidget.Pivot.Center);

        //领取按钮
        UI_GetBox = new FUIButton(UI_BK.GameObj, 3073, MCsv.Instance.Str("national_get"), 11102315);
        UI_GetBox.LocalPosition = new Vector3(3f + 331, 268f - 509);
        UI_GetBox.LocalScal = new Vector3(156f,65f);
        UI_GetBox.AddEvent(FEventType.OnClick, OnGetBox);




        //主角界面
        FUIPanel FUI_RoleBk = new FUIPanel(UI_BK.GameObj, "bk", 9053);
        FUI_RoleBk.LocalPosition = new Vector3(3f - 302-3, 268f - 261f);
        FUI_RoleBk.LocalScal = new Vector3(278, 405);
        FUI_RoleBk.AddCollider();
        FUI_RoleBk.AddEvent(FEventType.OnDrag, OnDrag);

        new FUILabel(UI_BK.GameObj, MCsv.Instance.Str("all_fanshion"), 11102315, new FVector2(3f - 362f - 3, 268f - 468f));


        new FUIPanel(UI_BK.GameObj, "up_force", 16014).LocalPosition = new Vector3(3f - 231-3, 268f - 465f);
        new FUIPanel(UI_BK.GameObj, "combat", 1052).LocalPosition = new Vector3(3f - 359-3, 268f - 513);
        new FUIPanel(UI_BK.GameObj, "arrow", 10069).LocalPosition = new Vector3(3f - 234-3, 268f - 512);
  

        // Releases any actor left from an earlier build before a new one is made from the player's
        // role.
        if (mActor != null)
        {
            if (mActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            }
            mActor = null;
        }
        mActor = new EActor(MRole.Instance.eRole);


        //设置男女主角的形态
        uint avatarG = 0;
        uint avatarB = 0;
        // Both avatar rows are applied in turn. A nonzero part in the second row overrides the
        // first, and a zero part leaves what is already there.
        if (MRole.Instance.eRole.career == CareerType.Knight || MRole.Instance.eRole.career == CareerType.Runner)
        {
            ECsvAvatar avatarConfig;
            avatarG = 1131300051;
            avatarConfig = MCsv.Instance.Get<ECsvAvatar>(avatarG);
            SetAvatar(mActor, avatarConfig);

            avatarB = 1131300052;
            avatarConfig = MCsv.Instance.Get<ECsvAvatar>(avatarB);
            SetAvatar(mActor, avatarConfig);

        }
        else 
        {
            ECsvAvatar avatarConfig;
            avatarG = 1131400051;
            avatarConfig = MCsv.Instance.Get<ECsvAvatar>(avatarG);
            SetAvatar(mActor, avatarConfig);

            avatarB = 1131400052;
            avatarConfig = MCsv.Instance.Get<ECsvAvatar>(avatarB);
            SetAvatar(mActor, avatarConfig);
        }
        Vector2 vPos = new Vector2(3, -152);
        // The model is parented to the role panel, which has the collider and drag handler, so
        // OnDrag can rotate it.
        AssetManager<ActorManager>.Instance.UISpawn(mActor, FUI_RoleBk.transform, vPos);



        //【属性统计】 ---由于属性加成形态，在此实时对属性进行统一计算
        float[] fulladd = new float[17];
        // The 17 attribute slots are summed from both avatar rows, then passed with the player's
        // career to SCommon.CalcCombat to get the displayed combat value.
        if (avatarG != 0)
        {
            ECsvAvatar avatarConfig = MCsv.Instance.Get<ECsvAvatar>(avatarG);
            // After spawning, the body id is set from the first row and the head id from the
            // second.
            mActor.avatar.Body.id = avatarConfig.body;
       
            checkAndAddAttr(avatarConfig, fulladd);
        }

        if (avatarB != 0)
        {
            ECsvAvatar avatarConfig = MCsv.Instance.Get<ECsvAvatar>(avatarB);
            mActor.avatar.Head.id = avatarConfig.head;
      
            checkAndAddAttr(avatarConfig, fulladd);
        }


        int Combat = SCommon.CalcCombat((SCommon.Career)MRole.Instance.eActor.career, fulladd);
        UIFontSprite Fps = new UIFontSprite(UI_BK.GameObj, Combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        Fps.LocalPosition =  new Vector3(-311,-247);

        //----------男女主角造型 ----------end----




        RefreshUI();


    }

    /// <summary>
    /// Adds each of the row's three values into the slot named by its matching attr field; a row
    /// that names the same slot twice adds both values. Every attr index must fall within the array
    /// passed in.
    /// </summary>
    private void checkAndAddAttr(ECsvAvatar avatar, float[] attrs)
    {
        attrs[avatar.attr0] += avatar.value0;
        attrs[avatar.attr1] += avatar.value1;
        attrs[avatar.attr2] += avatar.value2;
    }

    /// <summary>
    /// Despawns the model only if it was spawned (xform set), despawns both effects and drops the
    /// label and button references.
    /// </summary>
    protected override void OnDestoryUI()
    {
        if (mActor != null)
        {
            if (mActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            }
            mActor = null;
        }

        if (ItemFx1 != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(ItemFx1);
            ItemFx1 = null;
        }
        if (ItemFx2 != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(ItemFx2);
            ItemFx2 = null;
        }
        UI_BK = null;
        UI_ExchangeNum = null;
        UI_ExchangeInfo = null;
        UI_ExistNum = null;
        UI_GetBox = null;
    }

    /// <summary>
    /// OnCreateUI must have run first, because this writes to the labels and the button created
    /// there.
    /// </summary>
    public void RefreshUI()
    {
        UI_ExchangeNum.text = string.Format("{0}/{1}", m_exchangeNum, m_exchangeMax);
        uint boxCount = m_currentDiamond / m_diamondBox;
        uint left = m_diamondBox - m_currentDiamond % m_diamondBox;
        UI_ExchangeInfo.text = string.Format(MCsv.Instance.Str("national_tip2"),left);
        UI_ExistNum.text = string.Format(MCsv.Instance.Str("national_tip3"), boxCount);
        // The coins-needed hint is hidden once the exchange count reaches the cap.
        if (m_exchangeNum < m_exchangeMax)
        {
            UI_ExchangeInfo.Active = true;
        }
        else
        {
            UI_ExchangeInfo.Active = false;
        }

        // Claiming needs at least one full box and an exchange count that does not equal the cap.
        if (boxCount <= 0 || m_exchangeNum == m_exchangeMax)
        {
            UI_GetBox.Enable = false;
        }
        else
        {
            UI_GetBox.Enable = true;
        }

        // Pops a short tip with the gain computed in Show. It appears on every refresh while
        // m_getNum is nonzero.
        if (m_getNum != 0)
        {
            UIErrorTips.Instance.CreateMessageWindow(string.Format(MCsv.Instance.Str("national_tip5"), m_getNum), false, 1.5f);
        }

    }

    private void OnDrag(object obj, object arg, object d)
    {
        // Horizontal drag turns the model about the vertical axis by -delta.x degrees.
        Vector2 delta = (Vector2)d;

        if (mActor != null && mActor.xform != null)
        {
            mActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }

    //类似CreateItemUI,但是添加了数字和特效
    private void CreateItemUIExt(GameObject parent, Vector3 pos,ECsvItem item, uint num, int index)
    {
        // Builds one reward slot at pos with a color background, the item icon, a count label and,
        // for index 1 or 2, an effect. It then adds the slot to UI_ItemGroup, which must already
        // exist. This local UI_BK hides the field of the same name.
        FUIPanel UI_BK = new FUIPanel(parent, "BK", UI_ItemBk[item["color"].ToInt() - 1]);
        UI_BK.LocalPosition = pos;
        UI_BK.LocalScal = new Vector3(95f, 95f);

        FUIButton UI_Item = new FUIButton(UI_BK.GameObj, item["icon"].ToInt(), 14502, 14503, "");
        UI_Item.MiddleSprite.Active = false;
        UI_Item.FrontSprite.Active = false;
        UI_Item.LocalScal = new Vector3(75, 75);
        UI_Item.BackSprite.LocalScal = new Vector3(95, 95);
        UI_Item.MiddleSprite.LocalScal = new Vector3(78, 78);

		if(index == 1)
		{
			ItemFx1 = AssetManager<FxManager>.Instance.ReqEasySpawn(75, new Vector3(0f, 0f, -20f), Vector3.zero, UI_BK.transform);
		}
		else if(index == 2)
		{
			ItemFx2 = AssetManager<FxManager>.Instance.ReqEasySpawn(75, new Vector3(0f, 0f, -20f), Vector3.zero, UI_BK.transform);
		}

        FUILabel UI_Num = new FUILabel(UI_BK.GameObj, num.ToString(), 10102315, new FVector2(38f, -28), UIWidget.Pivot.Right);
        UI_Num.LocalScal = new Vector3(20, 20);

        // The item id is passed as the event argument and read back in OnItemInfo_ext.
        UI_Item.AddEvent(FEventType.OnClick, OnItemInfo_ext, item.id);

        UI_ItemGroup.AddObject(UI_BK.GameObj);
    }

    private void OnItemInfo_ext(object obj, object args, object backargs)
    {
        // Unboxes the id registered on the click event and opens the item tips window with it.
        uint itemID = (uint)args;
        TipsSingleton<UIHerosoulMarketTips>.Instance.mItemid = itemID;
        TipsSingleton<UIHerosoulMarketTips>.Instance.CreateUI();
    }

    //关闭本窗口
    private void OnClose(object obj, object arg, object isPress)
    {
        DestoryUI();
    }
    //领取宝箱
    private void OnGetBox(object obj, object arg, object isPress)
    {
        // Only sends the request with argument 2; nothing on the panel changes here.
        LSingleton<CActivity>.Instance.GetNationalInfo(2);
    }

    //设置avatar
    private void SetAvatar(EActor eActor, ECsvAvatar line)
    {
        // Copies the row's head, body and weapon ids onto the actor, skipping any that are 0 so
        // earlier parts stay. The weapon and body levels are always copied from the player's own
        // actor.
        uint head = 0;
        uint body = 0;
        uint lefthand = 0;
        uint righthand = 0;

        head = line.head;
        body = line.body;
        lefthand = line.lefthand;
        righthand = line.righthand;

        if (head != 0)
            eActor.avatar.Head.id = head;

        if (body != 0)
            eActor.avatar.Body.id = body;

        if (lefthand != 0)
            eActor.avatar.LWeapon.id = lefthand;

        if (righthand != 0)
            eActor.avatar.RWeapon.id = righthand;

        //武器的等级
        eActor.avatar.RWeapon.level = MRole.Instance.eActor.avatar.RWeapon.level;
        eActor.avatar.LWeapon.level = MRole.Instance.eActor.avatar.LWeapon.level;
        eActor.avatar.Body.level = MRole.Instance.eActor.avatar.Body.level;
    }


	

}
