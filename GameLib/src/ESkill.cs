/*
 * Holds an actor's skill state. This includes the skill currently being cast (SkillInfo, read
 * through TheSkillInfo and TheSkillStage), class, equipment and passive skill id tables, and four
 * rune slots. It also keeps dictionaries of cooldowns and skill info keyed by uint skill id. The
 * class only stores data; other code fills and reads it.
 */
using System.Collections.Generic;
using UnityEngine;

//buff只用在通用类型(common)上，它的目标总是在scene
public class ESkill
{
	public class SkillInfo
	{
		public float start = 0;//同一时刻只能有一个Tell
		public Vector3 pos;
		public ECsvSkill skill = null;//技能配置
		public ECsvSkillLv skillLv = null;//技能LV配置
		public ECsvSkillStage skillStage = null;//当前技能的STAGE配置
		public AssetHandler[] fx;
		public bool isIncur = false;//读条

		public bool enable = false;//当前技能是否上阵了
		public int stage = 1;//1,2,3技能状态
		public int repeat = 1;//技能阶段，一个阶段可能会分几个小的技能片段

		public List<ECsvSkillStage> stages = new List<ECsvSkillStage>();		// 控制中途变化
		public Dictionary<int, UISkillTrigger> triggers = new Dictionary<int, UISkillTrigger>();
																			// 当前释放技能阶段的switch中调用的触发次数
	}

	/// <summary>
	/// Returns null when no SkillInfo is set, so the stage can be read without checking
	/// TheSkillInfo first.
	/// </summary>
	public ECsvSkillStage TheSkillStage
	{
		get
		{
			if (TheSkillInfo == null)
			{
				return null;
			}
			return TheSkillInfo.skillStage;
		}
	}

	private SkillInfo m_theSkillInfo = null;
    public SkillInfo TheSkillInfo
	{
		get
		{
			return m_theSkillInfo;
		}
        set
        {
            m_theSkillInfo = value;
        }
    }

	public uint roll;
	public uint ex;
    public uint exLv;

	//职业的技能
	public Dictionary<uint, Dictionary<uint, uint>> active = new Dictionary<uint, Dictionary<uint, uint>>();
	/// <summary>
	/// Starts as an empty array rather than null, so Length and enumeration work before it is
	/// assigned.
	/// </summary>
	public uint[] normal = new uint[0];

	//装备的技能
	public Dictionary<uint, uint> equipActive = new Dictionary<uint, uint>();

	//合气的技能
	public Dictionary<uint, uint> passive = new Dictionary<uint, uint>();

    //武器符文
    public const int MAX_RUNE_COUNT = 4;
    /// <summary>
    /// Fixed at MAX_RUNE_COUNT (4) slots, all 0 until they are filled.
    /// </summary>
    public uint[] equipRune = new uint[MAX_RUNE_COUNT];

	/// <summary>
	/// One cooldown entry per skill id, stored in cd under that id. The id is fixed when it is
	/// built, and cd, subCd and stack all start at 0.
	/// </summary>
	public class CDInfo
	{
		public uint id;
		public float cd = 0;
		public float subCd = 0;
        public int stack = 0;
		public CDInfo(uint id)
		{
			this.id = id;
		}
	}

	public Dictionary<uint, CDInfo> cd = new Dictionary<uint, CDInfo>();
	public Dictionary<uint, SkillInfo> infos = new Dictionary<uint, SkillInfo>();
}
