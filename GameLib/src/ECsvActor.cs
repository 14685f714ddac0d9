/*
 * Holds one row of the actor table: the stat, skill, AI and presentation columns of a single
 * actor. Each column value goes to SetField, whose switch picks the matching converter (ToUInt32,
 * ToInt32, ToEnum, ToString, ToArray_UInt32 or ToDictionary_UInt32_UInt32) and writes one private
 * field. Properties then expose the values read-only. Field names absent from the switch are
 * ignored without error. A column that never arrives leaves its field at the type default: 0 for
 * numbers and enums, null for strings, arrays and the skill dictionary.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;
using UObject = UnityEngine.Object;

//角色表(client)，对应actor.csv
public class ECsvActor : ECsvBase
{
	private uint m_id;
	private string m_title;												//角色名称
	private int m_ico;
	private int m_soul_bk;
	private int m_soul_show;
	private int m_soul_front;
	/// <summary>
	/// Parsed with ToEnum&lt;ActorRank&gt;. A row without this column keeps the enum's zero value.
	/// </summary>
	private ActorRank m_rank;													//角色稀有度(1:普通,2:精英,3:boss)
	private CareerType m_job;													//角色职业
	/// <summary>
	/// level through speed are all unsigned, so none of these stats can hold a negative number once
	/// stored.
	/// </summary>
	private uint m_level;													//人物等级
	private uint m_hp;														//角色血量
	private uint m_mp;														//角色魔法值
	private uint m_sp;														//角色体力值
	private uint m_patk;													//角色物攻攻击力
	private uint m_pdef;													//角色物攻防御力
	private uint m_matk;													//角色法术攻击力
	private uint m_mdef;													//角色法术防御力
	private uint m_crit;													//暴击率
	private uint m_parry;													//招架率
	private uint m_hit;														//命中率
	private uint m_dodge;													//闪避率
	private uint m_weakdef;													//虚弱抵抗
	private uint m_weakatk;													//虚弱攻击
	private uint m_natureatk;												//自然攻击
	private uint m_naturedef;												//自然防御
	private uint m_holyatk;													//神圣攻击
	private uint m_holydef;													//神圣防御
	private uint m_darkatk;													//黑暗攻击
	private uint m_darkdef;													//黑暗防御
	private uint m_speed;													//移动速度
	/// <summary>
	/// Both AI ids stay 0 when their column is absent from the row.
	/// </summary>
	private uint m_aiId;
	private uint m_aiDefenseId;
	/// <summary>
	/// Filled by ToArray_UInt32. The attack, bornBuff, dieSkill and bornFx getters return these
	/// arrays themselves, so writing to an element changes the shared row data.
	/// </summary>
	private uint[] m_attack;												//角色技能列表
	/// <summary>
	/// Filled by ToDictionary_UInt32_UInt32. Like the arrays, the getter exposes the live
	/// dictionary rather than a copy.
	/// </summary>
	private Dictionary<uint, uint> m_skill;												//角色技能列表-> 学习等级, 技能ID
	private uint[] m_bornBuff;												//出生添加的buff
	private uint[] m_dieSkill;												//死亡技能
	/// <summary>
	/// Stored as a signed int and returned unchanged; this class does not check it against the
	/// range in the comment.
	/// </summary>
	private int m_drop_type;														//掉落类型(0,1,2)
	private uint[] m_bornFx;												//出生时的特效
	private uint m_avatar;													//角色avatarID
	/// <summary>
	/// hitCv and dieCv are signed ints kept as read; no lookup into the audio table happens here.
	/// </summary>
	private int m_hitCv;														//受击cv(对应audio.cvs)
	private int m_dieCv;														//死亡cv(对应audio.cvs)
	private string m_desc;												//描述
	/// <summary>
	/// Kept signed so that the zero or negative setting the comment describes can be represented.
	/// </summary>
	private int m_cut_coin;														//每次裁剪需要的金币，不配置或<=0 则没有裁剪功能
	private int m_cut_max;														//最多裁剪成几份

	/// <summary>
	/// Overrides the base id so that generic table code reads this row's id column.
	/// </summary>
	public override uint id
	{
		get { return m_id; }
	}

	public string title
	{
		get { return m_title; }
	}

	public int ico
	{
		get { return m_ico; }
	}

	public int soul_bk
	{
		get { return m_soul_bk; }
	}

	public int soul_show
	{
		get { return m_soul_show; }
	}

	public int soul_front
	{
		get { return m_soul_front; }
	}

	public ActorRank rank
	{
		get { return m_rank; }
	}

	public CareerType job
	{
		get { return m_job; }
	}

	public uint level
	{
		get { return m_level; }
	}

	public uint hp
	{
		get { return m_hp; }
	}

	public uint mp
	{
		get { return m_mp; }
	}

	public uint sp
	{
		get { return m_sp; }
	}

	public uint patk
	{
		get { return m_patk; }
	}

	public uint pdef
	{
		get { return m_pdef; }
	}

	public uint matk
	{
		get { return m_matk; }
	}

	public uint mdef
	{
		get { return m_mdef; }
	}

	public uint crit
	{
		get { return m_crit; }
	}

	public uint parry
	{
		get { return m_parry; }
	}

	public uint hit
	{
		get { return m_hit; }
	}

	public uint dodge
	{
		get { return m_dodge; }
	}

	public uint weakdef
	{
		get { return m_weakdef; }
	}

	public uint weakatk
	{
		get { return m_weakatk; }
	}

	public uint natureatk
	{
		get { return m_natureatk; }
	}

	public uint naturedef
	{
		get { return m_naturedef; }
	}

	public uint holyatk
	{
		get { return m_holyatk; }
	}

	public uint holydef
	{
		get { return m_holydef; }
	}

	public uint darkatk
	{
		get { return m_darkatk; }
	}

	public uint darkdef
	{
		get { return m_darkdef; }
	}

	public uint speed
	{
		get { return m_speed; }
	}

	public uint aiId
	{
		get { return m_aiId; }
	}

	public uint aiDefenseId
	{
		get { return m_aiDefenseId; }
	}

	public uint[] attack
	{
		get { return m_attack; }
	}

	public Dictionary<uint, uint> skill
	{
		get { return m_skill; }
	}

	public uint[] bornBuff
	{
		get { return m_bornBuff; }
	}

	public uint[] dieSkill
	{
		get { return m_dieSkill; }
	}

	public int drop_type
	{
		get { return m_drop_type; }
	}

	public uint[] bornFx
	{
		get { return m_bornFx; }
	}

	public uint avatar
	{
		get { return m_avatar; }
	}

	public int hitCv
	{
		get { return m_hitCv; }
	}

	public int dieCv
	{
		get { return m_dieCv; }
	}

	public string desc
	{
		get { return m_desc; }
	}

	public int cut_coin
	{
		get { return m_cut_coin; }
	}

	public int cut_max
	{
		get { return m_cut_max; }
	}

	/// <summary>
	/// Each case converts obj with the helper that matches the field's declared type, so changing a
	/// field's type also means changing its helper here. An unmatched name falls out of the switch
	/// and changes nothing.
	/// </summary>
	public override void SetField(string field, object obj)
	{
		switch (field)
		{
			case "id":
				{
					m_id = ToUInt32(obj);
					break;
				}
			case "title":
				{
					m_title = ToString(obj);
					break;
				}
			case "ico":
				{
					m_ico = ToInt32(obj);
					break;
				}
			case "soul_bk":
				{
					m_soul_bk = ToInt32(obj);
					break;
				}
			case "soul_show":
				{
					m_soul_show = ToInt32(obj);
					break;
				}
			case "soul_front":
				{
					m_soul_front = ToInt32(obj);
					break;
				}
			case "rank":
				{
					m_rank = ToEnum<ActorRank>(obj);
					break;
				}
			case "job":
				{
					m_job = ToEnum<CareerType>(obj);
					break;
				}
			case "level":
				{
					m_level = ToUInt32(obj);
					break;
				}
			case "hp":
				{
					m_hp = ToUInt32(obj);
					break;
				}
			case "mp":
				{
					m_mp = ToUInt32(obj);
					break;
				}
			case "sp":
				{
					m_sp = ToUInt32(obj);
					break;
				}
			case "patk":
				{
					m_patk = ToUInt32(obj);
					break;
				}
			case "pdef":
				{
					m_pdef = ToUInt32(obj);
					break;
				}
			case "matk":
				{
					m_matk = ToUInt32(obj);
					break;
				}
			case "mdef":
				{
					m_mdef = ToUInt32(obj);
					break;
				}
			case "crit":
				{
					m_crit = ToUInt32(obj);
					break;
				}
			case "parry":
				{
					m_parry = ToUInt32(obj);
					break;
				}
			case "hit":
				{
					m_hit = ToUInt32(obj);
					break;
				}
			case "dodge":
				{
					m_dodge = ToUInt32(obj);
					break;
				}
			case "weakdef":
				{
					m_weakdef = ToUInt32(obj);
					break;
				}
			case "weakatk":
				{
					m_weakatk = ToUInt32(obj);
					break;
				}
			case "natureatk":
				{
					m_natureatk = ToUInt32(obj);
					break;
				}
			case "naturedef":
				{
					m_naturedef = ToUInt32(obj);
					break;
				}
			case "holyatk":
				{
					m_holyatk = ToUInt32(obj);
					break;
				}
			case "holydef":
				{
					m_holydef = ToUInt32(obj);
					break;
				}
			case "darkatk":
				{
					m_darkatk = ToUInt32(obj);
					break;
				}
			case "darkdef":
				{
					m_darkdef = ToUInt32(obj);
					break;
				}
			case "speed":
				{
					m_speed = ToUInt32(obj);
					break;
				}
			case "aiId":
				{
					m_aiId = ToUInt32(obj);
					break;
				}
			case "aiDefenseId":
				{
					m_aiDefenseId = ToUInt32(obj);
					break;
				}
			case "attack":
				{
					// The four id lists share one converter. If a column never arrives, its array
					// stays null rather than empty, so code that iterates attack, bornBuff,
					// dieSkill or bornFx must check for null.
					m_attack = ToArray_UInt32(obj);
					break;
				}
			case "skill":
				{
					// The same applies to skill: when no value arrives, the dictionary is null
					// rather than empty.
					m_skill = ToDictionary_UInt32_UInt32(obj);
					break;
				}
			case "bornBuff":
				{
					m_bornBuff = ToArray_UInt32(obj);
					break;
				}
			case "dieSkill":
				{
					m_dieSkill = ToArray_UInt32(obj);
					break;
				}
			case "drop_type":
				{
					m_drop_type = ToInt32(obj);
					break;
				}
			case "bornFx":
				{
					m_bornFx = ToArray_UInt32(obj);
					break;
				}
			case "avatar":
				{
					m_avatar = ToUInt32(obj);
					break;
				}
			case "hitCv":
				{
					m_hitCv = ToInt32(obj);
					break;
				}
			case "dieCv":
				{
					m_dieCv = ToInt32(obj);
					break;
				}
			case "desc":
				{
					m_desc = ToString(obj);
					break;
				}
			case "cut_coin":
				{
					m_cut_coin = ToInt32(obj);
					break;
				}
			case "cut_max":
				{
					m_cut_max = ToInt32(obj);
					break;
				}
		}
	}
}
