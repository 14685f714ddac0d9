/*
 * Builds a tips window from a background sprite scaled to the screen at 0.8 alpha, an 800 by 577
 * panel sprite, a centred title and left-aligned rule text wrapped at 720, with both strings
 * looked up in MCsv.
 */
using CYDATO;
using Pivot = UIWidget.Pivot;


public class UIWingTips : TipsSingleton<UIWingTips>
{
	#region 私有成员

	protected override void OnCreateUI()
	{
		var bg = FUI.SpriteWithId(Center, 5010, Pivot.Center);
		bg.LocalScal = FUITool.GetScreenScal();
		bg.Alpha = 0.8f;
		
		FUI.SpriteWithId(Center, 3070, Pivot.Center, new FVector4(800, 577, 0, 0));
		
		FUI.Label(Center, LSingleton<MCsv>.Instance.Str("Wing_TipsTitle"), 
		          11111710, Pivot.Center, new FVector2(0, 218));
		
		FUI.Label(Center, LSingleton<MCsv>.Instance.Str("Wing_Rule"), 
		          10131610, Pivot.Left, new FVector2(-354, 180)).MaxWidth = 720;

		
	}


	#endregion
}
