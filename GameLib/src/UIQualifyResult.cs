/*
 * Shows the end-of-match popup for a qualifying bout. Show stores win or loss and builds the
 * window, which reports military exploits from the WIN or LOSE table row, scaled by the VIP rate,
 * and counts down from 10. OnYes is attached to both the sure button's press and the panel's
 * update event. Its backargs decide whether a call advances the countdown or quits the stage at
 * once.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
public class UIQualifyResult : TipsSingleton<UIQualifyResult> 
{
    /// <summary>
    /// Row ids in the military exploits table for the win and loss rewards.
    /// </summary>
    public static uint WIN = 100000u;
    public static uint LOSE = 100001u;
    private FUIPanel mTipsPanel = null;
    private FUILabel mTimeLabel = null;
    private bool mResult = false;
    private int callTimes = 0; //倒计时
    /// <summary>
    /// 角斗士胜利失败回调
    /// </summary>
    public void Show(bool result)
    {
        mResult = result;
        CreateUI();
    }

    protected override void OnCreateUI()
    {
        Vector3 vBackScal = FUITool.GetScreenScal();
        FUISprite blackSprite = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(vBackScal.x, vBackScal.y, 0f, 0f));
        blackSprite.Alpha = 0.7f;
        blackSprite.AddCollider();
        mTipsPanel = new FUIPanel(Center, "tips", 5009);
        mTipsPanel.LocalScal = new Vector3(475, 260);
        mTipsPanel.AddCollider();
        
        Dictionary<uint, ECsvBase> dicCsvBaseQual = MCsv.Instance.GetDict<ECsvMilitaryExploits>();
        int Militaryexploits = 0;
        string Resultbbs;
        float rate = CVip.Instance.GetRate(MVip.VIP_PRIVILEGE.QUALIFY_SCORE_RATE);
        // A zero rate is replaced by 1, so the base value is shown unscaled instead of as 0.
        if (rate == 0)
        {
            rate = 1;
        }
        if (mResult)
        {
            Militaryexploits = (dicCsvBaseQual[WIN] as ECsvMilitaryExploits).Militaryexploits;
            // The product is truncated: a base of 15 at rate 1.5 gives 22.
            Militaryexploits = (int)(Militaryexploits * rate);
            Resultbbs = string.Format(MCsv.Instance.Str("QualifyResultSuccess"), Militaryexploits.ToString());
        }
        else
        {
            Militaryexploits = (dicCsvBaseQual[LOSE] as ECsvMilitaryExploits).Militaryexploits;
            Militaryexploits = (int)(Militaryexploits * rate);
            Resultbbs = string.Format(MCsv.Instance.Str("QualifyResultFail"), Militaryexploits.ToString());
        }
        FUILabel tipsLabel = new FUILabel(mTipsPanel.GameObj, Resultbbs
            , 11101610, new FVector2(0, 55), UIWidget.Pivot.TopLeft);
        mTimeLabel = new FUILabel(mTipsPanel.GameObj, String.Format(MCsv.Instance.Str("QualifyResultText"), "10")
            , 11101610, new FVector2(0, 8), UIWidget.Pivot.TopLeft);
        FUIButton btnMakeTeam = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("sure"), 12101612);
        btnMakeTeam.LocalPosition = new Vector3(0, -65);
        btnMakeTeam.AddEvent(FEventType.OnPress, OnYes, null);
        FUITool.AddEvent(mTipsPanel.GameObj, FEventType.OnUpdate, OnYes, null);
        // Resetting here restarts the countdown each time the popup is rebuilt.
        callTimes = 0;
    }
    // 点击确定或每1000ms回调
    public void OnYes(object obj, object args, object backargs)
    {
        // A null backargs is a countdown tick: after three ticks the label reads 7, and the tenth
        // tick quits the stage. A boolean false quits at once, and true does nothing.
        if (backargs == null)
        {
            callTimes++;//倒计时秒数++
            mTimeLabel.text = String.Format(MCsv.Instance.Str("QualifyResultText"), (10 - callTimes).ToString());
            if (callTimes == 10)
            {
                LSingleton<CScene>.Instance.QuitStage();
            }
        }
        else if (backargs != null && (bool)backargs == false)
        {
            LSingleton<CScene>.Instance.QuitStage();
        }
    }
    protected override void OnDestoryUI()
    {
    }
}
