/*
 * Keeps the client's VIP state in step with the server: it sends requests through the gate server,
 * decodes protobuf responses into the MVip model singleton and refreshes the UI where needed.
 * Register must run before any response arrives so the dispatcher can route each message id to its
 * handler. OnVipUpdate stores the level, exp and per-level reward states, then VipInit builds the
 * reward display table from the VIP CSV. Validate and GetRate read privilege columns for the
 * current mLv, so they depend on an earlier update. The badge handlers keep mBadgeLv, mBadge and
 * the role actor's vipbadgeLv aligned.
 */
using UnityEngine;
using System.Collections.Generic;
using SoulProtocol;
using ProtoBuf;

public class CVip : LSingleton<CVip> {

	public void Register()
	{
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIP_UPDATE, OnVipUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIP_TASTE, OnTasteVip);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIP_TASTE_UPDATE, OnTasteVipUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIP_PRIL_UPDATE, OnPrilUpdate);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIP_TASTE_OPEN, OnOpenTasteVip);
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIPBADGE_INFO, OnGetVipBadgeInfo);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIPBADGE_ACTIVE, OnActiveVipBadge);
		LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine.RSP_VIPBADGE_UPDATE, OnVipBadgeLevelUpdate);
    }

    /// <summary>
    /// isTest is stored in IsCanTestVip as soon as the request is sent, before any reply; TasteVip
    /// later sets it back to false.
    /// </summary>
    public void VipInfo(bool isTest = false)
    {
        VipInfoReq req = new VipInfoReq();
        LSingleton<CGateServer>.Instance.RequestT<VipInfoReq>(req, SMsgDefine.MSG_VIP_INFO);
        LSingleton<MVip>.Instance.IsCanTestVip = isTest;
    }

    public void OnVipUpdate(byte[] bytes)
    {
        VipUpdateMsg msg = ProtobufNet.Deserialize<VipUpdateMsg>(bytes);
        // Clear runs before the fields are assigned, so the values set below are not wiped by it.
        LSingleton<MVip>.Instance.Clear();
        LSingleton<MVip>.Instance.mLv = msg.level;
        LSingleton<MVip>.Instance.mExp = msg.exp;
        LSingleton<MVip>.Instance.mTotal = msg.total;
        LSingleton<MVip>.Instance.mRealLv = msg.real_level;

        foreach (VipUpdateMsg.Reward re in msg.reward)
        {
            Debug.Log("re.level: " + re.level + " re.state: " + re.state);
            // Entries are written by indexer, so if a level repeats in the message, its last state
            // wins.
            LSingleton<MVip>.Instance.mReward[re.level] = re.state;
        }

        try
        {
            // The CSV row keyed by the current level supplies mNextExp; if that row is missing,
            // the lookup throws, the error is logged and mNextExp is not set by this call.
            Dictionary<uint, ECsvBase> table = LSingleton<MCsv>.Instance.GetDict<ECsvVip>();
            ECsvVip csv = (ECsvVip)table[LSingleton<MVip>.Instance.mLv];
            LSingleton<MVip>.Instance.mNextExp = csv.exp;
        }
        catch (System.Exception ex)
        {
            LUtil.LogError(ex.ToString());
        }

        VipInit();

        // The page is reward_index unless it is -1; otherwise it is level minus one, clamped at
        // zero, e.g. level 3 opens page 2 and level 0 opens page 0.
        if (msg.refresh_ui == 1)
        {
            if (msg.reward_index != -1)
                UIVip.Instance.mCurPage = (uint)msg.reward_index;
            else
                UIVip.Instance.mCurPage = (uint)(LSingleton<MVip>.Instance.mLv > 0 ? LSingleton<MVip>.Instance.mLv - 1 : 0);

            UIVip.Instance.CreateUI();
        }
        // mInit is set only after the reward table and any UI are built, and the main UI is
        // refreshed last.
        LSingleton<MVip>.Instance.mInit = true;
        UIMain.Instance.Refresh();
    }

    public void OnPrilUpdate(byte[] bytes)
    {
        VipPrilUpdateMsg msg = ProtobufNet.Deserialize<VipPrilUpdateMsg>(bytes);

        foreach (VipPrilUpdateMsg.Pril pril in msg.pril)
        {
            // Only the privilege entry with index 11 is handled; every other entry is ignored. The
            // tips count is the current friend count minus two, e.g. 10 friends gives 8.
            if (pril.index == 11L)
            {
                LSingleton<MFriend>.Instance.mFriendMax = pril.value;
                MFriend.mFriendTipsNum = LSingleton<MFriend>.Instance.mFriendNum - 2;
            }
        }
    }

    public void VipInit()
    {
        // The null check means the table is built once; later calls do nothing, even if the CSV
        // changes. mMaxLv ends as the largest row id seen.
        if (LSingleton<MVip>.Instance.mShowReward == null)
        {
            LSingleton<MVip>.Instance.mShowReward = new Dictionary<uint, MVip.Detail>();
            Dictionary<uint, ECsvBase> table = LSingleton<MCsv>.Instance.GetDict<ECsvVip>();

            foreach (ECsvBase item in table.Values)
            {
                ECsvVip csv = (ECsvVip)item;
                uint id = csv.id;
                if (id > LSingleton<MVip>.Instance.mMaxLv) LSingleton<MVip>.Instance.mMaxLv = id;
                MVip.Detail detail = new MVip.Detail();

                // Each of item1, item2 and item4 is a JSON array of objects read by the keys "id"
                // and "amount"; a null column yields an empty list for that slot.
                LitJson.JsonData jd = csv.item1;
                if (jd != null)
                {
                    for (int i = 0; i < jd.Count; i++)
                    {
                        MVip.Reward reward = new MVip.Reward();
                        reward.id = (uint)jd[i]["id"].ToInt32();
                        reward.num = (uint)jd[i]["amount"].ToInt32();
                        detail.reward1.Add(reward);
                    }
                }

                jd = csv.item2;
                if (jd != null)
                {
                    for (int i = 0; i < jd.Count; i++)
                    {
                        MVip.Reward reward = new MVip.Reward();
                        reward.id = (uint)jd[i]["id"].ToInt32();
                        reward.num = (uint)jd[i]["amount"].ToInt32();
                        detail.reward2.Add(reward);
                    }
                }

                jd = csv.item4;
                if (jd != null)
                {
                    for (int i = 0; i < jd.Count; i++)
                    {
                        MVip.Reward reward = new MVip.Reward();
                        reward.id = (uint)jd[i]["id"].ToInt32();
                        reward.num = (uint)jd[i]["amount"].ToInt32();
                        detail.reward4.Add(reward);
                    }
                }
                // Rows are keyed by CSV id, so a repeated id overwrites the earlier detail.
                LSingleton<MVip>.Instance.mShowReward[id] = detail;
            }
        }
    }

    public bool Validate(MVip.VIP_PRIVILEGE p)
    {
        try
        {
            Dictionary<uint, ECsvBase> table = LSingleton<MCsv>.Instance.GetDict<ECsvVip>();
            ECsvVip csv = (ECsvVip)table[LSingleton<MVip>.Instance.mLv];
            // The column name is built from the enum value, e.g. privilege 5 reads "privilege5".
            // The float is truncated to int, so 0.5 counts as off.
            int value = (int)csv["privilege" + (int)p].ToFloat();

            return value != 0;
        }
        catch (System.Exception ex)
        {
            LUtil.LogError(ex.ToString());
        }
        return false;
    }

    public float GetRate(MVip.VIP_PRIVILEGE p)
    {
        try
        {
            Dictionary<uint, ECsvBase> table = LSingleton<MCsv>.Instance.GetDict<ECsvVip>();
            ECsvVip csv = (ECsvVip)table[LSingleton<MVip>.Instance.mLv];
            // Same lookup as Validate, but the value is returned without truncation, and 0.0 is
            // returned on failure.
            float value = csv["privilege" + (int)p].ToFloat();

            return value;
        }
        catch (System.Exception ex)
        {
            LUtil.LogError(ex.ToString());
        }
        return 0.0f;
    }


    public void TasteVip()
    {
        LSingleton<MVip>.Instance.IsCanTestVip = false;
        TasteVipReq req = new TasteVipReq();
        LSingleton<CGateServer>.Instance.RequestT<TasteVipReq>(req, SMsgDefine.MSG_VIP_TASTE);
    }

    public void OnTasteVip(byte[] bytes)
    {
        TasteVipMsg msg = ProtobufNet.Deserialize<TasteVipMsg>(bytes);

        // The trial reply closes the VIP window and fires the VipTest trigger with argument 0.
        LSingleton<MVip>.Instance.testTime = msg.time;
        LSingleton<MVip>.Instance.mShowTaste = (int)msg.show;
        UIVip.Instance.DestoryUI();
        LSingleton<CTrigger>.Instance.Trigger(ETriggerType.VipTest, 0);
    }

    public void OnTasteVipUpdate(byte[] bytes)
    {
        TasteVipUpdate msg = ProtobufNet.Deserialize<TasteVipUpdate>(bytes);
        // Unlike OnTasteVip, this update only refreshes the stored fields and touches no UI.
        LSingleton<MVip>.Instance.testTime = msg.time;
        LSingleton<MVip>.Instance.mShowTaste = (int)msg.show;
    }

    public void OpenTasteVip()
    {
        // The trial-end window opens before the request is sent, without waiting for the reply.
        UIVipTasteEnd.Instance.CreateUI();

        OpenTasteVipReq req = new OpenTasteVipReq();
        LSingleton<CGateServer>.Instance.RequestT<OpenTasteVipReq>(req, SMsgDefine.MSG_VIP_TASTE_OPEN);
    }

    public void OnOpenTasteVip(byte[] bytes)
    {
        OpenTasteVipMsg msg = ProtobufNet.Deserialize<OpenTasteVipMsg>(bytes);
        LSingleton<MVip>.Instance.mShowTaste = (int)msg.show;
    }

    public void GetVipBadgeInfo()
    {
        VipBadgeInfoReq msg = new VipBadgeInfoReq();
        LSingleton<CGateServer>.Instance.RequestT<VipBadgeInfoReq>(msg, SMsgDefine.MSG_VIPBADGE_INFO);
    }

	public void OnGetVipBadgeInfo(byte[] bytes)
    {
        // A new dictionary is created for each info reply, so levels absent from the message are
        // dropped.
        LSingleton<MVip>.Instance.mBadge = new Dictionary<uint, uint>();

        VipBadgeInfoMsg msg = ProtobufNet.Deserialize<VipBadgeInfoMsg>(bytes);
        LSingleton<MVip>.Instance.mBadgeLv = msg.activelv;
        // The actor's badge level is set directly here rather than through UpdateBadge, so the HP
        // bar is not rebuilt by this path.
        LSingleton<MRole>.Instance.eActor.vipbadgeLv = LSingleton<MVip>.Instance.mBadgeLv;
        foreach (VipBadgeInfoMsg.VipBadge b in msg.badge)
        {
            LSingleton<MVip>.Instance.mBadge[(uint)b.lv] = (uint)b.active;
        }
		UIVipBadge.Instance.realLv = msg.viplv;
        UIVipBadge.Instance.CreateUI();
    }

	public void ActiveVipBadge(uint lv)
    {
        VipBadgeActiveReq req = new VipBadgeActiveReq();
        req.lv = lv;
        LSingleton<CGateServer>.Instance.RequestT<VipBadgeActiveReq>(req, SMsgDefine.MSG_VIPBADGE_ACTIVE);
    }

	public void OnActiveVipBadge(byte[] bytes)
    {
        VipBadgeActiveMsg msg = ProtobufNet.Deserialize<VipBadgeActiveMsg>(bytes);

        LSingleton<MVip>.Instance.mBadgeLv = msg.lv;
        // mBadge is written after UpdateBadge and must already exist, which OnGetVipBadgeInfo
        // ensures.
        UpdateBadge(LSingleton<MVip>.Instance.mBadgeLv);
        LSingleton<MVip>.Instance.mBadge[msg.lv] = 1;
        UIVipBadge.Instance.realLv = msg.viplv;
        UIVipBadge.Instance.CreateUI();

        UIBaseSystem.Instance.Refresh();
    }

    public void OnVipBadgeLevelUpdate(byte[] bytes)
    {
        VipBadgeLvUdateMsg msg = ProtobufNet.Deserialize<VipBadgeLvUdateMsg>(bytes);
        LSingleton<MVip>.Instance.mBadgeLv = msg.lv;
        UpdateBadge(LSingleton<MVip>.Instance.mBadgeLv);
    }

	/// <summary>
	/// Acts only when the level differs from the actor's: it stores the new level, removes any
	/// existing UIHPBar from the actor's object and adds a new one.
	/// </summary>
	public void UpdateBadge(uint lv)
    {
        if (LSingleton<MRole>.Instance.eActor.vipbadgeLv != lv)
        {
            LSingleton<MRole>.Instance.eActor.vipbadgeLv = lv;
            UIHPBar hp = LSingleton<MRole>.Instance.eActor.obj.GetComponent<UIHPBar>();
            if (hp != null)
            {
                MonoBehaviour.Destroy(hp);
            }
            LSingleton<MRole>.Instance.eActor.obj.AddComponent<UIHPBar>();
        }
    }
}
