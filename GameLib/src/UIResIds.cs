// Ids of fonts, sprites, effects, sounds and layers that the windows name instead of writing the
// number. Font ids are Font table rows (10 + colour + size + style, e.g. 10131210 = gray 12),
// sprite ids Atlas_Icon rows, effect ids Fx rows, sound ids Sound rows.

/// <summary>
/// Label fonts by use.
/// </summary>
public static class FontSize
{
	public const int CButtonBig = 12101612;		//大按钮
	public const int CLabel_Larger = 12111710;	//标题
	public const int Content_Normal = 10102315;	//正文
	public const int Content_Smaller = 10102015;	//小字
}

/// <summary>
/// Label fonts by colour and size.
/// </summary>
public enum FontType
{
	GreenD_18 = 10111815,
	Blue_20 = 10152015,
	Yellow_23 = 10142315,
	Yellow_25 = 10142515,
}

/// <summary>
/// Font and sprite ids written with their number in the name.
/// </summary>
public static class TabelID
{
	public const int STABLE_ID_10101015 = 10101015;
	public const int STABLE_ID_10101315 = 10101315;
	public const int STABLE_ID_10101815 = 10101815;
	public const int STABLE_ID_10102315 = 10102315;
	public const int STABLE_ID_11101715 = 11101715;
	public const int STABLE_ID_11102315 = 11102315;
	public const int UI_UITemplet_3059 = 3059;
	public const int UI_UITemplet_3070 = 3070;
	public const int UI_UITemplet_3072 = 3072;
	public const int UI_UITemplet_3074 = 3074;
	public const int UI_UITemplet_3222 = 3222;
	public const int UI_UITemplet_5004 = 5004;
	public const int UI_UITemplet_5008 = 5008;
	public const int UI_UITemplet_5010 = 5010;
	public const int UI_UITemplet_5015 = 5015;
}

/// <summary>
/// Common sprites of the tower windows.
/// </summary>
public static class CommonTiledMapping
{
	public const int frame_1 = 3059;		//标题框
	public const int bg_26 = 3070;			//面板底
	public const int button_2 = 3072;		//按钮
	public const int button_jt_1 = 3074;	//左箭头
	public const int button_jt_2 = 3075;	//右箭头
	public const int max = 3076;			//最大
	public const int checkbox_1 = 3066;		//页签
	public const int checkbox_2 = 3067;		//页签(选中)
	public const int button_small_rule = 3221;	//规则
	public const int close = 3222;			//关闭
	public const int sprite_22 = 5004;		//底框
	public const int bg_3m_1 = 5008;		//分隔底
	public const int bg_6 = 5010;			//遮罩
	public const int sprite_9 = 5015;		//大底
}

public enum GBar
{
	BarBlodG = 3080,
}

public enum GBox
{
	BlackGround = 5010,
	GetGridBg = 5004,
}

public enum GFrame
{
	Board01 = 3070,
}

/// <summary>
/// Icons of the item-source rows.
/// </summary>
public enum GIcon
{
	Pots = 3170,
	TreasureBox2 = 3171,
	PseudoWar = 3172,
	Skull = 3173,
	GoldTomato = 3174,
	SealBronze1 = 3175,
	Shrine = 3176,
	SmallStarBiggerS = 3177,
}

/// <summary>
/// UI animation ids (UiAnimation table) named by the activity hub.
/// </summary>
public static class IFEnum
{
	public enum EUIAni
	{
		Button7 = 7,
	}
}

/// <summary>
/// UI animation id of a window that opens at the top.
/// </summary>
public enum EForm
{
	Top = 1,
}

/// <summary>
/// Effects (Fx table) of the cut-boss minigame.
/// </summary>
public enum EventId_Fx
{
	Fx_KillWind = 101,
	Fx_Flake = 102,
	Fx_SCREEN_BLUE = 103,
}

/// <summary>
/// Effect (Fx table) of the task button.
/// </summary>
public enum UIFxModelId
{
	TaskButtonStar = 104,
}

/// <summary>
/// Sound (Sound table) of the cut-boss minigame.
/// </summary>
public enum enum_AudioId_Voice
{
	CutBoss = 110100,
}

/// <summary>
/// Sounds (Sound table ids); OP_UI and CLOSE_UI are the window open/close sounds 110001/110002.
/// </summary>
public enum VOICE_T
{
	OP_UI = 110001,
	CLOSE_UI = 110002,
	CLICK = 110003,
	OP_UI_AF_DRAG = 110004,
	TIP_SYSTEM = 110005,
	TIP_SEC_WINDOW = 110006,
	ITEM_TIP = 110007,
	GET_ITEM_RARITY = 110008,
	COST_GOLD = 110009,
	ACCEPTTASK = 110010,
	DONETASK = 110011,
	FUNCTION_OPEN = 110012,
	UPGRADE_ROLE = 110013,
	UPGRADE_SKILL_PRN = 110014,
	EQUIP_PUTON = 110015,
	EQUIP_UPGRADE = 110016,
	EQUIP_MIX = 110017,
	EQUIP_HIT = 110018,
	CALL_SOUL = 110019,
	STAR = 110020,
	WIN = 110021,
	LOSE = 110022,
	RELIVE = 110023,
	BUFF = 110024,
	BF_PK = 110025,
	Bomb = 110026,
	OP_DOOR = 110027,
	CTL_SUCCEEDED = 110028,
	CTL_FAILED = 110029,
	VENUS_LOVE = 110030,
}

/// <summary>
/// Unity layers (STag's numbers): characters 19, big buildings 9, UI 31.
/// </summary>
public enum ELayerMask
{
	building = 9,
	character = 19,
	CUTSCREEN = 31,
}

public enum eRoleLayer
{
	PlayerAir = 19,
}

public enum LayerType
{
	Door = 16,
}

/// <summary>
/// UI animation ids (UiAnimation table) of pressed buttons; 7 is the press scale
/// (FUITool.EUIAnimation.Large).
/// </summary>
public static class AnimationType
{
	public const uint HitBack = 7;
}

public static class UIAniResult
{
	public const uint Close = 7;
}

public static class uiAnimationType
{
	public const uint LaterDestroy = 7;
}

/// <summary>
/// Tabs of the wardrobe window that other code switches to (UISuit.MenuChange).
/// </summary>
public static class UISuitProperty
{
	public static class CHANGE_T
	{
		public const int Partner = (int)UISuit.Menu.MODEL;
	}
}

/// <summary>
/// Voice recording settings: AMR-NB samples at 8 kHz.
/// </summary>
public enum Define
{
	SAMPLING_FREQUENCY = 8000,
}
