using System.Collections.Generic;

/// <summary>
/// Goddesses (id -> state) and the day's gift, good-men and ml counts. CGoddess fills it.
/// </summary>
public class MGoddess : LSingleton<MGoddess>
{
	public Dictionary<uint, EGoddess> Goddesses = new Dictionary<uint, EGoddess>();
	public int GiftCount = 0;		/// 剩余送礼次数
	public int GoodMenCount = 0;	/// 剩余好男人次数
	public int MlCount = 0;			/// 魅力次数

	/// <summary>
	/// The goddess with this id; a new entry is added the first time an id is asked for.
	/// </summary>
	public EGoddess GetGoddess(uint id)
	{
		EGoddess goddess = null;
		if (!Goddesses.TryGetValue(id, out goddess))
		{
			goddess = new EGoddess(id);
			Goddesses[id] = goddess;
		}
		return goddess;
	}
}
