using System.Collections.Generic;

/// <summary>
/// Ids of the newbie guides the role has done (from the task message and local completion).
/// </summary>
public class MNewbieGuide : LSingleton<MNewbieGuide>
{
	private HashSet<int> mDone = new HashSet<int>();

	public void DoneGuide(int id)
	{
		mDone.Add(id);
	}

	public bool IsDone(int id)
	{
		return mDone.Contains(id);
	}

	public void Clear()
	{
		mDone.Clear();
	}
}
