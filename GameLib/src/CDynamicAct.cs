/*
 * Handles dynamic activity messages from the server. Register binds three message ids to handlers,
 * so it must run before any of them arrive. OnInit and OnRefresh decode protobuf payloads and pass
 * them to the MDynamicAct singleton. They then refresh UIMain only when one of five activity types
 * is involved. ReqDynActState sends a state request through the gate server, and OnDynActState
 * forwards state payloads to MDynamicAct.
 */
using UnityEngine;


using SoulProtocol;

public class CDynamicAct : LSingleton<CDynamicAct>
{
    /// <summary>
    /// Until this runs, the dispatcher has no handler for these three message ids.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PDynamicActLogin, OnInit);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PDynamicActRef, OnRefresh);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PDynActStateRef, OnDynActState);
    }

    public void OnInit(byte[] msg)
    {
        PDynActLogin dLogin = ProtobufNet.Deserialize<PDynActLogin>(msg);
        LSingleton<MDynamicAct>.Instance.Init(dLogin);
		// This check runs after Init so the lookup sees the activities just loaded. The main UI is
		// redrawn only if at least one of the five listed types is present.
		if(LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.MOONCAKE) || LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.National_Activity) 
		   || LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.Act_Tmp_One) || LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.Virgo_Box)
		   || LSingleton<MDynamicAct>.Instance.mDynamicActs.ContainsKey(EDynamicActType.Stone_Sale))
			CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    public void OnRefresh(byte[] msg)
    {
        PDynActRef dRef = ProtobufNet.Deserialize<PDynActRef>(msg);
        LSingleton<MDynamicAct>.Instance.ChangeState(dRef);
        // ChangeState runs first so a refresh reads the updated state. The raw id is compared
        // against the same five types that OnInit checks.
        if (dRef.id == (uint)EDynamicActType.MOONCAKE || dRef.id == (uint)EDynamicActType.National_Activity || dRef.id == (uint)EDynamicActType.Act_Tmp_One || dRef.id == (uint)EDynamicActType.Virgo_Box
		   || dRef.id == (uint)EDynamicActType.Stone_Sale)
            CYDATO.MainSingleton<UIMain>.Instance.Refresh();
    }

    public void ReqDynActState()
    {
        PDynActStateReq req = new PDynActStateReq();
        // The request carries no fields, and nothing local changes here.
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PDynActStateReq);
    }
    public void OnDynActState(byte[] msg)
    {
        PDynActStateRef monsterRef = ProtobufNet.Deserialize<PDynActStateRef>(msg);
        LSingleton<MDynamicAct>.Instance.RefreshDynActState(monsterRef);
    }
}
