/*
 * Shows a modal reward popup for the purgatory row held in mCsvPurgatory, which the caller sets
 * before CreateUI; OnDestoryUI clears it. The popup lists the row's title, its reward items and
 * the remaining battle count. Its team button sends an enter request for that row. Clicks on the
 * dimmed backdrop go to OnPressTipsBase.
 */
using System;
using UnityEngine;
using CYDATO;
class UIPurgatoryShowReward : UISingleton<UIPurgatoryShowReward>
{
    public ECsvPurgatory mCsvPurgatory = null;
    protected override void OnDestoryUI()
    {
        mCsvPurgatory = null;
    }
    protected override void OnCreateUI()
    { 
        ShowReward(mCsvPurgatory);
     
    }
    void ShowReward(ECsvPurgatory csvPurgatory)
    { 
        // Without a row the window closes itself right after being created.
        if (csvPurgatory == null)
        {
            LUtil.LogWarning("purgatory show reward failed, csv is nil");
            DestoryUI();
            return;
        }
         
        Vector3 vBackScal = FUITool.GetScreenScal();
        FUISprite blackSprite = FUI.SpriteWithId(WindowParent, 5010, UIWidget.Pivot.TopLeft, new FVector4(vBackScal.x, vBackScal.y, 0f, 0f));
        blackSprite.Alpha = 0.6f;
        FUITool.AddEvent(WindowParent, FEventType.OnClick, OnPressTipsBase, null);
        
        FUIButton bg = new FUIButton(WindowParent, 3070, "", -1);
        bg.LocalScal = new Vector3(500, 600, 1);
        bg.AddCollider();
        FUI.SpriteWithId(WindowParent, 5004, UIWidget.Pivot.TopLeft, new FVector4(430, 320, 0, 17));
        FUI.SpriteWithId(WindowParent, 5006, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 180));

        FUI.Label(WindowParent, csvPurgatory.title + csvPurgatory.limit_lv, 11101715, UIWidget.Pivot.TopLeft, new FVector2(0, 218));

        FUI.Label(WindowParent, MCsv.Instance.Str("Purgatoty_reward"), 11101715, UIWidget.Pivot.TopLeft, new FVector2(0, 150));


        // reward_id holds item ids separated by '|'; entries that fail to parse are skipped and
        // take no grid slot.
        string[] itemStrArray = csvPurgatory.reward_id.Split('|');
        int i = 0;
        foreach (string itemString in itemStrArray)
        {
            uint itemid = 0;
            if (uint.TryParse(itemString, out itemid) == false)
                continue;

            // Items fill a three-column grid 130 units apart: the fifth item, i = 4, lands at x =
            // -130 + 1*130 = 0, y = 70 - 1*130 = -60.
            CYDATOEx.ButtonItem(itemid, WindowParent, new Vector2(-130 + i % 3 * 130, 70 - i / 3 * 130));
            i++;

        }


        FUI.Label(WindowParent, MCsv.Instance.Str("Purgatoty_left_times") + LSingleton<MMakePurgatory>.Instance.RemainCnt + "/" + LSingleton<MMakePurgatory>.Instance.MaxBattleCount, 10131810, UIWidget.Pivot.Center, new FVector2(-195, -167));

        FUIButton btnMakeTeam = new FUIButton(WindowParent, 3072, MCsv.Instance.Str("zuduiqianwang"), 11102315);
        btnMakeTeam.LocalPosition = new Vector3(0, -230);
        btnMakeTeam.AddEvent(FEventType.OnClick, OnClickMakeTeam);
         
    }
    void OnClickMakeTeam(object ReceiveObj, object Arguments, object backArg)
    {
        // The stored row is non-null whenever this button exists, since a null row closes the
        // window before the button is built.
        LSingleton<CMakePurgatory>.Instance.PPurgatoryReqEnter(mCsvPurgatory.id);
    }
}
