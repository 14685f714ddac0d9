using System.Collections.Generic;
using SoulProtocol;
using CYDATO;

/// <summary>
/// 魂将演武 / 邪神之穴: the 40-stage hero-soul trial. Asks for and files the stage board
/// (MHerosoulStage), puts souls on and takes them off the four slots, resets a page, starts the
/// fight of the current stage or of the next one, and exchanges soul points for items.
/// </summary>
public class CHerosoulStage : LSingleton<CHerosoulStage>
{
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SOULSTAGE_INFO, OnInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SOULSTAGE_RESET, OnInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SOULSTAGE_FIGHTNEXT, OnInfo);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SOULSTAGE_PUTON, OnPuton);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SOULSTAGE_TAKEDOWN, OnTakedown);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.MSG_SOULSTAGE_EXCHANGE, OnExchange);
    }

    #region 请求

    public void ReqInfo()
    {
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_SOULSTAGE_INFO);
    }

    /// <summary>
    /// Puts the soul (its package pos) on a slot (1..4).
    /// </summary>
    public void ReqPuton(uint soulPos, uint slot)
    {
        Send(SMsgDefine.REQ_SOULSTAGE_PUTON, soulPos, slot);
    }

    public void ReqTakedown(uint slot)
    {
        Send(SMsgDefine.REQ_SOULSTAGE_TAKEDOWN, 0, slot);
    }

    /// <summary>
    /// Resets the stages of the page shown (1-based, four stages a page).
    /// </summary>
    public void ReqReset(uint page)
    {
        Send(SMsgDefine.REQ_SOULSTAGE_RESET, page, 0);
    }

    /// <summary>
    /// Fights the current stage. The trial screen opens again when the player is back in the
    /// city (UIMain reads mMustOpen).
    /// </summary>
    public void ReqFight()
    {
        LSingleton<MHerosoulStage>.Instance.mLocalIndex = LSingleton<MHerosoulStage>.Instance.mCurIndex;
        UIHerosoulStage.Instance.mMustOpen = true;
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_SOULSTAGE_FIGHT);
    }

    /// <summary>
    /// From the reward screen of a won stage: fights the next stage at once.
    /// </summary>
    public void ReqFightNext()
    {
        LSingleton<MHerosoulStage>.Instance.mLocalIndex++;
        UIHerosoulStage.Instance.mMustOpen = true;
        LSingleton<CGateServer>.Instance.Request(null, SMsgDefine.REQ_SOULSTAGE_FIGHTNEXT);
    }

    /// <summary>
    /// Exchanges soul points for the ExchangeTable row.
    /// </summary>
    public void ReqExchange(uint exchangeId)
    {
        Send(SMsgDefine.REQ_SOULSTAGE_EXCHANGE, exchangeId, 0);
    }

    private void Send(ushort msgId, uint id, uint pos)
    {
        SoulStageReq msg = new SoulStageReq();
        msg.id = id;
        msg.pos = pos;
        LSingleton<CGateServer>.Instance.RequestT(msg, msgId);
    }

    #endregion

    #region 回复

    /// <summary>
    /// The whole board (also after a reset or a next-stage fight): filed, then the choose page
    /// is drawn from it.
    /// </summary>
    public void OnInfo(byte[] msgByte)
    {
        SoulStageInfoMsg msg = ProtobufNet.Deserialize<SoulStageInfoMsg>(msgByte);
        if (msg == null)
            return;
        MHerosoulStage model = LSingleton<MHerosoulStage>.Instance;
        // Stages count from 1; the screen pages by (index - 1) / 4.
        model.mCurIndex = msg.cur_index > 0 ? msg.cur_index : 1;
        model.mCount = msg.count;
        model.mCountMax = msg.count_max;
        foreach (SoulStage stage in msg.stages)
        {
            MHerosoulStage.StageInfo info = new MHerosoulStage.StageInfo();
            info.id = stage.id;
            info.index = stage.index;
            info.open = stage.open;
            foreach (SoulStageReq hp in stage.hps)
            {
                info.hpMap[hp.id] = hp.pos;
            }
            model.mSoulStages[stage.index] = info;
        }
        // Slots 1..4 are always present; 0 = empty.
        for (uint slot = 1; slot <= 4; slot++)
        {
            model.mSoulStageOn[slot] = 0;
        }
        foreach (SoulStageReq on in msg.ons)
        {
            model.mSoulStageOn[on.pos] = on.id;
        }
        // The souls' hit points in the trial (package pos -> hp; 0 = dead); a soul not listed
        // keeps curhp -1 and is left out of the trial.
        foreach (SoulStageReq hp in msg.souls)
        {
            Soul soul;
            if (LSingleton<MHerosoul>.Instance.mSoulPackage.TryGetValue((int)hp.id, out soul))
            {
                soul.curhp = (int)hp.pos;
            }
        }

        UIHerosoulStage.Instance.mJustReq = true;
        UIHerosoulStage.Instance.ChooseRefresh(model.mCurIndex);
    }

    public void OnPuton(byte[] msgByte)
    {
        SoulStageReq msg = ProtobufNet.Deserialize<SoulStageReq>(msgByte);
        if (msg == null)
            return;
        LSingleton<MHerosoulStage>.Instance.mSoulStageOn[msg.pos] = msg.id;
        TipsSingleton<UIHerosoulStageTips2>.Instance.RefreshUI(UIHerosoulStageTips2.Op.PUTON, msg.id, msg.pos);
    }

    public void OnTakedown(byte[] msgByte)
    {
        SoulStageReq msg = ProtobufNet.Deserialize<SoulStageReq>(msgByte);
        if (msg == null)
            return;
        uint soulPos;
        if (!LSingleton<MHerosoulStage>.Instance.mSoulStageOn.TryGetValue(msg.pos, out soulPos))
            return;
        LSingleton<MHerosoulStage>.Instance.mSoulStageOn[msg.pos] = 0;
        TipsSingleton<UIHerosoulStageTips2>.Instance.RefreshUI(UIHerosoulStageTips2.Op.TAKEDOWN, soulPos, msg.pos);
    }

    /// <summary>
    /// The soul points and the bought item arrive with the economy and package updates; only the
    /// exchange page is redrawn.
    /// </summary>
    public void OnExchange(byte[] msgByte)
    {
        UIHerosoulStage.Instance.RefreshExchange();
        UIRes.Refresh();
    }

    #endregion
}
