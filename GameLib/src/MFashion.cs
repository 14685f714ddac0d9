using System.Collections.Generic;

/// <summary>
/// Fashion (costume) state: owned costumes, what is worn per slot and the dress lottery chips.
/// CEquipment fills it from the fashion and dress messages.
/// </summary>
public class MFashion : LSingleton<MFashion>
{
	/// <summary>
	/// Wear slot of a costume: the last digit of its id.
	/// </summary>
	public enum Part
	{
		None = 0,
	}

	/// <summary>
	/// One or ten draws of the dress lottery (sent as ChipChooseReq.ten_times).
	/// </summary>
	public enum ChipChooseState
	{
		NoTenTime = 0,
		TenTime = 1,
	}

	/// <summary>
	/// An owned costume: start and interval (seconds, 0 = no limit) from the server, tick the
	/// client time (LUtil.GetTime) it arrived.
	/// </summary>
	public class Item
	{
		public uint start;
		public uint interval;
		public long tick;
	}

	/// 拥有的时装(id -> 时装)
	public Dictionary<uint, Item> mPackage = new Dictionary<uint, Item>();
	/// 穿戴(部位 -> 时装id, 0为未穿)
	public Dictionary<Part, uint> mPuton = new Dictionary<Part, uint>();
	/// 时装孔信息(时装id -> 孔id -> 状态, 1为已得)
	public Dictionary<uint, Dictionary<uint, uint>> mDressInfo = new Dictionary<uint, Dictionary<uint, uint>>();

	public bool Have(uint id)
	{
		return mPackage.ContainsKey(id);
	}
}
