/*
 * Static entry points for sharing, authorization and user info through the ShareSDK service, each
 * branching on whether the app runs on Android or iOS. In the shown code every branch body is
 * empty, so the calls have no effect on any platform and hasAuthorized returns false.
 */
namespace cn.sharesdk.unity3d
{
using UnityEngine;
using System.Collections;

public class ShareSDK : MonoBehaviour
{
    /// <summary>
    /// Both platform branches are empty, so the received data is ignored.
    /// </summary>
    private void _callback(string data)
    {
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
}

    /// <summary>
    /// A null name is replaced with "Main Camera"; neither branch reads the value afterwards.
    /// </summary>
    public static void setCallbackObjectName(string objectName)
    {
		if (objectName == null)
		{
			objectName = "Main Camera";
		}

		if(Application.platform == RuntimePlatform.Android) {
			
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
	}
    public static void open(string appKey)
    {
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
	}

    public static void close()
    {
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
	}

    public static void setPlatformConfig(PlatformType type, Hashtable configInfo)
	{
        if (Application.platform == RuntimePlatform.Android)
        {
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
	}
	public static void authorize(PlatformType type, AuthResultEvent resultHandler)
	{
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
	}

    public static void cancelAuthorie(PlatformType type)
    {
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
	}

    /// <summary>
    /// ret starts false and no branch changes it, so the result is false on every platform.
    /// </summary>
    public static bool hasAuthorized(PlatformType type)
    {
		
		bool ret=false;
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {

		}
		return ret;
	}

    public static void getUserInfo(PlatformType type, GetUserInfoResultEvent resultHandler)
	{
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			
		}
	}

    public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
	{

		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		}
		
	}

    public static void oneKeyShareContent(PlatformType[] types, Hashtable content, ShareResultEvent resultHandler)
    {
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// On iOS the requested platforms are looped over with an empty body; a null types
			// array throws here.
			foreach(PlatformType t in types){
			}
		}
		
	}

    /// <summary>
    /// None of the parameters, including the menu position and arrow direction, is read on either
    /// platform.
    /// </summary>
    public static void showShareMenu(PlatformType[] types, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler)
    {
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {}
	}

	public static void showShareView(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
	{
		if(Application.platform == RuntimePlatform.Android) {
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {

		}
	}
}
}//end of namespace cn.sharesdk.unity3d
