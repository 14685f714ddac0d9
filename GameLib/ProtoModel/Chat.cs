// SoulProtocol messages: Chat
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Tags 1–3 match WorldMsg, but at tag 4 this type has uint toid while WorldMsg has the string
	/// txt, so the two layouts diverge from there on.
	/// </summary>
	[ProtoContract]
	public class TalkSingleMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public string nick;
		[ProtoMember(3)]
		public uint t;
		[ProtoMember(4)]
		public uint toid;
		[ProtoMember(5)]
		public uint tovipbadgelv;
		[ProtoMember(6)]
		public string txt;
		[ProtoMember(7)]
		public uint vipbadgelv;
	}

	[ProtoContract]
	public class VoiceMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int index;
		[ProtoMember(3)]
		public int seconds;
		/// <summary>
		/// voice travels as length-delimited raw bytes. A null array is not written and reads back
		/// as null on a fresh instance.
		/// </summary>
		[ProtoMember(4)]
		public byte[] voice;
	}

	/// <summary>
	/// Uses five of TalkSingleMsg's member names but not its tag numbers for txt and vipbadgelv, so
	/// the two types cannot be parsed from each other.
	/// </summary>
	[ProtoContract]
	public class WorldMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public string nick;
		[ProtoMember(3)]
		public uint t;
		[ProtoMember(4)]
		public string txt;
		[ProtoMember(5)]
		public uint vipbadgelv;
	}
}
