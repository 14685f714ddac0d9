/*
 * Adds a back button in the bottom-left corner. If MGuild.mPanelType names a guild building, it
 * opens that building in UIGuildBuild. It then resets the type to Main, so a later open does not
 * reselect a building. Return moves to the previous scene before this UI is destroyed.
 */
using CYDATO;
using UnityEngine;
public class UIGuildMain : MainSingleton<UIGuildMain>
{
    protected FUIButton m_btnReturn = null;

    protected override void OnCreateUI()
    {
		FUIButton btn = FUI.OneSpriteButtonWidthId(BottomLeft,3059,new FVector4(220,56,140,50));
		FUISprite jinding = FUI.SpriteWithId(btn.GameObj,7037,UIWidget.Pivot.TopLeft);
		// Places the icon 50 units left of the button's centre and one unit in front of its back
		// sprite on z.
		jinding.transform.localPosition = new Vector3(-50,0,btn.BackSprite.transform.localPosition.z-1);
		FUI.Label(btn.GameObj, LSingleton<MCsv>.Instance.Str("back"),12102315);
		m_btnReturn = btn;

        m_btnReturn.AddEvent(FEventType.OnClick, Return, null);

        if (LSingleton<MGuild>.Instance.mPanelType == MGuild.GuildPanelType.Camp)
            UISingleton<UIGuildBuild>.Instance.SelectGuildBuild("Alliance_GuildCamp001");
        else if (LSingleton<MGuild>.Instance.mPanelType == MGuild.GuildPanelType.Altar)
            UISingleton<UIGuildBuild>.Instance.SelectGuildBuild("Alliance_GuildAltar001");
        else if (LSingleton<MGuild>.Instance.mPanelType == MGuild.GuildPanelType.Palace)
            UISingleton<UIGuildBuild>.Instance.SelectGuildBuild("Alliance_GuildPalace001");
        else if (LSingleton<MGuild>.Instance.mPanelType == MGuild.GuildPanelType.Castle)
            UISingleton<UIGuildBuild>.Instance.SelectGuildBuild("Alliance_GuildCastle001");

        LSingleton<MGuild>.Instance.mPanelType = MGuild.GuildPanelType.Main;
    }
	protected void Return( object obj, object arg, object isPress )
	{
		LUtil.Log("CScene.Instance.TransferScene+" + LSingleton<MScene>.Instance.PreScene.id.ToString());
		LSingleton<CScene>.Instance.TransferScene( LSingleton<MScene>.Instance.PreScene.id );
        DestoryUI();
	}
}
