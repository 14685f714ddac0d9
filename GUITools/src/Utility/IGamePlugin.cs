namespace Utility
{
	/// <summary>
	/// A game library's entry point: the launcher creates it by reflection and calls Start.
	/// </summary>
	public abstract class IGamePlugin
	{
		// Set by the game when it asks to be loaded again.
		public static bool IsReload;

		public abstract void Start(int flag);
	}
}
