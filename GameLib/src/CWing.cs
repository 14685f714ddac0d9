/*
 * Requests wing data, level-ups, stage-ups, purchase and stage selection from the gate server. The
 * get, level and stage replies are applied to MWing before UIWing is refreshed. Register must run
 * so that those three replies reach their handlers.
 */
using UnityEngine;
using SoulProtocol;
using ProtoBuf;

public class CWing : LSingleton<CWing>
{
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Wing_Get, OnGet);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Wing_UpLevel, OnUpLevel);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_Wing_UpStage, OnUpStage);
    }

    #region Get
    public void ReqGet()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_Wing_Get, 0);
    }

    public void OnGet(byte[] msgByte)
    {
        WingGetMsg msg = ProtobufNet.Deserialize<WingGetMsg>(msgByte);

        // The whole wing state is replaced with the reply's values before the window refreshes.
        LSingleton<MWing>.Instance.Init(msg.level, msg.exp, msg.stage, msg.showPro, msg.days, msg.times);

        LSingleton<UIWing>.Instance.Refresh(true);
    }
    #endregion

    #region UpLevel

    public void ReqUpLevel(uint num, int kind)
    {
        WingUpLevelReq msg = new WingUpLevelReq();
        msg.num = num;
        msg.kind = kind;

        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.REQ_Wing_UpLevel);
    }

    public void OnUpLevel(byte[] msgByte)
    {
        WingUpLevelMsg msg = ProtobufNet.Deserialize<WingUpLevelMsg>(msgByte);
        // A negative ret leaves both MWing and the window untouched.
        if (msg.ret < 0)
        {
            return;
        }
        LSingleton<MWing>.Instance.UpdateLevel(msg.level, msg.exp, msg.times);

        LSingleton<UIWing>.Instance.Refresh(msg.mult);
    }
    #endregion

    #region UpStage

    public void ReqUpStage(uint num, int kind)
    {
        WingUpStageReq msg = new WingUpStageReq();
        msg.num = num;
        msg.kind = kind;

        LSingleton<CGateServer>.Instance.RequestT(msg, SMsgDefine.REQ_Wing_UpStage);
    }

    public void OnUpStage(byte[] msgByte)
    {
        WingUpStageMsg msg = ProtobufNet.Deserialize<WingUpStageMsg>(msgByte);
        // A ret of 1 applies a stage-up and a ret of 0 adds display progress; any other value
        // changes nothing.
        if (msg.ret == 1)
        {
            LSingleton<MWing>.Instance.UpdateStage(msg.stage, msg.days);
            // Level, exp, times and showPro are all reset to 0 for the new stage before the window
            // refreshes.
            LSingleton<MWing>.Instance.UpdateLevel(0, 0, 0);
            LSingleton<MWing>.Instance.UpdateShowPro(0);
            LSingleton<UIWing>.Instance.Refresh(msg.addShow);
            //因为升阶成功了，就该给玩家换上这个阶数的羽翼了
            ECsvWingStage wingStage;
            if (LSingleton<MCsv>.Instance.TryGetValue(msg.stage, out wingStage))
            {
                EActor eActor = LSingleton<MRole>.Instance.eActor;

                if (null != eActor)
                {
                    int jobIndex = eActor.job;

                    // The player's job indexes the stage row's wing array to pick the pendant id,
                    // and then the avatar is rebuilt. Nothing changes if the stage has no row or
                    // there is no player actor.
                    eActor.avatar.Pendant.id = (uint)wingStage.wing[jobIndex];
                    //刷新avatar
                    AssetManager<ActorManager>.Instance.UpdateAvatar(eActor);
                }
            }
        }
        else if(msg.ret == 0)
        {
            uint showPro = LSingleton<MWing>.Instance.TheEWing.showPro;
            // Each addShow value is added to the current showPro: 10 with [3, 4] becomes 17.
            foreach (uint v in msg.addShow)
            {
                showPro += v;
            }
            LSingleton<MWing>.Instance.UpdateShowPro(showPro);
            LSingleton<UIWing>.Instance.Refresh(msg.addShow);
        }
    }

    public void ReqBuy()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_Wing_Buy, 0);
    }

    #endregion
    public void ReqSelect(uint stage)
    {
        WingSelectReq req = new WingSelectReq();
        req.stage = stage;
        LSingleton<CGateServer>.Instance.RequestT<WingSelectReq>(req, SMsgDefine.REQ_Wing_Select);
    }
}
