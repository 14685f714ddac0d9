// SoulProtocol messages: Explore
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Carries only the int exploreStage, so a zero stage produces an empty payload.
	/// </summary>
	[ProtoContract]
	public class PExploreCDDone
	{
		[ProtoMember(1)]
		public int exploreStage;
	}

	[ProtoContract]
	public class PExploreItem
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int num;
	}

	/// <summary>
	/// item is a nested PExploreItem that stays null when absent. A null nick is omitted in the
	/// same way.
	/// </summary>
	[ProtoContract]
	public class PExploreMessage
	{
		[ProtoMember(1)]
		public int exploreStage;
		[ProtoMember(2)]
		public PExploreItem item;
		[ProtoMember(3)]
		public string nick;
	}

	/// <summary>
	/// Holds the same four counters as PExploreReward, but there they sit at tags 3–6 instead of
	/// 1–4, so the two types cannot be parsed from each other.
	/// </summary>
	[ProtoContract]
	public class PExploreOnInit
	{
		[ProtoMember(1)]
		public int use_free_cd;
		[ProtoMember(2)]
		public int use_free_cd_advance;
		[ProtoMember(3)]
		public int use_free_num;
		[ProtoMember(4)]
		public int use_free_num_advance;
	}

	/// <summary>
	/// isMore is an int, not a bool, so it passes any integer value through unchanged.
	/// </summary>
	[ProtoContract]
	public class PExploreReqExplore
	{
		[ProtoMember(1)]
		public int exploreStage;
		[ProtoMember(2)]
		public int isMore;
	}

	[ProtoContract]
	public class PExploreReward
	{
		[ProtoMember(1)]
		public int exploreStage;
		/// <summary>
		/// Main_mes reuses PExploreItem, so every entry carries a uint id and an int num.
		/// </summary>
		[ProtoMember(2)]
		public List<PExploreItem> Main_mes = new List<PExploreItem>();
		[ProtoMember(3)]
		public int use_free_cd;
		[ProtoMember(4)]
		public int use_free_cd_advance;
		[ProtoMember(5)]
		public int use_free_num;
		[ProtoMember(6)]
		public int use_free_num_advance;
	}
}
