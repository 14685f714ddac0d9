/*
 * Displays a text tip with a title and a wrapped description over a dimmed screen. CreateReadMe
 * stores the texts and scale before calling CreateUI so OnCreateUI can read them.
 */
using UnityEngine;
using CYDATO;
using FUIWidget = UIWidget;

public class UIReadMe : TipsSingleton<UIReadMe>
{
	private string mTitle;
	private string mDesc;
	private int mScal = 0;

	public void CreateReadMe(string title, string desc, int descScal = 0)
	{
		mTitle = title;
		mDesc = desc;
		mScal = descScal;
		CreateUI();
	}
	protected override void OnCreateUI()
	{
		FUISprite bg = FUI.SpriteWithId(Center, 5010, FUIWidget.Pivot.Center);
		bg.LocalScal = FUITool.GetScreenScal();
		bg.Alpha = 0.8f;

		FUI.SpriteWithId(Center, 3070, FUIWidget.Pivot.Center, new FVector4(930, 550, 0, 0));
		FUI.Label(Center, mTitle, 11111710, FUIWidget.Pivot.Center, new FVector2(0, 218));
		FUILabel l = FUI.Label(Center, mDesc, 10131610, FUIWidget.Pivot.TopLeft, new FVector2(-418,190));
		l.MaxWidth = 850;
		// The scale is applied only when positive; 0 keeps the label's default size.
		if (mScal > 0) 
		{
			l.LocalScal = new UnityEngine.Vector3(mScal, mScal);
		}
		
	}
}
