// SoulProtocol messages: Mail
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for mail: the Mail record, list and info replies, and open,
	/// get and delete requests. The get and delete requests take lists of uint t values, and
	/// MailOpenReq takes a single one, the same type as Mail.t. Mail embeds Money under tag 7 and
	/// MailPlayer for sender and receiver; any of these that is null is omitted and decodes as
	/// null.
	/// </summary>
	[ProtoContract]
	public class Mail
	{
		[ProtoMember(1)]
		public List<string> args = new List<string>();
		[ProtoMember(2)]
		public string content;
		[ProtoMember(3)]
		public uint guild_inviter;
		[ProtoMember(4)]
		public bool is_got;
		[ProtoMember(5)]
		public bool is_read;
		[ProtoMember(6)]
		public List<MailItem> items = new List<MailItem>();
		[ProtoMember(7)]
		public Mail.Money money;
		[ProtoMember(8)]
		public uint overtime;
		[ProtoMember(9)]
		public MailPlayer receiver;
		[ProtoMember(10)]
		public MailPlayer sender;
		[ProtoMember(11)]
		public uint t;
		[ProtoMember(12)]
		public string title;

		[ProtoContract]
		public class Money
		{
			[ProtoMember(1)]
			public int diamond;
			[ProtoMember(2)]
			public int gold;
		}
	}

	[ProtoContract]
	public class MailDeleteReq
	{
		[ProtoMember(1)]
		public List<uint> ts = new List<uint>();
	}

	[ProtoContract]
	public class MailGetListRsp
	{
		[ProtoMember(1)]
		public List<Mail> mails = new List<Mail>();
	}

	[ProtoContract]
	public class MailGetReq
	{
		[ProtoMember(1)]
		public List<uint> ts = new List<uint>();
	}

	[ProtoContract]
	public class MailInfoRsp
	{
		[ProtoMember(1)]
		public Mail info;
	}

	[ProtoContract]
	public class MailItem
	{
		/// <summary>
		/// amount is signed while id is unsigned; both are encoded as varints.
		/// </summary>
		[ProtoMember(1)]
		public int amount;
		[ProtoMember(2)]
		public uint id;
	}

	[ProtoContract]
	public class MailOpenReq
	{
		[ProtoMember(1)]
		public uint t;
	}

	[ProtoContract]
	public class MailPlayer
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public string nick;
	}
}
