/*
 * Maps 16-bit message ids to handler delegates and routes incoming message bytes to them.
 * RegisteAll calls each feature singleton's Register or LocalMsgRegister method. Dispatch then
 * looks up the id and passes the raw bytes to its handler. Only one handler is held per id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MessageDispatcher : LSingleton<MessageDispatcher>
{
	/// <summary>
	/// Must run before messages arrive, since Dispatch only logs ids that have no handler.
	/// </summary>
	public void RegisteAll()
	{
		LSingleton<CCenterServer>.Instance.HttpMsgRegister();

		LSingleton<CChat>.Instance.Register();
		LSingleton<CEquipment>.Instance.Register();
		LSingleton<CFriend>.Instance.Register();//队伍协助
		LSingleton<CGateServer>.Instance.Register();
		LSingleton<CHerosoul>.Instance.Register();
		LSingleton<CHerosoulStage>.Instance.Register();
		LSingleton<CHunter>.Instance.Register();
		LSingleton<CMail>.Instance.Register();
		LSingleton<CPackage>.Instance.Register();
		LSingleton<CPartner>.Instance.Register();
		LSingleton<CRole>.Instance.Register();
		LSingleton<CScene>.Instance.Register();
		LSingleton<CSkill>.Instance.Register();
		LSingleton<CTask>.Instance.Register();
		LSingleton<CTrigger>.Instance.Register();
		LSingleton<CQualifying>.Instance.Register();
		LSingleton<CFight>.Instance.Register();
		LSingleton<CMakeTeam>.Instance.Register();
		LSingleton<CMakePurgatory>.Instance.Register();
		LSingleton<CMakeHuntdevil>.Instance.Register();
		LSingleton<CWarFame>.Instance.Register();
		LSingleton<CCharts>.Instance.Register();//排行榜
		LSingleton<CFriend>.Instance.Register();
		LSingleton<CGuild>.Instance.Register();
		LSingleton<CDaily>.Instance.Register();
		LSingleton<CHttpMsgDispatcher>.Instance.LocalMsgRegister();
		LSingleton<CLocalMsgDispatcher>.Instance.LocalMsgRegister();
		LSingleton<CVip>.Instance.Register();
		LSingleton<CDailyTask>.Instance.Register();
		LSingleton<CShop>.Instance.Register();
		LSingleton<CActivity>.Instance.Register();
		LSingleton<CWing>.Instance.Register();
		LSingleton<CTip>.Instance.Register();
		LSingleton<CItemTips>.Instance.Register();
		LSingleton<CTrackItem>.Instance.Register();
		LSingleton<CExplore>.Instance.Register();
		LSingleton<CSignin>.Instance.Register();

		LSingleton<CCutBoss>.Instance.Register();
		LSingleton<CPush>.Instance.Register();
		LSingleton<CPata>.Instance.Register();
		LSingleton<CGuildWar>.Instance.Register();
		LSingleton<CDynamicAct>.Instance.Register();
		LSingleton<CFameHall>.Instance.Register();
		LSingleton<CHeroSoulRaid>.Instance.Register();
		LSingleton<CGoddess>.Instance.Register();
	}

    public delegate void MessageDispatcherDelegate(byte[] bytes);

    // key是高16位:0-65535
    Dictionary<int, MessageDispatcherDelegate> msgs = new Dictionary<int, MessageDispatcherDelegate>();

    /// <summary>
    /// Takes a UInt32, but keys come only from UInt16 ids through Register, so an id above 65535 is
    /// never found.
    /// </summary>
    public bool CheckMsg(UInt32 id)
    {
        return msgs.ContainsKey((int)id);
    }
    
    public void Dispatch(UInt16 id, byte[] param)
    {
        MessageDispatcherDelegate func = null;

        if (msgs.TryGetValue((int)id, out func))
        {
            // The handler runs synchronously, and an exception from it propagates to the caller of
            // Dispatch.
            func(param);
        }
        else
        {
            // Unknown ids are logged and their bytes dropped.
            Debug.LogError("error message id:" + id);
        }
    }

    public void Register(UInt16 id, MessageDispatcherDelegate func)
    {
        // A second Register for the same id replaces the first handler.
        msgs[(int)id] = func;
    }

    public void UnRegister(UInt16 id, MessageDispatcherDelegate func)
    {
        // Removes the entry for id whatever delegate it holds; func is not compared.
        msgs.Remove((int)id);
    }

}
