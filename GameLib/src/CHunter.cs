using System.Collections.Generic;
using SoulProtocol;
using CYDATO;

/// <summary>
/// 猎天备战 (world boss): opens and closes the boss screen on the server, sends the player's hit
/// and files the boss state, the hit counts and the rankings the server sends into MHunter.
/// Every reply is a HunterBossMsg; a reply fills only what it carries.
/// </summary>
public class CHunter : LSingleton<CHunter>
{
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossInitMsg, OnInit);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossStartMsg, OnUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossEndMsg, OnUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossTenMsg, OnUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossOtherMsg, OnUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossHasHit, OnUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHunterBossContHit, OnUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.OnToCreateHunterRankUI, OnCreateRankUI);
    }

    public void PHunterBossOpenReq()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.PHunterBossOpenReq);
    }

    public void PHunterBossCloseReq()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.PHunterBossCloseReq);
    }

    /// <summary>
    /// The player picks the boss (ECsvHunter id) to hunt.
    /// </summary>
    public void PHunterHitReq(uint hunterId)
    {
        HunterHitReq msg = new HunterHitReq();
        msg.id = hunterId;
        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.PHunterHitReq);
    }

    /// <summary>
    /// The whole board when the screen opens: the screen is rebuilt.
    /// </summary>
    public void OnInit(byte[] msgByte)
    {
        HunterBossMsg msg = ProtobufNet.Deserialize<HunterBossMsg>(msgByte);
        if (msg == null)
            return;
        LSingleton<MHunter>.Instance.Clear();
        Apply(msg);
        UISingleton<UIHunter>.Instance.DoRefresh();
    }

    /// <summary>
    /// Start, end, rankings and hit counts while the screen is open: the panels are updated.
    /// </summary>
    public void OnUpdate(byte[] msgByte)
    {
        HunterBossMsg msg = ProtobufNet.Deserialize<HunterBossMsg>(msgByte);
        if (msg == null)
            return;
        Apply(msg);
        if (UISingleton<UIHunter>.Instance.IsActive)
        {
            UISingleton<UIHunter>.Instance.HunterStartRef();
        }
    }

    /// <summary>
    /// Also sent locally (no body) by UIHunterRank to rebuild itself after a player card closed.
    /// </summary>
    public void OnCreateRankUI(byte[] msgByte)
    {
        HunterBossMsg msg = (msgByte == null || msgByte.Length == 0) ? null : ProtobufNet.Deserialize<HunterBossMsg>(msgByte);
        if (msg != null)
        {
            Apply(msg);
        }
        TipsSingleton<UIHunterRank>.Instance.CreateUI();
    }

    private void Apply(HunterBossMsg msg)
    {
        MHunter hunter = LSingleton<MHunter>.Instance;
        hunter.State = (HunterBossState)msg.state;
        hunter.NextTime = msg.next_time;
        hunter.MyHit = msg.my_hit;
        hunter.MyRank = msg.my_rank;
        hunter.SetContHit(msg.cont_hit);
        foreach (HunterBossInfo boss in msg.bosses)
        {
            Dictionary<uint, MHunter.ActorInfo> rank = new Dictionary<uint, MHunter.ActorInfo>();
            foreach (HunterActorInfo actor in boss.actors)
            {
                MHunter.ActorInfo info = new MHunter.ActorInfo();
                info.mActor = actor.id;
                info.mName = actor.nick;
                info.mLevel = actor.level;
                info.mHunter_time = actor.hunter_time;
                rank[actor.rank] = info;
            }
            hunter.SetHunter(boss.id, boss.num, rank);
        }
    }
}
