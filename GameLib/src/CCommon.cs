/*
 * Opens game windows by enum and sends analytics events to the game log endpoint. OpenUI maps each
 * EUIName to a UI singleton, often setting a start page such as mStartIndex or SystemTab before
 * calling CreateUI. The Catch methods turn enum ordinals into entries of the parallel string
 * arrays Action_Name, Remark_Name and Login_Action_Name. They then pass those strings to the Send
 * methods, which build a form dictionary and post it with LNHttpMsg.Post to SConfig.UrlGameLog.
 * Login and version events are deduplicated through PlayerPrefs keyed by the action name, so the
 * deduplication persists on the device between runs.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class CCommon : LSingleton<CCommon>
{

    /// <summary>
    /// Dispatches on ui, and values with no case do nothing. backUi and backArg are forwarded only
    /// in the UITask, UIHerosoul, UIPartner, UIPartner_Train and hero-soul reel and merge cases;
    /// the other cases ignore them.
    /// </summary>
    public void OpenUI(EUIName ui, FUIManage backUi = null, object backArg = null)
    {
        switch (ui)
        {
            case EUIName.UITask:
                UISingleton<UITask>.Instance.CreateUI(backUi, backArg);
                break;
            case EUIName.UIHerosoul:
                UISingleton<UIHerosoulEx>.Instance.CreateUI(backUi, backArg);
                break;
            case EUIName.UIPartner:
                UISingleton<UIPartner>.Instance.Show(UIPartner.Page.PARTNER, backUi, backArg);
                break;
            case EUIName.UIPurgatory:
                // Purgatory opens no window here; it switches scenes through CScene, passing the
                // fixed scene id as it stands.
                LSingleton<CScene>.Instance.TransferScene(6);
                break;
            case EUIName.UIPartner_Train:
                UISingleton<UIPartner>.Instance.Show(UIPartner.Page.TRAIN, backUi, backArg);
                break;
            case EUIName.UIHeroSoul_Reel:
                UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.REEL, backUi, backArg);
                break;
            case EUIName.UIHeroSoul_Merge:
                UISingleton<UIHerosoulEx>.Instance.Show(UIHerosoulEx.Page.MERGE, backUi, backArg);
                break;
            case EUIName.UIGuildBuild:
                // Opens the guild build view directly on the fixed build key given here.
                UISingleton<UIGuildBuild>.Instance.SelectGuildBuild("Alliance_GuildCamp001");
                break;
            case EUIName.UIRoleSkill:
                UISingleton<UIRoleSkill>.Instance.CreateUI();
                break;
            case EUIName.UIQualifying:
                UISingleton<UIQualifying>.Instance.CreateUI();
                break;
            case EUIName.UIHuntdevil_team:
                UISingleton<UIHuntdevil>.Instance.CreateUI();
                break;
            case EUIName.UIHunter:
                UISingleton<UIHunter>.Instance.CreateUI();
                break;
            case EUIName.UIQulifying_Credit:
                // mStartIndex is assigned before CreateUI to choose the header the window opens
                // on, here the exchange header of the qualifying window; the equipment cases below
                // follow the same pattern.
                UISingleton<UIQualifying>.Instance.mStartIndex = UIQualifying.Header.exchange;
                UISingleton<UIQualifying>.Instance.CreateUI();
                break;
            case EUIName.UIEquipment_StarUp:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.starup;
                UISingleton<UIEquipment>.Instance.CreateUI();
                break;
            case EUIName.UIEquipment_Forge:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.forge;
                UISingleton<UIEquipment>.Instance.CreateUI();
                break;
            case EUIName.UIEquipment_Inlay:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.inlay;
                UISingleton<UIEquipment>.Instance.CreateUI();
                break;
            case EUIName.UIEquipment_Inlay_Equipment:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.inlay;
                UISingleton<UIEquipment>.Instance.CreateUI();
                // The three inlay variants open the inlay header, then call OnInlayMenuChange with
                // sub-menu 0, 1 or 2. That call comes after CreateUI, so it acts on the window
                // that was just created.
                UISingleton<UIEquipment>.Instance.OnInlayMenuChange(null, 0, true);
                break;
            case EUIName.UIEquipment_Inlay_Item:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.inlay;
                UISingleton<UIEquipment>.Instance.CreateUI();
                UISingleton<UIEquipment>.Instance.OnInlayMenuChange(null, 1, true);
                break;
            case EUIName.UIEquipment_Inlay_Stone:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.inlay;
                UISingleton<UIEquipment>.Instance.CreateUI();
                UISingleton<UIEquipment>.Instance.OnInlayMenuChange(null, 2, true);
                break;
            case EUIName.UIEquipment_Refine:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.refine;
                UISingleton<UIEquipment>.Instance.CreateUI();
                break;
            case EUIName.UIEquipment_Advance:
                UISingleton<UIEquipment>.Instance.mStartIndex = UIEquipment.Header.advance;
                UISingleton<UIEquipment>.Instance.CreateUI();
                break;
            case EUIName.UIBaseSystem_Role:
                // SystemTab does for UIBaseSystem what mStartIndex does above: the role, package
                // or wardrobe tab is chosen before CreateUI.
                UISingleton<UIBaseSystem>.Instance.SystemTab = BaseSystemTabType.BSRoleTab;
                UISingleton<UIBaseSystem>.Instance.CreateUI();
                break;
            case EUIName.UIBaseSystem_Package:
                UISingleton<UIBaseSystem>.Instance.SystemTab = BaseSystemTabType.BSPackTab;
                UISingleton<UIBaseSystem>.Instance.CreateUI();
                break;
            case EUIName.UIBaseSystem_Ward:
                UISingleton<UIBaseSystem>.Instance.SystemTab = BaseSystemTabType.WardrobeTab;
                UISingleton<UIBaseSystem>.Instance.CreateUI();
                break;
            case EUIName.UIExplore:
                UISingleton<UIExplore>.Instance.CreateUI();
                break;
            case EUIName.UIGuild_Main:
                // The guild entry depends on membership. Members get the management window, and
                // everyone else gets the guild creation window.
                if (LSingleton<MGuild>.Instance.IsInGuild())
                {
                    UISingleton<UIGuildManage>.Instance.CreateUI();
                }
                else
                {
                    UISingleton<UIGuildCreate>.Instance.CreateUI();
                }
                break;
            case EUIName.UIActivity_recharge:

                // The recharge activity is not opened locally; instead, a request for the
                // RechargeBack panel goes to CActivity.
                LSingleton<CActivity>.Instance.ReqActivity(EActivityPanelType.RechargeBack);
                break;
        }
    }

    /// <summary>
    /// Indexed by (int)Player_Action, so entries must stay in the same order and count as that
    /// enum. For example, Battle_Win (5) maps to "battle_win".
    /// </summary>
    public string[] Action_Name = new string[]
    {
        "accept_task",
        "finish_task",
        "guid_start",
        "guid_end",
        "battle_enter",
        "battle_win",
        "battle_lost",
        "story_start",
        "story_end",
        "enter_scene_start",
        "enter_scene_end",
        "enter_zone",
        "kill_boss",

    };
    /// <summary>
    /// Indexed directly by remark_id in CatchPlayerAction. Its order lines up with Battle_Lost,
    /// where Exit is 0, Dead is 1 and TimeOut is 2.
    /// </summary>
    public string[] Remark_Name = new string[]
    {
        "exit",
        "dead",
        "timeOut",
    };

    /// <summary>
    /// A remark_id of -1 means no remark and sends an empty string; any other value must be 0–2 to
    /// index Remark_Name. Example: (Player_Action.Battle_Lost, 1001, 1) posts action_name
    /// "battle_lost", action_id "1001" and remark "dead".
    /// </summary>
    public void CatchPlayerAction(Player_Action action_type, int id, int remark_id = -1)
    {

        if (remark_id != -1)
        {
            SendPlayerAction(Action_Name[(int)action_type], id.ToString(), Remark_Name[remark_id]);
           
        }
        else
        {
            SendPlayerAction(Action_Name[(int)action_type], id.ToString(), "");
        }
    }

    public void SendPlayerAction(string action_name, string action_id, string remark = "")
    {

        // Nothing is posted for an empty name or id, or before a current server is selected. The
        // token, merge id and role id below are read only after this check passes.
        if (action_name != "" && action_id != ""
            && LSingleton<MCenterServer>.Instance.GetCurServerInfo() != null)
        {


            Dictionary<string, string> values;
            values = new Dictionary<string, string>();
            // The func field tells apart the three report kinds posted to the same URL: gameOffLog
            // here, and markVersion and gamePrvLog in the methods below.
            values["func"] = "gameOffLog";
            values["token"] = LSingleton<MCenterServer>.Instance.GetCenterServerUserInfo().token;
            // The current server's merge_id is what gets sent as server_id.
            values["server_id"] = LSingleton<MCenterServer>.Instance.GetCurServerInfo().merge_id.ToString();
            values["role_id"] = LSingleton<MRole>.Instance.eActor.id.ToString();
            values["action_name"] = action_name;
            values["action_id"] = action_id;
            values["platform"] = SConfig.sdkChannelId.ToString();
            values["remark"] = remark;
            LNHttpMsg.Post(SConfig.UrlGameLog, values);


        }
    }
    /// <summary>
    /// Indexed by (int)Login_Action and also used as the PlayerPrefs keys for login and version
    /// tracking. Reordering or renaming entries therefore changes which stored keys get checked.
    /// </summary>
    public string[] Login_Action_Name = new string[]
    {
          "start_game",
          "check_ver_start",
          "check_ver_end",
          "user_login_start",
          "user_login_end",
          "center_login_start",
          "center_login_end",
          "create_role_start",
          "create_role_end",
          "enter_game_start",
          "enter_game_end",
          "code_id",
          "asset_id",

    };


    /// <summary>
    /// Ordinals match the positions in Remark_Name, so a value cast to int can be passed as
    /// remark_id.
    /// </summary>
    public enum Battle_Lost
    { 
        Exit = 0,
        Dead,
        TimeOut,
    
    }
    /// <summary>
    /// Each value's ordinal is its index into Action_Name, so both lists must be kept in step when
    /// actions are added.
    /// </summary>
    public enum Player_Action
    {

        Accpet_Task = 0,
        Finish_Task ,
        Guild_Start,
        Guild_End,
        Battle_Enter,
        Battle_Win,
        Battle_Lost,
        Story_Start,
        Story_End,
        Enter_Scene_Start,
        Enter_Scene_End,
        Enter_Zone,
        Kill_Boss,

    }

    /// <summary>
    /// The same rule applies to Login_Action_Name: the ordinal equals the array index. For example,
    /// Code_ID (11) maps to "code_id".
    /// </summary>
    public enum Login_Action
    {
        Start_Game =0,
        Check_Ver_Start,
        Check_Ver_End,

        User_Login_Start,
        User_Login_End,

        Center_Login_Start,
        Center_Login_End,

        Create_Role_Start,
        Create_Role_End,

        Enter_Game_Start,
        Enter_Game_End,

        Code_ID,
        Asset_ID,


    }

    /// <summary>
    /// Reports a version only when no key exists yet or the incoming value differs from the one
    /// stored under the action's key. For example, stored "1.2" with incoming "1.2" sends nothing,
    /// while incoming "1.3" overwrites the key and sends. The value is stored before sending, so an
    /// empty version_id is saved even though SendPlayerVersionInfo posts nothing for it.
    /// </summary>
    public void CatchPlayerVersionID(Login_Action action_type, string version_id)
    {

        if(PlayerPrefs.HasKey(Login_Action_Name[(int)action_type]))
        {
            if (PlayerPrefs.GetString(Login_Action_Name[(int)action_type]) != version_id)
            {
                PlayerPrefs.SetString(Login_Action_Name[(int)action_type], version_id);
                SendPlayerVersionInfo(Login_Action_Name[(int)action_type], version_id);
            
            }
        }
        else
        {
            // First sighting on this device: store the value and report it.
            PlayerPrefs.SetString(Login_Action_Name[(int)action_type], version_id);
            SendPlayerVersionInfo(Login_Action_Name[(int)action_type], version_id);
        }


    }

    /// <summary>
    /// Identifies the sender by SystemInfo.deviceUniqueIdentifier and the channel id, with no token
    /// or role, so it needs no login state.
    /// </summary>
    public void SendPlayerVersionInfo(string action_name, string version_id)
    {
        if (version_id != "" )
        {


            Dictionary<string, string> values;
            values = new Dictionary<string, string>();
            values["func"] = "markVersion";
            values["author"] = "u3d";
            values["device_uuid"] = SystemInfo.deviceUniqueIdentifier;
            values["type"] = action_name;
            values["version"] = version_id;
            values["platform"] = SConfig.sdkChannelId.ToString();
            LNHttpMsg.Post(SConfig.UrlGameLog, values);
            Debug.Log("-------------------------------------SendPlayerVersionInfo version_id--------------------------------" + version_id);

        }
    }


    /// <summary>
    /// Fires at most once per device for each login step. HasKey short-circuits later calls, and
    /// the stored int 1 only marks that the step was reported. The key is shared with
    /// CatchPlayerVersionID, so a key already written there also suppresses this report.
    /// </summary>
    public void CatchPlayerLoginAction(Login_Action action_type)
    {
        if (PlayerPrefs.HasKey(Login_Action_Name[(int)action_type]))
        {
          
        }
        else
        {
            PlayerPrefs.SetInt(Login_Action_Name[(int)action_type], 1);
            SendPlayerLoginInfo(Login_Action_Name[(int)action_type]);
            LUtil.Log("-------------------------------------CatchPlayerLoginAction----------------------------------" + Login_Action_Name[(int)action_type]);
        }
       
        
    }

    /// <summary>
    /// Posts only the action name plus device and channel data, tagged gamePrvLog, and skips an
    /// empty action name.
    /// </summary>
    public void SendPlayerLoginInfo(string action_name)
    {
        if ( action_name != ""  )
        {


            Dictionary<string, string> values;
            values = new Dictionary<string, string>();
            values["func"] = "gamePrvLog";
            values["author"] = "u3d";
            values["device_uuid"] = SystemInfo.deviceUniqueIdentifier;
            LUtil.Log("-------------------------------------SendPlayerLoginInfo deviceUniqueIdentifier-----------------------------------------------"+SystemInfo.deviceUniqueIdentifier);
            values["action_name"] = action_name;
            values["platform"] = SConfig.sdkChannelId.ToString();
            LNHttpMsg.Post(SConfig.UrlGameLog, values);

        }
    }

  
}
