/*
 * Keeps the client-side state of a two-stage exploration feature and syncs it with the server.
 * Outgoing requests go through CGateServer. Register routes four incoming packet types to the On*
 * handlers. Each per-stage array is indexed by the stage value minus one and holds free-use
 * counts, cooldowns, the player's own reward history and other players' broadcast rewards. The
 * handlers overwrite counts from each packet, append to bounded histories, then push updates to
 * UIExplore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;

public class CExplore : LSingleton<CExplore>
{
    /// <summary>
    /// Counts the enum's names, which is 2 here. Every per-stage array is sized from this value.
    /// </summary>
    public static readonly int ExploreStageCount = System.Enum.GetNames(typeof(ExploreStage)).Length;

    public enum ExploreStage
    {
        /// <summary>
        /// Values start at 1, so each accessor subtracts one: Normal maps to index 0 and Advanced
        /// to index 1.
        /// </summary>
        Normal = 1,
        Advanced = 2,
    }

    /// <summary>
    /// The numeric value (1, 2 or 3) is sent as the isMore field in ReqExplore.
    /// </summary>
    public enum ExploreType
    {
        One = 1,
        More = 2,
        Most = 3,
    }

    /// <summary>
    /// One broadcast entry: another player's nick and the item they got. Stored in
    /// serverRewardedItems_.
    /// </summary>
    public struct Message
    {
        public string nick;
        public PExploreItem item;
    }

    /// <summary>
    /// The caps are checked before adding, so a list can hold one more than the cap. With 20
    /// entries, 20 &gt; 20 is false and the add makes 21. After that, each add first removes the
    /// oldest entry.
    /// </summary>
    private const int MAX_SERVER_ITEM_COUNT = 20;
    private const int MAX_MY_ITEM_COUNT = 10;

    /// <summary>
    /// Handlers only receive packets after this has run.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPExplore.PExploreOnInit, new MessageDispatcher.MessageDispatcherDelegate(OnInit));
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPExplore.PExploreReward, new MessageDispatcher.MessageDispatcherDelegate(OnReward));
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPExplore.PExploreMessage, new MessageDispatcher.MessageDispatcherDelegate(OnMessage));
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPExplore.PExploreCDDone, new MessageDispatcher.MessageDispatcherDelegate(OnFreeCDDone));
    }

    private int[] todayFreeNum_ = null;
    private int[] oneCDTime_ = null;
    /// <summary>
    /// Each history entry is the full item array from one OnReward packet.
    /// </summary>
    private List<PExploreItem[]>[] roleRewardedItems_ = null;
    private List<Message>[] serverRewardedItems_ = null;

    public CExplore()
    {
        int size = ExploreStageCount;
        // OnInit and OnReward write indices 0 and 1 directly, so the array size must be exactly 2.
        LUtil.Verify(size == 2, "Error ExploreStage Count");
        
        roleRewardedItems_ = new List<PExploreItem[]>[size];
        for (int i = 0; i < roleRewardedItems_.Length; i++)
            roleRewardedItems_[i] = new List<PExploreItem[]>();

        serverRewardedItems_ = new List<Message>[size];
        for (int i = 0; i < serverRewardedItems_.Length; i++)
            serverRewardedItems_[i] = new List<Message>();

        todayFreeNum_ = new int[size];
        oneCDTime_ = new int[size];
        for (int i = 0; i < todayFreeNum_.Length; i++)
            todayFreeNum_[i] = 0;
        for (int i = 0; i < oneCDTime_.Length; i++)
            oneCDTime_[i] = 0;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by a caller alter the history kept here.
    /// </summary>
    public List<PExploreItem[]> GetRoleRewardedItems(ExploreStage stage)
    {
        return roleRewardedItems_[(int)stage - 1];
    }
    public List<Message> GetServerRewardedItems(ExploreStage stage)
    {
        return serverRewardedItems_[(int)stage - 1];
    }
    public int GetTodayFreeNum(ExploreStage stage)
    {
        return todayFreeNum_[(int)stage - 1];
    }
    public int GetFreeCDTime(ExploreStage stage)
    {
        return oneCDTime_[(int)stage - 1];
    }
    /// <summary>
    /// Decrements by exactly one with no floor at zero. OnFreeCDDone sets the value back to 0.
    /// </summary>
    public void FreeCDTimeMinusOne(ExploreStage stage)
    {
        oneCDTime_[(int)stage - 1] -= 1;
    }
    /// <summary>
    /// Resets values and empties the lists but keeps the arrays, so their verified size of 2 is
    /// preserved.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < todayFreeNum_.Length; i++)
            todayFreeNum_[i] = 0;
        for (int i = 0; i < oneCDTime_.Length; i++)
            oneCDTime_[i] = 0;
        for (int i = 0; i < roleRewardedItems_.Length; i++)
            roleRewardedItems_[i].Clear();
        for (int i = 0; i < serverRewardedItems_.Length; i++)
            serverRewardedItems_[i].Clear();
    }

    public void ReqInit()
    {
        // Sends a request with no body. The reply is delivered to OnInit.
        LSingleton<CGateServer>.Instance.Request(null, (ushort)EPExplore.PExploreReqInit, 0);
    }

    public void ReqExplore(ExploreType type, ExploreStage stage)
    {
        PExploreReqExplore req = new PExploreReqExplore();
        req.isMore = (int)type;
        req.exploreStage = (int)stage;
        LSingleton<CGateServer>.Instance.RequestT<PExploreReqExplore>(req, (ushort)EPExplore.PExploreReqExplore);
    }

    //1 init succ
    public void OnInit(byte[] msg)
    {
        // Both stages are overwritten from one packet: index 0 from the normal fields and index 1
        // from the advance fields.
        var p = ProtobufNet.Deserialize<PExploreOnInit>(msg);
        todayFreeNum_[0] = p.use_free_num;
        todayFreeNum_[1] = p.use_free_num_advance;
        oneCDTime_[0] = p.use_free_cd;
        oneCDTime_[1] = p.use_free_cd_advance;

        // Handshake with UIExplore. If the UI has already set IsCanInit, it is initialised now.
        // Otherwise the flag is set so the UI side can see that the data has arrived.
        if (CYDATO.UISingleton<UIExplore>.Instance.IsCanInit)
        {
            CYDATO.UISingleton<UIExplore>.Instance.OnInit(true);
        }
        else
        {
            CYDATO.UISingleton<UIExplore>.Instance.IsCanInit = true;
        }
    }

    //2 explore succ
    public void OnReward(byte[] msg)
    {
        var p = ProtobufNet.Deserialize<PExploreReward>(msg);
        // Counts and cooldowns are updated before the stage is validated, so they still refresh
        // when the stage is undefined.
        todayFreeNum_[0] = p.use_free_num;
        todayFreeNum_[1] = p.use_free_num_advance;
        oneCDTime_[0] = p.use_free_cd;
        oneCDTime_[1] = p.use_free_cd_advance;

        // Any exception from the history update or the UI calls is logged and swallowed. The
        // counts above are already stored by then.
        try
        {
            ExploreStage stage;
            if (!getStage(p.exploreStage, out stage))
                return;

            List<PExploreItem[]> items = GetRoleRewardedItems(stage);
            // With a cap of 10, an 11-entry list drops its oldest entry before the add, so it
            // stays at 11.
            if (items.Count > MAX_MY_ITEM_COUNT)
            {
                items.RemoveAt(0);
            }
            items.Add(p.Main_mes.ToArray());

            // Refreshes the panel first, then shows the items just received for this stage.
            CYDATO.UISingleton<UIExplore>.Instance.OnInit(false);
            CYDATO.UISingleton<UIExplore>.Instance.OnReward(p.Main_mes, stage);
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
        }
    }

    /// <summary>
    /// The out value defaults to Normal. Enum.IsDefined accepts only 1 or 2; for example, 0 or 3
    /// logs an error and returns false.
    /// </summary>
    private bool getStage(int stageInput, out ExploreStage stage)
    {
        stage = ExploreStage.Normal;
        if (!Enum.IsDefined(typeof(ExploreStage), stageInput))
        {
            LUtil.LogError("Undefined Explore Stage");
            return false;
        }
        stage = (ExploreStage)stageInput;
        return true;
    }

    //3 server notify
    public void OnMessage(byte[] msg)
    {
        // Unlike OnReward, this handler has no try/catch.
        var p = ProtobufNet.Deserialize<PExploreMessage>(msg);

        ExploreStage stage;
        if (!getStage(p.exploreStage, out stage))
            return;

        List<Message> rewardeds = GetServerRewardedItems(stage);
        int count = rewardeds.Count;
        // Same bounding as the role history: at 21 entries the oldest is removed before adding.
        if (count > MAX_SERVER_ITEM_COUNT)
        {
            rewardeds.RemoveAt(0);
        }
        Message m = new Message();
        m.nick = p.nick;
        m.item = p.item;
        rewardeds.Add(m);

        CYDATO.UISingleton<UIExplore>.Instance.OnItemMessage(p.nick, p.item);

        {
            // The item's config row supplies the colour and the name used in the banner below.
            ECsvItem csvItem = LSingleton<MCsv>.Instance.Get<ECsvItem>(p.item.id);
            Color color = CPackage.GetItemColor(csvItem.color);
            string colorStr = NGUITools.EncodeColor(color);
            // The explore config is keyed by stage number. A banner appears only when the received
            // item id is in that stage's best_items list, and the break ensures at most one
            // banner.
            var csv = LSingleton<MCsv>.Instance.Get<ECsvExplore>((uint)p.exploreStage);
            if (csv != null && csv.best_items != null)
                foreach (var item in csv.best_items)
                {
                    if (item == p.item.id)
                    {
                        // Wraps the name in NGUI colour markup: the encoded hex colour in
                        // brackets, then [-] to end the colour.
                        var msgStr = LSingleton<MCsv>.Instance.Str("explore_good_show", p.nick, "[" + colorStr + "]" + csvItem.name + "[-]");
                        LSingleton<UIBanner>.Instance.Show(UIBanner.EN_LEVEL.HIGH, msgStr);
                        break;
                    }
                }
        }
    }

    //4 reset cd
    public void OnFreeCDDone(byte[] msg)
    {
        // If msg is null or deserialises to null, the Normal stage is reset. Only an undefined
        // stage returns without changing anything.
        ExploreStage stage = ExploreStage.Normal;
        if (msg != null)
        {
            PExploreCDDone p = ProtobufNet.Deserialize<PExploreCDDone>(msg);
            if (p != null)
            {
                if (!getStage(p.exploreStage, out stage))
                    return;
            }
        }
        // Clears the cooldown, then refreshes the UI so it reflects the change.
        oneCDTime_[(int)stage - 1] = 0;
        CYDATO.UISingleton<UIExplore>.Instance.OnInit(false);
    }
}
