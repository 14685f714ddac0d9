using System.Collections.Generic;

/// <summary>
/// Loading-screen hints from the UILoadingHint table, picked at random among the rows whose level
/// range holds the role's level. The rows are read on first use; Clear drops them.
/// </summary>
public class MCsvLoadingTips : LSingleton<MCsvLoadingTips>
{
	private List<ECsvUILoadingHint> mHints = null;
	private System.Random mRandom = new System.Random();

	/// <summary>
	/// A hint for the level, or "" when no row fits.
	/// </summary>
	public string Get(uint level)
	{
		if (mHints == null)
		{
			mHints = new List<ECsvUILoadingHint>();
			Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvUILoadingHint>();
			if (dict != null)
			{
				foreach (ECsvBase row in dict.Values)
					mHints.Add((ECsvUILoadingHint)row);
			}
		}
		List<string> fit = new List<string>();
		foreach (ECsvUILoadingHint hint in mHints)
		{
			if (level >= hint.level_start && (hint.level_end <= 0 || level <= hint.level_end) && !string.IsNullOrEmpty(hint.hint_detail))
				fit.Add(hint.hint_detail);
		}
		if (fit.Count == 0)
			return "";
		return fit[mRandom.Next(fit.Count)];
	}

	public void Clear()
	{
		mHints = null;
	}
}
