/*
 * Builds a modal tip panel for one hero-soul stage: a dimmed backdrop, the stage's enemy lineup
 * read from CSV stage data, the player's deployed souls with health bars, and buttons to change
 * the lineup or start the fight. Show records the stage index, which the layout lookups and the
 * button handlers all read. The setup button passes the same index on to UIHerosoulStageTips2. The
 * fight button counts filled deploy slots and then refuses, asks for confirmation through a hint
 * window, or calls CHerosoulStage.ReqFight. Stages below the current progress index are drawn as
 * cleared, and their fight button gets no click handler.
 */
using System;
using CYDATO;
using UnityEngine;

public class UIHerosoulStageTips1 : TipsSingleton<UIHerosoulStageTips1>
{
    /// <summary>
    /// Stage index shown by this panel; it keys mSoulStages and is compared against mCurIndex to
    /// decide the cleared look.
    /// </summary>
    private uint mIndex = 0;

    public void Show(uint index)
    {
        // OnCreateUI reads mIndex while building labels and lookups, so it is assigned before
        // CreateUI is called.
        mIndex = index; 
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory , null , null);

        // The black backdrop is sized from the screen scale so the 0.7 alpha dimming covers the
        // view behind the tip.
        Vector3 vec = FUITool.GetScreenScal();
        FUISprite backgroundBlack = FUI.SpriteWithId(this.Center, 5010, UIWidget.Pivot.Center, new FVector4(vec.x, vec.y, 0f, 0f));
        backgroundBlack.Alpha = 0.7f;

        FUIPanel tips = new FUIPanel(Center, "tips", 3070);
        tips.LocalScal = new Vector3(790, 590);
        {
            tips.AddCollider();
            FUIPanel back = new FUIPanel(tips.GameObj, "back", 5004);
            back.LocalScal = new Vector3(715, 490);
            back.LocalPosition = new Vector3(0, -18);
            {
                // The title formats the raw stage index into the soul_stage26 text.
                FUILabel label0 = new FUILabel(back.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("soul_stage26"), mIndex), 10101815 , new FVector2(-5, 258), UIWidget.Pivot.Center);
                MHerosoulStage.StageInfo stage = LSingleton<MHerosoulStage>.Instance.mSoulStages[mIndex];
			ECsvHerosoulStage csvSoulStage = LSingleton<MCsv>.Instance.Get<ECsvHerosoulStage>(stage.id , true);
                FUIButton desc = new FUIButton(back.GameObj, 3059, LSingleton<MCsv>.Instance.Str("soul_stage27"), 10101315);
                desc.BackSprite.LocalScal = new Vector3(95, 35);
                desc.LocalPosition = new Vector3(-250, 210);
                {


                    Vector3 originPos = new Vector3(-248, 124);
                    // Enemy slots come from CSV columns soul1..soul4 with matching lv1..lv4, and a
                    // slot is skipped when its soul field is null. Because the x offset uses i, a
                    // skipped slot leaves an empty column; slot 3, for example, sits at -248 +
                    // 166.5 * 2 = 85.
                    for (uint i = 1; i <= 4; i++)
                    {
                        if (csvSoulStage["soul" + i] != null)
                        {
                            int sid = csvSoulStage["soul" + i].ToInt32();
                            int lv = csvSoulStage["lv" + i].ToInt32();
                            int combat = LSingleton<CHerosoul>.Instance.GetCombat(sid, lv);
					ECsvRoleAttr selfAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)sid , true);
                            // Max health grows linearly with level, for example hpmax 1000 with
                            // hpmax_step 50 at level 10 gives 1000 + 50 * 10 = 1500.
                            uint hpMax = (uint)(selfAttr["hpmax"].ToInt32() + selfAttr["hpmax_step"].ToInt32() * lv);
                            uint hp = 0;
                            if (!stage.hpMap.TryGetValue(1, out hp))
                                hp = hpMax;
					// The actor row is found by integer division of the soul id, so 12345 becomes
					// 123 and its icon is used.
					ECsvActor csvActor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)sid / 100, true);


                            FUIPanel iconParent = new FUIPanel(back.GameObj, "soul"+i, 5004);
                            iconParent.LocalPosition = new Vector3(originPos.x + 166.5f * (i - 1), originPos.y);
                            iconParent.LocalScal = new Vector3(155, 140);
                            {
                                FUIButton iconBg = new FUIButton(iconParent.GameObj, csvActor.ico, 3100, lv.ToString(), 10102315);
                                iconBg.BackSprite.LocalScal = iconBg.BackSprite.LocalScal * 0.7f;
                                iconBg.MiddleSprite.LocalPosition = new Vector3(24, -17);
                                iconBg.Label.LocalPosition = new Vector3(24, -17);
                                iconBg.LocalPosition = new Vector3(0, 28);
                                // On a cleared stage the icon background sprite is hidden.
                                if (mIndex < LSingleton<MHerosoulStage>.Instance.mCurIndex)
                                    iconBg.BackSprite.Enable = false; 
                                // The name font is picked by star rating minus one, so star must
                                // be at least 1 and no greater than the length of FONTS.
                                FUILabel label1 = new FUILabel(iconBg.GameObj, selfAttr.name, UIHerosoulEx.FONTS[selfAttr.star - 1], new FVector2(0, -48.5f), UIWidget.Pivot.Center);
                                FUILabel label2 = new FUILabel(iconBg.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("soul_stage28"), combat), 10101815, new FVector2(-61, -74.5f), UIWidget.Pivot.Left);
                            }
                        }
                        
                    }

                    FUIButton button2 = new FUIButton(back.GameObj, 3059, LSingleton<MCsv>.Instance.Str("soul_stage29"), 10101715);
                    button2.BackSprite.LocalScal = new Vector3(95, 35);
                    button2.LocalPosition = new Vector3(-250, 18.5f);

                    originPos = new Vector3(-248, -76);
                    // Player slots are read from mSoulStageOn by keys 1 to 4, and an id of 0 means
                    // the slot is empty. The parent panel is created in every case, so empty slots
                    // still keep their column.
                    for (uint i = 1; i <= 4; i++)
                    {
                        uint soulID = LSingleton<MHerosoulStage>.Instance.mSoulStageOn[i];
                        FUIPanel iconParent = new FUIPanel(back.GameObj, "soul"+i.ToString(), 5004);
                        iconParent.LocalPosition = new Vector3(originPos.x + 166.5f * (i - 1), originPos.y);
                        iconParent.LocalScal = new Vector3(155, 155);
                        if (soulID != 0)
                        {
                            Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[(int)soulID];
                            // A curhp of -1 leaves the slot blank, with no icon or health bar.
                            if (soul.curhp != -1)
                            {
						ECsvRoleAttr selfAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soul.id , true);
                                uint hpMax = (uint)(selfAttr["hpmax"].ToInt32() + selfAttr["hpmax_step"].ToInt32() * soul.level);
                                uint hp = (uint)soul.curhp;
						ECsvActor csvActor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)soul.id / 100 , true);

                                FUIButton iconBg = new FUIButton(iconParent.GameObj, csvActor.ico, 3100, soul.level.ToString(), 10102315);
                                iconBg.BackSprite.LocalScal = iconBg.BackSprite.LocalScal * 0.7f;
                                iconBg.MiddleSprite.LocalPosition = new Vector3(24, -17);
                                iconBg.Label.LocalPosition = new Vector3(24, -17);
                                iconBg.LocalPosition = new Vector3(0, 34);

                                FUILabel label1 = new FUILabel(iconBg.GameObj, selfAttr.name , UIHerosoulEx.FONTS[selfAttr.star - 1], new FVector2(0, -48.5f), UIWidget.Pivot.Center);
                                FUILabel label2 = new FUILabel(iconBg.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("soul_stage28"), soul.combat), 10101815, new FVector2(-61, -74.5f), UIWidget.Pivot.Left);
                                FUISprite hpBack = FUISprite.Create(iconBg.GameObj, 2037, null);
                                hpBack.LocalPosition = new Vector3(0, -95);
                                hpBack.LocalScal = new Vector3(130, 13);
                                FUISprite hpFill = FUISprite.Create(iconBg.GameObj, 2039, null);
                                hpFill.LocalPosition = new Vector3(0, -95);
                                hpFill.LocalScal = new Vector3(130, 13);
                                hpFill.Type = UISprite.Type.Filled;
                                hpFill.FillDirection = UISprite.FillDirection.Horizontal;
                                // The bar fill is current over max health, so 750 of 1500 fills
                                // half the bar.
                                hpFill.FillAmount = (float)hp / hpMax;
                            }
                        }
                    }

                    FUISprite downLine = FUISprite.Create(back.GameObj, 10082, new FVector2(8, 30));
                    downLine.LocalScal = new Vector3(downLine.LocalScal.x * 0.8f, downLine.LocalScal.y);
                }
                // Opens the lineup setup tip for this same stage index.
                FUIButton button = new FUIButton(back.GameObj, 3075, 3072, LSingleton<MCsv>.Instance.Str("soul_stage30"), 11102315);
                button.LocalPosition = new Vector3(-228, -199);
                button.AddEvent(FEventType.OnClick, OnSetupSoul, null);

                FUIButton send = new FUIButton(back.GameObj , 3075 , 3072 , LSingleton<MCsv>.Instance.Str("soul_stage13") , 11102315);
                send.LocalPosition = new Vector3(228 , -199);
                // Only stages at or beyond the current progress index get the fight handler; for
                // cleared ones the button's middle sprite is hidden instead.
                if (mIndex < LSingleton<MHerosoulStage>.Instance.mCurIndex)
                    send.MiddleSprite.Active = false;
                else
                    send.AddEvent(FEventType.OnClick, OnFight, null);
            }
        }
    }

    void OnSetupSoul(System.Object obj, System.Object args, System.Object backargs)
    {
        TipsSingleton<UIHerosoulStageTips2>.Instance.Show(mIndex);
    }

    void OnFight(System.Object obj, System.Object args, System.Object backargs)
    {
        // Once progress reaches index 40 and that stage's open flag is 1, the soul_stage14 message
        // is shown and no fight is requested.
        if (LSingleton<MHerosoulStage>.Instance.mCurIndex >= 40 && LSingleton<MHerosoulStage>.Instance.mSoulStages[LSingleton<MHerosoulStage>.Instance.mCurIndex].open == 1)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage14"), false, 1.5f);
            return;
        }

        uint i = 0;
        // Counts deploy slots that hold a nonzero soul id to decide how the fight starts.
        foreach (uint stageonKey in LSingleton<MHerosoulStage>.Instance.mSoulStageOn.Keys)
        {
            uint soulid = LSingleton<MHerosoulStage>.Instance.mSoulStageOn[stageonKey];
            if (soulid != 0)
                i++;
        }
        // With no soul deployed only the soul_stage15 message appears; a full lineup of 4 fights
        // at once; 1 to 3 souls first ask for confirmation through the hint window. A count above
        // 4 does nothing.
        if (i == 0)
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage15"), true, 1.5f);
        }
        else if (i == 4)
        {
            LSingleton<CHerosoulStage>.Instance.ReqFight();
        }
        else if (i < 4)
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("soul_stage39"), OnConfirmFight, null);
    }
    

    void OnConfirmFight(System.Object obj, System.Object args, System.Object backargs)
    {
        // The hint window returns its choice boxed as a bool in backargs, and the fight is
        // requested only when that value is false.
        bool bret = (bool)backargs;
        if (bret == false)
        {
            LSingleton<CHerosoulStage>.Instance.ReqFight();
        }
    }

    protected override void BeforeDestoryUI()
    {
        // Only the base cleanup runs; this panel adds no teardown steps of its own.
        base.BeforeDestoryUI();
    }

    protected override void OnDestoryUI()
    {

    }

    void OnPressDestory(System.Object obj, System.Object args, System.Object backargs)
    {
    }
}
