/*
 * Client-side logic for a ranked challenge mode. Request methods send protobuf requests to the
 * gate server, and the handlers bound in Register deserialize each reply into the shared
 * MQualifying singleton and then redraw UIQualifying or show a tips window. Register must run
 * before any reply arrives, or replies have no handler. Challenge and ChartsInfo check local state
 * before sending: the challenge cooldown and count, and a 10-tick charts throttle. The rank
 * helpers read the ECsvMilitaryExploits table. Ranks up to 100 are direct row keys, and larger
 * ranks go through a lazily built list of segment upper bounds sorted by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SoulProtocol;

public class CQualifying : LSingleton<CQualifying>
{
	/// <summary>
	/// Caps mGlobalLogs. OnQualifyingInfo trims the list to this size. OnGlobalLogUpdate removes
	/// the oldest entry only when the count already exceeds this value, then appends one.
	/// </summary>
	public const int MAX_UPDATE_COUNT = 10;

	/// <summary>
	/// Binds each response message id to the handler that consumes it.
	/// </summary>
	public void Register()
	{
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_CHALLENGE, OnChallenge);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_REET_CD, OnColdDownReset);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_EXCHANGE_INFO, OnExchangInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_EXCHANGE, OnExchange);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_INFO, OnQualifyingInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_UPDATE_CHALLENGE, OnUpdateChallenge);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_FIGHT_LOG, OnFightLog);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_CHARTS_INFO, OnChartsInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_BUYCOUNT, OnBuyCount);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_LOG_UPDATE, OnGlobalLogUpdate);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_CREDIT_FETCH, OnFetchCredit);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALIFY_CREDIT_UPDATE, OnCreditUpdate);

		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALTFY_POINT_INFO, OnPointInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_QUALTFY_POINT_MAIN, OnPointMain);
	}

	#region 消息头
	// 玩法信息
	public void QualifyingInfo(uint refresh = 0)
	{
		// On relogin, the callback zeroes mChartsTick so the next ChartsInfo is not throttled, and
		// sets mCanRefresh back to 1.
		CYDATO.ErrorSingleton<UIRelogin>.Instance.RegModelClearFunc("CQualifying", delegate ()
		{
			mChartsTick = 0;
			LSingleton<MQualifying>.Instance.mCanRefresh = 1;
		});

		QualifyingReq req = new QualifyingReq();
		req.refresh = refresh;
		LSingleton<CGateServer>.Instance.RequestT<QualifyingReq>(req, SMsgDefine.MSG_QUALIFYING_LIST);
	}

	public void OnQualifyingInfo(byte[] bytes)
	{
		QualifyingMsg msg = ProtobufNet.Deserialize<QualifyingMsg>(bytes);

		LSingleton<MQualifying>.Instance.mRank = msg.rank;
		LSingleton<MQualifying>.Instance.mCount = msg.count;
		LSingleton<MQualifying>.Instance.mCountMax = msg.count_max;
		LSingleton<MQualifying>.Instance.mCountBuy = msg.count_buy;
		LSingleton<MQualifying>.Instance.mCountBuyMax = msg.count_buy_max;
		LSingleton<MQualifying>.Instance.mCDFree = msg.cd_free;
		LSingleton<MQualifying>.Instance.mCanRefresh = msg.refresh;
		LSingleton<MQualifying>.Instance.mColdDown = msg.cd;
		// Stamps the time the cooldown starts from. Challenge measures elapsed time against this
		// stamp.
		LSingleton<MQualifying>.Instance.mColdDownTick = LUtil.GetTime();
		// A free cooldown forces mColdDown to 0, so the cooldown check in Challenge always passes.
		if (LSingleton<MQualifying>.Instance.mCDFree == 1)
			LSingleton<MQualifying>.Instance.mColdDown = 0;

		// The challenger list is rebuilt from scratch on every reply, never merged.
		LSingleton<MQualifying>.Instance.mChallengers.Clear();
		EChallenger challenger;
		foreach (QualifyingMsg.Challenger c in msg.challengers)
		{
			challenger = new EChallenger();
			challenger.id = c.id;
			challenger.actorId = c.tid;
			challenger.rankex = c.rank;
			challenger.combat = c.force;
			challenger.nick = c.name;

			ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(challenger.actorId);
			LSingleton<CActor>.Instance.CsvToEActorAvatar(challenger, csv);
			if (c.avatar != null) LSingleton<CActor>.Instance.UpdateAvatar(challenger, c.avatar);
			if (c.partner != null)
			{
				challenger.partner = new EChallenger.Partner();
				challenger.partner.actorId = c.partner.actor_id;
				challenger.partner.combat = c.partner.combat;
				challenger.partner.nick = c.partner.nick;
			}

			LSingleton<MQualifying>.Instance.mChallengers.Add(challenger);
		}
		// Sorts ascending by rank. For example, ranks 3, 1, 2 become 1, 2, 3.
		LSingleton<MQualifying>.Instance.mChallengers.Sort(delegate (EChallenger e1, EChallenger e2) { return e1.rankex.CompareTo(e2.rankex); });

		// The global log is rebuilt only on a plain info reply. A tips reply keeps the existing
		// logs and instead shows the refresh-success window below.
		if (msg.tips == 0)
		{
			LSingleton<MQualifying>.Instance.mGlobalLogs = new List<MQualifying.GlobalLog>();
			MQualifying.GlobalLog log; 
			foreach (QualifyingMsg.GlobalLog l in msg.logs)
			{
				log = new MQualifying.GlobalLog();
				log.time = l.time;
				log.winner = l.winner;
				log.loser = l.loser;
				log.rank = (uint)l.rank;
				LSingleton<MQualifying>.Instance.mGlobalLogs.Add(log);
			}
			// Sorts oldest first, then drops from the front, which keeps the newest
			// MAX_UPDATE_COUNT entries. For example, 14 logs lose their 4 oldest.
			LSingleton<MQualifying>.Instance.mGlobalLogs.Sort(delegate (MQualifying.GlobalLog s1, MQualifying.GlobalLog s2) { return s1.time.CompareTo(s2.time); });
			while (LSingleton<MQualifying>.Instance.mGlobalLogs.Count > CQualifying.MAX_UPDATE_COUNT)
			{
				LSingleton<MQualifying>.Instance.mGlobalLogs.RemoveAt(0);
			}
		}

		CYDATO.UISingleton<UIQualifying>.Instance.RefreshMain();

		if (msg.tips != 0)
		{
			// 弹窗提示刷新成功
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualiflyingRefreshSuccess"));
		}
	}

    /// <summary>
    /// Checks locally before sending, cooldown first and then remaining count. Example: mColdDown
    /// 300, stamp 1000, now 1100 gives ticked 100, so the window shows 200 remaining and nothing is
    /// sent.
    /// </summary>
    public void Challenge(uint id)
    {
		long nowTick = LUtil.GetTime();
		long ticked = nowTick - LSingleton<MQualifying>.Instance.mColdDownTick;
        if (ticked < LSingleton<MQualifying>.Instance.mColdDown)
		{
			string timeStr = SCommon.FormatTime(LSingleton<MQualifying>.Instance.mColdDown - ticked);
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("QualifyingCDError"), timeStr), true);
			return;
		}
		else if (LSingleton<MQualifying>.Instance.mCount >= LSingleton<MQualifying>.Instance.mCountMax)
		{
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualifyingCountError"), true);
			return;
		}

		ChallengeReq req = new ChallengeReq();
		req.id = id;
		LSingleton<CGateServer>.Instance.RequestT<ChallengeReq>(req, SMsgDefine.MSG_QUALIFYING_FIGHT);
	}

	/// <summary>
	/// Only the first nonzero field in the order cd, count, scene is acted on. A server cooldown
	/// restarts the local cooldown from now, and a count reply stores the count the server reports.
	/// </summary>
	public void OnChallenge(byte[] bytes)
	{
		ChallengeMsg msg = ProtobufNet.Deserialize<ChallengeMsg>(bytes);
		if (msg.cd != 0)
		{
			LSingleton<MQualifying>.Instance.mColdDown = msg.cd;
			LSingleton<MQualifying>.Instance.mColdDownTick = LUtil.GetTime();
			string timeStr = SCommon.FormatTime(LSingleton<MQualifying>.Instance.mColdDown);
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("QualifyingCDError"), timeStr), true);
			return;
		}
		else if (msg.count != 0)
		{
			LSingleton<MQualifying>.Instance.mCount = msg.count;
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualifyingCountError"), true);
			return;
		}
		else if (msg.scene != 0)
		{
			// Sets mMustOpen before the scene transfer starts.
			mMustOpen = true;
			LSingleton<CScene>.Instance.TransferScene(msg.scene);
		}
	}

	/// <summary>
	/// Rebuilds the challenger list the same way OnQualifyingInfo does. It leaves counts, cooldown
	/// and global logs untouched, then reports the failed fight.
	/// </summary>
	public void OnUpdateChallenge(byte[] bytes)
	{
		UpdateChallengeMsg msg = ProtobufNet.Deserialize<UpdateChallengeMsg>(bytes);
		
		LSingleton<MQualifying>.Instance.mChallengers.Clear();
		EChallenger challenger;
		foreach (UpdateChallengeMsg.Challenger c in msg.challengers)
		{
			challenger = new EChallenger();
			challenger.id = c.id;
			challenger.actorId = c.tid;
			challenger.rankex = c.rank;
			challenger.combat = c.force;
			challenger.nick = c.name;

			ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(challenger.actorId);
			LSingleton<CActor>.Instance.CsvToEActorAvatar(challenger, csv);
			LSingleton<CActor>.Instance.UpdateAvatar(challenger, c.avatar);

			if (c.partner != null)
			{
				challenger.partner = new EChallenger.Partner();
				challenger.partner.actorId = c.partner.actor_id;
				challenger.partner.combat = c.partner.combat;
				challenger.partner.nick = c.partner.nick;
			}

			LSingleton<MQualifying>.Instance.mChallengers.Add(challenger);
		}
		LSingleton<MQualifying>.Instance.mChallengers.Sort(delegate (EChallenger e1, EChallenger e2) { return e1.rankex.CompareTo(e2.rankex); });

		CYDATO.UISingleton<UIQualifying>.Instance.RefreshMain();

		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualiflyingFightFailed"), true);
	}

    public void FightLog()
    {
		FightLogReq req = new FightLogReq();
		LSingleton<CGateServer>.Instance.RequestT<FightLogReq>(req, SMsgDefine.MSG_QUALIFYING_LOG);
	}

	/// <summary>
	/// The personal log is cleared before deserializing and then fully replaced.
	/// </summary>
	public void OnFightLog(byte[] bytes)
	{
		LSingleton<MQualifying>.Instance.mLogs.Clear();
		FightLogMsg msg = ProtobufNet.Deserialize<FightLogMsg>(bytes);
		EQualifyingLog info;
		foreach (FightLogMsg.Log l in msg.logs)
		{
			info = new EQualifyingLog();
			info.time = l.time;
			info.logType = l.logType;
			info.target = l.name;
			info.rank = l.rank;
			// The wire direction is cast through int to RankDir.
			info.dir = (RankDir)(int)(l.dir);
			LSingleton<MQualifying>.Instance.mLogs.Add(info);
		}
		// Sorts newest first, the reverse of the global log order.
		LSingleton<MQualifying>.Instance.mLogs.Sort(delegate(EQualifyingLog s1, EQualifyingLog s2) { return s2.time.CompareTo(s1.time); });

		CYDATO.TipsSingleton<UIQualifyingLog>.Instance.CreateUI();
	}

    public void ColdDownReset()
    {
		ResetColdDownReq req = new ResetColdDownReq();
		LSingleton<CGateServer>.Instance.RequestT<ResetColdDownReq>(req, SMsgDefine.MSG_QUALIFYING_CD);
	}

	/// <summary>
	/// Zeroing both the cooldown and its stamp makes the elapsed time in Challenge never fall below
	/// the cooldown, so the next challenge passes that check.
	/// </summary>
	public void OnColdDownReset(byte[] bytes)
	{
		ResetColdDownMsg msg = ProtobufNet.Deserialize<ResetColdDownMsg>(bytes);

		LSingleton<MQualifying>.Instance.mColdDown = 0;
		LSingleton<MQualifying>.Instance.mColdDownTick = 0;

		uint cost = msg.cost;
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("QualifyingRstCD"), cost.ToString()));
	}

    /// <summary>
    /// Starts at 0, so the first ChartsInfo is sent whenever LUtil.GetTime returns at least
    /// TEN_SEC.
    /// </summary>
    private long mChartsTick = 0;
	private long TEN_SEC = 10;
	/// <summary>
	/// Throttles chart requests to one per TEN_SEC of LUtil.GetTime. Example: last request at 500
	/// and now 506 gives 4 remaining, which is shown only when notify is true. The stamp is taken
	/// before sending, so the throttle applies even if no reply comes.
	/// </summary>
	public void ChartsInfo(bool notify = false)
    {
		long nowTick = LUtil.GetTime();
		long ticked = nowTick - mChartsTick;
		if (ticked < TEN_SEC)
		{
			long c = TEN_SEC - ticked;
			if(notify) LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("RefreshError"), c), true);
		}
		else
		{
			mChartsTick = LUtil.GetTime();

			ChartsInfoReq req = new ChartsInfoReq();
			LSingleton<CGateServer>.Instance.RequestT<ChartsInfoReq>(req, SMsgDefine.MSG_QUALIFYING_CHARTS);
		}
	}

	public bool mMustOpen = false;
	/// <summary>
	/// Sends the time of the last point data received. OnPointInfo drops replies carrying that same
	/// time.
	/// </summary>
	public void PointInfo()
	{
		var req = new PointInfoReq();
		req.time = LSingleton<MQualifying>.Instance.mLastPointInfoTime;
		LSingleton<CGateServer>.Instance.RequestT<PointInfoReq>(req, SMsgDefine.MSG_QUALIFYING_POINT_INFO);
	}

	public void OnChartsInfo(byte[] bytes)
	{
		ChartsInfoMsg msg = ProtobufNet.Deserialize<ChartsInfoMsg>(bytes);
		LSingleton<MQualifying>.Instance.mCharts.Clear();
		EChallenger info;
		foreach (ChartsInfoMsg.Info l in msg.info)
		{
			info = new EChallenger();
			info.id = l.id;
			info.actorId = l.tid;
			info.rankex = l.rank;
			info.nick = l.name;
			info.level = l.level;
			info.combat = l.force;
			ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(info.actorId);
			LSingleton<CActor>.Instance.CsvToEActorAvatar(info, csv);
			LSingleton<CActor>.Instance.UpdateAvatar(info, l.avatar);
			// Entries are keyed by rank, so a duplicate rank overwrites the earlier entry.
			LSingleton<MQualifying>.Instance.mCharts[info.rankex] = info;
		}
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshCharts();
	}

	public void ExchangeInfo()
    {
		ExchangeInfoReq req = new ExchangeInfoReq();
		LSingleton<CGateServer>.Instance.RequestT<ExchangeInfoReq>(req, SMsgDefine.MSG_QUALIFYING_EXCHANGE_INFO);
	}

	public void OnExchangInfo(byte[] bytes)
	{
		ExchangeInfoMsg msg = ProtobufNet.Deserialize<ExchangeInfoMsg>(bytes);
		// The table is cleared and refilled as item id to count. The player's rank is also
		// refreshed from this reply.
		LSingleton<MQualifying>.Instance.mExchangeInfo.Clear();
		LSingleton<MQualifying>.Instance.mRank = msg.rank;
		foreach(ExchangeInfoMsg.Info i in msg.info)
        {
			LSingleton<MQualifying>.Instance.mExchangeInfo[i.id] = i.num;
        }
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshExchange();
	}

	public void Exchange(uint id)
    {
		// Requires one free package slot before asking to exchange.
		if(!LSingleton<CPackage>.Instance.ValidateSpace(1))
        {
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("package_full"), true);
			return;
		}

		ExchangeReq req = new ExchangeReq();
		req.id = id;
		LSingleton<CGateServer>.Instance.RequestT<ExchangeReq>(req, SMsgDefine.MSG_QUALIFYING_EXCHANGE);
	}

	public void OnExchange(byte[] bytes)
	{
		ExchangeMsg msg = ProtobufNet.Deserialize<ExchangeMsg>(bytes);
		uint id = msg.id;
		uint num = msg.num;
		// Updates only the exchanged item's entry, leaving the rest of the table as received.
		LSingleton<MQualifying>.Instance.mExchangeInfo[id] = num;
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshExchange();
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("QualifyingExchageSuccess"));
	}

	public void BuyCount()
    {
		BuyFightCountReq req = new BuyFightCountReq();
		LSingleton<CGateServer>.Instance.RequestT<BuyFightCountReq>(req, SMsgDefine.MSG_QUALIFYING_BUYCOUNT);
	}

	public void OnBuyCount(byte[] bytes)
	{
		BuyFightCountMsg msg = ProtobufNet.Deserialize<BuyFightCountMsg>(bytes);
		// Counts are replaced wholesale by the server's values.
		LSingleton<MQualifying>.Instance.mCount = msg.count;
		LSingleton<MQualifying>.Instance.mCountMax = msg.count_max;
		LSingleton<MQualifying>.Instance.mCountBuy = msg.count_buy;
		LSingleton<MQualifying>.Instance.mCountBuyMax = msg.count_buy_max;
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshMain();
	}

	public void PlayerbackReport(uint id)
	{
		PlayerbackReportReq req = new PlayerbackReportReq();
		req.id = id;
		LSingleton<CGateServer>.Instance.RequestT<PlayerbackReportReq>(req, SMsgDefine.MSG_QUALIFYING_REPORT);
	}

	/// <summary>
	/// These three ids are reserved rows that InitRankConfig leaves out of the segment list.
	/// </summary>
	public static int ConfigWin = 100000;//什么时候团灭的？用一个超级大的名次进行抹平(11新产线约90)
	public static int ConfigLose = 100001;//全战败(算是一个失败表记)
	public static int ConfigMax = 100002;//在此名次之后的情况都是没有获得任何战绩的(没有活过第三轮,或者一场都没打过)
	/// <summary>
	/// Builds mSegment once, on the first call that finds it null. It keeps rows with id above 100
	/// except the reserved ids, sorted ascending so each row's id marks the inclusive upper rank of
	/// its segment. Exceptions are logged, not rethrown.
	/// </summary>
	public void InitRankConfig()
    {
        try
        {
			if (LSingleton<MQualifying>.Instance.mSegment == null)
			{
				LSingleton<MQualifying>.Instance.mSegment = new List<ECsvMilitaryExploits>();
				Dictionary<uint, ECsvBase> Values = LSingleton<MCsv>.Instance.GetDict<ECsvMilitaryExploits>();
				foreach (ECsvBase v in Values.Values)
				{
					ECsvMilitaryExploits csv = (ECsvMilitaryExploits)v;
					uint id = csv.id;
					if (id != ConfigWin && id != ConfigLose && id != ConfigMax && id > 100)
						LSingleton<MQualifying>.Instance.mSegment.Add(csv);
				}
				LSingleton<MQualifying>.Instance.mSegment.Sort(delegate (ECsvMilitaryExploits line1, ECsvMilitaryExploits line2) { return line1.id.CompareTo(line2.id); });
			}
		}
		catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }
	
	/// <summary>
	/// Ranks up to 100 read their own row. Larger ranks walk the segments, each covering lower to
	/// upper. Example: with segment ids 200 and 500, rank 350 fails 0 to 200, then matches 200 to
	/// 500 and returns row 500's Dan. Ranks past the last segment return 5.
	/// </summary>
	public int GetRankSegment(uint rank )//玩家今日奖励-最终选择
	{
		if (rank <= 100)
		{
			ECsvMilitaryExploits csv = LSingleton<MCsv>.Instance.Get<ECsvMilitaryExploits>(rank);
			return csv.Dan;
		}
		else
		{
			InitRankConfig();
			int lower = 0;
			for (int i = 0; i < LSingleton<MQualifying>.Instance.mSegment.Count; i++)
			{
				int upper = (int)LSingleton<MQualifying>.Instance.mSegment[i].id;
				if (rank > lower && rank <= upper)
				{
					return LSingleton<MQualifying>.Instance.mSegment[i].Dan;
				}
				lower = upper;
			}
			return 5;
		}
	}

	/// <summary>
	/// Ranks up to 100 read Militaryexploits from their own row. Larger ranks use the same segment
	/// walk as GetRankSegment. A lookup failure such as a missing row is logged and returns 0.
	/// </summary>
	public int GetCreditWithRank(uint rank)
	{
        try
        {
			Dictionary<uint, ECsvBase> Values = LSingleton<MCsv>.Instance.GetDict<ECsvMilitaryExploits>();
			if (rank <= 100)
			{
				return ((ECsvMilitaryExploits)Values[rank]).Militaryexploits;
			}
			else
			{
				InitRankConfig();
				uint lower = 0;
				uint upper = 0;
				uint segment = 0;
				for (int i = 0; i < LSingleton<MQualifying>.Instance.mSegment.Count; i++)
				{
					uint tmpUpper = LSingleton<MQualifying>.Instance.mSegment[i].id;
					if (rank > lower && rank <= tmpUpper)
					{
						upper = tmpUpper;
						segment = (uint)LSingleton<MQualifying>.Instance.mSegment[i].Dan;
						break;
					}
					lower = tmpUpper;
				}
				// Dan 4 ignores the table and derives the value: 151 minus the rank divided by 10,
				// rounded up. Example: rank 235 gives (235+9)/10 = 24, so 127.
				if (4 == segment)
				{
					return 151 - (int)((rank + 9) / 10);
				}
				if (upper == 0)//对于最低第5阶段用较大的值查阅配置
				{
					upper = 99999;
				}
				// Reads the row whose id is the matched segment's upper bound, or row 99999 when
				// no segment matched.
				ECsvMilitaryExploits csv = (ECsvMilitaryExploits)Values[upper];
				return csv.Militaryexploits;
			}
		}
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
		return 0;
	}

	public void FetchCredit()
    {
		FetchCreditReq req = new FetchCreditReq();
		LSingleton<CGateServer>.Instance.RequestT<FetchCreditReq>(req, SMsgDefine.MSG_QUALIFYING_FETCH_CREDIT);
	}

	/// <summary>
	/// Stores current and maximum credit, then redraws the whole main panel.
	/// </summary>
	public void OnFetchCredit(byte[] bytes)
	{
		FetchCreditMsg msg = ProtobufNet.Deserialize<FetchCreditMsg>(bytes);
		LSingleton<MQualifying>.Instance.mCurCredit = msg.credit;
		LSingleton<MQualifying>.Instance.mMaxCredit = msg.credit_max;
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshMain();
	}

	/// <summary>
	/// Stores the same credit fields as OnFetchCredit but redraws only the credit display.
	/// </summary>
	public void OnCreditUpdate(byte[] bytes)
	{
		CreditUpdate msg = ProtobufNet.Deserialize<CreditUpdate>(bytes);
		LSingleton<MQualifying>.Instance.mCurCredit = msg.credit;
		LSingleton<MQualifying>.Instance.mMaxCredit = msg.credit_max;
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshCredit();
	}

	/// <summary>
	/// Updates are ignored until OnQualifyingInfo has built mGlobalLogs. The new entry is appended
	/// at the end without re-sorting.
	/// </summary>
	public void OnGlobalLogUpdate(byte[] bytes)
	{
		GlobalLogUpdate msg = ProtobufNet.Deserialize<GlobalLogUpdate>(bytes);
		if (null == LSingleton<MQualifying>.Instance.mGlobalLogs)
			return;

		MQualifying.GlobalLog log = new MQualifying.GlobalLog();
		log.time = msg.logs.time;
		log.winner = msg.logs.winner;
		log.loser = msg.logs.loser;
		log.rank = (uint)msg.logs.rank;
		if(LSingleton<MQualifying>.Instance.mGlobalLogs.Count > MAX_UPDATE_COUNT)
        {
			LSingleton<MQualifying>.Instance.mGlobalLogs.RemoveAt(0);
		}
		LSingleton<MQualifying>.Instance.mGlobalLogs.Add(log);
		CYDATO.UISingleton<UIQualifying>.Instance.RefreshGlobalLog();
	}

	public void OnPointInfo(byte[] bytes)
    {
		PointInfoMsg msg = ProtobufNet.Deserialize<PointInfoMsg>(bytes);

		// A reply with an unchanged time is dropped, which skips the clear and the redraw.
		if (msg.time == LSingleton<MQualifying>.Instance.mLastPointInfoTime) return;

		LSingleton<MQualifying>.Instance.mLastPointInfoTime = msg.time;
		// The point table is replaced, keyed by rank, with a later duplicate rank overwriting an
		// earlier one.
		LSingleton<MQualifying>.Instance.mPointRankInfo.Clear();
		foreach (PointInfoMsg.Info i in msg.info)
		{
			LSingleton<MQualifying>.Instance.mPointRankInfo[i.rank] = i;
		}
		CYDATO.UISingleton<UIQualifying>.Instance.DoRefreshPoint();
    }

	/// <summary>
	/// Stores the player's current and previous points and ranks, then redraws the main view.
	/// </summary>
	public void OnPointMain(byte[] bytes)
    {
		PointMainMsg msg = ProtobufNet.Deserialize<PointMainMsg>(bytes);
		LSingleton<MQualifying>.Instance.mMyPoint = msg.mypoint;
		LSingleton<MQualifying>.Instance.mMyPointRank = msg.myrank;
		LSingleton<MQualifying>.Instance.mLastPoint = msg.lastpoint;
		LSingleton<MQualifying>.Instance.mLastPointRank = msg.lastrank;
		CYDATO.UISingleton<UIQualifying>.Instance.DoRefreshMain();
    }

	#endregion
}
