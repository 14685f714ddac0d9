/*
 * Builds a modal battle-log popup with a dimmed full-screen cover, a panel and a vertical scroll
 * group. The group gets one text line per entry in the qualifying model's log list, formatted from
 * a template picked by the entry's type. A line gets an up or down arrow sprite only when its rank
 * moved. OnReport asks the qualifying controller to play a report back and then closes the popup,
 * but only when the callback reports success.
 */
using System;
using UnityEngine;
using CYDATO;

/// <summary>
/// 
/// 查看战报
/// 
/// 这是Tips级别的控件，俗称弹窗
/// 
/// </summary>

public class UIQualifyingLog : TipsSingleton<UIQualifyingLog>
{
    private FUIPanel mBasePanel = null;
    private FUISprite mBaseCover = null;

    /// <summary>
    /// Four templates are read from the string table when the instance is built; logType 1 picks
    /// the first, so every logType must lie in 1..4.
    /// </summary>
    private string[] mLogFormat = {
        LSingleton<MCsv>.Instance.Str("QualifyingText5"),
        LSingleton<MCsv>.Instance.Str("QualifyingText6"), 
        LSingleton<MCsv>.Instance.Str("QualifyingText7"), 
        LSingleton<MCsv>.Instance.Str("QualifyingText8")
        };

    protected override void OnCreateUI()
    {
        //添加半透明遮罩
        var screenScal = FUITool.GetScreenScal();
        mBaseCover = FUI.SpriteWithId(this.Center, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0f, 0f));
        mBaseCover.Alpha = .7f;

        mBasePanel = new FUIPanel(this.Center, "tipsPanel", 3070);
        mBasePanel.LocalScal = new Vector3(684f, 428f);

        FUIScrollGroup group = new FUIScrollGroup(mBasePanel.GetAnchor(UIWidget.Pivot.Center), new Vector2(-150, 215), new Vector4(141.4f, -220, 645, 380),
            new Vector2(5, 5), FUIScrollGroup.STYLE.VERTICLE, true);

        Vector3 pos = new Vector3(-130, -55);

        for (int i = 0; i < LSingleton<MQualifying>.Instance.mLogs.Count; i++)
        {
            var log = LSingleton<MQualifying>.Instance.mLogs[i];

            DateTime time = LUtil.UnixTime2DateTime(log.time);
            // Hour and minute are zero-padded by hand, so 9:05 gives "09" and "05"; the target and
            // rank fill the last two format slots.
            var logString = string.Format(mLogFormat[log.logType - 1], time.Hour < 10 ? "0" + time.Hour : time.Hour + "", time.Minute < 10 ? "0" + time.Minute : time.Minute + "", log.target, log.rank);
            FUILabel label = new FUILabel(group.GameObj, logString, 11101610, new FVector2(pos.x, pos.y), UIWidget.Pivot.Left);
            Vector3 scal = FUITool.GetObjScal(label.transform.gameObject);
            int upOrDown = 0;
            if (log.dir == RankDir.Up)
                upOrDown = 10070;
            else if (log.dir == RankDir.Down)
                upOrDown = 10069;

            if (upOrDown != 0)
                FUISprite.Create(group.GameObj, upOrDown, new FVector2(scal.x - 100, pos.y), UIWidget.Pivot.Center);
            // Lines start at y -55 and each later line sits 55 units lower, so the third line is
            // at -165.
            pos += new Vector3(0, -55);
        }
    }

    /// <summary>
    /// 战报回放成功回调
    /// </summary>
    public void OnReport(object obj, object args, object backargs)
    {
        // backargs carries success as a bool and args the report id as a uint; on failure the
        // popup stays open.
        if ((bool)backargs)
        {
            uint id = (uint)args;
            //播放回放返回的数据~
            Debug.Log(id.ToString());

            LSingleton<CQualifying>.Instance.PlayerbackReport(id);

            DestoryUI();
        }
    }

    protected override void OnDestoryUI()
    {

    }
}
