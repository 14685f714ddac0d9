// SoulProtocol messages: Social
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Protobuf-net matches fields by the number in ProtoMember, not by member name or order.
	/// Renumbering or reusing a number changes the wire format the peer expects, while renaming a
	/// member does not.
	/// </summary>
	[ProtoContract]
	public class AnswerChallengeMsg
	{
		[ProtoMember(1)]
		public int ret;
	}

	/// <summary>
	/// The id here is uint, while AskChallengeMsg carries its id as int at tag 2, so copying one
	/// into the other needs a cast.
	/// </summary>
	[ProtoContract]
	public class AnswerChallengeReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int ret;
	}

	/// <summary>
	/// Tags follow the alphabetical order of the member names, so combat is 1 and nick is 4; a new
	/// field needs a fresh number, not a slot in that order.
	/// </summary>
	[ProtoContract]
	public class AskChallengeMsg
	{
		[ProtoMember(1)]
		public int combat;
		[ProtoMember(2)]
		public int id;
		[ProtoMember(3)]
		public int level;
		[ProtoMember(4)]
		public string nick;
	}

	[ProtoContract]
	public class AskChallengeReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class AttentionRateMsg
	{
		[ProtoMember(1)]
		public int rate;
	}

	/// <summary>
	/// Has no members, so it serializes to zero bytes; the request is identified only by the
	/// message id it is sent under.
	/// </summary>
	[ProtoContract]
	public class AttentionRateReq
	{
	}

	[ProtoContract]
	public class BlackListMsg
	{
		/// <summary>
		/// Initialised so the list is never null after construction. An empty list writes nothing
		/// on the wire and reads back as this empty list.
		/// </summary>
		[ProtoMember(1)]
		public List<BlackListMsg.Black> blacks = new List<BlackListMsg.Black>();

		/// <summary>
		/// Black has the same six tags and types as FriendListMsg.Friend, so their bytes match, but
		/// the two C# types cannot be assigned to each other.
		/// </summary>
		[ProtoContract]
		public class Black
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint level;
			[ProtoMember(3)]
			public string name;
			[ProtoMember(4)]
			public int online;
			[ProtoMember(5)]
			public int scene;
			[ProtoMember(6)]
			public uint tid;
		}
	}

	[ProtoContract]
	public class BlackListReq
	{
	}

	[ProtoContract]
	public class FriendListMsg
	{
		[ProtoMember(1)]
		public uint friend_max;
		/// <summary>
		/// friend_num is a separate field sent beside the friends list; nothing in these files
		/// derives it from friends.Count.
		/// </summary>
		[ProtoMember(2)]
		public uint friend_num;
		[ProtoMember(3)]
		public List<FriendListMsg.Friend> friends = new List<FriendListMsg.Friend>();

		[ProtoContract]
		public class Friend
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint level;
			[ProtoMember(3)]
			public string name;
			[ProtoMember(4)]
			public int online;
			[ProtoMember(5)]
			public int scene;
			[ProtoMember(6)]
			public uint tid;
		}
	}

	[ProtoContract]
	public class FriendListReq
	{
	}

	/// <summary>
	/// Carries the same pair as FriendListMsg.friend_max and friend_num at tags 1 and 2, under the
	/// shorter names max and num.
	/// </summary>
	[ProtoContract]
	public class FriendNotifyMsg
	{
		[ProtoMember(1)]
		public uint max;
		[ProtoMember(2)]
		public uint num;
	}

	[ProtoContract]
	public class JoinBlacklistMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint level;
		[ProtoMember(3)]
		public string name;
		/// <summary>
		/// removeFriend is an int, not a bool, so any nonzero value arrives as sent; JoinFriendMsg
		/// has removeBlack at tag 5 in the same way.
		/// </summary>
		[ProtoMember(4)]
		public int removeFriend;
		[ProtoMember(5)]
		public int scene;
		[ProtoMember(6)]
		public uint tid;
	}

	[ProtoContract]
	public class JoinBlacklistReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class JoinFriendMsg
	{
		[ProtoMember(1)]
		public uint friend_num;
		[ProtoMember(2)]
		public uint id;
		[ProtoMember(3)]
		public uint level;
		[ProtoMember(4)]
		public string name;
		[ProtoMember(5)]
		public int removeBlack;
		[ProtoMember(6)]
		public int result;
		[ProtoMember(7)]
		public int scene;
		[ProtoMember(8)]
		public uint tid;
	}

	[ProtoContract]
	public class JoinFriendReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class JoinMeMsg
	{
		[ProtoMember(1)]
		public string name;
		[ProtoMember(2)]
		public int rate;
	}

	/// <summary>
	/// OnNearbyList reads these pages: index 1 clears the cached players, each page is stored under
	/// key index - 1, and the UI refreshes when index equals pageNum.
	/// </summary>
	[ProtoContract]
	public class NearbyListMsg
	{
		[ProtoMember(1)]
		public uint index;
		[ProtoMember(2)]
		public uint pageNum;
		[ProtoMember(3)]
		public List<NearbyListMsg.Role> roles = new List<NearbyListMsg.Role>();

		[ProtoContract]
		public class Role
		{
			[ProtoMember(1)]
			public uint id;
			/// <summary>
			/// Unlike the other role lists, level is signed here; OnNearbyList casts it to uint, so
			/// -1 would become 4294967295.
			/// </summary>
			[ProtoMember(2)]
			public int level;
			[ProtoMember(3)]
			public string name;
			/// <summary>
			/// OnNearbyList casts this int directly to the Relative enum, so any value not defined
			/// in that enum passes through unchecked.
			/// </summary>
			[ProtoMember(4)]
			public int relative;
			[ProtoMember(5)]
			public int scene;
			[ProtoMember(6)]
			public uint tid;
		}
	}

	[ProtoContract]
	public class NearbyListReq
	{
	}

	[ProtoContract]
	public class RemoveBlacklistMsg
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class RemoveBlacklistReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	[ProtoContract]
	public class RemoveFriendMsg
	{
		[ProtoMember(1)]
		public uint friend_num;
		[ProtoMember(2)]
		public uint id;
	}

	/// <summary>
	/// Reuses RoleInfoMsg's nested Item, Partner and StageReward types, and tags 1 to 13 have the
	/// same names as in RoleInfoMsg. Here id, level and tid are uint instead of int, and there is
	/// no where field.
	/// </summary>
	[ProtoContract]
	public class RoleDetailMsg
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public List<RoleInfoMsg.Item> equipment = new List<RoleInfoMsg.Item>();
		[ProtoMember(3)]
		public int force;
		[ProtoMember(4)]
		public string guildname;
		[ProtoMember(5)]
		public uint id;
		[ProtoMember(6)]
		public uint level;
		[ProtoMember(7)]
		public string name;
		[ProtoMember(8)]
		public int online;
		[ProtoMember(9)]
		public RoleInfoMsg.Partner partner;
		[ProtoMember(10)]
		public int relative;
		[ProtoMember(11)]
		public List<RoleInfoMsg.StageReward> stage_reward = new List<RoleInfoMsg.StageReward>();
		[ProtoMember(12)]
		public uint tid;
		[ProtoMember(13)]
		public uint vipbadgelv;
	}

	[ProtoContract]
	public class RoleDetailReq
	{
		[ProtoMember(1)]
		public uint id;
	}

	/// <summary>
	/// OnPlayerDetail reads this message: online 0 shows only an offline tip, and where equal to
	/// RDF_Rank opens the full detail window instead of the tip.
	/// </summary>
	[ProtoContract]
	public class RoleInfoMsg
	{
		[ProtoMember(1)]
		public PAvatar avatar;
		[ProtoMember(2)]
		public List<RoleInfoMsg.Item> equipment = new List<RoleInfoMsg.Item>();
		[ProtoMember(3)]
		public int force;
		[ProtoMember(4)]
		public string guildname;
		/// <summary>
		/// Signed here; OnPlayerDetail casts it to uint to key allPlayers.
		/// </summary>
		[ProtoMember(5)]
		public int id;
		[ProtoMember(6)]
		public int level;
		[ProtoMember(7)]
		public string name;
		[ProtoMember(8)]
		public int online;
		[ProtoMember(9)]
		public RoleInfoMsg.Partner partner;
		[ProtoMember(10)]
		public int relative;
		[ProtoMember(11)]
		public List<RoleInfoMsg.StageReward> stage_reward = new List<RoleInfoMsg.StageReward>();
		[ProtoMember(12)]
		public int tid;
		[ProtoMember(13)]
		public uint vipbadgelv;
		[ProtoMember(14)]
		public int where;

		[ProtoContract]
		public class Item
		{
			[ProtoMember(1)]
			public int amount;
			/// <summary>
			/// Each Hole's index is used as the key into EItem.holes, and its id is the value
			/// stored there.
			/// </summary>
			[ProtoMember(2)]
			public List<RoleInfoMsg.Item.Hole> holes = new List<RoleInfoMsg.Item.Hole>();
			[ProtoMember(3)]
			public int item;
			[ProtoMember(4)]
			public int level;
			/// <summary>
			/// OnPlayerDetail uses pos both as the key into the player's equipments and as
			/// EItem.packageId, so two items with the same pos leave only the later one.
			/// </summary>
			[ProtoMember(5)]
			public int pos;

			[ProtoContract]
			public class Hole
			{
				[ProtoMember(1)]
				public int id;
				[ProtoMember(2)]
				public int index;
			}
		}

		[ProtoContract]
		public class Partner
		{
			[ProtoMember(1)]
			public int actor_id;
			/// <summary>
			/// Partner equipment pos arrives 1-based; OnPlayerDetail stores the item at weapons[pos
			/// - 1].
			/// </summary>
			[ProtoMember(2)]
			public List<RoleInfoMsg.Partner.Equipment> equipment = new List<RoleInfoMsg.Partner.Equipment>();
			[ProtoMember(3)]
			public int force;
			[ProtoMember(4)]
			public int level;
			[ProtoMember(5)]
			public string name;
			/// <summary>
			/// OnPlayerDetail keeps at most the first four souls and pads the rest with id -1
			/// entries.
			/// </summary>
			[ProtoMember(6)]
			public List<RoleInfoMsg.Partner.Souls> souls = new List<RoleInfoMsg.Partner.Souls>();

			[ProtoContract]
			public class Equipment
			{
				[ProtoMember(1)]
				public int id;
				[ProtoMember(2)]
				public int level;
				[ProtoMember(3)]
				public int pos;
			}

			[ProtoContract]
			public class Souls
			{
				[ProtoMember(1)]
				public int exp;
				[ProtoMember(2)]
				public int id;
				[ProtoMember(3)]
				public int level;
				[ProtoMember(4)]
				public int pos;
			}
		}

		[ProtoContract]
		public class StageReward
		{
			/// <summary>
			/// OnPlayerDetail converts key with ECsvBase.ToEnum to STAGE_REWARD and stores value
			/// under it.
			/// </summary>
			[ProtoMember(1)]
			public int key;
			[ProtoMember(2)]
			public uint value;
		}
	}

	/// <summary>
	/// PlayerDetail fills this request, casting a RoleDetailFrom value into where, and sends it
	/// with MSG_NEARBY_DETAIL.
	/// </summary>
	[ProtoContract]
	public class RoleInfoReq
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int scene;
		[ProtoMember(3)]
		public int where;
	}

	[ProtoContract]
	public class SearchRoleMsg
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint level;
		[ProtoMember(3)]
		public string name;
		[ProtoMember(4)]
		public int relative;
		[ProtoMember(5)]
		public int result;
		[ProtoMember(6)]
		public int scene;
		[ProtoMember(7)]
		public uint tid;
	}

	[ProtoContract]
	public class SearchRoleReq
	{
		[ProtoMember(1)]
		public string name;
	}
}
