using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The local player's state: the role actor (eActor, also read as eRole), its partner, money,
/// stage-reward progress, its camera and input components and a few session flags. CRole,
/// CPartner and the scene code fill it from the server messages.
/// </summary>
public class MRole : LSingleton<MRole>
{
	public EActor eActor = null;			/// 当前角色
	public EPartner ePartner = null;		/// 侍魂
	public EEconomy eEconomy = new EEconomy();	/// 货币
	public UIRoleCamera camera = null;		/// 角色相机
	public UIRoleInput input = null;		/// 角色输入

	/// 章节奖励进度(类型 -> 值)
	public Dictionary<SCommon.STAGE_REWARD, uint> stageReward = new Dictionary<SCommon.STAGE_REWARD, uint>();

	public bool isAuthOK = false;			/// 网关认证通过
	public bool IsReConnect = false;		/// 断线重连中
	public bool isFirstEnter = false;		/// 进入游戏后的第一次进场景
	public bool IsRoleLoaded = false;		/// 角色模型已加载
	public bool IsAutoFight = false;		/// 自动战斗
	public bool isSmartFire = false;		/// 智能施法
	public int roleCount = 0;				/// 账号下的角色数

	/// <summary>
	/// The role actor in the scene: in a battle field the copy the battle loads there
	/// (MBattle.eActor, which the battle's messages fill), elsewhere eActor.
	/// </summary>
	public EActor eRole
	{
		get
		{
			if (LSingleton<MScene>.Instance.IsBattleField && LSingleton<MBattle>.Instance.eActor != null)
				return LSingleton<MBattle>.Instance.eActor;
			return eActor;
		}
	}

	public bool IsRole(uint id)
	{
		return eActor != null && eActor.id == id;
	}

	/// <summary>
	/// Stores the server's 2D position (x, y on the ground) as the role's position; the scene puts
	/// it on the terrain when the role is placed.
	/// </summary>
	public void SetPos(float x, float y)
	{
		if (eActor == null)
			return;
		eActor.curPos = new Vector3(x, 0f, y);
	}

	/// <summary>
	/// Moves the role when its controller exists; false otherwise.
	/// </summary>
	public bool StartMoveTo(Vector3 dest, IMove iMove, EActor.StopMoveCallBack callBack = null)
	{
		if (eActor == null || eActor.ctrl == null)
			return false;
		return eActor.ctrl.StartMoveTo(dest, iMove, callBack);
	}

	/// <summary>
	/// Keeps the role's current level on the device.
	/// </summary>
	public void SaveLevel()
	{
		if (eActor == null)
			return;
		PlayerPrefs.SetInt("RoleLevel", (int)eActor.level);
		PlayerPrefs.Save();
	}
}
