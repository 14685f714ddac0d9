using System.Collections.Generic;

/// <summary>
/// The daily to-do list (task id -> task); mInit is set once the first list has arrived.
/// CDaily fills it.
/// </summary>
public class MDaily : LSingleton<MDaily>
{
	public Dictionary<uint, EDailyTask> mDailyTask = new Dictionary<uint, EDailyTask>();
	public bool mInit = false;
}
