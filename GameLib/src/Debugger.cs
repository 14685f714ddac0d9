/// <summary>
/// Error log of the data classes; hands on to LUtil's log.
/// </summary>
public static class Debugger
{
	public static void LogError(string message)
	{
		LUtil.LogError(message);
	}
}
