/// <summary>
/// Item quality colours as ECsvItem.color holds them (1-based: 1 = white).
/// </summary>
public enum ECsvColor
{
	white = 1,
	green,
	blue,
	purple,
	orange,
	red,
}
