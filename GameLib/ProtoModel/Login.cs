// SoulProtocol messages: Login
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for authentication, role creation, renaming and deletion,
	/// entering the game, reconnecting, heartbeats, key delivery, latency sync and error reports.
	/// AuthMsg returns an errorNo together with one nested RoleList entry per role. EnterGameMsg
	/// delivers avatar, position, ep and VIP values for a role. PAvatar and PVector2 fields are
	/// embedded messages and are omitted when null.
	/// </summary>
	[ProtoContract]
	public class AuthMsg
	{
		[ProtoMember(1)]
		public int errorNo;
		[ProtoMember(2)]
		public List<AuthMsg.RoleList> roleList = new List<AuthMsg.RoleList>();

		[ProtoContract]
		public class RoleList
		{
			[ProtoMember(1)]
			public PAvatar avatar;
			[ProtoMember(2)]
			public int career;
			[ProtoMember(3)]
			public uint del_remain_time;
			[ProtoMember(4)]
			public int id;
			[ProtoMember(5)]
			public int level;
			[ProtoMember(6)]
			public string nick;
		}
	}

	[ProtoContract]
	public class AuthReq
	{
		[ProtoMember(1)]
		public int serverId;
		[ProtoMember(2)]
		public string token;
	}

	[ProtoContract]
	public class CreateNameMsg
	{
		[ProtoMember(1)]
		public string name;
	}

	[ProtoContract]
	public class CreateNameReq
	{
		[ProtoMember(1)]
		public uint career;
	}

	[ProtoContract]
	public class CreateRoleReq
	{
		[ProtoMember(1)]
		public uint career;
		[ProtoMember(2)]
		public string name;
		[ProtoMember(3)]
		public int serverId;
		[ProtoMember(4)]
		public string uuid;
	}

	[ProtoContract]
	public class DeleteRoleReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class EnterGameMsg
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public PVector2 curPos;
		[ProtoMember(3)]
		public uint ep;
		[ProtoMember(4)]
		public uint epcount;
		[ProtoMember(5)]
		public uint epcountmax;
		[ProtoMember(6)]
		public uint epmax;
		[ProtoMember(7)]
		public uint eptotal;
		[ProtoMember(8)]
		public uint level;
		[ProtoMember(9)]
		public string nick;
		[ProtoMember(10)]
		public uint objId;
		[ProtoMember(11)]
		public uint sceneId;
		[ProtoMember(12)]
		public uint speed;
		[ProtoMember(13)]
		public long timeStamp;
		[ProtoMember(14)]
		public uint vipbadge_lv;
		[ProtoMember(15)]
		public uint viplevel;
		[ProtoMember(16)]
		public uint vipreallevel;
	}

	[ProtoContract]
	public class EnterGameReq
	{
		[ProtoMember(1)]
		public string device;
		/// <summary>
		/// Floats are encoded as fixed 32-bit values, so a nonzero latitude or longitude always
		/// takes four bytes plus its tag.
		/// </summary>
		[ProtoMember(2)]
		public float latitude;
		[ProtoMember(3)]
		public float longitude;
		[ProtoMember(4)]
		public uint network;
		[ProtoMember(5)]
		public string pushtoken;
		[ProtoMember(6)]
		public uint roleId;
		[ProtoMember(7)]
		public string system;
		[ProtoMember(8)]
		public string uuid;
	}

	[ProtoContract]
	public class ErrorMsg
	{
		[ProtoMember(1)]
		public int errorNo;
		[ProtoMember(2)]
		public string errorStr;
	}

	[ProtoContract]
	public class HeartBeatMsg
	{
	}

	[ProtoContract]
	public class HeartBeatReq
	{
		[ProtoMember(1)]
		public int times;
	}

	[ProtoContract]
	public class KeyMsg
	{
		[ProtoMember(1)]
		public string key;
		/// <summary>
		/// msgOrder is a signed 64-bit varint, so a negative value takes ten bytes.
		/// </summary>
		[ProtoMember(2)]
		public long msgOrder;
	}

	[ProtoContract]
	public class ReConnectReq
	{
		[ProtoMember(1)]
		public uint roleId;
		[ProtoMember(2)]
		public string token;
	}

	[ProtoContract]
	public class ReNameReq
	{
		[ProtoMember(1)]
		public int id;
		[ProtoMember(2)]
		public string name;
	}

	[ProtoContract]
	public class SyncNetDelayMsg
	{
		[ProtoMember(1)]
		public uint delay;
		[ProtoMember(2)]
		public int index;
	}

	[ProtoContract]
	public class SyncNetDelayReq
	{
		[ProtoMember(1)]
		public uint time;
	}
}
