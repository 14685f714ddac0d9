/*
 * Builds a background sprite and a text label under one object on the cache base. Create first
 * removes any existing one, and Destory removes it immediately and clears all three public
 * references.
 */
using CYDATO;
using UnityEngine;

/// <summary>
/// 屏幕中间的跑马灯效果
/// </summary>
public class UICenterLabel : LSingleton<UICenterLabel>
{
	#region 公共成员
	
	public void Create(string str = " ")
	{
	
		if (mBaseObj != null)
		{
			Destory();
		}
		
		mBaseObj = FUITool.AddEmptyObject(FUITool.CacheBase, "center label");
		mBackTexture = FUI.SpriteWithId(mBaseObj, 3059, UIWidget.Pivot.Center);
		mShowLabel = FUI.Label(mBaseObj, str, 11102315, UIWidget.Pivot.Center);
	}

	/// <summary>
	/// 销毁
	/// </summary>
	public void Destory()
	{
		if (mBaseObj != null)
			GameObject.DestroyImmediate(mBaseObj);
		mBaseObj = null;
		mBackTexture = null;
		mShowLabel = null;
	}

	public GameObject mBaseObj = null;
	public FUISprite mBackTexture = null;
	public FUILabel mShowLabel = null;
	#endregion
}
