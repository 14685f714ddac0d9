/// <summary>
/// Logic singleton: LSingleton&lt;T&gt;.Instance creates the one T on first use (its own
/// constructor runs, public or not) and returns the same object afterwards.
/// </summary>
public class LSingleton<T> where T : class
{
	private static T mInstance = null;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (T)System.Activator.CreateInstance(typeof(T), true);
			}
			return mInstance;
		}
	}
}
