/*
 * Turns each finger-gesture setting type into a raycast layer mask for Finger; a type with no case
 * passes the default mask, which has no layers set.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 保存了手指动画的基本场景设置
/// </summary>
public class CFinger : LSingleton<CFinger>
{
	/// <summary>
	/// 设置手指点击划线动画参数（比如：能点击的范围）
	/// </summary>
	/// <param name="type"></param>
	public void SetSetting(FINGER_SETTING_TYPE type){
		LayerMask mask = new LayerMask();;
		switch (type) {
			case FINGER_SETTING_TYPE.CITY:
			mask = 1577216;
				break;		
			case FINGER_SETTING_TYPE.BATTLE:
			mask = 4096;
				break;	
			case FINGER_SETTING_TYPE.PURGATORY:

			mask = 512;
				break;	
		}
		Finger.Instance.SetRaycastLayer(mask);
	}	
	
}
