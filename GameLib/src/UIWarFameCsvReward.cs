/*
 * Shows the ranking event's rewards as eight rows, one per ECsvWarFameReward entry 1 to 8, inside
 * a vertical scroll group. The scroll state outlives the page: the group hands its arg to
 * OnCacheScrollArg, OnCreateUI restores a held arg on the next build, and CleanCache drops it so
 * the following build starts fresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/**
 * @brief 全名战排行赛奖励
 * 
 */
public class UIWarFameCsvReward : CYDATO.TipsSingleton<UIWarFameCsvReward>
{
	private CacheScrollGroupArg mCacheScrollGroupArg = null;

	public void CleanCache()
	{
		mCacheScrollGroupArg = null;
	}
	
	void OnCacheScrollArg(CacheScrollGroupArg arg)
	{
		mCacheScrollGroupArg = arg;
	}
	
	public override void DoJumpUi(System.Object arg)
	{
		// The jump argument is ignored; every jump builds the same page.
		CreateUI();
	}

	protected override void OnCreateUI()
	{
		Vector3 scal = FUITool.GetScreenScal();
		var cache = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(scal.x, scal.y, 0, 0));
		cache.Alpha = 0.7f;
		FUI.SpriteWithId(Center, 3070, UIWidget.Pivot.Center, new FVector4(960, 600, 0, 0));

		FUIScrollGroup scrollGroup = new FUIScrollGroup(Center, new Vector2(0, -10), 
		                                                new Vector4(0, 0, 800, 500), new Vector2(0, 10), 
		                                                FUIScrollGroup.STYLE.VERTICLE, true);
		GameObject course = FUITool.AddEmptyObject(scrollGroup.GameObj, "course base");
		
		scrollGroup.OnToCacheScrollArg = OnCacheScrollArg;
		if (mCacheScrollGroupArg != null)
		{
			scrollGroup.SetScrollGroupArg(mCacheScrollGroupArg);
			// Reads back the arg the group now holds, so the cache refers to the group's current
			// state.
			mCacheScrollGroupArg = scrollGroup.GetScrollGroupArg();
		}
		
		Vector3 pos = new Vector3(0, 190, 0);
		for (uint i = 1; i <= 8; i++)
		{
			GameObject obj = FUITool.AddEmptyObject(course, i.ToString());
			obj.transform.localPosition = pos;
			
			ECsvWarFameReward reward = LSingleton<MCsv>.Instance.Get<ECsvWarFameReward>(i, true);
			
			FUI.Label(obj, reward.title, 10101815, UIWidget.Pivot.Center, new FVector2(-350, 0));
			
			
			// reward1 is the default; Runner takes reward2 and Warrior reward4, so the reward3
			// column is not read here.
			uint rewardId = reward.reward1;
			if (LSingleton<MRole>.Instance.eRole.career == CareerType.Runner)
			{
				rewardId = reward.reward2;
			}
			else if (LSingleton<MRole>.Instance.eRole.career == CareerType.Warrior)
			{
				rewardId = reward.reward4;
			}
			Dictionary<uint, int> rewardList = LSingleton<MActivity>.Instance.GetRewardList(rewardId);
			
			// Items sit 110 units apart from x = -240, and rows 110 apart from y = 190, so row 8
			// lands at y = -580.
			Vector2 rewardPos = (Vector2)new Vector3(-240, 0, 0);
			foreach (var pair in rewardList)
			{
				CYDATOEx.ButtonItem(pair.Key, obj, rewardPos, 0.8f, 
				                    pair.Value, true, 11102315, this);
				rewardPos.x += 110;
			}
			
			
			FUI.SpriteWithId(obj, 5008, UIWidget.Pivot.Center, new FVector4(900, 7, 0, -55));
			
			pos.y -= 110;
			
		}
		
		scrollGroup.AddObject(course);
	}
}
