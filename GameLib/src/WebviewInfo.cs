/*
 * Static holder for web login request values whose names match the OpenUrl parameters. Each getter
 * with a default fills its private field on first read while it is null or empty, then returns the
 * cached value. Nothing shown assigns these fields, so the defaults are what callers get. Device
 * values come from SystemInfo and are normalized by removing hyphens or commas.
 */
using UnityEngine;

public  class WebviewInfo : MonoBehaviour {

    static string _url;
    static string _func;
    static string _client_id;
    static string _response_type;
    static string _geo;
    static string _forcelogin;
    static string _callback;
    static string _scope;
    static string _display;
    static string _cli_ver;
    static string _cli_os;
    static string _cli_osver;
    static string _did;
    static string _model;

    /// <summary>
    /// Like most getters here, it stores the fallback into the field, so later reads skip the
    /// check.
    /// </summary>
    public static string url
    {
        get
        {
            if (string.IsNullOrEmpty(_url))
                _url = "https://xopen.example";
            return _url;
        }
    }
    public static string func
    {
        get
        {
            if (string.IsNullOrEmpty(_func))
                _func = "/oauth2/authorize";
            return _func;
        }
    }
    public static string client_id
    {
        get
        {
            if (string.IsNullOrEmpty(_client_id))
                _client_id = "YOUR_CLIENT_ID";
            return _client_id;
        }
    }
    public static string response_type
    {
        get
        {
            if (string.IsNullOrEmpty(_response_type))
                _response_type = "token";
            return _response_type;
        }
    }
    public static string geo
    {
        get
        {
            if (string.IsNullOrEmpty(_geo))
                _geo = "cn";
            return _geo;
        }
    }

    public static string forcelogin
    {
        get
        {
            if (string.IsNullOrEmpty(_forcelogin))
                _forcelogin = "true";
            return _forcelogin;
        }
    }
    public static string callback
    {
        get
        {
            if (string.IsNullOrEmpty(_callback))
                _callback = "zslmauthcallback://zslm"; 
            return _callback;
        }
    }
    public static string scope
    {
        get
        {
            // Because the fallback is itself empty, the check passes on every read and this getter
            // always returns an empty string.
            if (string.IsNullOrEmpty(_scope))
                _scope = "";
            return _scope;
        }
    }
    public static string display
    {
        get
        {
            if (string.IsNullOrEmpty(_display))
                _display = "hm";
            return _display;
        }
    }
    public static string cli_ver
    {
        // Has no fallback and returns the field as is, which stays null unless something assigns
        // it.
        get
        {
            return _cli_ver;
        }
    }
    public static string cli_os
    {
        get
        {
            if (string.IsNullOrEmpty(_cli_os))
            {
                // Fixed to the string "1" regardless of the platform the game runs on.
                _cli_os = "1";
            }
                
            return _cli_os;
        }
    }
    public static string cli_osver
    {
        get
        {
            if (string.IsNullOrEmpty(_cli_osver))
            {
                // Caches Unity's full operating system description string on first read.
                _cli_osver = SystemInfo.operatingSystem;
            }
            return _cli_osver;
        }
    }
    public static string did
    {
        get
        {
            if (string.IsNullOrEmpty(_did))
            {
                // Hyphens are removed from the device identifier, so "ab-cd-12" becomes "abcd12".
                _did = SystemInfo.deviceUniqueIdentifier;
                if(_did.Contains("-"))
                    _did = _did.Replace("-","");
            }
            return _did;
        }
    }
    public static string model
    {
        get
        {
            if (string.IsNullOrEmpty(_model))
            {
                _model = SystemInfo.deviceModel;
                // Commas are stripped from the model name, so "A1,2" becomes "A12".
                if(_model.Contains(","))
                    _model = _model.Replace(",", "");
            }
            return _model;
        }
    }

    /// <summary>
    /// Has no backing field and returns an empty string on every read.
    /// </summary>
    public static string net_type
    {
        get
        {
            return "";
        }
    }
}
