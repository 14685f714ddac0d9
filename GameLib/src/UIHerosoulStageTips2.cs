/*
 * Builds a full-screen tips window for choosing which package souls go into four stage slots, then
 * sends put-on, take-down and fight requests and redraws one slot when told the result. OnCreateUI
 * lays out a horizontally scrolling row of package souls and the four slot buttons, and fills a
 * slot through CreateDetailObj when MHerosoulStage.mSoulStageOn holds a nonzero value for it.
 * Clicking a living soul calls OnOp, which asks CHerosoulStage to take it down or to put it into
 * the first empty slot. RefreshUI then rebuilds only the affected slot. Closing, returning or
 * pressing the window background all reopen UIHerosoulStageTips1 with the stored index.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDATO;


/// <summary>
/// Show must be used to open the window, because it records mIndex before CreateUI runs; that index
/// is only handed back to UIHerosoulStageTips1 when the window is left.
/// </summary>
public class UIHerosoulStageTips2 : TipsSingleton<UIHerosoulStageTips2> {
    /// <summary>
    /// Tells RefreshUI whether a slot gained a soul (PUTON: marker shown, details drawn) or lost
    /// one (TAKEDOWN: marker hidden, slot left empty).
    /// </summary>
    public enum Op {
        PUTON,
        TAKEDOWN,
    }

    uint mIndex = 0;
    /// <summary>
    /// Package buttons keyed by soul.pos; only souls with curhp above zero are added, so RefreshUI
    /// never touches buttons of souls at zero hp.
    /// </summary>
    Dictionary<uint, FUIButton> mPackageSoulBtn = new Dictionary<uint, FUIButton>();
    /// <summary>
    /// One button per stage slot; array index i matches key i + 1 in mSoulStageOn.
    /// </summary>
    FUIButton[] mOnSoulBtns = new FUIButton[4];
    FUIPanel mTipsPanel = null;
    FUIPanel mBackPanel = null;

    /// <summary>
    /// Slot captions indexed 0..3, with slots 1 and 2 sharing one string and slots 3 and 4 another;
    /// the lookups run when the instance is constructed.
    /// </summary>
    string[] mOnText = new string[]{ 
        LSingleton<MCsv>.Instance.Str("soul_stage6"), 
        LSingleton<MCsv>.Instance.Str("soul_stage6"), 
        LSingleton<MCsv>.Instance.Str("soul_stage7"), 
        LSingleton<MCsv>.Instance.Str("soul_stage7") };

    /// <summary>
    /// Header prefix written before the soul name in a filled slot, paired the same way as mOnText.
    /// </summary>
    string[] mOnPosText = new string[]{ 
        LSingleton<MCsv>.Instance.Str("soul_stage8"),
        LSingleton<MCsv>.Instance.Str("soul_stage8"),
        LSingleton<MCsv>.Instance.Str("soul_stage9"),
        LSingleton<MCsv>.Instance.Str("soul_stage9") };


    /// <summary>
    /// Position of slot 1; each further slot sits 279 to the right, so slot 4 is at x = -417 + 3 *
    /// 279 = 420.
    /// </summary>
    Vector3 mOnPos = new Vector3(-417, -40);
    GameObject mSlideRoot = null;
    /// <summary>
    /// Length of the scroll tween used by OnRefItems.
    /// </summary>
    float duration = 0.2f;

    public void Show(uint index) {
        mIndex = index;
        CreateUI();
    }

    protected override void OnCreateUI() {
        // Pressing anywhere on the window parent goes through OnPressDestory and reopens the first
        // tips window.
        FUITool.AddEvent(WindowParent, FEventType.OnPress, OnPressDestory, null);
        Vector3 scal = FUITool.GetScreenScal();
        FUISprite cover1 = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(scal.x, scal.y, 0, 0));
        cover1.Alpha = 0.7f;
        mTipsPanel = new FUIPanel(Center, "tips", 5015);
        mTipsPanel.LocalScal = new Vector3(1275, 720);
        mTipsPanel.AddCollider();

        FUIButton close = new FUIButton(mTipsPanel.GameObj, 3222, "", -1);
        close.LocalPosition = new Vector3(605, 320);
        close.AddEvent(FEventType.OnClick, OnClose);

        mBackPanel = new FUIPanel(mTipsPanel.GameObj, "back", 5004);
        mBackPanel.LocalScal = new Vector3(1200, 620);
        mBackPanel.LocalPosition = new Vector3(0, -18);

        //1. 创建背包的当前所有武魂Icon
        FUIScrollGroup slide = new FUIScrollGroup(mBackPanel.GetAnchor(UIWidget.Pivot.Center),
            new Vector2(0, 215), new Vector4(0, 0, 855, 175), new Vector2(0, 0), FUIScrollGroup.STYLE.HORIZONTAL, true);
        // Souls with curhp -1 are left out; living souls come first and souls at zero hp follow,
        // each group ordered by combat from highest to lowest.
        List<Soul> liveSoul = new List<Soul>();
        List<Soul> deadSoul = new List<Soul>();
        foreach (var info in LSingleton<MHerosoul>.Instance.mSoulPackage.Values) {
            Soul soul = info;
            if (soul.curhp == -1) {
                continue;
            } else {
                if (soul.curhp == 0)
                    deadSoul.Add(soul);
                else
                    liveSoul.Add(soul);
            }
        }
        liveSoul.Sort((Soul s1, Soul s2) => {
            // Arguments are compared in reverse so higher combat sorts first.
            return s2.combat.CompareTo(s1.combat);
        });
        deadSoul.Sort((Soul s1, Soul s2) => {
            return s2.combat.CompareTo(s1.combat);
        });
        liveSoul.AddRange(deadSoul);


        mSlideRoot = FUITool.AddEmptyObject(slide.GameObj, "panBase");
        int index = 0;
        // Entry n is placed at x = -340 + 168 * n, so the fifth entry (n = 4) lands at 332; index
        // counts only the souls actually shown.
        Vector3 baseBtnPos = new Vector3(-340, 0);
        foreach (var info in liveSoul) {
            Soul soul = info;
            if (soul.curhp == -1) {
                continue;
            } else {
                int combat = LSingleton<CHerosoul>.Instance.GetCombat(soul.id, soul.level);
                ECsvRoleAttr roleAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soul.id);
                // Max hp grows linearly with level: hpmax + hpmax_step * level, e.g. 1000 + 50 *
                // 10 = 1500; the green bar fill below is curhp divided by this.
                uint maxhp = (uint)(roleAttr["hpmax"].ToInt32() + roleAttr["hpmax_step"].ToInt32() * soul.level);
                uint curhp = (uint)soul.curhp;
                // The actor row is looked up by the soul id divided by 100 with integer division,
                // so ids 10301 and 10399 share one row and icon.
                ECsvActor actor = LSingleton<MCsv>.Instance.Get<ECsvActor>((uint)soul.id / 100);

                FUIPanel panRoot = new FUIPanel(mSlideRoot, "soul" + index, 5004);
                panRoot.LocalPosition = new Vector3(baseBtnPos.x + 168 * index, baseBtnPos.y);
                panRoot.LocalScal = new Vector3(155, 150);

                FUIButton btn = new FUIButton(panRoot.GameObj, actor.ico, 3100, 3108, soul.level.ToString(), 10102315);
                btn.BackSprite.LocalScal = btn.BackSprite.LocalScal * 0.8f;
                btn.MiddleSprite.LocalPosition = new Vector3(37, -28);
                btn.FrontSprite.LocalPosition = new Vector3(-40, 20);
                btn.Label.LocalPosition = new Vector3(37, -28);
                btn.LocalPosition = new Vector3(0, 23.5f);
                // The front sprite marks a soul already on stage; it stays visible only when some
                // slot in mSoulStageOn holds this soul's pos.
                if (!LSingleton<MHerosoulStage>.Instance.mSoulStageOn.ContainsValue((uint)soul.pos)) {
                    btn.FrontSprite.Active = false;
                }

                // The font is picked by star rating, so star must be at least 1 to index FONTS.
                new FUILabel(btn.GameObj, roleAttr.name, UIHerosoulEx.FONTS[roleAttr.star - 1], new FVector2(0, -60), UIWidget.Pivot.Center);

                FUISprite blackProLabel = FUISprite.Create(btn.GameObj, 2037, null);
                blackProLabel.LocalPosition = new Vector3(0, -82); blackProLabel.LocalScal = new Vector3(130, 13);
                FUISprite greenProLabel = FUISprite.Create(btn.GameObj, 2036, null);
                greenProLabel.LocalPosition = new Vector3(0, -82); greenProLabel.LocalScal = new Vector3(130, 13);
                greenProLabel.Type = UISprite.Type.Filled;
                greenProLabel.FillDirection = UISprite.FillDirection.Horizontal;
                // For curhp 750 of maxhp 1500 the bar fills to 0.5.
                greenProLabel.FillAmount = (float)curhp / (float)maxhp;

                // Souls at zero hp get their background disabled and no click handler, so they
                // cannot be put on and are not stored in mPackageSoulBtn.
                if (soul.curhp == 0) {
                    btn.BackSprite.Enable = false;
                } else {
                    mPackageSoulBtn[(uint)soul.pos] = btn;
                    btn.AddEvent(FEventType.OnClick, OnOp, (uint)soul.pos);
                }
                index++;
            }
        }
        slide.AddObject(mSlideRoot);
        // Scroll arrows are created only for more than five entries. The right limit is the
        // negative of how far the content width exceeds the 855-wide view, e.g. content 1200 wide
        // gives -345.
        if (index > 5) {
            itemsLeftPos = Vector3.zero;
            itemsRightPos = new Vector3(-(FUITool.GetObjScal(mSlideRoot).x - 855), 0, 0);
            FUIButton btnLeft = FUI.OneSpriteButtonWidthId(Center, 3062, new FVector4(0, 0, -470, 190));
            btnLeft.AddEvent(FEventType.OnPress, OnLeft, mSlideRoot);
            FUIButton btnRight = FUI.OneSpriteButtonWidthId(Center, 3063, new FVector4(0, 0, 470, 190));
            btnRight.AddEvent(FEventType.OnPress, OnRight, mSlideRoot);
        }

        //显示已经上阵的武魂
        new FUILabel(mBackPanel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage10"), 11101815,
            new FVector2(-570, -25), UIWidget.Pivot.Center).MaxWidth = 10;

        //2. 创建已经上阵的武魂
        for (int i = 0; i < 4; i++) {
            // Slot buttons are rebuilt with this same layout in RefreshUI, so both places must
            // stay in step.
            mOnSoulBtns[i] = new FUIButton(mBackPanel.GameObj, 13003, mOnText[i], 10101015);
            mOnSoulBtns[i].LocalPosition = new Vector3(mOnPos.x + (279) * i, mOnPos.y);
            mOnSoulBtns[i].LocalScal = new Vector3(mOnSoulBtns[i].LocalScal.x * 0.9f, mOnSoulBtns[i].LocalScal.y * 0.7f);
            mOnSoulBtns[i].Label.LocalPosition = new Vector3(0, -152);
            // Zero marks an empty slot; keys 1..4 are read directly, so all four must exist in
            // mSoulStageOn.
            if (LSingleton<MHerosoulStage>.Instance.mSoulStageOn[(uint)(i + 1)] != 0) {
                //已经上阵
                CreateDetailObj(i);
            }
        }

        FUISprite.Create(mBackPanel.GameObj, 5008, new FVector2(0, -230)).LocalScal = new Vector3(1000, 7);

        new FUILabel(mBackPanel.GameObj, LSingleton<MCsv>.Instance.Str("soul_stage11"), 10102315,
            new FVector2(0, -267), UIWidget.Pivot.Center);

        FUIButton back = new FUIButton(mBackPanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("soul_stage12"), 11102315);
        back.BackSprite.LocalScal = new Vector3(155, 65);
        back.LocalPosition = new Vector3(-472, -272);
        back.AddEvent(FEventType.OnClick, OnReturn);

        FUIButton fight = new FUIButton(mBackPanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("soul_stage13"), 11102315);
        fight.BackSprite.LocalScal = new Vector3(155, 65);
        fight.LocalPosition = new Vector3(472, -272);
        fight.AddEvent(FEventType.OnClick, OnFight);
    }

    /// <summary>
    /// Fills slot i (0-based) with the soul stored under key i + 1: the caption is hidden and a
    /// header, hp, combat and two skill rows are added. The stored value is used as the key into
    /// mSoulPackage, the same value package buttons compare with soul.pos.
    /// </summary>
    void CreateDetailObj(int i) {
        mOnSoulBtns[i].Label.Active = false;
        uint sid = LSingleton<MHerosoulStage>.Instance.mSoulStageOn[(uint)(i + 1)];
        Soul soul = LSingleton<MHerosoul>.Instance.mSoulPackage[(int)sid];
        FUIPanel head = new FUIPanel(mOnSoulBtns[i].GameObj, "head", 3059);
        head.LocalScal = new Vector3(220, 60);
        head.LocalPosition = new Vector3(0, 139);
        new FUILabel(head.GameObj, mOnPosText[i] + " :", 11101815, new FVector2(-78, 0), UIWidget.Pivot.Center);
        new FUILabel(head.GameObj, soul.name, UIHerosoulEx.mHerosoulFonts[soul.star], new FVector2(-38.5f, 0), UIWidget.Pivot.Left);

        ECsvRoleAttr roleAttr = LSingleton<MCsv>.Instance.Get<ECsvRoleAttr>((uint)soul.id);
        // Here hp is computed with floats and truncated, and curhp is clamped to maxhp so the
        // label never shows more than the maximum.
        uint maxhp = (uint)(roleAttr["hpmax"].ToFloat() + roleAttr["hpmax_step"].ToFloat() * soul.level);
        uint curhp = (uint)soul.curhp;
        if (curhp > maxhp) {
            curhp = maxhp;
        }
        new FUILabel(mOnSoulBtns[i].GameObj, LSingleton<MCsv>.Instance.Str("hpex") + " :", 10101815,
            new FVector2(-83, 94), UIWidget.Pivot.Center);
        new FUILabel(mOnSoulBtns[i].GameObj, string.Format("{0}/{1}", curhp, maxhp), 10102315,
            new FVector2(-47.5f, 94), UIWidget.Pivot.Left);

        int combat = LSingleton<CHerosoul>.Instance.GetCombat(soul.id, soul.level);
        new FUILabel(mOnSoulBtns[i].GameObj,
            LSingleton<MCsv>.Instance.Str("force") + " :", 10101815, new FVector2(-83, 62), UIWidget.Pivot.Center);
        new FUILabel(mOnSoulBtns[i].GameObj, combat.ToString(), 10102315,
                    new FVector2(-47.5f, 62), UIWidget.Pivot.Left);
        FUISprite.Create(mOnSoulBtns[i].GameObj, 5008, new FVector2(0, 40)).LocalScal = new Vector3(220, 7);

        new FUILabel(mOnSoulBtns[i].GameObj, LSingleton<MCsv>.Instance.Str("herosoul_text18"),
            15101815, new FVector2(-74, 18.5f), UIWidget.Pivot.Center);


        // A nonzero skill id shows its icon and level description (skill row by id / 100, level
        // row by the full id); zero shows a placeholder sprite instead.
        if (soul.skill != 0) {
            ECsvSkill skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)soul.skill / 100);
            ECsvSkillLv skillLv = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>((uint)soul.skill);
            string str = skillLv.desc;
            if (string.IsNullOrEmpty(str))
                str = "无";
            FUIButton se = new FUIButton(mOnSoulBtns[i].GameObj, 12015, skill.ico, str, 15102315);
            se.LocalPosition = new Vector3(-96.5f, -34);
            se.BackSprite.LocalPosition = new Vector3(20, 0);
            se.BackSprite.LocalScal = se.BackSprite.LocalScal * 0.7f;
            se.MiddleSprite.LocalPosition = new Vector3(20, 0);
            se.MiddleSprite.LocalScal = se.MiddleSprite.LocalScal * 0.7f;
            se.Label.Pivot = UIWidget.Pivot.Left;
            // English builds move the label further right and set its text scale to 16.
            if (SConfig.IsEN()) {
                se.Label.LocalPosition = new Vector3(80, 0);
                se.Label.LocalScal = new Vector3(16, 16);
            } else
                se.Label.LocalPosition = new Vector3(69, 0);
            se.Label.MaxWidth = 149;
        } else {
            FUISprite add = FUISprite.Create(mOnSoulBtns[i].GameObj, 12017, new FVector2(-74, -30));
            add.LocalScal = add.LocalScal * 0.7f;
        }


        new FUILabel(mOnSoulBtns[i].GameObj, LSingleton<MCsv>.Instance.Str("herosoul_text19"), 15101815, new FVector2(-74, -85.5f), UIWidget.Pivot.Center);

        // The second skill row repeats the first layout for skillex, 102 units lower.
        if (soul.skillex != 0) {
            ECsvSkill skill = LSingleton<MCsv>.Instance.Get<ECsvSkill>((uint)soul.skillex / 100);
            ECsvSkillLv skillLv = LSingleton<MCsv>.Instance.Get<ECsvSkillLv>((uint)soul.skillex);
            string str = skillLv.desc;
            if (string.IsNullOrEmpty(str))
                str = "无";
            FUIButton se = new FUIButton(mOnSoulBtns[i].GameObj, 12015, skill.ico, str, 15102315);
            se.LocalPosition = new Vector3(-96.5f, -136);
            se.BackSprite.LocalPosition = new Vector3(20, 0);
            se.BackSprite.LocalScal = se.BackSprite.LocalScal * 0.7f;
            se.MiddleSprite.LocalPosition = new Vector3(20, 0);
            se.MiddleSprite.LocalScal = se.MiddleSprite.LocalScal * 0.7f;
            se.Label.Pivot = UIWidget.Pivot.Left;
            if (SConfig.IsEN()) {
                se.Label.LocalPosition = new Vector3(80, 0);
                se.Label.LocalScal = new Vector3(16, 16);
            } else
                se.Label.LocalPosition = new Vector3(69, 0);
            se.Label.MaxWidth = 149;
        } else {
            FUISprite add = FUISprite.Create(mOnSoulBtns[i].GameObj, 12017, new FVector2(-74, -136));
            add.LocalScal = add.LocalScal * 0.7f;
        }
    }

    /// <summary>
    /// Scroll limits for mSlideRoot, set in OnCreateUI only when the arrows are created: x 0 on the
    /// left and the negative overflow width on the right.
    /// </summary>
    Vector3 itemsLeftPos;
    Vector3 itemsRightPos;
    const float itemsPressStep = 170f;
    /// <summary>
    /// Press plays a button animation; release moves the content 170 units toward the left limit.
    /// </summary>
    void OnLeft(object obj, object arg, object isPress) {
        if (!(bool)isPress)
            OnRefItems((GameObject)arg, itemsLeftPos, itemsRightPos, itemsPressStep);
        else {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
        }
    }

    /// <summary>
    /// Same as OnLeft but with a negative step, moving toward the right limit.
    /// </summary>
    void OnRight(object obj, object arg, object isPress) {
        if (!(bool)isPress)
            OnRefItems((GameObject)arg, itemsLeftPos, itemsRightPos, -itemsPressStep);
        else {
            FUITool.UIAnimation(((FUIButton)obj).transform, 7);
        }
    }

    /// <summary>
    /// Moves the content root by step, clamps it to the limits and tweens over duration. A positive
    /// step applies only while x is below leftPos.x, a negative one only while x is above
    /// rightPos.x. Example: x = -100 and step 170 gives 70, clamped to 0.
    /// </summary>
    public void OnRefItems(GameObject panelBase, Vector3 leftPos, Vector3 rightPos, float step) {
        Transform tra = panelBase.transform;
        Vector3 local = tra.localPosition;
        float posx;
        if (local.x < leftPos.x && step > 0) {
            posx = local.x + step;
            if (posx > leftPos.x)
                posx = leftPos.x;
            local.x = posx;
            TweenPosition.Begin(panelBase, duration, local);
        }
        if (local.x > rightPos.x && step < 0) {
            posx = local.x + step;
            if (posx < rightPos.x)
                posx = rightPos.x;
            local.x = posx;
            TweenPosition.Begin(panelBase, duration, local);
        }
    }

    void OnClose(object obj, object args, object backargs) {
        UIHerosoulStageTips1.Instance.Show(mIndex);
    }

    void OnReturn(object obj, object args, object backargs) {
        UIHerosoulStageTips1.Instance.Show(mIndex);
    }

    void OnFight(object obj, object args, object backargs) {
        // Fighting is refused with message soul_stage14 when mCurIndex is at least 40 and that
        // stage entry has open equal to 1.
        if (LSingleton<MHerosoulStage>.Instance.mCurIndex >= 40)
            if (LSingleton<MHerosoulStage>.Instance.mSoulStages[LSingleton<MHerosoulStage>.Instance.mCurIndex].open == 1) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage14"), false);
            return;
        }
        // Counts filled slots: none shows an error, four sends the fight request directly, and
        // fewer asks for confirmation first.
        uint count = 0;
        foreach(uint uid in LSingleton<MHerosoulStage>.Instance.mSoulStageOn.Keys) {
            if (LSingleton<MHerosoulStage>.Instance.mSoulStageOn[uid] != 0)
                count++;
        }
        if (count == 0) {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage15"), true);
        } else if(count == 4) {
            LSingleton<CHerosoulStage>.Instance.ReqFight();
        } else if (count < 4)
            ErrorSingleton<UIHintWindow>.Instance.CreateHintWindow(LSingleton<MCsv>.Instance.Str("soul_stage39"), OnConfirmFight);
    }

    void OnConfirmFight(object obj, object args, object backargs) {
        // The request is sent only when the hint window passes false as backargs.
        if (!(bool)backargs) {
            LSingleton<CHerosoulStage>.Instance.ReqFight();
        }
    }

    /// <summary>
    /// args is the clicked soul's pos. If a slot holds it, a take-down is requested for the first
    /// matching key; otherwise a put-on is requested for the lowest empty slot 1..4, or
    /// soul_stage16 is shown when all four are full. Nothing is redrawn here; slots change when
    /// RefreshUI is called.
    /// </summary>
    void OnOp(object obj, object args, object backargs) {
        uint pos = (uint)args;
        if (LSingleton<MHerosoulStage>.Instance.mSoulStageOn.ContainsValue(pos)) {
            foreach (uint pi in LSingleton<MHerosoulStage>.Instance.mSoulStageOn.Keys) {
                if (LSingleton<MHerosoulStage>.Instance.mSoulStageOn[pi] == pos) {
                    LSingleton<CHerosoulStage>.Instance.ReqTakedown(pi);
                    break;
                }
            }
        } else {
            //穿上。先找到一个位置，然后穿上
            for(uint pi=1;pi<=4;pi++) {
                if(LSingleton<MHerosoulStage>.Instance.mSoulStageOn[pi] == 0) {
                    LSingleton<CHerosoulStage>.Instance.ReqPuton(pos, pi);
                    return;
                }
            }
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("soul_stage16"), true);
        }
    }

    /// <summary>
    /// Redraws slot index (1..4) after a put-on or take-down of the soul at pos. It returns when
    /// either panel is gone and does nothing when pos has no package button. The old slot is
    /// destroyed at once and rebuilt as in OnCreateUI, with details added only for PUTON.
    /// </summary>
    public void RefreshUI(Op op, uint pos, uint index) {
        if (mTipsPanel == null || mTipsPanel.GameObj == null)
            return;
        if (mBackPanel == null || mBackPanel.GameObj == null)
            return;

        if (mPackageSoulBtn.ContainsKey(pos)) {
            FUIButton btn = mPackageSoulBtn[pos];
            btn.FrontSprite.Active = op == Op.TAKEDOWN ? false : true;   //箭头 false表示“未上阵”
            if (mOnSoulBtns[index - 1] != null && mOnSoulBtns[index - 1].GameObj != null)
                GameObject.DestroyImmediate(mOnSoulBtns[index - 1].GameObj);
            mOnSoulBtns[index - 1] = new FUIButton(mBackPanel.GameObj, 13003, mOnText[index - 1], 10101015);
            mOnSoulBtns[index - 1].LocalPosition = new Vector3(mOnPos.x + (279) * (index - 1), mOnPos.y);
            mOnSoulBtns[index - 1].LocalScal = new Vector3(mOnSoulBtns[index - 1].LocalScal.x * 0.9f, mOnSoulBtns[index - 1].LocalScal.y * 0.7f);
            mOnSoulBtns[index - 1].Label.LocalPosition = new Vector3(0, -152);
            if (op == Op.PUTON) {
                //已经上阵
                CreateDetailObj((int)index - 1);
            }
        }
    }

    protected override void BeforeDestoryUI() {

    }

    protected override void OnDestoryUI() {
    }

    /// <summary>
    /// Background press leaves the same way as close and return.
    /// </summary>
    void OnPressDestory(object obj, object args, object backargs) {
        UIHerosoulStageTips1.Instance.Show(mIndex);
    }

}
