/*
 * Sends role, login and economy requests to the gate server and applies the server's replies to
 * the client's shared models and UI. Register binds each reply message id to a handler here.
 * Request methods build a SoulProtocol object and send it with CGateServer.RequestT under an MSG
 * id. Each handler deserializes its byte array with ProtobufNet and writes into singletons such as
 * MRole, MCenterServer, MVip and MBattleChoose, then refreshes the affected screens. Login runs
 * Auth, then OnAuth, then role selection or creation, then EnterGame, then OnEnterGame, which
 * loads the scene. mPreLvl and the exp-exchange fields carry state between handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

/// <summary>
/// Singleton that holds the role-side network handlers; it keeps only the level and exp-exchange
/// state, and every other value lives in the model singletons it writes to.
/// </summary>
public class CRole : LSingleton<CRole>
{
	/// <summary>
	/// Level at which the level-up effect was last settled. ValidateLevelup plays the effect only
	/// while this differs from the actor's level. OnEnterGame sets it to the entry level so
	/// entering the game shows no effect, and OnLevelup sets it to the server's previous level.
	/// </summary>
	public int mPreLvl = 0;
	/// <summary>
	/// Must run before replies arrive, because handlers are reached only through these dispatcher
	/// registrations; RSP_LOGIN_ERROR and RSP_ERROR_CODE both go to OnErrorCode.
	/// </summary>
	public void Register()
	{
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_AUTH_ID, OnAuth);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_CREATE_NAME, OnCreateName);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_LOGIN_ERROR, OnErrorCode);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_SUCCESS, OnSuccess);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_ENTER_GAME, OnEnterGame);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_ROLE_LEVELUP, OnLevelup);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_RESET_LOCATION, OnResetlocation);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_REFRESH_COMBAT, OnRefreshCombat);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_UPDATE_ECONONMY, OnUpEconomy);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_PRACTICE_INFO, OnPracticeInfo);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_PRACTICE_DO, OnLevelPractice);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_ATTRS_UPDATE, OnActorAttr);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_ERROR_CODE, OnErrorCode);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_KICK_SERVER, OnKick);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_KICK_RELOGIN, OnBeRelogin);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_EP_BUY, OnBuyEp);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_STAGE_REWARD, OnStageReward);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_ELITE_BUY, onBuyElite);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_PUSH, OnPush);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_EXPEXCHANGE_NOTIFY, OnExpExchangeNotify);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_EXPEXCHANGE_DO, OnExpExchange);
		MessageDispatcher.Instance.Register(SMsgDefine.RSP_SYNC_DELAY, OnSyncNetDelay);
	}

	public void Auth()
	{ 
		// The flag is cleared first so OnAuth can tell the reply to this request apart from a
		// later auth reply; only a reply that arrives while the flag is already true can report a
		// new role to the SDK.
		MRole.Instance.isAuthOK = false;
		string token = MCenterServer.Instance.userInfo.token;
		SoulProtocol.AuthReq auth_req = new SoulProtocol.AuthReq();
		auth_req.token = token;
		auth_req.serverId = (int)MCenterServer.Instance.GetCurServerInfo().id;
		CGateServer.Instance.RequestT<SoulProtocol.AuthReq>(auth_req, SMsgDefine.MSG_AUTH_ID);
	}

	/// <summary>
	/// Returns the entry with the largest id, for example ids 3, 7 and 5 give 7; ids of zero or
	/// below never win, so an empty list or one with no positive id yields a new empty RoleList.
	/// </summary>
	private SoulProtocol.AuthMsg.RoleList MaxValue(List<SoulProtocol.AuthMsg.RoleList> roleList)
	{
		int max = 0;
		SoulProtocol.AuthMsg.RoleList s_role_list = new SoulProtocol.AuthMsg.RoleList();
		
		foreach (SoulProtocol.AuthMsg.RoleList child in roleList)
		{
			if (max < child.id)
			{
				max = child.id;
				s_role_list = child;
			}
		}

		return s_role_list;
	}
	
	public void OnAuth(byte[] msg)
	{
		//关闭读条UI
		UIMomentLoad.Instance.DestoryUI();
		// The wait indicator is closed before parsing, so it is gone on both the error and the
		// success path.
		SoulProtocol.AuthMsg info = ProtobufNet.Deserialize<SoulProtocol.AuthMsg>(msg);
		// On a negative errorNo only the error box is shown; the role list, the auth flag and the
		// role count stay as they were.
		if (info.errorNo < 0)
		{
			LSingleton<CMessageCenter>.Instance.ShowErrorBox(info.errorNo);
		}
		else
		{
			if (MRole.Instance.isAuthOK)
			{
				int count = info.roleList.Count;
				// The count is compared before SetRoleList at the next step replaces the stored
				// list; a reply with more roles than before makes the highest-id role the one
				// reported through SdkFunc.CreateRole.
				if (count > MCenterServer.Instance.roleList.Count)
				{
					SoulProtocol.AuthMsg.RoleList s_role_list = MaxValue(info.roleList);
					SdkFunc.Instance.CreateRole(s_role_list.id.ToString(), s_role_list.nick, s_role_list.level.ToString(), (int)MCenterServer.Instance.GetCurServerInfo().merge_id, MCenterServer.Instance.GetCurServerInfo().title);
				}
			}

			MRole.Instance.isAuthOK = true;
			MCenterServer.Instance.SetRoleList(info);
			// Closes role creation only when the create screen is open and the list holds at most
			// one role; the highest id becomes the current role and the scene moves to the door.
			// With an empty list max stays 0, so no role is selected, but the screen still closes.
			if (UISingleton<UICreateRole>.Instance.IsActive && info.roleList.Count <= 1)
			{
				UISingleton<UICreateRole>.Instance.DestoryUI();
				LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Create_Role_End);
				int max = 0;
				foreach (SoulProtocol.AuthMsg.RoleList player in info.roleList)
				{
					if (player.id > max)
						max = player.id;
				}
				if (max != 0)
				{
					MCenterServer.Instance.SetCurrentRoleId((uint)max);
					CScene.Set2Door();
				}
				
				LSingleton<CCenterServer>.Instance.MarkRoleServerId(1);
				//关闭切图UI
				UIDownLoad.Instance.Destory();
			}
			else
			{
				// Every other successful reply, including the first login, hands control back to
				// CCenterServer with the GateReturn notice.
				LSingleton<CCenterServer>.Instance.CreateUI(NotifyType.GateReturn);
			}
			MRole.Instance.roleCount = info.roleList.Count;
		}
	}

	/// <summary>
	/// Resends the stored token with the current role id to resume the session; combat tracking is
	/// zeroed afterwards so the next role combat refresh counts up from 0.
	/// </summary>
	public void ReConnect()
	{
		SoulProtocol.ReConnectReq req = new SoulProtocol.ReConnectReq();
		string token = MCenterServer.Instance.userInfo.token;
		req.token = token;
		req.roleId = MCenterServer.Instance.GetCurrentRole().id;
        CGateServer.Instance.RequestT<SoulProtocol.ReConnectReq>(req, SMsgDefine.MSG_RECONNECT);
        CItemTips.Instance.m_combatInfo.m_current = 0;
        CItemTips.Instance.m_combatInfo.m_prev = 0;
        MRole.Instance.eActor.combat = 0;
	}

	/// <summary>
	/// A server with any roles opens the selection screen; an empty list opens creation and marks
	/// the server with 0, which OnAuth changes to 1 once a role exists.
	/// </summary>
	public void CreateUI()
	{
		UISingleton<UICreateRole>.Instance.DestoryUI();

		if (MCenterServer.Instance.roleList.Count > 0)
			UISingleton<UISelectedRole>.Instance.CreateUI();
		else
		{
			UISingleton<UICreateRole>.Instance.CreateUI();
			LSingleton<CCenterServer>.Instance.MarkRoleServerId(0);
		}
	}

	public void CreateRole(string new_name, uint career)
	{
		// The wait indicator opened here is closed at the start of OnAuth.
		UIMomentLoad.Instance.Create(5.0f);
		SoulProtocol.CreateRoleReq req = new SoulProtocol.CreateRoleReq();
		req.name = new_name;
		req.career = career;
		req.serverId = (int)MCenterServer.Instance.GetCurServerInfo().id;
		req.uuid = SystemInfo.deviceUniqueIdentifier;
		// A null or empty device identifier is replaced with the literal "unknow", so the field is
		// never blank; EnterGame applies the same rule.
		if (req.uuid == null || req.uuid == "")
		{
			req.uuid = "unknow";
		}
		CGateServer.Instance.RequestT<SoulProtocol.CreateRoleReq>(req, SMsgDefine.MSG_CREATE_ROLE_ID);
	}

	public void DeleteRole(uint id)
	{
		SoulProtocol.DeleteRoleReq req = new SoulProtocol.DeleteRoleReq();
		req.id = id;
		// DeleteRole and CancelDelRole send the same request type and differ only in the message
		// id.
		CGateServer.Instance.RequestT<SoulProtocol.DeleteRoleReq>(req, SMsgDefine.MSG_DELETE_ROLE_ID);
	}

	public void CancelDelRole(uint id)
	{
		SoulProtocol.DeleteRoleReq req = new SoulProtocol.DeleteRoleReq();
		req.id = id;
		CGateServer.Instance.RequestT<SoulProtocol.DeleteRoleReq>(req, SMsgDefine.MSG_CANCEL_DEL_ROLE_ID);
	}

	/// <summary>
	/// Asks the server for a generated name for the given career; OnCreateName sends the answer to
	/// the create screen or to the rename tip.
	/// </summary>
	public void CreateName(uint career)
	{
		SoulProtocol.CreateNameReq req = new SoulProtocol.CreateNameReq();
		req.career = career;
		CGateServer.Instance.RequestT<SoulProtocol.CreateNameReq>(req, SMsgDefine.MSG_CREATE_NAME_ID);

		UIMomentLoad.Instance.Create(1.0f);
	}

	public void ReName(int id, string new_name)
	{
		SoulProtocol.ReNameReq req = new SoulProtocol.ReNameReq();

		req.id = id;
		req.name = new_name;
		CGateServer.Instance.RequestT<SoulProtocol.ReNameReq>(req, SMsgDefine.MSG_RENAME);
		UIMomentLoad.Instance.Create(5.0f);
	}

	public void OnCreateName(byte[] msg)
	{
		SoulProtocol.CreateNameMsg info =  ProtobufNet.Deserialize<SoulProtocol.CreateNameMsg>(msg);

		// While the create screen still exists, the name fills its field; once that screen is
		// destroyed, the name is taken to be a rename answer.
		if (!UISingleton<UICreateRole>.Instance.IsDestory())
		{
			UISingleton<UICreateRole>.Instance.RefreshCreateName(info.name, true);
		}
		else
		{
			//改名处理
			TipsSingleton<UIReRoleName>.Instance.RefreshName(info.name);
		}
	}
	///角色入口
	#region
	public void OnGate()
	{
		// Returns quietly when no server or current role is known, so EnterGame is never reached
		// without both.
		EServerInfo serv_info = MCenterServer.Instance.GetCurServerInfo();
		if (serv_info == null)
		{
			return;
		}

		EActor actor = MCenterServer.Instance.GetCurrentRole(); 
		
		if ( actor == null )
		{
			return;
		}

		EnterGame(); 
	} 

	public void OnCreateEnter(byte[] msg)
	{
		SoulProtocol.AuthMsg info = ProtobufNet.Deserialize<SoulProtocol.AuthMsg>(msg);
		// Unlike OnAuth, any non-zero errorNo counts as failure here, so positive codes also show
		// the error box.
		if (info.errorNo == 0)
		{
			if (info.roleList.Count != 0) 
			{
				// The first list entry becomes the current role before the list is merged and the
				// game is entered; an empty list with errorNo 0 does nothing.
				MCenterServer.Instance.SetCurrentRoleId((uint)info.roleList[0].id);
				MCenterServer.Instance.AddRoleList(info);
				OnGate();			
			}
		}
		else
		{
			LSingleton<CMessageCenter>.Instance.ShowErrorBox(info.errorNo);
		}
	} 
	#endregion

	public void EnterGame()
	{
		EActor player = MCenterServer.Instance.GetCurrentRole();
		if (player == null)
		{
			return;
		} 

		// The current role is stored in MRole before the request goes out, because OnEnterGame
		// writes the server's answer into MRole.eActor rather than looking the role up again.
		MRole.Instance.eActor = player;
		MRole.Instance.eActor.type = ActorType.Role;

		MRole.Instance.SaveLevel();
		SoulProtocol.EnterGameReq req = new SoulProtocol.EnterGameReq();
		req.roleId = player.id;
		// Network reachability is sent as the numeric value of Unity's NetworkReachability enum,
		// and location comes from the last reading Input.location holds.
		req.network = (uint)Application.internetReachability;
		req.device = SystemInfo.deviceModel;
		req.system = SystemInfo.operatingSystem;
		req.latitude = Input.location.lastData.latitude;
		req.longitude = Input.location.lastData.longitude;
		req.pushtoken = MonoSingleton<NotificaitonFunc>.Instance.token;
		req.uuid = SystemInfo.deviceUniqueIdentifier;
		if (req.uuid == null || req.uuid == "")
		{
			req.uuid = "unknow";
		}
		CGateServer.Instance.RequestT<SoulProtocol.EnterGameReq>(req, SMsgDefine.MSG_ENTERGAME_ID);
		LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Enter_Game_Start);
		SDKMatService.Instance.ReqEnterGameInfo(MCenterServer.Instance.GetCurServerInfo().id.ToString(), player.id.ToString(), MCenterServer.Instance.GetCenterServerUserInfo().token);
	}

	public void OnEnterGame(byte[] msgByte)
	{
		SoulProtocol.EnterGameMsg msg = ProtobufNet.Deserialize<SoulProtocol.EnterGameMsg>(msgByte);

		EActor player = MRole.Instance.eActor;

		// The server's id, nick, level and speed overwrite the values copied from the role list in
		// EnterGame.
		player.id = msg.objId;
		player.nick = msg.nick;
		player.level = msg.level;
		player.BaseAttr.speed = msg.speed;
		// The server's 2D position maps x to x and y to z, with height 0.
		player.curPos = new Vector3(msg.curPos.x, 0, msg.curPos.y);
		CActor.Instance.UpdateAvatar(player, msg.avatar);
		MRole.Instance.isFirstEnter = true;

		MRole.Instance.eEconomy.ep = msg.ep;       //体力值
		MRole.Instance.eEconomy.epMax = msg.epmax;    //体力值max
		MRole.Instance.eEconomy.epCount = msg.epcount;   //购买体力次数
		MRole.Instance.eEconomy.epCountMax = msg.epcountmax; 
		MRole.Instance.eEconomy.epTotal = msg.eptotal;   //体力值叠加多少次
		MVip.Instance.mLv = msg.viplevel;
		MVip.Instance.mRealLv = msg.vipreallevel;
		MVip.Instance.mBadgeLv = msg.vipbadge_lv;
		MRole.Instance.eActor.vipbadgeLv =  MVip.Instance.mBadgeLv;

		// Setting mPreLvl to the entry level keeps ValidateLevelup from playing the level-up
		// effect on entry.
		mPreLvl = (int)player.level;

		LUtil.SyncTime(msg.timeStamp);

		// 设置后台
		LUtil.Log("----------Calling SDKSuspendButton----------"); // Debug test
		Debug.Log("----------Calling SDKSuspendButton----------"); // Debug test
		SdkFunc.Instance.SDKSuspendButton();

		SdkFunc.Instance.EnterGame();

        SdkFunc.Instance.SDKSuspendButton();

		// 向SDK提交策划数据
		SdkFunc.Instance.UpExternData(player.id.ToString(), player.nick, player.level.ToString(), (int)MCenterServer.Instance.GetCurServerInfo().merge_id, MCenterServer.Instance.GetCurServerInfo().title);
		//防止因为动态更新导致版本误以为需要登陆之前重新检查
		Main.Instance.CheckVersionAgainOnLogin();

		// Scene loading starts only after the role, economy, VIP data and server time have been
		// applied.
		LSingleton<CScene>.Instance.StartLoadScene(msg.sceneId, true);
		LSingleton<CCommon>.Instance.CatchPlayerLoginAction(CCommon.Login_Action.Enter_Game_End);
		LPhoneUtil.SetSharedPreferences("server_id", MCenterServer.Instance.GetCurServerInfo().merge_id.ToString());
		LPhoneUtil.SetSharedPreferences("role_id", msg.objId.ToString());

		// Each game entry resets the exp-exchange state to no pending notice and a click value of
		// 1.
		expExchangeClick = 1;
		expExchangeFlag = false;
	}

	public void OnErrorCode(byte[] msg)
	{
		try
		{
			// Deserialization and handler failures are caught below and only logged, so a bad
			// error packet never reaches the dispatcher.
			SoulProtocol.ErrorMsg msg_infosss = ProtobufNet.Deserialize<SoulProtocol.ErrorMsg>(msg);
			string err = "";
			if (msg_infosss.errorNo < 0)
			{
				switch (msg_infosss.errorNo)
				{
					// Code -10001 forces a relogin with TokenError, closes the gate connection and
					// logs out of the SDK, in that order.
					case -10001:
						CYDATO.ErrorSingleton<UIRelogin>.Instance.Relogin(false, UIRelogin.Why.TokenError);
						CGateServer.Instance.Close();
						SdkFunc.Instance.LogOut();
						break;
					default:
						// Other negative codes show the error box; zero or positive codes show
						// nothing and are only logged. For errorNo -5 and errorStr "x", the log
						// reads "error code = -5--x".
						err += msg_infosss.errorNo + string.Format("--");
						LSingleton<CMessageCenter>.Instance.ShowErrorBox(msg_infosss.errorNo);
						break;
				}

			}
			if (null != msg_infosss.errorStr)
			{
				err += msg_infosss.errorStr;
			}
			LUtil.Log("error code = " + err);
		}
		catch (Exception e)
		{
			LUtil.LogError(e.ToString());
		}
	}

	public void OnSuccess(byte[] msg)
	{
		SoulProtocol.ErrorMsg msgInfo = ProtobufNet.Deserialize<SoulProtocol.ErrorMsg>(msg);
		// The errorStr field holds a string-table key looked up through MCsv, not display text.
		UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str(msgInfo.errorStr, null), false, 1.5f);
	}

	// 购买体力
	public void ReqBuyEp()
	{
		SoulProtocol.BuyEpReq req = new SoulProtocol.BuyEpReq();
		req.times = 1;
		CGateServer.Instance.RequestT<SoulProtocol.BuyEpReq>(req,SMsgDefine.MSG_EP_BUY);
	}

	public void OnBuyEp(byte[] msg)
	{
		// The buy reply carries the full stamina state, so all five fields are replaced rather
		// than incremented.
		SoulProtocol.BuyEpMsg retMsg = ProtobufNet.Deserialize<SoulProtocol.BuyEpMsg>(msg);

		MRole.Instance.eEconomy.ep = retMsg.ep;       //体力值
		MRole.Instance.eEconomy.epMax = retMsg.epmax;    //体力值max
		MRole.Instance.eEconomy.epCount = retMsg.epcount;   //购买体力次数
		MRole.Instance.eEconomy.epCountMax = retMsg.epcountmax; 
		MRole.Instance.eEconomy.epTotal = retMsg.eptotal;   //体力值叠加多少次
		UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("EpText10", LSingleton<MCsv>.Instance.Cost(10002).ToString()), false, 1.5f);
		UIRes.Refresh();
		TipsSingleton<UIPractice>.Instance.Refresh();
	}

	// elite btn
	public void ReqBuyElite(uint stageId)
	{
        SoulProtocol.BuyEliteReq req = new SoulProtocol.BuyEliteReq();
		req.stageId = stageId;
		req.time = 1;
		CGateServer.Instance.RequestT<SoulProtocol.BuyEliteReq>(req,SMsgDefine.MSG_ELITE_BUY);
	}

	public void onBuyElite(byte[] msg)
	{
		SoulProtocol.BuyEliteMsg retMsg = ProtobufNet.Deserialize<SoulProtocol.BuyEliteMsg>(msg);
		// The reply is applied only to a stage already in the local dictionary; an unknown stage
		// id only logs, and no success tip is shown.
		if (MBattleChoose.Instance.stageInfoDic.ContainsKey(retMsg.stageId))
		{
			LUtil.Log("-------------onBuyElite  receive reply-----");
			MBattleChoose.StageInfo info = MBattleChoose.Instance.stageInfoDic[retMsg.stageId];
			info.count = retMsg.count;
			info.maxCount = retMsg.maxCount;
			info.buyEliteCount = retMsg.buyEliteCount;
			info.buyEliteCountMax = retMsg.buyEliteCountMax;

			UIErrorTips.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("eliteBuySuccess", null), false, 1.5f);
			UIRes.Refresh();
			TipsSingleton<UIPractice>.Instance.Refresh();
		}
		else
		{
			LUtil.Log("-------CRole - onBuyElite------stageId not exist");
		}
	}

	public void OnActorAttr(byte[] msg)
	{
		SoulProtocol.PActorAttr attrs = ProtobufNet.Deserialize<SoulProtocol.PActorAttr>(msg);
		CActor.Instance.Update(MRole.Instance.eActor, attrs);
		UISingleton<UIBaseSystem>.Instance.refreshAttr();
		UISingleton<UIBaseSystem>.Instance.refreshRoleLeft();
	}

	/// <summary>
	/// 更新玩家属性
	/// </summary>
	public void OnUpEconomy(byte[] msg)
	{
		// A negative field means unchanged, and any value of zero or above replaces the stored one
		// after a cast to uint. The four stamina fields are gated by ep alone.
		SoulProtocol.UpEconomyMsg attrs = ProtobufNet.Deserialize<SoulProtocol.UpEconomyMsg>(msg);
		if (attrs.ep >= 0)
		{
			MRole.Instance.eEconomy.ep = (uint)attrs.ep;       //体力值
			MRole.Instance.eEconomy.epMax = (uint)attrs.epmax;    //体力值max
			MRole.Instance.eEconomy.epCount = (uint)attrs.epcount;   //购买体力次数
			MRole.Instance.eEconomy.epCountMax = (uint)attrs.epcountmax;
		}
		if (attrs.gold >= 0)
		{
			// The gold sound plays on any gold update, up or down, unless stored gold is 0, so the
			// first sync from 0 stays silent.
			if (MRole.Instance.eEconomy.gold != 0)
				CAudio.Instance.PlayVoice(VOICE_T.COST_GOLD);
			MRole.Instance.eEconomy.gold = (uint)attrs.gold;            //金币
		}
		if (attrs.diamond >= 0) 
		MRole.Instance.eEconomy.diamond = (uint)attrs.diamond;      //钻石
		if (attrs.coupon >= 0)
		MRole.Instance.eEconomy.coupon = (uint)attrs.coupon;          //点券
		if (attrs.starsoul >= 0)
		MRole.Instance.eEconomy.starsoul = (uint)attrs.starsoul;       //星魂
		if (attrs.credit >= 0)
		MRole.Instance.eEconomy.credit = (uint)attrs.credit;        //荣誉
		if (attrs.token >= 0)
		MRole.Instance.eEconomy.token = (uint)attrs.token;        //代币
		if (attrs.common >= 0)
		MRole.Instance.eEconomy.common = (uint)attrs.common;        
		if (attrs.mind >= 0)
		MRole.Instance.eEconomy.mind = (uint)attrs.mind;            //道行
		if (attrs.cowwool >= 0)
		{
			// 银牛币
			MRole.Instance.eEconomy.cowwool = (uint)attrs.cowwool;    
		}
		if (attrs.goldcowwool >= 0)
		{
			// 金牛币
			MRole.Instance.eEconomy.goldcowwool = (uint)attrs.goldcowwool;
		}
		if (attrs.soulsp>= 0)
		{
			// 灵力
			MRole.Instance.eEconomy.soulsp = (uint)attrs.soulsp;

		}
		UIRes.Refresh();//刷新UIMain上的属性显示
	}

	//服务器主动重设人物位置
	public void OnResetlocation(byte[] bytes)
	{
		SoulProtocol.ResetLocationMsg msg = ProtobufNet.Deserialize<SoulProtocol.ResetLocationMsg>(bytes);
		// Both the current and destination points are converted from 2D to positions on the
		// terrain before they are applied.
		Vector3 cur_pos = LSingleton<MScene>.Instance.GetTerrainPos(msg.cur.x, msg.cur.y);

		Vector3 dest_pos = LSingleton<MScene>.Instance.GetTerrainPos(msg.des.x, msg.des.y);

		// The reset applies only once the actor and its controller exist; before that it is
		// dropped with a warning.
		if (MRole.Instance.eActor != null && MRole.Instance.eActor.ctrl != null)
		{
			MRole.Instance.eActor.ctrl.SetPos(cur_pos);
			MRole.Instance.eActor.ctrl.SetDest(dest_pos, false);
		}
		else
		{
			LUtil.LogWarning("OnResetlocation MRole is null");
		}
	}

	public void OnLevelup(byte[] bytes)
	{
		SoulProtocol.RoleLevelUpMsg msg = ProtobufNet.Deserialize<SoulProtocol.RoleLevelUpMsg>(bytes);

		int preLvl = msg.preLvl;
		int curLvl = msg.curLvl;

		//10级升级要检测出来,匹配SDK日志文档
		if (preLvl < 10 && curLvl >= 10)
		{
			Debug.Log("----------lv up to 10----------");
		}

		// mPreLvl is taken from the message so ValidateLevelup sees the gap. For preLvl 9 and
		// curLvl 10 the effect plays in an entered city; elsewhere mPreLvl stays 9, so a later
		// ValidateLevelup call can still play it.
		mPreLvl = preLvl;
		MRole.Instance.eActor.level = (uint)curLvl;
		MRole.Instance.SaveLevel();
		ValidateLevelup();
		CAudio.Instance.PlayVoice(VOICE_T.UPGRADE_ROLE);

		LSingleton<CTrigger>.Instance.Trigger(ETriggerType.LevelChange);
	}

	public void ValidateLevelup()
	{
		// Nothing happens when no level change is pending, when the scene is not a city, or when
		// the scene is not entered yet.
		if (mPreLvl == MRole.Instance.eActor.level || LSingleton<MScene>.Instance.SceneType != ESceneType.City || !LSingleton<MScene>.Instance.isEnter)
			return;

		// mPreLvl is updated before the effect plays, so repeated calls show it once per level
		// change.
		mPreLvl = (int)MRole.Instance.eActor.level;
		AssetManager<FxManager>.Instance.ReqSpawnArray(4, MRole.Instance.eActor.avatar, true);
		UISceneDarkOrWhite.Instance.Show(UISceneDarkOrWhite.ShowType.Levelup);
	}

	public void OnRefreshCombat(byte[] bytes)
	{
		SoulProtocol.RefreshCombatMsg msg = ProtobufNet.Deserialize<SoulProtocol.RefreshCombatMsg>(bytes);

		switch ((SCommon.CombatFrom)msg.who)
		{
		case SCommon.CombatFrom.role:
			// The old combat value is read before it is overwritten so AddCombat receives both the
			// previous and the new value.
			int from = (int)MRole.Instance.eActor.combat;
			MRole.Instance.eActor.combat = msg.combat;
			CItemTips.Instance.AddCombat(from, (int)MRole.Instance.eActor.combat);
			break;
		case SCommon.CombatFrom.partner:
			if (MRole.Instance.ePartner != null)
			{
				MRole.Instance.ePartner.combat = msg.combat;
			}
			break;
		default:
			// An unknown source returns before the refresh, so the battle and resource views are
			// left untouched.
			return;
		}
		MainSingleton<UIBattle>.Instance.Refresh();
		UIRes.Refresh();
	}

	public void PracticeInfo(uint stage)
	{
		SoulProtocol.PracticeInfoReq req = new SoulProtocol.PracticeInfoReq();
		req.level_id = stage;
		CGateServer.Instance.RequestT<SoulProtocol.PracticeInfoReq>(req, SMsgDefine.MSG_PRACTICE_INFO);
	}

	public void OnPracticeInfo(byte[] bytes)
	{
		SoulProtocol.PracticeInfoMsg msg = ProtobufNet.Deserialize<SoulProtocol.PracticeInfoMsg>(bytes);
		// Copies the practice counters into both the practice UI and MBattleChoose, then opens the
		// practice UI.
		TipsSingleton<UIPractice>.Instance.mStageIndex = msg.level_id;
		TipsSingleton<UIPractice>.Instance.mPracticeNum = msg.level_num;
		TipsSingleton<UIPractice>.Instance.mPracticeMax = msg.level_max;
		TipsSingleton<UIPractice>.Instance.CreateUI();
		MBattleChoose.Instance.practiseNum = (int)msg.level_num;
		MBattleChoose.Instance.practiseMax = (int)msg.level_max;
	}

	/// <summary>
	/// max defaults to 1; the reply echoes index and max back to ShowResult.
	/// </summary>
	public void LevelPractice(uint stage, uint index, uint max = 1)
	{
		SoulProtocol.DoPracticeReq req = new SoulProtocol.DoPracticeReq();
		req.level_id = stage;
		req.index = index;
		req.max = max;
		CGateServer.Instance.RequestT<SoulProtocol.DoPracticeReq>(req, SMsgDefine.MSG_PRACTICE_DO);
	}

	public void OnLevelPractice(byte[] bytes)
	{
		SoulProtocol.DoPracticeMsg msg = ProtobufNet.Deserialize<SoulProtocol.DoPracticeMsg>(bytes);
		TipsSingleton<UIPractice>.Instance.mStageIndex = msg.level_id;
		TipsSingleton<UIPractice>.Instance.mPracticeNum = msg.level_num;
		TipsSingleton<UIPractice>.Instance.mPracticeMax = msg.level_max;

		// Gold and exp are added to the UI's running totals across replies, while the rate, item
		// and counter fields are replaced.
		TipsSingleton<UIPractice>.Instance.mGold += msg.gold;
		TipsSingleton<UIPractice>.Instance.mGoldRate = msg.gold_rate;
		TipsSingleton<UIPractice>.Instance.mExp += msg.exp;
		TipsSingleton<UIPractice>.Instance.mExpRate = msg.exp_rate;
		TipsSingleton<UIPractice>.Instance.mItems = msg.items;
		TipsSingleton<UIPractice>.Instance.mVipItems = msg.vipitems;

		// The stage's remaining count comes from level_count in the reply.
		MBattleChoose.StageInfo info = MBattleChoose.Instance.GetStageInfo(msg.level_id);
		info.count = (int)msg.level_count;
		TipsSingleton<UIPractice>.Instance.ShowResult(msg.index, msg.max);
		MBattleChoose.Instance.practiseNum = (int)msg.level_num;
		MBattleChoose.Instance.practiseMax = (int)msg.level_max;
		UISingleton<UIBattleChoose>.Instance.Refresh();
	}

	public void OnKick(byte[] bytes)
    {
		// Both a server kick and a relogin notice open the same relogin prompt with Why.Relogin.
		CYDATO.ErrorSingleton<UIRelogin>.Instance.Relogin(true, UIRelogin.Why.Relogin);
    }

	public void OnBeRelogin(byte[] bytes)
	{
		CYDATO.ErrorSingleton<UIRelogin>.Instance.Relogin(true, UIRelogin.Why.Relogin);
	}

	public void OnStageReward(byte[] bytes)
	{
		SoulProtocol.StageRewardRsp msg = ProtobufNet.Deserialize<SoulProtocol.StageRewardRsp>(bytes);
		foreach (SoulProtocol.StageReward info in msg.items)
		{
			// Each reward's string type is converted to a STAGE_REWARD value and stored by that
			// key; if a type repeats, the later item's value is kept.
			var type = ECsvBase.ToEnum<SCommon.STAGE_REWARD>(info.str_type);
			MRole.Instance.stageReward[type] = info.i_value;
		}

		CItemTips.Instance.AddStageReward(msg.csvid);
	}
	#region 收到推送
	public void OnPush(byte[] msg)
	{
	}
	#endregion
	
	//经验兑换金币提示
	public bool expExchangeFlag = false;
	/// <summary>
	/// expExchangeFlag marks a pending exp-to-gold notice and expExchangeClick holds the server's
	/// click value. The notice sets both, while a completed exchange and OnEnterGame reset the
	/// click value to 1.
	/// </summary>
	public uint expExchangeClick = 1;
	public void OnExpExchangeNotify(byte[] bytes)
	{
		SoulProtocol.ExpExchangeNotifyMsg msg = ProtobufNet.Deserialize<SoulProtocol.ExpExchangeNotifyMsg>(bytes);

		//兑换状态
		expExchangeFlag = true;
		expExchangeClick = msg.click;

		// Switches the main UI's level display to the exchange prompt after the state is stored.
		MainSingleton<UIMain>.Instance.changelevel2exchange();
	}

	//请求经验兑换金币
	public void ExpExchange()
	{
		//经验不够提示
		if(MRole.Instance.eActor.exp < 10)
		{
			// Below 10 exp only the tip is shown and no request is sent.
			LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("expexchange4",null),true, 1.5f);
			return;
		}

		SoulProtocol.ExpExchangeReq req = new SoulProtocol.ExpExchangeReq();
		CGateServer.Instance.RequestT<SoulProtocol.ExpExchangeReq>(req, SMsgDefine.MSG_EXP_EXCHANGE);
	}

	public void OnExpExchange(byte[] bytes)
	{
		SoulProtocol.ExpExchangeMsg msg = ProtobufNet.Deserialize<SoulProtocol.ExpExchangeMsg>(bytes);
		//更新经验
		MRole.Instance.eActor.exp = msg.exp;
		//提示兑换成功
		LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("expexchange5",null), msg.gold), false, 1.5f);

		expExchangeClick = 1;

		MainSingleton<UIMain>.Instance.Refresh();
		UISingleton<UIExpExchange>.Instance.CreateUI ();
	}
	//------------------------------------Sync Net Delay---------------------------------------------------
	public void SyncNetDelay(uint time)
	{
		SoulProtocol.SyncNetDelayReq req = new SoulProtocol.SyncNetDelayReq();
		req.time = time;
		CGateServer.Instance.RequestT<SoulProtocol.SyncNetDelayReq>(req, SMsgDefine.REQ_SYNC_DELAY);
	}

	/// <summary>
	/// An index of 0 is the server's probe, and the client answers by sending the received delay
	/// straight back; any other index carries a measured delay, which is only logged.
	/// </summary>
	public void OnSyncNetDelay(byte[] bytes)
	{
		SoulProtocol.SyncNetDelayMsg msg = ProtobufNet.Deserialize<SoulProtocol.SyncNetDelayMsg>(bytes);

		if (msg.index==0)
		{
			SyncNetDelay(msg.delay);
		}
		else
		Debug.Log("net delay:"+msg.delay);
	}



}
