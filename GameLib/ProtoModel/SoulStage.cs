// SoulProtocol messages: SoulStage
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	[ProtoContract]
	public class SoulStage
	{
		/// <summary>
		/// SoulStageReq is used here only as an id and pos pair inside other messages, not as a
		/// request of its own.
		/// </summary>
		[ProtoMember(1)]
		public List<SoulStageReq> hps = new List<SoulStageReq>();
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public uint index;
		[ProtoMember(4)]
		public int open;
	}

	[ProtoContract]
	public class SoulStageInfoMsg
	{
		/// <summary>
		/// count and count_max are independent fields; this file does not make count stay within
		/// count_max.
		/// </summary>
		[ProtoMember(1)]
		public uint count;
		[ProtoMember(2)]
		public uint count_max;
		[ProtoMember(3)]
		public uint cur_index;
		/// <summary>
		/// ons, stages and souls are three separate lists; only stages uses the full SoulStage
		/// type.
		/// </summary>
		[ProtoMember(4)]
		public List<SoulStageReq> ons = new List<SoulStageReq>();
		[ProtoMember(5)]
		public List<SoulStage> stages = new List<SoulStage>();
		[ProtoMember(6)]
		public List<SoulStageReq> souls = new List<SoulStageReq>();
	}

	[ProtoContract]
	public class SoulStageReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint pos;
	}
}
