/*
 * Lazily created holder for the account and payment strings given by the platform SDK, parsed from
 * a JSON string and then exposed read-only. Only the token URL and the platform type can also be
 * set directly.
 */
using UnityEngine;

public class MTencentInfo
{
	/// <summary>
	/// Created on first access through Instance.
	/// </summary>
	private static MTencentInfo instance_;
	public static MTencentInfo Instance
	{
		get
		{
			if (instance_ == null)
				instance_ = new MTencentInfo();
			return instance_;
		}
	}

	/// <summary>
	/// Holds the last parsed JSON, or an empty JSON array when SetParam got no text.
	/// </summary>
	private LitJson.JsonData paramList;
	private string _openId = "";
	private string _accessToken = "";
	private string _pf = "";
	private string _pfKey = "";
	private string _payToken = "";
	private string _tokenUrl = "";
	private int platformType_ = 0;
	public string tokenUrl
	{
		get
		{ 
			return _tokenUrl;
		}
		set
		{
			_tokenUrl = value;
		}
	}
	public int PlatformType
	{
		get { return platformType_; }
		set { platformType_ = value; }
	}
	/// <summary>
	/// Unlike the five-argument overload, this one also sets the platform type.
	/// </summary>
	public void SetParam(string openId, string accessToken,string pf, string pfKey, string payToken,  int type)
	{
		_openId = openId;
		_accessToken = accessToken;
		_pf = pf;
		_pfKey = pfKey;
		_payToken = payToken;
		platformType_ = type;
	}
	
	public void SetParam(string openId, string accessToken,string pf, string pfKey, string payToken)
	{
		_openId = openId;
		_accessToken = accessToken;
		_pf = pf;
		_pfKey = pfKey;
		_payToken = payToken;
	}

	/// <summary>
	/// 解析
	/// </summary>
	public void SetParam(string info)
	{
		// With null or empty text, only paramList is reset and every stored string keeps its
		// earlier value. Otherwise the five string fields are read, and platform is read as well
		// only when SConfig.sdktype is 230.
		if (string.IsNullOrEmpty(info))
		{
			paramList = new LitJson.JsonData();
			paramList.SetJsonType(LitJson.JsonType.Array);
			
		}
		else
		{
			paramList = LitJson.JsonMapper.ToObject(info);
			if (SConfig.sdktype == 230)
			{
				SetParam(paramList["openid"].ToString(), paramList["access_token"].ToString(), paramList["pf"].ToString(), paramList["pfkey"].ToString(), paramList["pay_token"].ToString(),paramList["platform"].ToInt32());
			}
			else
			{
				SetParam(paramList["openid"].ToString(), paramList["access_token"].ToString(), paramList["pf"].ToString(), paramList["pfkey"].ToString(), paramList["pay_token"].ToString());
			}
		}
	}

	public string openId
	{
		get
		{
			return _openId;
		}
	}
	public string accessToken
	{
		get
		{
			return _accessToken;
		}
	}
	public string pf
	{
		get
		{
			return _pf;
		}
	}
	public string pfKey
	{
		get
		{
			return _pfKey;
		}
	}
	public string payToken
	{
		get
		{
			return _payToken;
		}
	}
}
