/*
 * Maps bundleinfo values to the iOS bundle key names for display name, short version and build
 * version, and offers static queries for device, network, route and uid details. GetiOSInfo builds
 * the key map lazily on its first call. Each query method shown returns an empty string whatever
 * its arguments, and OpenRate performs no action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IosInfo
{

	static Dictionary<bundleinfo, string> bundleInfos;

    static void InitInfo()
    {
		bundleInfos = new Dictionary<bundleinfo, string>();
		
		string key;
		if(!bundleInfos.TryGetValue(bundleinfo.DisplayName, out key))
		{
			key = "CFBundleDisplayName";
			bundleInfos[bundleinfo.DisplayName] = key;
		}
		
		string ShortVersion;
		if(!bundleInfos.TryGetValue(bundleinfo.ShortVersion, out ShortVersion))
		{
			ShortVersion = "CFBundleShortVersionString";
			bundleInfos[bundleinfo.ShortVersion] = ShortVersion;
		}
        
		string Version;
		if(!bundleInfos.TryGetValue(bundleinfo.Version, out Version))
		{
			Version = "CFBundleVersion";
			bundleInfos[bundleinfo.Version] = Version;
		}
    }

    public static string GetiOSInfo(bundleinfo info)
    {
        // The null check means the key map is built only on the first call, and later calls reuse
        // the same dictionary.
        if (null == bundleInfos)
        {
            InitInfo();
        }
        return "";
    }
	
	public static string GetNetType()
	{
		return "";
	}
	
	public static string GetUid(UidType type, bool isFormat  = true)
	{
		return "";
	}
	
	public static string GetRouteInfo(RouteInfoType type, bool isFormat = true)
	{
		return "";
	}

	public static string GetDevicesInfo(DeviceInfoType type, bool isFormat = true)
	{
		return "";
	}
	
    public static void OpenRate(string appid)
    {
		
    }
}
