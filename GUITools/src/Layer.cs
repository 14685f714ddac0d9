/// <summary>
/// Render layers named by the launcher; SystemTip is the layer of the tip dialog, whose camera
/// culls everything but bit 31.
/// </summary>
public enum Layer
{
	SystemTip = 31,
}
