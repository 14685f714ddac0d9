/*
 * Shows stage-goal rewards for the role's career, taken from the ECsvStageGoal table, in a tips
 * window. CreateUI(stage) chooses a goal type, while CreateUI(int starStage) pins mCsvID to one
 * goal. OnCreateUI then draws either that pinned goal, the suit summary from MakeSuit, or the
 * role's last reached goal of the type beside the next one. MakeStage renders one goal block:
 * title, status, progress and attribute bonuses, which are cumulative when the goal is reached.
 * OnDestoryUI clears mCsvID so a later opening by type is not pinned to the earlier goal.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIStageRewardTip : CYDATO.TipsSingleton<UIStageRewardTip>
{
	/// <summary>
	/// The goal type on display; MakeStage also checks it to choose the stone-style condition text.
	/// </summary>
	private SCommon.STAGE_REWARD mStageReward = SCommon.STAGE_REWARD.stone;

	/// <summary>
	/// Nonzero only after CreateUI(int starStage) found a goal; OnCreateUI then draws just that
	/// goal.
	/// </summary>
	private uint mCsvID = 0u;

	public void CreateUI(SCommon.STAGE_REWARD stage)
	{
		this.mStageReward = stage;
		this.CreateUI();
	}

	/// <summary>
	/// Among rows of type 4 for the role's career, picks the key whose last two digits are highest
	/// without exceeding starStage. With keys ending 01, 03 and 05 and starStage 4, the key ending
	/// 03 wins. If no row matches, mCsvID keeps its current value.
	/// </summary>
	public void CreateUI(int starStage)
	{
		Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvStageGoal>(null, null);
		uint num = 0u;
		foreach (KeyValuePair<uint, ECsvBase> current in dict)
		{
			uint num2 = current.Key % 100u;
			ECsvStageGoal eCsvStageGoal = current.Value as ECsvStageGoal;
			if (eCsvStageGoal.type == 4u && eCsvStageGoal.career == (uint)LSingleton<MRole>.Instance.eActor.career && (long)num2 <= starStage && num < num2)
			{
				num = num2;
				this.mCsvID = current.Key;
			}
		}
		this.mStageReward = SCommon.STAGE_REWARD.star;
		this.CreateUI();
	}

	protected override void OnCreateUI()
	{
		Vector3 screenScal = CYDATO.FUITool.GetScreenScal();
		CYDATO.FUISprite fUISprite = CYDATO.FUI.SpriteWithId(this.Center, 5010, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(screenScal.x, screenScal.y, 0f, 0f));
		fUISprite.Alpha = 0.7f;
		CYDATO.FUISprite fUISprite2 = CYDATO.FUI.SpriteWithId(this.Center, 5016, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(580f, 240f, -12f, 0f));
		if (this.mCsvID != 0u)
		{
			uint num = 0u;
			// A recorded stageReward value of at least mCsvID for this type marks the goal as
			// reached, so it is drawn active; no record, or a lower one, draws it inactive.
			if (!LSingleton<MRole>.Instance.stageReward.TryGetValue(this.mStageReward, out num))
			{
				this.MakeStage(this.mStageReward, this.mCsvID, false);
			}
			else if (num >= this.mCsvID)
			{
				this.MakeStage(this.mStageReward, this.mCsvID, true);
			}
			else
			{
				this.MakeStage(this.mStageReward, this.mCsvID, false);
			}
		}
		else if (this.mStageReward == SCommon.STAGE_REWARD.suit)
		{
			// The suit view uses the taller 510 background to fit its readme section.
			fUISprite2.LocalScal = new Vector3(580f, 510f, 1f);
			this.MakeSuit();
		}
		else
		{
			// Normal view: num2 becomes the role's last reached goal key for this type and num3
			// the next goal to show.
			Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvStageGoal>(null, null);
			uint num2 = 0u;
			uint num3 = 0u;
			if (LSingleton<MRole>.Instance.stageReward.TryGetValue(this.mStageReward, out num2))
			{
				// The next goal is taken to be key num2 + 1; if the table lacks that key, num3 is
				// 0 and only the reached goal is drawn.
				num3 = num2 + 1u;
				if (!LSingleton<MCsv>.Instance.ContainsKey<ECsvStageGoal>(num3))
				{
					num3 = 0u;
				}
			}
			else
			{
				// With nothing reached yet, the smallest key of this type and career is the first
				// goal; num3 stays 0 if no row matches.
				foreach (KeyValuePair<uint, ECsvBase> current in dict)
				{
					ECsvStageGoal eCsvStageGoal = current.Value as ECsvStageGoal;
					if (eCsvStageGoal.type == (uint)this.mStageReward)
					{
						if (eCsvStageGoal.career == (uint)LSingleton<MRole>.Instance.eActor.career)
						{
							if (num3 == 0u)
							{
								num3 = current.Key;
							}
							else if (num3 > current.Key)
							{
								num3 = current.Key;
							}
						}
					}
				}
			}
			GameObject gameObject = null;
			// A reached goal is drawn active with cumulative bonuses. When both blocks exist, the
			// background grows to 510 high, the blocks are stacked at y 150 and -90, and sprite
			// 5008 is added to the window.
			if (num2 != 0u)
			{
				gameObject = this.MakeStage(this.mStageReward, num2, true);
			}
			if (num3 != 0u)
			{
				GameObject gameObject2 = this.MakeStage(this.mStageReward, num3, false);
				if (gameObject != null)
				{
					fUISprite2.LocalScal = new Vector3(580f, 510f, 1f);
					gameObject.transform.localPosition = new Vector3(0f, 150f, 0f);
					gameObject2.transform.localPosition = new Vector3(0f, -90f, 0f);
					CYDATO.FUI.SpriteWithId(this.WindowParent, 5008, UIWidget.Pivot.TopLeft, null);
				}
			}
		}
	}

	/// <summary>
	/// Builds one goal block under WindowParent and returns its root, or null when csvID has no
	/// table row; callers position the returned object, and this method only lays out labels
	/// relative to it.
	/// </summary>
	private GameObject MakeStage(SCommon.STAGE_REWARD stageType, uint csvID, bool bActive = false)
	{
		string s = "";
		string item = null;
		string item2 = null;
		Dictionary<string, uint> dictionary = new Dictionary<string, uint>();
		ECsvStageGoal eCsvStageGoal = null;
		uint num = (uint)stageType;
		ECsvStageGoal eCsvStageGoal2 = null;
		if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvStageGoal>(csvID, out eCsvStageGoal2))
		{
			return null;
		}
		Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvStageGoal>(null, null);
		// An active block totals each attribute over every goal of the same type and career with
		// an id up to this one, e.g. atk 10, 20 and 30 on levels 1 to 3 shows 60 at level 3. An
		// inactive block lists only this goal's attributes.
		if (bActive)
		{
			foreach (ECsvBase current in dict.Values)
			{
				eCsvStageGoal = (current as ECsvStageGoal);
				if (eCsvStageGoal != null && eCsvStageGoal.type == num && eCsvStageGoal.career == (uint)LSingleton<MRole>.Instance.eActor.career && eCsvStageGoal.id <= eCsvStageGoal2.id)
				{
					Dictionary<string, JsonData> inst_Object = eCsvStageGoal.attr.Inst_Object;
					foreach (KeyValuePair<string, JsonData> current2 in inst_Object)
					{
						if (dictionary.ContainsKey(current2.Key))
						{
							dictionary[current2.Key] += current2.Value.ToUInt32();
						}
						else
						{
							dictionary[current2.Key] = current2.Value.ToUInt32();
						}
					}
				}
			}
		}
		else
		{
			Dictionary<string, JsonData> inst_Object2 = eCsvStageGoal2.attr.Inst_Object;
			foreach (KeyValuePair<string, JsonData> current3 in inst_Object2)
			{
				if (dictionary.ContainsKey(current3.Key))
				{
					dictionary[current3.Key] += current3.Value.ToUInt32();
				}
				else
				{
					dictionary[current3.Key] = current3.Value.ToUInt32();
				}
			}
		}
		GameObject gameObject = CYDATO.FUITool.AddEmptyObject(this.WindowParent, "stage");
		// The title is the type's text followed by the goal level, id % 100, as converted by
		// LUtil.NumberToChinese.
		s = s + LSingleton<MCsv>.Instance.Str("stagereward_title_" + Enum.GetName(typeof(SCommon.STAGE_REWARD), stageType), null) + "(" + LUtil.NumberToChinese((int)(eCsvStageGoal2.id % 100u)) + ")";
		CYDATO.FUILabel fUILabel = new CYDATO.FUILabel(gameObject, s, 11101715, new CYDATO.FVector2(-240f, 46f), UIWidget.Pivot.Center);
		if (bActive)
		{
			new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("herosoul_record7", null), 10101015, new CYDATO.FVector2(fUILabel.LocalPosition.x + fUILabel.LocalScal.x + 10f, 46f), UIWidget.Pivot.Center);
		}
		else
		{
			new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("herosoul_record8", null), 10102015, new CYDATO.FVector2(fUILabel.LocalPosition.x + fUILabel.LocalScal.x + 10f, 46f), UIWidget.Pivot.Center);
		}
		int num3 = bActive ? 10101815 : 10102015;
		int num4 = bActive ? 10102315 : 10102015;
		int num5 = bActive ? 11111715 : 10102015;
		// Stone goals prefix the condition text with the row's stone value; the text key is built
		// from the enum name of stageType.
		if (this.mStageReward == SCommon.STAGE_REWARD.stone)
		{
			item = eCsvStageGoal2.stone + LSingleton<MCsv>.Instance.Str("stagereward_con_" + Enum.GetName(typeof(SCommon.STAGE_REWARD), stageType), null);
		}
		else
		{
			item = LSingleton<MCsv>.Instance.Str("stagereward_con_" + Enum.GetName(typeof(SCommon.STAGE_REWARD), stageType), null);
		}
		// item2 becomes progress over target, e.g. "3/5"; a type outside these four cases leaves
		// it null, which concatenates to "/5".
		switch (stageType)
		{
		case SCommon.STAGE_REWARD.suit:
			item2 = LSingleton<MSuit>.Instance.ActiveSuitCount().ToString();
			break;
		case SCommon.STAGE_REWARD.partner:
			if (LSingleton<MRole>.Instance.ePartner != null)
			{
				item2 = LSingleton<MRole>.Instance.ePartner.combat.ToString();
			}
			else
			{
				item2 = "0";
			}
			break;
		case SCommon.STAGE_REWARD.star:
			item2 = LSingleton<MPackage>.Instance.GetStarSum().ToString();
			break;
		case SCommon.STAGE_REWARD.stone:
			item2 = LSingleton<MPackage>.Instance.GetStoneSum((int)eCsvStageGoal2.stone).ToString();
			break;
		}
		item2 = item2 + "/" + eCsvStageGoal2.value.ToString();
		new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("active_condition", null) + " : ", num3, new CYDATO.FVector2(-240f, 8f), UIWidget.Pivot.Center);
		CYDATO.FUILabel fUILabel2 = new CYDATO.FUILabel(gameObject, item, num4, new CYDATO.FVector2(-130f, 8f), UIWidget.Pivot.Center);
		new CYDATO.FUILabel(gameObject, item2, num5, new CYDATO.FVector2(fUILabel2.LocalPosition.x + fUILabel2.LocalScal.x + 5f, 8f), UIWidget.Pivot.Center);
		uint num6 = 0u;
		int num7 = bActive ? 10101815 : 10102015;
		int num8 = bActive ? 10102315 : 10102015;
		foreach (KeyValuePair<string, uint> current4 in dictionary)
		{
			// Bonuses fill two columns 300 apart and rows 30 apart: entry 0 sits at (-240, -30),
			// entry 1 at (60, -30) and entry 2 at (-240, -60).
			CYDATO.FUILabel fUILabel3 = new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str(current4.Key, null) + ":", num7, new CYDATO.FVector2((float)(-240 + (int)(num6 % 2u) * 300), (float)(-30 - (int)(num6 / 2u) * 30)), UIWidget.Pivot.Center);
			// Inactive values are prefixed with +, while active ones show the total as it is.
			string text = bActive ? "" : "+";
			text += current4.Value.ToString();
			new CYDATO.FUILabel(gameObject, text, num8, new CYDATO.FVector2(fUILabel3.LocalPosition.x + fUILabel3.LocalScal.x + 10f, fUILabel3.LocalPosition.y), UIWidget.Pivot.Center);
			num6 += 1u;
		}
		return gameObject;
	}

	/// <summary>
	/// Builds the suit block: the bonuses of every fully collected suit, summed by attribute. If no
	/// suit is complete, it shows the bonuses of the suit with the smallest id, each prefixed with
	/// +.
	/// </summary>
	private void MakeSuit()
	{
		GameObject gameObject = CYDATO.FUITool.AddEmptyObject(this.WindowParent, "suit");
		gameObject.transform.localPosition = new Vector3(0f, 160f, 0f);
		Dictionary<SCommon.Attr, uint> dictionary = new Dictionary<SCommon.Attr, uint>();
		uint num = 0u;
		bool flag = false;
		foreach (MSuit.Suit current in LSingleton<MSuit>.Instance.mSuitDetail.Values)
		{
			// A suit counts when fetchNum equals totalNum; the b_type1..4 and b_value1..4 pairs of
			// its fashion row are added up, and a pair with type 0 is skipped.
			if (current.fetchNum == current.totalNum)
			{
				flag = true;
				ECsvFashion eCsvFashion = LSingleton<MCsv>.Instance.Get<ECsvFashion>(current.id, true);
				int num2 = 0;
				for (int i = 1; i <= 4; i++)
				{
					num2 = eCsvFashion["b_type" + i.ToString()].ToInt();
					if (num2 != 0)
					{
						SCommon.Attr key = (SCommon.Attr)eCsvFashion["b_type" + i.ToString()].ToInt();
						if (!dictionary.ContainsKey(key))
						{
							dictionary[key] = eCsvFashion["b_value" + i.ToString()].ToUInt32();
						}
						else
						{
							dictionary[key] += eCsvFashion["b_value" + i.ToString()].ToUInt32();
						}
					}
				}
			}
			// Tracks the smallest suit id over all suits, complete or not, for the fallback
			// preview.
			if (num == 0u)
			{
				num = current.id;
			}
			else if (current.id < num)
			{
				num = current.id;
			}
		}
		// num is 0 only when mSuitDetail is empty, and then no bonus rows are listed.
		if (!flag && num != 0u)
		{
			ECsvFashion eCsvFashion = LSingleton<MCsv>.Instance.Get<ECsvFashion>(num, true);
			int num2 = 0;
			for (int i = 1; i <= 4; i++)
			{
				num2 = eCsvFashion["b_type" + i.ToString()].ToInt();
				if (num2 != 0)
				{
					SCommon.Attr key3 = (SCommon.Attr)num2;
					if (!dictionary.ContainsKey(key3))
					{
						dictionary[key3] = eCsvFashion["b_value" + i.ToString()].ToUInt32();
					}
					else
					{
						dictionary[key3] += eCsvFashion["b_value" + i.ToString()].ToUInt32();
					}
				}
			}
		}
		int color = flag ? 11101715 : 10102015;
		int colorid = flag ? 10101815 : 10102015;
		int colorid2 = flag ? 10102315 : 10102015;
		int colorid3 = flag ? 10101815 : 10102015;
		int color2 = flag ? 10102315 : 10102015;
		CYDATO.FUILabel fUILabel = new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("stagereward_title_suit", null), 11101715, new CYDATO.FVector2(-240f, 46f), UIWidget.Pivot.Center);
		if (flag)
		{
			new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("herosoul_record7", null), 10101015, new CYDATO.FVector2(fUILabel.LocalPosition.x + fUILabel.LocalScal.x + 10f, 46f), UIWidget.Pivot.Center);
		}
		else
		{
			new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("herosoul_record8", null), 10102015, new CYDATO.FVector2(fUILabel.LocalPosition.x + fUILabel.LocalScal.x + 10f, 46f), UIWidget.Pivot.Center);
		}
		new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("active_condition", null) + " : ", colorid, new CYDATO.FVector2(-240f, 8f), UIWidget.Pivot.Center);
		CYDATO.FUILabel fUILabel2 = new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("stagereward_con_suit", null), colorid2, new CYDATO.FVector2(-130f, 8f), UIWidget.Pivot.Center);
		// The count label shows at least 1, so having no active suit still reads 1.
		int num4 = LSingleton<MSuit>.Instance.ActiveSuitCount();
		if (num4 == 0)
		{
			num4 = 1;
		}
		new CYDATO.FUILabel(gameObject, num4.ToString(), color, new CYDATO.FVector2(fUILabel2.LocalPosition.x + fUILabel2.LocalScal.x + 5f, 8f), UIWidget.Pivot.Center);
		uint num5 = 0u;
		foreach (KeyValuePair<SCommon.Attr, uint> current2 in dictionary)
		{
			CYDATO.FUILabel fUILabel3 = new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str(Enum.GetName(typeof(SCommon.Attr), current2.Key), null) + " : ", colorid3, new CYDATO.FVector2((float)(-240 + (int)(num5 % 2u) * 300), (float)(-30 - (int)(num5 / 2u) * 30)), UIWidget.Pivot.Center);
			string text = flag ? "" : "+";
			text += current2.Value.ToString();
			new CYDATO.FUILabel(gameObject, text, color2, new CYDATO.FVector2(fUILabel3.LocalPosition.x + fUILabel3.LocalScal.x + 10f, fUILabel3.LocalPosition.y), UIWidget.Pivot.Center);
			num5 += 1u;
		}
		// The divider sprite sits 150 below the block's top rows, and the readme labels follow
		// beneath it.
		CYDATO.FUI.SpriteWithId(gameObject, 5008, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(0f, 0f, 0f, -150f));
		new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("active_readme", null) + " : ", 10101815, new CYDATO.FVector2(-240f, -190f), UIWidget.Pivot.Center);
		CYDATO.FUILabel fUILabel4 = new CYDATO.FUILabel(gameObject, LSingleton<MCsv>.Instance.Str("active_content", null), 10102015, new CYDATO.FVector2(-240f, -220f), UIWidget.Pivot.Top);
		fUILabel4.MaxWidth = 472;
	}

	/// <summary>
	/// Clearing mCsvID on close means a later CreateUI(stage) call falls back to the type-based
	/// view.
	/// </summary>
	protected override void OnDestoryUI()
	{
		base.OnDestoryUI();
		this.mCsvID = 0u;
	}
}
