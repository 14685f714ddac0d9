/// <summary>
/// A lazily created singleton holding one EUserInfo. SetUserInfo overwrites its uid and token, and
/// GetCenterServerUserInfo returns that same object.
/// </summary>
public class MUserInfo {
	private static MUserInfo instance;
	public static MUserInfo Instance{
		get{
			if(instance == null)
			{
				instance = new MUserInfo();
			}
			return instance;
		}
	}

	public EUserInfo userInfo = new EUserInfo();

	public void SetUserInfo(string uid, string token)
	{
		userInfo.uid = uid;
		userInfo.token = token;
	}

	public EUserInfo GetCenterServerUserInfo()
	{
		return userInfo;
	}
}
