using System.Collections.Generic;
using SoulProtocol;

/// <summary>
/// One side of a guild-war fight: the guild's name and its members on the field.
/// </summary>
public class MGuildWarSideInfo
{
	public string GuildName = "";
	public List<GWStageMemInfo> mems = new List<GWStageMemInfo>();

	/// <summary>
	/// Members on the field.
	/// </summary>
	public int MemSize
	{
		get { return mems.Count; }
	}

	/// <summary>
	/// Adds a member once (by id).
	/// </summary>
	public void AddMem(GWStageMemInfo mem)
	{
		if (mem == null || mems.Exists(m => m.id == mem.id))
			return;
		mems.Add(mem);
	}
}
