/*
 * For boss and elite ranks, shows a rank-specific sprite over a background near the top of the
 * screen and hides the root when UI animation 55 ends. The objects are built once, and later calls
 * only swap the icon and restore alpha.
 */
using CYDATO;
using UnityEngine;

/// <summary>
/// 怪物出现
/// </summary>
public class UIMonsterArise : LSingleton<UIMonsterArise>
{
	#region 公共成员
	
	public void Show(ActorRank rank)
	{
		// Requests that compare below the current m_Rank are ignored. m_Rank falls back to Elite
		// when the animation ends, and other ranks create nothing.
		if (m_Rank > rank)
			return;

		m_Rank = rank;

		switch (rank)
		{
		case ActorRank.Boss:
			Create(2005);
			break;
		case ActorRank.Elite:
			Create(2006);
			break;
		default:
			break;
		}
	}
	
	#endregion
	
	#region 私有成员

	public void Create(int iconId)
	{
		if (m_RootObj == null)
		{
			m_RootObj = FUITool.AddEmptyObject(FUITool.CacheBase, "MonsterArise");
			m_Root = m_RootObj.transform;
			m_SpriteBg = FUI.SpriteWithId(m_RootObj, 1056, UIWidget.Pivot.Top);
			m_SpriteBg.transform.localPosition = new Vector3(0, 33, m_SpriteBg.transform.localPosition.z);
            m_Sprite = FUI.SpriteWithId(m_RootObj, iconId, UIWidget.Pivot.Top);
        }
		else
		{
			m_RootObj.SetActive(true);
			m_Sprite.IconId = iconId;
			m_SpriteBg.Alpha = 1;
		    m_Sprite.Alpha = 1;
		}
		
		// Sits 100 below the top anchor's y, at z -1500.
		m_Root.localPosition = new Vector3(0, FUITool.GetAnchorPos(UIAnchor.Side.Top, 
		                                                           FUITool.GetScreenScal()).y - 100, -1500);
		FUITool.UIAnimation(m_Root, 55, OnSceneNameDone,m_Root);

	}

	void OnSceneNameDone(UITweener tween,object arg)
	{
		if (m_RootObj != null)
		{
			m_RootObj.SetActive(false);
			m_Rank = ActorRank.Elite;
		}
	}

	private GameObject m_RootObj;
	private Transform m_Root;
	private FUISprite m_SpriteBg;
	private FUISprite m_Sprite;

	private ActorRank m_Rank = ActorRank.Elite;
	
	#endregion
}
