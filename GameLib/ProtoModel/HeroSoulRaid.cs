// SoulProtocol messages: HeroSoulRaid
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net message contracts for hero soul altars: absorb, activate or upgrade,
	/// rank paging, raid start and confirm, and raid records. Each class is a mutable bag of
	/// fields. ProtoMember numbers, not field names or field order, set the wire layout, so a tag
	/// must keep its number while peers still use it. Lists are created at construction, so a
	/// decoded message never has a null list, and entries read from the wire are appended to it.
	/// Fields that hold zero, false or null are left out of the encoding and read back as those
	/// defaults. HeroSoulAltarAbsorb carries an altar id, its raid flag, and a target soul id and
	/// position.
	/// </summary>
	[ProtoContract]
	public class HeroSoulAltarAbsorb
	{
		[ProtoMember(1)]
		public int altarID;
		[ProtoMember(2)]
		public bool isRaidAltar;
		[ProtoMember(3)]
		public int targetSoulID;
		[ProtoMember(4)]
		public int targetSoulPos;
	}

	/// <summary>
	/// Wraps a repeated HeroSoulAltarState. An empty list writes no bytes, so a message with no
	/// states encodes the same as an empty message.
	/// </summary>
	[ProtoContract]
	public class HeroSoulAltarAllState
	{
		[ProtoMember(1)]
		public List<HeroSoulAltarState> states = new List<HeroSoulAltarState>();
	}

	[ProtoContract]
	public class HeroSoulAltarRank
	{
		[ProtoMember(1)]
		public List<HeroSoulAltarRankRecord> list = new List<HeroSoulAltarRankRecord>();
		[ProtoMember(2)]
		public int rank_count;
		/// <summary>
		/// requestPage and requestType use tags 3 and 4 here but tags 2 and 3 in
		/// HeroSoulAltarRankRequest. The two classes therefore cannot decode each other's bytes.
		/// </summary>
		[ProtoMember(3)]
		public int requestPage;
		[ProtoMember(4)]
		public int requestType;
	}

	[ProtoContract]
	public class HeroSoulAltarRankRecord
	{
		[ProtoMember(1)]
		public List<HeroSoulAltarState> exp_altars = new List<HeroSoulAltarState>();
		[ProtoMember(2)]
		public string guild;
		[ProtoMember(3)]
		public int id;
		[ProtoMember(4)]
		public int order;
		[ProtoMember(5)]
		public int partnerForce;
		[ProtoMember(6)]
		public string roleName;
	}

	[ProtoContract]
	public class HeroSoulAltarRankRequest
	{
		[ProtoMember(1)]
		public int myID;
		[ProtoMember(2)]
		public int requestPage;
		[ProtoMember(3)]
		public int requestType;
	}

	[ProtoContract]
	public class HeroSoulAltarState
	{
		[ProtoMember(1)]
		public int altarID;
		[ProtoMember(2)]
		public long cd_start_time;
		[ProtoMember(3)]
		public int grade;
		[ProtoMember(4)]
		public bool isRaidAltar;
		[ProtoMember(5)]
		public int raid_count;
	}

	[ProtoContract]
	public class HeroSoulRaidActivateOrUpgradAltarResult
	{
		[ProtoMember(1)]
		public int errorID;
	}

	[ProtoContract]
	public class HeroSoulRaidActivateOrUpgradeAltar
	{
		[ProtoMember(1)]
		public int altarID;
		[ProtoMember(2)]
		public bool isRaidAltar;
		[ProtoMember(3)]
		public int moneyType;
	}

	[ProtoContract]
	public class HeroSoulRaidAddConcern
	{
		[ProtoMember(1)]
		public int targetID;
	}

	[ProtoContract]
	public class HeroSoulRaidDoRaid
	{
		[ProtoMember(1)]
		public int altarID;
		[ProtoMember(2)]
		public int raidTargetID;
	}

	[ProtoContract]
	public class HeroSoulRaidDoRaidConfirm
	{
		[ProtoMember(1)]
		public int altarID;
		[ProtoMember(2)]
		public int raidTargetID;
	}

	[ProtoContract]
	public class HeroSoulRaidDoRaidConfirmReply
	{
		[ProtoMember(1)]
		public int sceneID;
	}

	[ProtoContract]
	public class HeroSoulRaidDoRaidStart
	{
		[ProtoMember(1)]
		public int altarID;
		[ProtoMember(2)]
		public int errorID;
		[ProtoMember(3)]
		public string myNick;
		[ProtoMember(4)]
		public List<HeroSoulRaidSoul> mySouls = new List<HeroSoulRaidSoul>();
		[ProtoMember(5)]
		public int raidTargetID;
		[ProtoMember(6)]
		public string targetNick;
		[ProtoMember(7)]
		public List<HeroSoulRaidSoul> targetSouls = new List<HeroSoulRaidSoul>();
	}

	[ProtoContract]
	public class HeroSoulRaidRecord
	{
		[ProtoMember(1)]
		public int number;
		[ProtoMember(2)]
		public uint server_time;
		[ProtoMember(3)]
		public int someone_id;
		[ProtoMember(4)]
		public string someone_nick;
		[ProtoMember(5)]
		public int type;

		/// <summary>
		/// Names the integer values 0 to 4. Only the int field type goes on the wire, so a number
		/// outside this range still decodes and simply matches no member.
		/// </summary>
		public enum Type
		{
			Absorb = 0,
			RaidedSuccess = 1,
			RaidedFaild = 2,
			Raid = 3,
			RaidFailed = 4,
		}
	}

	[ProtoContract]
	public class HeroSoulRaidRecordList
	{
		[ProtoMember(1)]
		public List<HeroSoulRaidRecord> list = new List<HeroSoulRaidRecord>();
	}

	[ProtoContract]
	public class HeroSoulRaidSoul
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
