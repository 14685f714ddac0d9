using System.Collections.Generic;

/// <summary>
/// The movie table (Movie.csv) and which movies have been played since the last clear.
/// </summary>
public class MMovie : LSingleton<MMovie>
{
	private HashSet<int> played_ = new HashSet<int>();

	public ECsvMovie Get(uint id)
	{
		return LSingleton<MCsv>.Instance.Get<ECsvMovie>(id);
	}

	public void SetPlay(int id)
	{
		played_.Add(id);
	}

	public bool IsPlay(int id)
	{
		return played_.Contains(id);
	}

	public void ClearPlayMovie()
	{
		played_.Clear();
	}
}
