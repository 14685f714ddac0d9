/*
 * Shows one skip button at (525, 300) on the window parent; clicking it transfers to scene 1000
 * through CScene.
 */
using CYDATO;

public class UISkip : ErrorSingleton<UISkip>
{
    protected override void OnCreateUI()
    {
        FUIButton BtnSkip = new FUIButton(WindowParent, FButtonStyles.Btn_3072, LSingleton<MCsv>.Instance.Str("skip"), 11111710);
        BtnSkip.SetVector2Pos(525f, 300f);
        BtnSkip.AddEvent(FEventType.OnClick, OnSkip);
    }

    private void OnSkip(object ReceiveObj, object Arguments, object backArg)
    {
        LSingleton<CScene>.Instance.TransferScene(1000);
    }
}
