/*
 * Drives the hunt screen's server traffic. Register binds four reply ids to handlers, and the Req
 * methods send requests through the gate server. Each reply is decoded, stored in MMakeHuntdevil
 * and then drawn by UIHuntdevil. Opening a card locks the whole screen until the state reply
 * unlocks it. The full card list stores all 24 cards and turns to the first page holding a closed
 * card, while a single-card refresh redraws only that card.
 */
using System;
using SoulProtocol;
using ProtoBuf;


/// <summary>
/// Handles the team card-draw hunt: the screen's start data, the card list, the result of opening a
/// card and single-card updates.
/// </summary>
public class CMakeHuntdevil : LSingleton<CMakeHuntdevil>
{
    /// <summary>
    /// Has to run before any hunt reply arrives, since a reply whose id has no handler registered
    /// is not routed here.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHuntdevilOnInit, OnInit);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHuntdevilOnCards, OnCards);
        // The state reply goes to OnOpenCard, the handler that undoes the lock set by ReqOpenCard.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHuntdevilOnState, OnOpenCard);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.PHuntdevilOnRefresh, OnRefresh);
    }

    #region deliver message

    /// <summary>
    /// 请求猎魔界面初始化信息
    /// </summary>
    public void ReqInit()
    {
        PHuntdevilInit req = new PHuntdevilInit();
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PHuntdevilInit);
    }

    /// <summary>
    /// Sends an empty close request; no reply to it is handled in this class.
    /// </summary>
    public void ReqClose()
    {
        PHuntdevilClose req = new PHuntdevilClose();
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PHuntdevilClose);
    }

    /// <summary>
    /// 请求猎魔界面信息
    /// </summary>
    public void ReqOpenCard(uint index)
    {
        PHuntdevilOpenCard req = new PHuntdevilOpenCard();
        req.index = index;
        LSingleton<CGateServer>.Instance.RequestT(req, SMsgDefine.PHuntdevilOpenCard);

        // The whole screen is locked until the open-card reply arrives; OnOpenCard unlocks it for
        // every state.
        CYDATO.UISingleton<UIHuntdevil>.Instance.SetWholeActive(false);
    }

    #endregion

    #region response
    /// <summary>
    /// 响应猎魔界面初始化信息
    /// </summary>
    public void OnInit(byte[] msg)
    {
        PHuntdevilOnInit pHuntdevil = ProtobufNet.Deserialize<PHuntdevilOnInit>(msg);
        // The count is stored before RefreshLoot, so the redraw reads the new value.
        LSingleton<MMakeHuntdevil>.Instance.OnInit(pHuntdevil.haveCount);
        CYDATO.UISingleton<UIHuntdevil>.Instance.RefreshLoot();
    }

    /// <summary>
    /// 响应猎魔界面信息
    /// </summary>
    public void OnCards(byte[] msg)
    {
        PHuntdevilOnCards pHuntdevil = ProtobufNet.Deserialize<PHuntdevilOnCards>(msg);
        // The next time is stored before the count check, so it is kept even when the card list is
        // refused.
        LSingleton<MMakeHuntdevil>.Instance.SetNextTime(pHuntdevil.nextTime);
        // The page logic below needs exactly 24 cards, 8 pages of 3; any other count leaves the
        // cards and the page as they were.
        if (pHuntdevil.cards.Count != 24)
        {
            LUtil.LogWarning("(CHuntdevil_team.OnLvInfo)card count not equal to 10, rsp count = " + pHuntdevil.cards.Count);
            return;
        }

        foreach (PHuntdevilCard pHuntdevilCard in pHuntdevil.cards)
        {
            // Each card passes its own index, with its state number cast straight to
            // HDT_CARD_STATE.
            LSingleton<MMakeHuntdevil>.Instance.RefreshCardInfo(pHuntdevilCard.index, (HDT_CARD_STATE)pHuntdevilCard.state,
                pHuntdevilCard.creater, pHuntdevilCard.startTime, pHuntdevilCard.csvID, pHuntdevilCard.teamId);
        }

        // The loot view is redrawn only after every card has been stored.
        CYDATO.UISingleton<UIHuntdevil>.Instance.RefreshLoot();

        // ---------------------------------------------------------------------------
        // 换页
        // ---------------------------------------------------------------------------
        uint targetPageIndex = 0;
        uint maxPage = 8;

        // Scans pages in order and stops at the first one holding a closed card. For example, with
        // cards 0 to 6 not closed and card 7 closed, index 7 is found at i = 2, j = 1, so page 2
        // is chosen. With no closed card, page 0 stays the target.
        for (uint i = 0; i < maxPage; ++i)
        {
            bool isLast = false;
            for (uint j = 0; j < 3; ++j)
            {
                uint index = i * 3 + j;
                if (index >= 24)
                    break;

                EHuntdevilCard card = LSingleton<MMakeHuntdevil>.Instance.GetCardInfo(index);
                if (card == null)
                {
                    // A missing card is skipped and does not count as closed.
                    continue;
                }

                if (card.State == HDT_CARD_STATE.CLOSE)
                {
                    isLast = true;
                    break;
                }
            }

            if (isLast)
            {
                targetPageIndex = i;
                break;
            }
        }
        
        // The page is set on every accepted list, page 0 included.
        CYDATO.UISingleton<UIHuntdevil>.Instance.ChangePage(targetPageIndex);
    }

    /// <summary>
    /// 响应猎魔状态返回
    /// </summary>
    public void OnOpenCard(byte[] msg)
    {
        PHuntdevilOnState pHuntdevilState = ProtobufNet.Deserialize<PHuntdevilOnState>(msg);
        // A state not listed here shows no message.
        switch ((ECardOpState)pHuntdevilState.state)
        {
            case ECardOpState.AlreadyOpen:
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("already_loot"), true);
                    break;
                }
            case ECardOpState.OnlyLootOnce:
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("only_loot_once"), true);
                    break;
                }
            case ECardOpState.FeiQiChaoXue:
                {
                    //do nothing
                    break;
                }
            case ECardOpState.HasNoCount:
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_has_no_count"), true);
                    break;
                }
            case ECardOpState.NotOpen:
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("team_hunt_not_open"), true);
                    break;
                }
        }
        // Unlocks the screen for every reply state, even states with no message.
        CYDATO.UISingleton<UIHuntdevil>.Instance.SetWholeActive(true);
    }

    public void OnRefresh(byte[] msg)
    {
        PHuntdevilOnRefresh pHuntdevilRefresh = ProtobufNet.Deserialize<PHuntdevilOnRefresh>(msg);

        //refresh the card 
        LSingleton<MMakeHuntdevil>.Instance.RefreshCardInfo(pHuntdevilRefresh.info.index, (HDT_CARD_STATE)pHuntdevilRefresh.info.state,
            pHuntdevilRefresh.info.creater, pHuntdevilRefresh.info.startTime, pHuntdevilRefresh.info.csvID, pHuntdevilRefresh.info.teamId);
        // Only this card's slot is redrawn; unlike OnCards, the page is not changed and the loot
        // view is not refreshed.
        CYDATO.UISingleton<UIHuntdevil>.Instance.RefreshCard(pHuntdevilRefresh.info.index, true);
    }
    #endregion
}
