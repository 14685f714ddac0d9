// SoulProtocol messages: FameHall
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Here famehall_class is uint, while GetFameHallSelfReq uses a signed int famehall_type at the
	/// same tag 1. Both travel as varints.
	/// </summary>
	[ProtoContract]
	public class GetFameHallPersonReq
	{
		[ProtoMember(1)]
		public uint famehall_class;
	}

	[ProtoContract]
	public class GetFameHallSelfReq
	{
		[ProtoMember(1)]
		public int famehall_type;
	}

	/// <summary>
	/// Carries the ids and nicks of two players as parallel pairs at tags 2–5. A null nick is
	/// omitted.
	/// </summary>
	[ProtoContract]
	public class NotifyFameHallMsg
	{
		[ProtoMember(1)]
		public uint famehall_type;
		[ProtoMember(2)]
		public uint new_id;
		[ProtoMember(3)]
		public string new_nick;
		[ProtoMember(4)]
		public uint old_id;
		[ProtoMember(5)]
		public string old_nick;
	}

	/// <summary>
	/// famehall_person and famehall_types are separate lists, and nothing in the type ties their
	/// lengths together.
	/// </summary>
	[ProtoContract]
	public class OnFameHallPersonMsg
	{
		[ProtoMember(1)]
		public uint famehall_class;
		[ProtoMember(2)]
		public List<PFameHallPerson> famehall_person = new List<PFameHallPerson>();
		[ProtoMember(3)]
		public List<uint> famehall_types = new List<uint>();
	}

	[ProtoContract]
	public class OnFameHallSelfMsg
	{
		[ProtoMember(1)]
		public List<uint> famehall_type = new List<uint>();
		[ProtoMember(2)]
		public List<uint> honor_id = new List<uint>();
	}

	/// <summary>
	/// worship_type is an unpacked repeated uint. result is uint, while worship_times is a signed
	/// int.
	/// </summary>
	[ProtoContract]
	public class OnWorshipFameHallMsg
	{
		[ProtoMember(1)]
		public uint result;
		[ProtoMember(2)]
		public int worship_times;
		[ProtoMember(3)]
		public List<uint> worship_type = new List<uint>();
	}

	/// <summary>
	/// id is an int here, while NotifyFameHallMsg carries its ids as uint. avatar is a nested
	/// message that stays null when absent.
	/// </summary>
	[ProtoContract]
	public class PFameHallPerson
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public uint career;
		[ProtoMember(3)]
		public uint famehall_type;
		[ProtoMember(4)]
		public int id;
		[ProtoMember(5)]
		public string nick;
		[ProtoMember(6)]
		public int worship_times;
	}

	/// <summary>
	/// Tag 1 carries honor_id here, but in OnFameHallSelfMsg tag 1 is famehall_type, so the two
	/// layouts differ even though both use uint lists.
	/// </summary>
	[ProtoContract]
	public class SaveFameHallSelfReq
	{
		[ProtoMember(1)]
		public List<uint> honor_id = new List<uint>();
	}

	[ProtoContract]
	public class WorshipFameHallReq
	{
		[ProtoMember(1)]
		public uint famehall_type;
	}
}
