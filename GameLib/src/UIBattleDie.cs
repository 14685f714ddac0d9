using System;
using UnityEngine;
using CYDATO;

/// <summary>
/// 角色阵亡界面: shown when the role dies in a stage (ExtraEventQueue Relive). It counts down
/// MBattle.dieCD (Fight.ClockTick calls Refresh), asks the server to revive the role, or leaves
/// the stage. CFight.OnRelive closes it.
/// </summary>
public class UIBattleDie : UISingleton<UIBattleDie>
{
    private FUIPanel mTipsPanel = null;
    private FUILabel mTimeLabel = null;

    protected override void OnCreateUI()
    {
        Vector3 vBackScal = FUITool.GetScreenScal();
        FUISprite blackSprite = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.TopLeft, new FVector4(vBackScal.x, vBackScal.y, 0f, 0f));
        blackSprite.Alpha = 0.5f;
        blackSprite.AddCollider();
        mTipsPanel = new FUIPanel(Center, "tips", 5009);
        mTipsPanel.LocalScal = new Vector3(475, 260);
        mTipsPanel.AddCollider();

        new FUILabel(mTipsPanel.GameObj, MCsv.Instance.Str("battle_die_tips"), 11101610, new FVector2(0, 70), UIWidget.Pivot.Center);
        mTimeLabel = new FUILabel(mTipsPanel.GameObj, "", 11101610, new FVector2(0, 20), UIWidget.Pivot.Center);

        FUIButton btnRelive = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("battle_die_relive"), 12101612);
        btnRelive.LocalPosition = new Vector3(-110, -65);
        btnRelive.AddEvent(FEventType.OnClick, OnRelive);

        FUIButton btnQuit = new FUIButton(mTipsPanel.GameObj, 3072, MCsv.Instance.Str("battle_die_quit"), 12101612);
        btnQuit.LocalPosition = new Vector3(110, -65);
        btnQuit.AddEvent(FEventType.OnClick, OnQuit);

        Refresh();
    }

    /// <summary>
    /// Shows the seconds left of the death countdown; at 0 the role is revived.
    /// </summary>
    public void Refresh()
    {
        if (mTimeLabel == null || mTimeLabel.GameObj == null)
            return;
        int cd = LSingleton<MBattle>.Instance.DieCD;
        mTimeLabel.text = MCsv.Instance.Str("battle_die_time", Math.Max(cd, 0).ToString());
        if (cd <= 0 && LSingleton<MBattle>.Instance.IsNeedDieCD)
        {
            ReqRelive();
        }
    }

    /// <summary>
    /// Fills the name and description labels of another window with the item's table row.
    /// </summary>
    public void OnCurrentItem(uint itemId, FUILabel itemName, FUILabel itemTips)
    {
        ECsvItem item = LSingleton<MCsv>.Instance.Get<ECsvItem>(itemId);
        if (item == null)
            return;
        if (itemName != null)
            itemName.text = item.name;
        if (itemTips != null)
            itemTips.text = item.tips;
    }

    void OnRelive(object obj, object args, object backargs)
    {
        ReqRelive();
    }

    void OnQuit(object obj, object args, object backargs)
    {
        DestoryUI();
        LSingleton<CScene>.Instance.QuitStage();
    }

    void ReqRelive()
    {
        LSingleton<CFight>.Instance.ReqRelive(LSingleton<MRole>.Instance.eActor.id);
    }

    protected override void OnDestoryUI()
    {
        mTipsPanel = null;
        mTimeLabel = null;
    }
}
