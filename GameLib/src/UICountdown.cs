/*
 * Shows a countdown number over a translucent pulsing mask and calls back when it runs out. Show
 * stores the count, callback and argument and rebuilds the UI. OnCreateUI hooks OnUpdate to the
 * label, which shows the current value on each update and then decrements it.
 */
using CYDATO;
using Pivot = UIWidget.Pivot;

/// <summary>
/// 倒计时读秒
/// </summary>
public class UICountdown : UISingleton<UICountdown>
{
	#region 公共成员

	public void Show(int time, CallBack call = null, object arg = null)
	{
		if (Center != null)
		{
			DestoryUI();
		}

		mCallBack = call;
		mArg = arg;
		mTime = time;

		CreateUI();
	}

	#endregion
	
	#region 私有成员
	
	protected override void OnCreateUI()
	{
		FUISprite mask = FUI.SpriteWithId(Center, 5010, Pivot.Center);
		mask.LocalScal = FUITool.GetScreenScal();
		mask.Alpha = 0.3f;
		UITweener.BeginTweenAlpha(mask.transform.gameObject, 0f, 0.9f, false, null, null, 1f,
		                          UITweener.Method.EaseIn, UITweener.Style.PingPong);

		FUILabel label = FUI.Label(Center, mTime.ToString(), 16101513, Pivot.Center);
		label.AddEvent(FEventType.OnUpdate, OnUpdate);
	}
	
	private void OnUpdate(object obj, object arg, object isPress)
	{
		// Example: Show(3) displays 3, 2 and 1 on successive updates; the next update finds 0,
		// removes the UI and invokes the callback with mArg.
		if (mTime < 1)
		{
			DestoryUI();
			
			if (mCallBack != null)
			{
				mCallBack(mArg);
			}
		}
		
		FUILabel label = (FUILabel)obj;
		
		label.text = mTime.ToString();
		--mTime;
	}

	private CallBack	mCallBack;
	private object		mArg;
	private int			mTime = 0;

	public delegate void CallBack(object backArg);
	
	#endregion
}
