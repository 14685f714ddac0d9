// SoulProtocol messages: Pata
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for Pata level info, paged rankings and rewards.
	/// PataRankListMsg nests one SingleMsg per ranked entry, each embedding a PAvatar. The timing
	/// values self_time and time are doubles, encoded as fixed 64-bit values. PataInfoRsp mixes
	/// uint levels and rank with int pass_time and ytd_got.
	/// </summary>
	[ProtoContract]
	public class PataInfoRsp
	{
		[ProtoMember(1)]
		public uint cur_level;
		[ProtoMember(2)]
		public uint day_hightest;
		[ProtoMember(3)]
		public uint max_level;
		[ProtoMember(4)]
		public int pass_time;
		[ProtoMember(5)]
		public uint rank;
		[ProtoMember(6)]
		public int ytd_got;
		[ProtoMember(7)]
		public uint ytd_hightest;
	}

	[ProtoContract]
	public class PataLevelInfoMsg
	{
		[ProtoMember(1)]
		public string fast_player;
		[ProtoMember(2)]
		public string first_player;
		[ProtoMember(3)]
		public int level;
		[ProtoMember(4)]
		public double self_time;
	}

	[ProtoContract]
	public class PataLevelMsg
	{
		[ProtoMember(1)]
		public int level;
	}

	[ProtoContract]
	public class PataRankListMsg
	{
		[ProtoMember(1)]
		public List<PataRankListMsg.SingleMsg> rank_list = new List<PataRankListMsg.SingleMsg>();

		[ProtoContract]
		public class SingleMsg
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public int career;
			[ProtoMember(3)]
			public int force;
			[ProtoMember(4)]
			public int level;
			[ProtoMember(5)]
			public string nick;
			[ProtoMember(6)]
			public int rank;
			[ProtoMember(7)]
			public uint role_id;
			[ProtoMember(8)]
			public double time;
		}
	}

	/// <summary>
	/// is_got is a bool and is left out of the encoding when false.
	/// </summary>
	[ProtoContract]
	public class PataRankRewardMsg
	{
		[ProtoMember(1)]
		public uint csv_id;
		[ProtoMember(2)]
		public bool is_got;
	}

	[ProtoContract]
	public class PataReqPageRankMsg
	{
		[ProtoMember(1)]
		public int page;
	}

	/// <summary>
	/// levels is an unpacked repeated int field, so an empty list sends no bytes.
	/// </summary>
	[ProtoContract]
	public class PataTargetRewardMsg
	{
		[ProtoMember(1)]
		public List<int> levels = new List<int>();
	}
}
