/*
 * Builds a modal panel that recommends one piece of gear. Show stores the id in mEquipID and then
 * builds the window. OnCreateUI reads that id to fill in the tip text, the attribute lines and the
 * price, and to show a rotatable preview of the player's character wearing the recommended pieces.
 * mActor holds that preview from one build until the next build or OnDestoryUI, and both of these
 * release it. The buy button leads to OnBuyEquip, which asks for confirmation in a hint window
 * whose answer reaches OnConfirmBuy.
 */
using System.Text;
using CYDATO;
using UnityEngine;

internal class UIEquipRecommend : TipsSingleton<UIEquipRecommend>
{
    /// <summary>
    /// Preview model shown in the role panel, or null when no window is built; it is despawned
    /// before the reference is dropped.
    /// </summary>
    private EActor mActor = null;

    /// <summary>
    /// Avatar table id set by Show; zero stops the build right after the two backdrop panels are
    /// created.
    /// </summary>
    private uint mEquipID = 0;

    public void Show(uint equipId)
    {
        // A zero id is rejected with an error log and leaves the previous mEquipID untouched.
        if (equipId != 0)
        {
            mEquipID = equipId;
            CreateUI();
        }
        else
        {
            LUtil.LogError("----------recommend equip id is not right-----------------" + equipId);
        }
    }

    protected override void OnCreateUI()
    {
        Vector3 screen = FUITool.GetScreenScal();
        //遮罩
        FUIPanel backPanel = new FUIPanel(Center, "back_ground", 5010);
        backPanel.Alpha = 0.7f;
        backPanel.LocalScal = new Vector3(screen.x, screen.y);

        //背景块
        FUIPanel contentPanel = new FUIPanel(Center, "back_panel", 3070);
        contentPanel.LocalScal = new Vector3(601, 626);

        // This check runs after the mask and content panels already exist, so a zero id leaves
        // those two panels on screen with nothing in them.
        if (mEquipID == 0)
        {
            LUtil.LogError("----------recommend equip id is not right-----------------" + mEquipID);
            return;
        }

        ECsvAvatar equipData = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(mEquipID);

        //特训提升
        FUILabel tip1Label = new FUILabel(contentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equip_recommend_tip1"), 12101315, new FVector2(-5.1f, 213.11f), UIWidget.Pivot.Center);

        //推荐属性
        FUILabel tip2Label = new FUILabel(contentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equip_recommend_tip2"), 12102315, new FVector2(136.3f, 214), UIWidget.Pivot.Center);

        //您可以获得XX钻石
        StringBuilder diaNum = new StringBuilder();
        // The price text is the cost followed by the localized diamond word, and it is appended
        // after the tip text behind a colour tag.
        diaNum.Append(equipData.cost);
        diaNum.Append(LSingleton<MCsv>.Instance.Str("Shop_Diamond"));
        FUILabel tip3Label = new FUILabel(contentPanel.GameObj,
            LSingleton<MCsv>.Instance.Str("equip_recommend_tip3") + " [3cdc6a]" + diaNum, 10102315, new FVector2(30, 126.5f), UIWidget.Pivot.Center);

        FUIPanel cuttingLine = new FUIPanel(contentPanel.GameObj, "line", 5008);
        cuttingLine.LocalScal = new Vector3(300, 4);
        cuttingLine.LocalPosition = new Vector3(116, 171);

        //属性附加效果替换
        FUIPanel bkPanel = new FUIPanel(contentPanel.GameObj, "up_attr", 3059);
        bkPanel.LocalScal = new Vector3(212, 36);
        bkPanel.LocalPosition = new Vector3(105.1f, 172 - 99.3f);

        FUILabel attr0Label = new FUILabel(bkPanel.GameObj, LSingleton<MCsv>.Instance.Str("equip_recommend_tip5"), 10101715, new FVector2(0, 0), UIWidget.Pivot.TopLeft);

        //属性附加效果替换
        SCommon.Attr attr;
        int value;
        FVector2 attrPos = new FVector2(46, 28.2f);
        FVector2 addPos = new FVector2(0, -36);

        // Up to four attributes come from columns attr0..attr3 and value0..value3. The loop stops
        // at the first zero value, so later slots are never read; for example value0 = 120 and
        // value1 = 0 gives a single line. Each line sits 36 units below the one before it,
        // starting at y 28.2, and the value is cast to int, so 12.7 shows as 12.
        for (int i = 0; i < 4; i++)
        {
            if (equipData["value" + i].ToInt() == 0)
            {
                break;
            }
            attr = (SCommon.Attr)equipData["attr" + i].ToInt();
            value = (int)equipData["value" + i].ToFloat();

            new FUILabel(contentPanel.GameObj, LSingleton<MCsv>.Instance.Str(attr.ToString()) + ":[ffffff]" + value, 10101815, attrPos, UIWidget.Pivot.Center);
            attrPos += addPos;
        }

        new FUILabel(contentPanel.GameObj, equipData.cost.ToString(), 10102315, new FVector2(103, -137.7f), UIWidget.Pivot.Right);
        FUIPanel dianmondPanel = new FUIPanel(contentPanel.GameObj, "diamond", 3023);
        dianmondPanel.LocalPosition = new Vector3(139, -135);
        new FUILabel(contentPanel.GameObj, LSingleton<MCsv>.Instance.Str("equip_recommend_tip6"), 10102015, new FVector2(268, -261.8F), UIWidget.Pivot.Right);

        // Only rows whose access field is zero get a buy button; other rows show the price with no
        // way to buy here.
        if (equipData.access == 0)
        {
            FUIButton okBtn = new FUIButton(contentPanel.GameObj, 3073, LSingleton<MCsv>.Instance.Str("Shop_Buy"), 11111511);
            okBtn.LocalPosition = new Vector3(114, -200);
            okBtn.LocalScal = new Vector3(136, 68);

            //购买按钮
            okBtn.AddEvent(FEventType.OnClick, OnBuyEquip, mEquipID);
        }

        //背景
        FUIPanel actorPanel = new FUIPanel(contentPanel.GameObj, "role_bk", 9053);
        actorPanel.LocalScal = new Vector3(270, 407);
        actorPanel.LocalPosition = new Vector3(-144.5f, 23);
        // The collider lets the background receive drag events, which OnDrag turns into rotation
        // of the preview.
        actorPanel.AddCollider();
        actorPanel.AddEvent(FEventType.OnDrag, OnDrag);

        // Any preview left from an earlier build is released before a new one is made, so
        // rebuilding replaces the model instead of adding a second one. Despawn is only requested
        // while the model still has a transform.
        if (mActor != null)
        {
            if (mActor.xform != null)
            {
                AssetManager<ActorManager>.Instance.ReqDespawn(mActor);
            }
            mActor = null;
        }
        mActor = new EActor(LSingleton<MRole>.Instance.eRole);

        //换成推荐装备
        uint headId = 0, bodyId = 0, leftHandId = 0, righthandId = 0;

        headId = equipData.head;
        bodyId = equipData.body;
        leftHandId = equipData.lefthand;
        righthandId = equipData.righthand;

        //如果没有配置则使用武将原来的装备
        headId = headId == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Head.id : headId;
        bodyId = bodyId == 0 ? LSingleton<MRole>.Instance.eActor.avatar.Body.id : bodyId;
        leftHandId = leftHandId == 0 ? LSingleton<MRole>.Instance.eActor.avatar.LWeapon.id : leftHandId;
        righthandId = righthandId == 0 ? LSingleton<MRole>.Instance.eActor.avatar.RWeapon.id : righthandId;

        mActor.avatar.Head.id = headId;
        mActor.avatar.Body.id = bodyId;
        mActor.avatar.LWeapon.id = leftHandId;
        mActor.avatar.RWeapon.id = righthandId;

        // Upgrade levels are copied from the current gear for the right weapon, left weapon and
        // body; no head level is set here.
        mActor.avatar.RWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.RWeapon.level;
        mActor.avatar.LWeapon.level = LSingleton<MRole>.Instance.eActor.avatar.LWeapon.level;
        mActor.avatar.Body.level = LSingleton<MRole>.Instance.eActor.avatar.Body.level;

        Vector2 pos = new Vector2(3, -174f);
        AssetManager<ActorManager>.Instance.UISpawn(mActor, actorPanel.transform, pos);
    }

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
    }

    /// <summary>
    /// 点击购买装备
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    void OnBuyEquip(object obj, object args, object backargs)
    {
        // args is the uint id bound to the button in OnCreateUI. The cost comes from the avatar
        // row, and the display name comes from the item row with the same id.
        uint equipId = (uint)args;
        ECsvAvatar equipData = LSingleton<MCsv>.Instance.Get<ECsvAvatar>(equipId);
        ECsvItem itemData = LSingleton<MCsv>.Instance.Get<ECsvItem>(equipId);

        // The confirmation is shown only when the diamond balance covers the cost, and it carries
        // equipId through to OnConfirmBuy; otherwise this method does nothing more.
        if (SCommon.MoneyCostEnough(SCommon.Money.diamond, (int)equipData.cost))
        {
            UIHintWindow.Instance.CreateHintWindow(
               string.Format(LSingleton<MCsv>.Instance.Str("SuitText23"), equipData.cost, itemData.name),
               OnConfirmBuy, equipId);
        }
    }

    /// <summary>
    /// 是否确认购买(购买 推荐装备按钮)
    /// </summary>
    public void OnConfirmBuy(object obj, object args, object backargs)
    {
        // backargs carries the hint window's answer; false means the player declined, and nothing
        // is bought.
        if (!(bool)backargs) return;
        uint equipId = (uint)args;
        LSingleton<CEquipment>.Instance.FashionBuy(equipId);
        DestoryUI();
    }

    /// <summary>
    /// 是否前往充值
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="backargs"></param>
    public void OnGoRecharge(object obj, object args, object backargs)
    {
        // The VIP window opens and this panel closes only after a true answer in backargs.
        if (!(bool)backargs) return;
        UIVip.Instance.Show();
        DestoryUI();
    }
    /// <summary>
    /// 拖拽
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="arg"></param>
    /// <param name="d">拖拽增量</param>
    private void OnDrag(object obj, object arg, object d)
    {
        Vector2 delta = (Vector2)d;
        if (mActor != null && mActor.xform != null)
        {
            // Rotation is about the world up axis by the negated horizontal drag, so a 10 unit
            // drag to the right turns the model by -10 degrees.
            mActor.xform.Rotate(Vector3.up, -delta.x);
        }
    }
}
