/*
 * Declares the error box entry points Init, ShowErrorBox and HideErrorBox, plus a component whose
 * press handler calls HideErrorBox on the singleton.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 用于给玩家显示各种提示信息的
/// </summary>
public class UIMessageCenter : LSingleton<UIMessageCenter>
{
	#region 公共成员
	
	public void Init()
	{

	}
	
	public void ShowErrorBox(string errorMsg)
	{
	
	}
	
	public void HideErrorBox()
	{
	
	}
	
	#endregion
}


internal class UIMessageCenterErrorCloseCtrl : MonoBehaviour
{
	#region 私有成员
	
	void OnPress(bool isPress)
	{
		// Only the press-down event triggers the hide; the release is ignored.
		if (isPress)
		{
			LSingleton<UIMessageCenter>.Instance.HideErrorBox();
		}
	}
	
	#endregion
}
