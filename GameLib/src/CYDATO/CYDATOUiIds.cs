namespace CYDATO
{
	/// <summary>
	/// UI animation ids (rows of the ui animation table) the windows name. Default is the scene
	/// name's and the scene label's show-then-fade (row 2; 0 is FUITool.UIAnimation's default id,
	/// which many buttons play on a press); the numbered ones are the rows of their names.
	/// </summary>
	public enum eUIAnimation
	{
		Default = 2,
		eUIAnimation_8 = 8,
		eUIAnimation_9 = 9,
		Special1 = 11,
		eUIAnimation_24 = 24,
	}

	/// <summary>
	/// UI animation ids of the equipment window: its opening slide and the button colour reset.
	/// </summary>
	public enum EN_TWEEN_TYPE
	{
		FROM_RIGHT_2_CENTER = 4,
		COLOR_2_NORMAL = 5,
	}

	/// <summary>
	/// UI animation id of the chat channel buttons.
	/// </summary>
	public enum ETweenStyle
	{
		Slide = 6,
	}

	/// <summary>
	/// Sprite ids (Atlas_Icon rows) of the default atlas: the common button and the page arrows.
	/// </summary>
	public enum EFUIDefaultAtlasIconID
	{
		ANNIU = 3072,
		ARROW_LEFT = 3074,
		ARROW_RIGHT = 3075,
	}
}
