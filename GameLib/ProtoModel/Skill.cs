// SoulProtocol messages: Skill
using System.Collections.Generic;
using ProtoBuf;

namespace SoulProtocol
{
	/// <summary>
	/// Defines protobuf-net contracts for role skills. RoleSkillInfoRsp answers the memberless
	/// RoleSkillInfoReq with active skills, each holding RoleCellSkillInfo cells, plus equip slots,
	/// one Ex entry with a rune list, and passive cells. The equip and upgrade requests carry ids
	/// and levels as uints and index or skill_type as ints. RoleActiveSkillInfo pairs its cell list
	/// with a uint id.
	/// </summary>
	[ProtoContract]
	public class RoleActiveSkillInfo
	{
		[ProtoMember(1)]
		public List<RoleCellSkillInfo> cell_skills = new List<RoleCellSkillInfo>();
		[ProtoMember(2)]
		public uint id;
	}

	[ProtoContract]
	public class RoleCellSkillInfo
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public uint lv;
	}

	[ProtoContract]
	public class RoleSkillEquip
	{
		[ProtoMember(1)]
		public uint id;
		[ProtoMember(2)]
		public int index;
	}

	[ProtoContract]
	public class RoleSkillEquipReq
	{
		[ProtoMember(1)]
		public int index;
		[ProtoMember(2)]
		public uint skillID;
	}

	[ProtoContract]
	public class RoleSkillInfoReq
	{
	}

	[ProtoContract]
	public class RoleSkillInfoRsp
	{
		[ProtoMember(1)]
		public List<RoleActiveSkillInfo> actives = new List<RoleActiveSkillInfo>();
		[ProtoMember(2)]
		public List<RoleSkillEquip> equip = new List<RoleSkillEquip>();
		/// <summary>
		/// A single embedded Ex, omitted when null. Its rune field is an unpacked repeated uint
		/// list.
		/// </summary>
		[ProtoMember(3)]
		public RoleSkillInfoRsp.Ex ex;
		[ProtoMember(4)]
		public List<RoleCellSkillInfo> passivitys = new List<RoleCellSkillInfo>();
		[ProtoMember(5)]
		public uint spirit;

		[ProtoContract]
		public class Ex
		{
			[ProtoMember(1)]
			public uint id;
			[ProtoMember(2)]
			public uint lv;
			[ProtoMember(3)]
			public List<uint> rune = new List<uint>();
		}
	}

	[ProtoContract]
	public class RoleSkillUpgradeReq
	{
		[ProtoMember(1)]
		public uint own_id;
		[ProtoMember(2)]
		public int skill_type;
		[ProtoMember(3)]
		public uint upgrade_id;
		[ProtoMember(4)]
		public uint upgrade_lv;
	}
}
