/*
 * Shows a detail card for the equipment item held in mItem inside a vertical scroll group. The
 * card holds the icon and name coloured by rarity, the level, combat power, a ten-star row for the
 * star level, base attributes with strengthening bonuses, and socketed gems. Callers set the
 * public fields before building. mFlag decides whether the action buttons appear and how large the
 * scroll area is, and mOnlyShowBtnStarup hides the equip button. A press on the window runs
 * OnPressDestory, which opens a follow-up role or partner tips window chosen by mNext and
 * mNextArgs, then resets these fields to their defaults.
 */
using System;
using CYDATO;
using UnityEngine;

public class UIEquipmentTips : TipsSingleton<UIEquipmentTips>
{
    public enum CombatDir
    {
        equal,
        up,
        down
    }

    public enum Next
    {
        none,
        role,
        partner
    }

    /// <summary>
    /// Background sprite per item colour, indexed by color - 1. The first entry is never read,
    /// because the background is drawn only when color is above 1.
    /// </summary>
    public Int32[] ColorBg = new Int32[] { -1, 6034, 6035, 6036, 6037, 6038 };

    public EItem mItem = null;

    /// <summary>
    /// True shows the button row and shrinks the scroll area; it is reset to true after each press
    /// on the window.
    /// </summary>
    public bool mFlag = true;

    public bool mOnlyShowBtnStarup = false;

    /// <summary>
    /// Chooses which tips window a press on this one opens next; mNextArgs must then hold the
    /// EPlayer for it.
    /// </summary>
    public Next mNext = Next.none;

    public object mNextArgs = null;

    protected override void OnCreateUI()
    {
        //add event
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory);

        Vector3 screen = FUITool.GetScreenScal();
        FUISprite backGround = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(screen.x, screen.y, 0, 0));
        backGround.Alpha = 0.7f;

        // The thousands part of packageId picks the package. A value of 1 marks a fashion item,
        // which gets an equip button, and 3 adds an overlay on the icon; for example 1005 / 1000
        // is 1.
        bool isFashion = mItem.packageId / 1000 == 1;
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)mItem.typeId);

        Int32 color = item.color;
        Int32 part = SCommon.GetItemPart(mItem.typeId);
        LUtil.UseVariable(part);
        Int32 career = 0;
        if (SCommon.IsPartnerEquipment(mItem.typeId))
            career = (Int32)SCommon.Career.partner;
        else
            career = SCommon.GetItemCareer(mItem.typeId);
        LUtil.UseVariable(career);

        FUIPanel tipsPanel = new FUIPanel(Center, "tipsPanel", 5016);
        tipsPanel.LocalScal = new Vector3(627, 652, 1);

        GameObject rootObj = FUITool.AddEmptyObject(tipsPanel.GameObj, "rootObj");

        // With mFlag set, the scroll clip values are -135 and 460, leaving room for the button
        // row; without it they are -166 and 541.
        FUIScrollGroup sgroup = new FUIScrollGroup(rootObj, new Vector2(0, 175f), new Vector4(0, mFlag ? -135 : -166, 520, mFlag ? 460 : 541), new Vector2(0, 15), FUIScrollGroup.STYLE.VERTICLE, true);

        if (color > 1)
        {
            FUI.SpriteWithId(sgroup.GameObj, ColorBg[color - 1], UIWidget.Pivot.TopLeft, new FVector4(0, 0, 8.5f, 0));
        }

        // EQUIPMENT_BOTTOM is also indexed by color - 1, so item colours start at 1.
        FUIButton upSprite = FUI.TwoSpriteButtonWidthId(sgroup.GameObj, SCommon.EQUIPMENT_BOTTOM[color - 1], item.icon, new FVector4(0, 0, -200, 30));

        if (mItem.packageId / 1000 == 3)
        {
            FUI.SpriteWithId(upSprite.GameObj, 3108, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 30f, -30f));
        }

        FUILabel nameLabel = new FUILabel(sgroup.GameObj, item.name, 11111610, new FVector2(-130f, 70), UIWidget.Pivot.Center);
        nameLabel.color = CPackage.GetItemColor(item.color);

        //道具名称等级
        if (SConfig.IsEN())
            new FUILabel(sgroup.GameObj, item.lv.ToString() + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new FVector2(-35 + nameLabel.LocalScal.x, 70), UIWidget.Pivot.Center);
        else
            new FUILabel(sgroup.GameObj, item.lv.ToString() + LSingleton<MCsv>.Instance.Str("singleLvl"), 10102315, new FVector2(nameLabel.LocalPosition.x + nameLabel.LocalScal.x + 10, 70), UIWidget.Pivot.Center);

        //战力
        UIFontSprite btnCombat = new UIFontSprite(sgroup.GameObj, mItem.combat.ToString(), EFontSpriteStyle.HPGood, EFrontSprite.None, 0);
        btnCombat.SetVector2Pos(-90, 10);

        #region 星级星星
        FUILeftRowLayout lrl = new FUILeftRowLayout(sgroup.GameObj, "starlrl", new Vector3(-190, -70), new Vector2(7, 0), Direction.Up, false);

        Int32[] starUpSpriteId = new Int32[] { 3142, 3143, 3144, 3145, 3146, 3147, 3148 };

        // The star level splits into a tier roll = level / 10 and a count head = level % 10. Of
        // the ten stars, the first head use the sprite for tier roll, and the rest use the tier
        // below, or sprite 3069 when roll is 0. For example, level 23 gives three stars of
        // starUpSpriteId[2] and seven of starUpSpriteId[1], while level 5 gives five of [0] and
        // five of 3069. The seven-entry table covers tiers 0 to 6.
        int roll = mItem.level / 10;

        int head = mItem.level - roll * 10;

        int tempId = 3069;
        for (int i = 0; i < 10; i++)
        {
            int index = 0;
            if (i < head)
                index = roll;
            else
            {
                if (roll == 0)
                    index = -1;
                else
                    index = roll - 1;
            }

            if (index == -1)
                tempId = 3069;
            else
                tempId = starUpSpriteId[index];

            FUISprite star = FUISprite.Create(lrl.GameObj, tempId, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
            star.LocalScal = new Vector3(38f, 36f);
            lrl.Add(star);
        }

        lrl.Pivot = UIWidget.Pivot.TopLeft;
        lrl.SetVector2Pos(-250, -115);
        new FUILabel(sgroup.GameObj, LSingleton<MCsv>.Instance.Str("star_stage"), 11111710, new FVector2(-250, -55), UIWidget.Pivot.Center);
        new FUILabel(sgroup.GameObj, mItem.level.ToString() + LSingleton<MCsv>.Instance.Str("single_star"), 10102315, new FVector2(-175, -55), UIWidget.Pivot.Center);
        #endregion

        FUI.SpriteWithId(sgroup.GameObj, 5008, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -135));
        FUI.SpriteWithId(sgroup.GameObj, 5008, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -280));

        #region main Attribute ,like atk of Weapon

        new FUILabel(sgroup.GameObj, LSingleton<MCsv>.Instance.Str("base_attr"), 11111710, new FVector2(-250, -160), UIWidget.Pivot.Center);

        ECsvEquipment equipmentData = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)mItem.typeId);

        FVector2 pos = new FVector2(-250, -195);

        // Base attributes use columns b_typeN, b_valueN and s_valueN for N from 1 to b_num. The
        // bracketed bonus is s_value times the item level, truncated, so 1.5 at level 7 shows +10.
        for (int i = 0; i < equipmentData.b_num; i++)
        {
            SCommon.Attr attr = (SCommon.Attr)equipmentData["b_type" + (i + 1)].ToInt();
            float value = equipmentData["b_value" + (i + 1)].ToFloat();
            float strenthValue = equipmentData["s_value" + (i + 1)].ToFloat();

            FUILabel attrName = new FUILabel(sgroup.GameObj, LSingleton<MCsv>.Instance.Str(attr.ToString()) + ": ",
                10101815, pos, UIWidget.Pivot.Center);
            FUILabel attrValue = new FUILabel(sgroup.GameObj, ((Int32)value).ToString(),
                10102315, new FVector2(attrName.LocalPosition.x + attrName.LocalScal.x + 5, pos.Y), UIWidget.Pivot.Center);

            new FUILabel(sgroup.GameObj, "(+" + (Int32)(strenthValue * mItem.level) + ")",
                10111010, new FVector2(attrValue.LocalPosition.x + attrValue.LocalScal.x + 5, pos.Y), UIWidget.Pivot.Center);

            // After the first attribute of a pair, the position moves 250 to the right. After the
            // second, it returns to x -250 one 30-unit row lower, so index 2 lands at (-250,
            // -225).
            if ((i + 1) % 2 == 0)
                pos = new FVector2(-250, -195 - (i + 1) / 2 * 30);
            else
                pos += new FVector2(250, 0);
        }
        #endregion

        #region gem  Attribute

        //镶嵌宝石
        if (equipmentData.hole != 0)
        {
            new FUILabel(sgroup.GameObj, LSingleton<MCsv>.Instance.Str("StoneInlay"), 11111710, new FVector2(-250, -295), UIWidget.Pivot.Center);

            Int32[] gemColor = new Int32[] { 10111510, 10111010, 10111110, 10111210, 10111310, 10111410 };

            Vector3 gemPos = new Vector3(-230, -360);
            if (SConfig.IsEN())
                gemPos += new Vector3(0f, 30f);
            int curId = 0;
            // Hole keys 1 to 5 are read from mItem.holes. A missing key shows no slot, while a
            // value of 0 shows an empty slot labelled with the NotInlay text.
            for (int i = 1; i <= 5; i++)
            {
                Int32 id = 0;

                if (!mItem.holes.TryGetValue(i, out id))
                    continue;

                FUIButton gemContainer = new FUIButton(sgroup.GameObj, 3100, "");
                gemContainer.LocalPosition = gemPos;
                if (id != 0)
                {
                    ECsvItem gemItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)id);
                    int gemItemColor = gemItem.color;

                    ECsvEquipment gemEquip = LSingleton<MCsv>.Instance.Get<ECsvEquipment>((uint)id);
                    Int32 attrType = gemEquip.b_type1;
                    Int32 attrValue = (Int32)gemEquip.b_value1;

                    // The level shown is id % 10, so a gem id ending in 3 shows level 3. The
                    // attribute name is looked up with the attribute enum name plus ex.
                    String gemText = String.Format("{0}" + LSingleton<MCsv>.Instance.Str("singleLvl"), id % 10) + " " + LSingleton<MCsv>.Instance.Str(((SCommon.Attr)attrType) + "ex") + " +" + attrValue;

                    FUISprite gemSprite = FUISprite.Create(gemContainer.GameObj, gemItem.icon, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
                    gemSprite.transform.localPosition = new Vector3(0, 0, -19f);
                    gemSprite.LocalScal = new Vector3(41f, 40f);
                    // gemColor has six entries indexed by the gem's color - 1, so gem colours must
                    // run from 1 to 6.
                    new FUILabel(gemContainer.GameObj, gemText, gemColor[gemItemColor - 1], new FVector2(30, 0), UIWidget.Pivot.Center);
                }
                else
                {
                    new FUILabel(gemContainer.GameObj, LSingleton<MCsv>.Instance.Str("NotInlay"), 10102010, new FVector2(30, 0), UIWidget.Pivot.Center);
                }

                // The English layout is one column, stepping 40 down from a start 30 units higher.
                // Otherwise there are two columns: curId counts only the slots actually shown, so
                // skipped holes leave no gap, and every second slot starts a new row 55 lower.
                if (SConfig.IsEN())
                {
                    gemPos -= new Vector3(0, 40);
                }
                else
                {
                    if ((curId + 1) % 2 == 0)
                        gemPos = new Vector3(-230, -360 - (curId + 1) / 2 * 55);
                    else
                        gemPos += new Vector3(230, 0);
                }
                curId++;
            }
        }
        #endregion

        //按钮管理
        GameObject buttonObj = FUITool.AddEmptyObject(rootObj, "buttonObj");
        buttonObj.transform.localPosition = new Vector3(0, -250f, 0);

        if (mFlag)
        {
            Vector3 btnLocal = Vector3.zero;

            // A fashion item gets an equip button on the left, and the star-up button moves to x
            // 153; otherwise star-up sits alone at x 0. mOnlyShowBtnStarup suppresses the equip
            // button.
            if (!mOnlyShowBtnStarup)
            {
                if (isFashion)
                {
                    FUIButton changeBtn = new FUIButton(buttonObj, FButtonStyles.GreenBtn, LSingleton<MCsv>.Instance.Str("equipBtn"));
                    changeBtn.LocalPosition = new Vector3(-153, 0);
                    changeBtn.AddEvent(FEventType.OnClick, UISingleton<UIBaseSystem>.Instance.putOnEquipOnClick, mItem.packageId);
                    btnLocal.x = 153;
                }
            }

            FUIButton startBtn = new FUIButton(buttonObj, FButtonStyles.GreenBtn, LSingleton<MCsv>.Instance.Str("upLvlBtn"));
            startBtn.LocalPosition = btnLocal;
            // The tips instance itself is passed as the star-up handler's argument.
            startBtn.AddEvent(FEventType.OnClick, UISingleton<UIBaseSystem>.Instance.OnShowStarup, this);
        }
    }

    protected override void OnDestoryUI()
    {
        // Clears the star-up-only option, so the next display shows the full button set unless a
        // caller sets it again.
        mOnlyShowBtnStarup = false;
    }

    private void OnPressDestory(object obj, object args, object backargs)
    {
        // For role, mNextArgs is shown in the role tips. For partner, the partner tips is told to
        // lead back to the role tips for the same player, so one press chains the windows.
        switch (mNext)
        {
            case UIEquipmentTips.Next.role:
                {
                    EPlayer player = (EPlayer)mNextArgs;

                    TipsSingleton<UIRoleDetailTips>.Instance.mPlayer = player;
                    TipsSingleton<UIRoleDetailTips>.Instance.CreateUI();
                    break;
                }
            case UIEquipmentTips.Next.partner:
                {
                    //数据调入   仿照UIPartnerDetail
                    EPlayer player = (EPlayer)mNextArgs;

                    TipsSingleton<UIPartnerDetailTips>.Instance.mPlayer = player;
                    TipsSingleton<UIPartnerDetailTips>.Instance.mNext = UIPartnerDetailTips.Next.role;
                    TipsSingleton<UIPartnerDetailTips>.Instance.mNextArgs = player;
                    TipsSingleton<UIPartnerDetailTips>.Instance.CreateUI();
                    break;
                }
            default:
                break;
        }
        // Every field a caller sets is reset here, so each later display must set mNext,
        // mNextArgs, mFlag and mOnlyShowBtnStarup again.
        mNext = Next.none;
        mNextArgs = null;
        mFlag = true;
        mOnlyShowBtnStarup = false;
    }
}
