/*
 * Tips window that describes a fame hall honor. The caller sets info before CreateUI, OnCreateUI
 * builds the text and an enter button from the honor's table row, and closing clears info again.
 */
using CYDATO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public class UIFameHallTip : TipsSingleton<UIFameHallTip>
{
    public FameHallInfo info = null;

    protected override void OnCreateUI()
    {

        // Missing info or an unknown honorId leaves the window created but empty.
        if (info == null)
        {
            return;
        }

        ECsvFameHall fameCsv = null;
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(info.honorId, out fameCsv))
        {
            return;
        }

        GameObject tipObj = FUITool.AddEmptyObject(Center, "famehall_tip");
        FUIPanel tipsPanel = new FUIPanel(tipObj, "bk", 3070);
        tipsPanel.LocalScal = new Vector3(580, 338);

        StringBuilder content = new StringBuilder();
        // class_id 3 uses the forever text; every other class uses the temporary text, plus, when
        // oldId is nonzero, a tail formatted with oldNick.
        if (fameCsv.class_id == 3)
        {
            content.AppendFormat(LSingleton<MCsv>.Instance.Str("famehall_forever_tip"), fameCsv.honor_des);
        }
        else
        {
            content.AppendFormat(LSingleton<MCsv>.Instance.Str("famehall_temp_tip"), fameCsv.honor_des);
            if (info.oldId != 0)
            {
                content.AppendFormat(LSingleton<MCsv>.Instance.Str("famehall_tem_tail"), info.oldNick);
            }
        }

        FUILabel tipContent = new FUILabel(tipsPanel.GameObj, content.ToString(), 10102015, new FVector2(-182f, 30f), UIWidget.Pivot.Left);
        tipContent.MaxWidth = 500;

        FUIButton enterBtn = new FUIButton(tipsPanel.GameObj, 3073,
            LSingleton<MCsv>.Instance.Str("famehall_enter"), 11102315);
        enterBtn.LocalScal = new Vector3(195, 70);
        enterBtn.LocalPosition = new Vector3(0, -105);
        enterBtn.AddEvent(FEventType.OnClick, new FEventHandle(OnClick));
    }

    private void OnClick(object obj, object args, object backargs)
    {
        // When the fame hall function is not open, the click does nothing and the tip stays.
        if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.FameHall))
        {
            UIFameHall.Instance.CreateUI();
            DestoryUI();
        }
    }

    /// <summary>
    /// info is cleared here, so it has to be set again before each CreateUI.
    /// </summary>
    protected override void OnDestoryUI()
    {
        info = null;
    }
}
