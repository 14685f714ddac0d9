using System;

/// <summary>
/// 英灵分几种状态。
/// </summary>
public class Soul : IComparable
{
	/// <summary>
	/// 产考
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int id;

	/// <summary>
	/// 等级
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int level;

	/// <summary>
	/// 训练经验
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int exp;

	/// <summary>
	/// 英灵的位置
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int pos;

	/// <summary>
	/// 技能Id
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int skill;

	/// <summary>
	/// 共鸣技能Id
	/// </summary>
	public int skillex;

	/// <summary>
	/// 英灵是几星的
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int star;

	/// <summary>
	/// 装备后是武器的第几个。
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int equipIndex;

	public int icon;

	public int skillIcon;

	public int combat;
	/// <summary>
	/// 名称由策划和英灵的id来控制。
	/// </summary>
	/// <typeparam name="string"></typeparam>
	/// <returns></returns>
	public string name;

	/// <summary>
	/// 装备了即相关的武器。
	/// </summary>
	/// <typeparam name="bool"></typeparam>
	/// <returns></returns>
	public bool isPutOn;

	/// <summary>
	/// 待机中，主英灵，副英灵。
	/// </summary>
	public enum STATE
	{
		NORMAL,
		SENCOND,
		MAIN
	};

	public STATE state;

	/// <summary>
	/// 获取品阶
	/// </summary>
	/// <returns></returns>
	public int GetStage()
	{
		// This gives the last two decimal digits of id for a non-negative id. Example: id 1203405
		// gives stage 5.
		return id - (id / 100) * 100;
	}

	public int GetCareer()
	{
		// Example: id 1203405 gives career 12.
		int career = id / 100000;
		return career;
	}

	/// <summary>
	/// 技能lv，服务端从0开始算
	/// </summary>
	/// <returns></returns>
	public int GetSkillLv()
	{
		// The last two digits are stored from 0, and this adds 1 for display. Example: skill 30502
		// gives level 3.
		return skill - (skill / 100) * 100 + 1;
	}

	/// <summary>
	/// 获取英灵类型
	/// </summary>
	/// <returns></returns>
	public int GetSoulType()
	{
		// This drops the last two digits. Example: id 1203405 gives type 12034.
		return id / 100;
	}

	/// <summary>
	/// 默认排序优先级脆，品质，品阶
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public int CompareTo(object obj)
	{
		// Souls are ordered by star descending, then level descending, then stage descending. This
		// never returns 0, so equal souls still compare as 1 in both directions. Any object that
		// is not a Soul throws InvalidCastException.
		Soul soul = (Soul)obj;
		if (star > soul.star)
			return -1;
		else if (star == soul.star)
		{
			if (level > soul.level)
				return -1;
			else if (level == soul.level)
			{
				if (GetStage() > soul.GetStage())
					return -1;
				else
					return 1;
			}
			else
				return 1;
		}
		else
			return 1;
	}

	//客户端属性特有。
	public int curhp = -1;
}
