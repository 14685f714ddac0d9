using System.Collections.Generic;

/// <summary>
/// Hero-soul stage (魂将演武) state: the 40 stages (by stage number), the current stage, the
/// free fights used, the souls on the four slots and the stage fought last. CHerosoulStage fills it.
/// </summary>
public class MHerosoulStage : LSingleton<MHerosoulStage>
{
	/// <summary>
	/// One stage: HerosoulStage table id, stage number, open flag (1 = cleared/open) and the hp
	/// left of the enemy slots (slot -> hp).
	/// </summary>
	public class StageInfo
	{
		public uint id;
		public uint index;
		public int open;
		public Dictionary<uint, uint> hpMap = new Dictionary<uint, uint>();
	}

	public uint mCurIndex = 1;		/// 当前关
	public uint mLocalIndex = 0;	/// 本地记录的正在打的关
	public uint mCount = 0;			/// 已用免费次数
	public uint mCountMax = 0;		/// 免费次数上限
	/// 关卡(关卡号 -> 信息)
	public Dictionary<uint, StageInfo> mSoulStages = new Dictionary<uint, StageInfo>();
	/// 上阵(位置1..4 -> 侍魂位置, 0为空)
	public Dictionary<uint, uint> mSoulStageOn = new Dictionary<uint, uint>();
}
