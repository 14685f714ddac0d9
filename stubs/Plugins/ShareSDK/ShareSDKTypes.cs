// Stand-in for the share kit's types beside its ShareSDK class (which ships in GameLib): the
// platform, content, response and menu-arrow enums and the three result callbacks.
using System.Collections;

namespace cn.sharesdk.unity3d
{
	public enum PlatformType
	{
		WeChatSession,
		WeChatTimeline,
		WeChatFav,
	}

	public enum ContentType
	{
		Auto,
		Text,
		Image,
		WebPage,
		Music,
		Video,
	}

	public enum ResponseState
	{
		Begin,
		Success,
		Fail,
		Cancel,
	}

	public enum MenuArrowDirection
	{
		Up,
		Down,
		Left,
		Right,
		Any,
	}

	public delegate void AuthResultEvent(ResponseState state, PlatformType type, Hashtable error);
	public delegate void GetUserInfoResultEvent(ResponseState state, PlatformType type, Hashtable user, Hashtable error);
	public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);
}
