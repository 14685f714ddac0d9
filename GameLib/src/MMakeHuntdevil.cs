/// <summary>
/// Keeps client-side state for 24 card slots, the remaining challenge count and the next refresh
/// time. RefreshCardInfo overwrites a slot by index and GetCardInfo reads it. Both create the slot
/// array on first use, so no setup call is needed first. OnInit and SetNextTime store server values
/// that LootCount and NextTime expose. GetRefreshCount reads battle_times from function table row
/// 18.
/// </summary>
public class MMakeHuntdevil : LSingleton<MMakeHuntdevil>
{
   	public const uint CARD_COUNT = 24;
	public const uint CARD_COUNT_PAGE = 3;

	//战神神之笔记开放索引
	public const uint FUNCTION_ID = 18;
	//30分钟消逝时间
	public const uint TIME_DOWN_TOME = 1800;

	//战神神之笔记还可挑战次数
	private uint mLootCount = 0;
	
	public uint LootCount
	{
		get{ return mLootCount;}
	}
	//战神名单下一次刷新时间
	private uint mNextTime = 0;
	
	public uint NextTime
	{
		get{ return mNextTime;}
	}
	
	//战神创建卡牌信息数组
	private EHuntdevilCard[] mCards = null;
	/// <summary>
	/// Creates all 24 cards together on the first call, so every slot is non-null from then on.
	/// </summary>
	private void initCards()
	{
		if(mCards == null)
		{
			mCards = new EHuntdevilCard[CARD_COUNT];
			for(int i = 0; i < CARD_COUNT; ++i)
			{
				mCards[i] = new EHuntdevilCard();
			}
		}
	}
	public void RefreshCardInfo(uint index, HDT_CARD_STATE state, string creater, uint startTime, uint csvID, uint teamId)
	{
		initCards();
		EHuntdevilCard card = mCards[index];
		if (card != null)
		{
			card.State = state;
			card.Creater = creater;
			card.StartTime = startTime;
			card.CsvID = csvID;
			card.TeamId = teamId;
		}
	}
	public EHuntdevilCard GetCardInfo(uint index)
	{
		initCards();
		// Any index of 24 or more gives null instead of a card.
		if(index < 0 || index >= CARD_COUNT)
			return null;
		return mCards [index];
	}

	// 初始化信息
	public void OnInit( uint count )
	{
		mLootCount = count;
	}
	
	// 设置新的刷新时间
	public void SetNextTime( uint next )
	{
		mNextTime = next;
	}

	public int GetRefreshCount()
	{
		ECsvFunction line;
		if (LSingleton<MCsv>.Instance.TryGetValue<ECsvFunction>(FUNCTION_ID, out line))
		{
			return line.battle_times;
		}
		// Used when function row 18 is missing from the table.
		return 2;
	}
}
