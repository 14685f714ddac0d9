/*
 * Drives the client side of a fame hall and honour-title feature. Request methods send worship,
 * panel, self-info and save messages through CGateServer, using GfxMarket.MPID codes. Register
 * routes four EPFameHall replies to the handlers, which copy packet data into the MRole and
 * MFameHall singletons and then refresh UIFameHall, an on-screen tip or the item-tips list.
 */
using System.Collections.Generic;
using UnityEngine;
using SoulProtocol;

class CFameHall : LSingleton<CFameHall>
{
    /// <summary>
    /// Exclusive upper bound on honour ids that may be saved. Zero and ids of 1000 or more are left
    /// out of save requests.
    /// </summary>
    private const uint HONOR_NONE_ID = 1000;
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPFameHall.GetFameHallperson, OnFameHallSelfMsg);
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPFameHall.PushFameHallPerson, OnFameHallPersonMsg);
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPFameHall.WorshipFameHallResp, OnFameHallWorship);
        LSingleton<MessageDispatcher>.Instance.Register((ushort)EPFameHall.PFameHallNotifyResp, OnFameHallNotify);
    }

    //膜拜玩家
    public void WorshipFamehallPerson(uint type)
    {
        WorshipFameHallReq req = new WorshipFameHallReq();
        req.famehall_type = type;

        // Replies registered under WorshipFameHallResp are handled by OnFameHallWorship.
        LSingleton<CGateServer>.Instance.RequestT<WorshipFameHallReq>(req, (ushort)GfxMarket.MPID.WORSHIP_FAMEHALL);
    }

    //在线请求面板
    public void GetFameHallPerson(uint type)
    {
        GetFameHallPersonReq req = new GetFameHallPersonReq();
        req.famehall_class = type;

        LSingleton<CGateServer>.Instance.RequestT<GetFameHallPersonReq>(req, (ushort)GfxMarket.MPID.GET_FAMEHALL_PERSON);
    }

    // 获取自己荣雄榜信息
    public void GetFameHallSelfInfo()
    {
        GetFameHallSelfReq req = new GetFameHallSelfReq();
        // The type is always 1 here.
        req.famehall_type = 1;

        LSingleton<CGateServer>.Instance.RequestT<GetFameHallSelfReq>(req, (ushort)GfxMarket.MPID.GET_FAMEHALL_SELF);
    }

    // 玩家保存荣誉信息
    public void SaveFameHallSelInfo(uint[] id, int len = 4)
    {
        SaveFameHallSelfReq req = new SaveFameHallSelfReq();
        req.honor_id.Clear();
        // Starts at index 1, so id[0] is never sent, and id must have at least len elements.
        // Example: {5, 0, 12, 1000} with len 4 skips 0 and 1000 and sends only 12.
        for (int i = 1; i < len; i++)
        {
            if (id[i] > 0 && id[i] < HONOR_NONE_ID)
            {
                req.honor_id.Add(id[i]);
            }
        }
        LSingleton<CGateServer>.Instance.RequestT<SaveFameHallSelfReq>(req, (ushort)GfxMarket.MPID.SAVE_FAMEHALL_SELF);
    }

    /// <summary>
    /// 获取自己荣誉榜信息
    /// </summary>
    public void OnFameHallSelfMsg(byte[] msg)
    {
        OnFameHallSelfMsg p = ProtobufNet.Deserialize<OnFameHallSelfMsg>(msg);
        // Replaces the player's honour list wholesale with the ids in the packet.
        LSingleton<MRole>.Instance.eActor.honorId.Clear();
        foreach (uint honorId in p.honor_id)
        {
            LSingleton<MRole>.Instance.eActor.honorId.Add(honorId);
        }
        //更新称号显示
        UIHPBar hpBarTemp;
        // In the City scene, the player object's UIHPBar is removed and re-added so the displayed
        // title is rebuilt from the new honour list.
        if (LSingleton<MScene>.Instance.SceneType == ESceneType.City)
        {
            if (LSingleton<MRole>.Instance.eActor.obj != null)
            {
                hpBarTemp = LSingleton<MRole>.Instance.eActor.obj.GetComponent<UIHPBar>();
                if (hpBarTemp != null)
                {
                    GameObject.Destroy(hpBarTemp);
                }
                LSingleton<MRole>.Instance.eActor.obj.AddComponent<UIHPBar>();
            }
        }
        // Replaces the stored self fame-hall types with the list from the packet.
        LSingleton<MFameHall>.Instance.mSelfPerson.Clear();
        foreach (uint famehallType in p.famehall_type)
        {
            LSingleton<MFameHall>.Instance.mSelfPerson.Add(famehallType);
        }
        CYDATO.UISingleton<UIFameHall>.Instance.RefreshSelfInfoPanel();
    }

    /// <summary>
    /// 膜拜玩家回包刷新
    /// </summary>
    public void OnFameHallWorship(byte[] msg)
    {
        OnWorshipFameHallMsg p = ProtobufNet.Deserialize<OnWorshipFameHallMsg>(msg);

        // The worship count and worshipped-type list are overwritten from the reply.
        LSingleton<MFameHall>.Instance.mWorshipTimes = p.worship_times;
        LSingleton<MFameHall>.Instance.mWorshipPerson.Clear();
        foreach (uint Type in p.worship_type)
        {
            LSingleton<MFameHall>.Instance.mWorshipPerson.Add(Type);
        }
        //刷新膜拜对象次数
        if (p.result != 0)
        {
            if (LSingleton<MFameHall>.Instance.mFameHallPerson.ContainsKey(p.result))
            {
                LSingleton<MFameHall>.Instance.mFameHallPerson[p.result].worship_times += 1;
                LSingleton<UIErrorTips>.Instance.CreateMessageWindow(string.Format(LSingleton<MCsv>.Instance.Str("famehall_worship_tip3"), LSingleton<MFameHall>.Instance.mFameHallPerson[p.result].nick), true, 1.5f);
                CYDATO.UISingleton<UIFameHall>.Instance.RefreshFameHallItem();
            }
        }
    }

    /// <summary>
    /// 面板信息刷新
    /// </summary>
    public void OnFameHallPersonMsg(byte[] msg)
    {
        OnFameHallPersonMsg p = ProtobufNet.Deserialize<OnFameHallPersonMsg>(msg);
        // Stores the packet's list object for this class and sorts it ascending in place, so the
        // packet list is sorted as well.
        LSingleton<MFameHall>.Instance.mFameHallType[p.famehall_class] = p.famehall_types;
        LSingleton<MFameHall>.Instance.mFameHallType[p.famehall_class].Sort((A, B) => A.CompareTo(B));
        // Entries for every type in this class are dropped first. Types with no person in the
        // packet therefore end up absent rather than stale.
        foreach (uint famehallType in p.famehall_types)
        {
            if (LSingleton<MFameHall>.Instance.mFameHallPerson.ContainsKey(famehallType))
            {
                LSingleton<MFameHall>.Instance.mFameHallPerson.Remove(famehallType);
            }
        }
        foreach (PFameHallPerson person in p.famehall_person)
        {
            // Assigning by key adds new persons and overwrites existing ones.
            LSingleton<MFameHall>.Instance.mFameHallPerson[person.famehall_type] = person;
        }
        CYDATO.UISingleton<UIFameHall>.Instance.RefreshFameHallPanel((int)p.famehall_class);
    }

    public void OnFameHallNotify(byte[] msg)
    {
        NotifyFameHallMsg p = ProtobufNet.Deserialize<NotifyFameHallMsg>(msg);
        uint oldId = p.old_id;
        string oldNick = p.old_nick;
        uint newId = p.new_id;
        string newNick = p.new_nick;
        uint famehallType = p.famehall_type;
        // The notice reaches item tips only once the FameHall function is unlocked. Otherwise it
        // is dropped.
        if (LSingleton<MTask>.Instance.FuncIsOpen(EFunction.FameHall))  //荣誉功能解锁
            LSingleton<CItemTips>.Instance.AddFamehallInfo(oldId, oldNick, newId, newNick, famehallType);
    }
}
