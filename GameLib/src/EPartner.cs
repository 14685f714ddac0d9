/*
 * Adds partner data to EActor: four-slot arrays for weapons, soul ids and Soul objects, training
 * time and counters, and maps between item ids and model ids. Both methods look up ECsvExpLvl rows
 * using the inherited level.
 */
using System.Collections.Generic;

/// <summary>
/// 玩家的侍魂信息。
/// </summary>
public class EPartner : EActor
{
    public EActor eCity;
	/// <summary>
	/// 侍魂的职业由策划配表设置。
	/// </summary>
	/// <typeparam name="uint"></typeparam>
	/// <returns></returns>

	public uint attrId = 0;
    public EItem[] weapons = new EItem[4];

    public int[] souls = new int[4];

    public Soul[] mSouls = new Soul[4];
	/// <summary>
	/// 开始训练的时间
	/// </summary>
	/// <typeparam name="long"></typeparam>
	/// <returns></returns>
	public long startTime = 0L;

	/// <summary>
	/// 剩余时间
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int trainRemainTime = 0;

	/// <summary>
	/// 已民训练的次数
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <returns></returns>
	public int trainCount = 0;

    public uint defaultModel = 0;
    public uint selectModel = 0;
    public Dictionary<uint, uint> item2model = new Dictionary<uint, uint>();
    public Dictionary<uint, uint> model2item = new Dictionary<uint, uint>();

	/// <summary>
	/// 构造函数
	/// </summary>
	public EPartner(uint actorId, bool isAll)
		: base(actorId, isAll)
	{
	}

	public EPartner()
		: base()
	{
	}

    /// <summary>
    /// Sets a level of 0 to 1 on the actor itself. It then steps down from level until a table row
    /// exists: level 7 with a row only at 5 uses row 5. It returns "" if no row is found down to 0.
    /// </summary>
    public string GetStageName()
    {
        if (level == 0)
            level = 1;

        uint lv = level;
        ECsvExpLvl tbl = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(lv);
        while (tbl == null && lv > 0)
        {
            lv--;

            tbl = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(lv);
        }

        return tbl != null ? tbl.aide_name : "";
    }

    public uint GetNeedExp()
    {
        // There is no fallback search here, unlike GetStageName, so a row for the current level
        // must exist before aide_exp is read.
        ECsvExpLvl nextExp = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(level);
        uint need_exp = nextExp.aide_exp;
        return need_exp;
    }
}
