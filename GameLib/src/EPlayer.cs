using System.Collections.Generic;

/// <summary>
/// 玩家一些特有的实体类。例如好友，翅膀，胸针，雕纹
/// </summary>
public class EPlayer : EActor
{
	/// <summary>
	/// 总共四个部位，由策划自行确定。
	/// 例如武器，戒指，盔甲
	/// </summary>
	/// <typeparam name="int"></typeparam>
	/// <typeparam name="EItem"></typeparam>
	/// <returns></returns>
	public Dictionary<int, EItem> equipments = new Dictionary<int, EItem>();

	//玩家和自己之间的关系 自己是 SCommon.Relative.self
		public SCommon.Relative relative = SCommon.Relative.unknown;

    /// <summary>
    /// A new player starts with 0 here, like online and scene.
    /// </summary>
    public int force = 0;	//阵营

	public int online = 0;

	public int scene = 0;

	public EPartner partner = null;

	//用于膜拜模块
	public Dictionary<SCommon.STAGE_REWARD, uint> stageReward = new Dictionary<SCommon.STAGE_REWARD, uint>();
}
