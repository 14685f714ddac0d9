// SoulProtocol messages: Hunter
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for bosses and hits. HunterBossMsg holds a list of
	/// HunterBossInfo, each with its HunterActorInfo entries, and HunterHitReq carries one uint id.
	/// Every numeric field is an unsigned varint except HunterBossMsg.state, which is an int, so a
	/// negative state takes ten bytes.
	/// </summary>
	[ProtoContract]
	public class HunterActorInfo
	{
		[ProtoMember(1)]
		public uint hunter_time;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public uint level;
		[ProtoMember(4)]
		public string nick;
		[ProtoMember(5)]
		public uint rank;
	}

	[ProtoContract]
	public class HunterBossInfo
	{
		[ProtoMember(1)]
		public List<HunterActorInfo> actors = new List<HunterActorInfo>();
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public uint num;
	}

	[ProtoContract]
	public class HunterBossMsg
	{
		[ProtoMember(1)]
		public List<HunterBossInfo> bosses = new List<HunterBossInfo>();
		[ProtoMember(2)]
		public uint cont_hit;
		[ProtoMember(3)]
		public uint my_hit;
		[ProtoMember(4)]
		public uint my_rank;
		[ProtoMember(5)]
		public uint next_time;
		[ProtoMember(6)]
		public int state;
	}

	[ProtoContract]
	public class HunterHitReq
	{
		[ProtoMember(1)]
		public uint id;
	}
}
