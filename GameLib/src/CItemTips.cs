/*
 * Collects reward and progress notices into per-kind totals and queues, then shows them one at a
 * time as popups in the city scene. The Add methods and the two network handlers store data; Show
 * picks the highest-priority pending notice, builds its popup under a single anchor object and
 * sets the block flag. When a popup's tween ends, its countdown runs out or it is clicked,
 * ShowNext destroys the anchor, clears the flag and calls Show again, so the queues drain in
 * sequence. Show returns without consuming anything while a scene loads, outside the city, when
 * LUtil refuses popups or while another UI is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYDATO;
using static SCommon;
using SoulProtocol;
using LitJson;
using UnityEngine;


/// <summary>
/// Shared singleton: the Add methods, Show and every popup builder read and write the same fields,
/// and Show re-enters itself through ShowNext after each popup.
/// </summary>
public class CItemTips : LSingleton<CItemTips>
{
    //资产刷新信息
    public UInt32 m_gold = 0;
    /// <summary>
    /// Like m_gold, each asset total adds up unsigned amounts until ShowAssetTips draws it and
    /// resets it to zero; zero means nothing is pending for that asset.
    /// </summary>
    public UInt32 m_dimond = 0;
    public UInt32 m_exp = 0;
    public UInt32 m_ep = 0;
    public UInt32 m_credit = 0;
    public UInt32 m_starSoul = 0;
    public UInt32 m_commonTicket = 0;
    public UInt32 m_mindTicket = 0;
    //获得物品信息
    public Queue<ItemInfo>  m_items = new Queue<ItemInfo>();
    //主角战斗力刷新信息
    public CombatInfo       m_combatInfo = new CombatInfo(0, 0);
    //关卡奖励信息
    public Queue<UInt32>    m_stageRewardInfo = new Queue<UInt32>();
    //装备提升信息
    public Queue<EquipTargetInfo> m_equipTarget = new Queue<EquipTargetInfo>();
    //名人堂信息
    public Queue<FameHallInfo> m_famhallInfo = new Queue<FameHallInfo>();
    //活动信息
    public Queue<ActivityInfo> m_activityInfo = new Queue<ActivityInfo>();
    //挑战情况
    public Queue<ChallengeInfo> m_challengeInfos = new Queue<ChallengeInfo>();

    /// <summary>
    /// Root object of the popup currently on screen, or null; CreateAchor, ShowNext, OnClick and a
    /// failed stage goal lookup destroy it, so at most one popup exists at a time.
    /// </summary>
    public GameObject m_achor = null;

    /// <summary>
    /// Background sprite ids indexed by an item's 1-based color minus one, so ShowOneItem accepts
    /// colors 1 through 6; color 1 uses the first entry.
    /// </summary>
    int[] UI_ItemBk = new int[]
        { 
            16004,
            16005,
            16006,
            16007,
            16008,
            16009,
        };

    /// <summary>
    /// Three slots for asset icons in ShowAssetTips: index 0 left, 1 center, 2 right, 118 units
    /// apart at the same height.
    /// </summary>
    Vector3[] POS = new Vector3[]
        { 
            new Vector3(-118, -15, 0),
            new Vector3(  0, -15, 0),
            new Vector3(118, -15, 0),
        };

    /// <summary>
    /// Set once a popup is built (items only when animated) and cleared by ShowNext and OnClick;
    /// while set, Show lets only a queued challenge through.
    /// </summary>
    public bool mBlock = false;

    /// <summary>
    /// Countdown or enter label of the challenge popup built last; OnCountDownUpdate rewrites its
    /// text on each update.
    /// </summary>
    FUILabel Label_CountDown;
    public bool IsBlock() { return mBlock; }
    public void Clock() { mBlock = true; }
    public void UnClock() { mBlock = false; }

    /// <summary>
    /// Binds OnGetItemInfo and OnGetFuncTip to their message ids on the shared dispatcher.
    /// </summary>
    public void Register()
    {
        LSingleton<MessageDispatcher>.Instance.Register(
            50360, OnGetItemInfo);
        LSingleton<MessageDispatcher>.Instance.Register(
            50361, OnGetFuncTip);
    }

    /// <summary>
    /// Deserializes a gain message, adds each asset amount to the pending totals, queues items that
    /// have an item config row and then asks Show for the next notice.
    /// </summary>
    public void OnGetItemInfo(byte[] msg)
    {
        GetItemMsg p = ProtobufNet.Deserialize<GetItemMsg>(msg);
        // A zero amount leaves the total unchanged, so GetAssetNum does not count that asset.
        if (p.gold >= 0)
            AddAsset(ASSET_TYPE.GOLD, p.gold);
        if (p.diamond >= 0)
            AddAsset(ASSET_TYPE.DIAMOND, p.diamond);
        if (p.exp >= 0)
            AddAsset(ASSET_TYPE.EXP, p.exp);
        if (p.ep >= 0)
            AddAsset(ASSET_TYPE.EP, p.ep);
        if (p.credit >= 0)
            AddAsset(ASSET_TYPE.CREDIT, p.credit);
        if (p.starsoul >= 0)
            AddAsset(ASSET_TYPE.STARSOUL, p.starsoul);
        if (p.commonticket >= 0)
            AddAsset(ASSET_TYPE.COMMONTICKET, p.commonticket);
        if (p.mindticket >= 0)
            AddAsset(ASSET_TYPE.MINDTICKET, p.mindticket);

        if (p.items.Count > 0)
        {
            ECsvItem cfg = null;
            foreach (SoulProtocol.GetItemInfo item in p.items)
            {
                // Item ids without a config row are dropped here, so ShowOneItem only receives ids
                // it can look up; repeated ids are merged by AddItem.
                if (LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(item.itemid, out cfg))
                    AddItem(item.itemid, item.itemnum);
            }
        }
        // Show may decline (loading, not in the city, another UI open, a popup already up); the
        // data then stays queued for a later Show.
        Show();
    }

    /// <summary>
    /// Queues an activity notice even when MTask reports the function closed, because active is
    /// forced to true; no Show call follows, so it appears only on the next Show.
    /// </summary>
    public void OnGetFuncTip(byte[] msg)
    {
        FuncTipMsg p = ProtobufNet.Deserialize<FuncTipMsg>(msg);
        AddAcitvityInfo((EFunction)p.func_id, true);
    }

    /// <summary>
    /// Counts how many of the eight asset totals are nonzero, from 0 to 8; Show uses a positive
    /// count to choose the asset popup, and ShowAssetTips caps it at three per popup.
    /// </summary>
    public int GetAssetNum()
    {
        int num = 0;
        if (m_gold != 0)
            num++;
        if (m_dimond != 0)
            num++;
        if (m_exp != 0)
            num++;
        if (m_ep != 0)
            num++;
        if (m_credit != 0)
            num++;
        if (m_starSoul != 0)
            num++;
        if (m_commonTicket != 0)
            num++;
        if (m_mindTicket != 0)
            num++;
        return num;
    }

    /// <summary>
    /// Adds to the pending total of one asset; types not listed are ignored. UInt32 addition is
    /// unchecked by default, so a total past 4294967295 wraps around.
    /// </summary>
    public void AddAsset(ASSET_TYPE type, UInt32 num)
    {
        switch (type)
        {
            case ASSET_TYPE.GOLD: m_gold += num; break;
            case ASSET_TYPE.DIAMOND: m_dimond += num; break;
            case ASSET_TYPE.EXP: m_exp += num; break;
            case ASSET_TYPE.EP: m_ep += num; break;
            case ASSET_TYPE.CREDIT: m_credit += num; break;
            case ASSET_TYPE.STARSOUL: m_starSoul += num; break;
            case ASSET_TYPE.COMMONTICKET: m_commonTicket += num; break;
            case ASSET_TYPE.MINDTICKET: m_mindTicket += num; break;
        }
    }

    /// <summary>
    /// Resets one asset total after it has been drawn, which is what lets ShowAssetTips move to the
    /// next nonzero asset on its next pass.
    /// </summary>
    public void ClearAsset(ASSET_TYPE type)
    {
        switch (type)
        {
            case ASSET_TYPE.GOLD: m_gold = 0; break;
            case ASSET_TYPE.DIAMOND: m_dimond = 0; break;
            case ASSET_TYPE.EXP: m_exp = 0; break;
            case ASSET_TYPE.EP: m_ep = 0; break;
            case ASSET_TYPE.CREDIT: m_credit = 0; break;
            case ASSET_TYPE.STARSOUL: m_starSoul = 0; break;
            case ASSET_TYPE.COMMONTICKET: m_commonTicket = 0; break;
            case ASSET_TYPE.MINDTICKET: m_mindTicket = 0; break;
        }
    }

    /// <summary>
    /// Merges a gain into the item queue: one full rotation dequeues and re-enqueues every entry,
    /// so order is kept and an entry with the same id gains num; only when none matched is a new
    /// entry appended. Example: queue [A×1, B×2] with AddItem(B, 3) gives [A×1, B×5]; a following
    /// AddItem(C, 4) gives [A×1, B×5, C×4].
    /// </summary>
    public void AddItem(uint itemID, uint num)
    {
        int count = m_items.Count;
        bool add = false;
        for (int i = 0; i < count; i++)
        {
            ItemInfo info = m_items.Dequeue();
            if (info.m_itemID == itemID)
            {
                info.m_itemNum += num;
                add = true;
            }
            // The entry goes back after the optional update, so the merged item keeps its place in
            // line.
            m_items.Enqueue(info);
        }
        if (!add)
            m_items.Enqueue(new ItemInfo(itemID, num));
    }

    /// <summary>
    /// Records a combat power change: the first prev since the last clear is kept, with 0 meaning
    /// unset, while current always takes the latest value. Example: AddCombat(100, 120) then
    /// AddCombat(120, 150) leaves prev 100 and current 150, so one change from 100 to 150 is shown.
    /// </summary>
    public void AddCombat(int prev, int current)
    {
        if (m_combatInfo.m_prev == 0)
            m_combatInfo.m_prev = prev;
        m_combatInfo.m_current = current;
        Show();
    }

    /// <summary>
    /// Queues a stage reward id; Show treats an id of 0 as an empty queue and moves on to the
    /// equipment check.
    /// </summary>
    public void AddStageReward(uint id)
    {
        m_stageRewardInfo.Enqueue(id);
        Show();
    }

    public void AddEquipTarget(MUpAblity.UpAblityType type, UInt32 level)
    {
        EquipTargetInfo info = new EquipTargetInfo(type, level);
        m_equipTarget.Enqueue(info);
        Show();
    }

    public void AddFamehallInfo(uint lastId, string lastNick, uint nowId, string nowNick, UInt32 typeId)
    {
        FameHallInfo info = new FameHallInfo(lastId, lastNick, nowId, nowNick, typeId);
        m_famhallInfo.Enqueue(info);
        Show();
    }

    /// <summary>
    /// Queues an activity notice only if the function is open or active forces it; unlike most Add
    /// methods it does not call Show.
    /// </summary>
    public void AddAcitvityInfo(EFunction id,bool active = false)
    {
        if (LSingleton<MTask>.Instance.FuncIsOpen(id) || active)
        {
            ActivityInfo info = new ActivityInfo(id);
            m_activityInfo.Enqueue(info);
        }
    }

    public void AddChallengeInfo(ChallengeInfo.Type type)
    {
        ChallengeInfo info = new ChallengeInfo(type);
        m_challengeInfos.Enqueue(info);
        Show();
    }

    /// <summary>
    /// After a combat popup the shown current becomes the new baseline and current returns to 0, so
    /// ShowCombat stays silent until AddCombat supplies a new value. Example: after showing 100 to
    /// 150, prev is 150; a later AddCombat(150, 170) keeps prev 150 and shows 150 to 170.
    /// </summary>
    public void ClearCombat()
    {
        m_combatInfo.m_prev = m_combatInfo.m_current;
        m_combatInfo.m_current = 0;
        m_combatInfo.m_justStart = false;
    }

    /// <summary>
    /// Shows the change only when both values are set, then clears so the same change is not shown
    /// twice; Show reaches this only when no other notice is pending.
    /// </summary>
    public void ShowCombat()
    {
        if (m_combatInfo.m_prev != 0 && m_combatInfo.m_current != 0)
        {
            CYDATO.ErrorSingleton<UIScrollGs>.Instance.Show(m_combatInfo.m_prev, m_combatInfo.m_current);
            ClearCombat();
        }
    }

    /// <summary>
    /// Each GetOne method dequeues one entry and returns null, or 0 for stage rewards, when its
    /// queue is empty; Show calls them in priority order and stops at the first hit.
    /// </summary>
    public ItemInfo GetOneItemInfo()
    {
        if (m_items.Count == 0)
            return null;
        ItemInfo info = m_items.Dequeue();
        return info;
    }

    public UInt32 GetOneStageReward()
    {
        if (m_stageRewardInfo.Count == 0)
            return 0;
        UInt32 id = m_stageRewardInfo.Dequeue();
        return id;
    }

    public EquipTargetInfo GetOneEquipTarget()
    {
        if (m_equipTarget.Count == 0)
            return null;
        EquipTargetInfo info = m_equipTarget.Dequeue();
        return info;
    }

    public FameHallInfo GetOneFameHallInfo()
    {
        if (m_famhallInfo.Count == 0)
            return null;
        FameHallInfo info = m_famhallInfo.Dequeue();
        return info;
    }

    public ActivityInfo GetOneActivityInfo()
    {
        if (m_activityInfo.Count == 0)
            return null;
        return m_activityInfo.Dequeue();
    }

    public ChallengeInfo GetOneChallengeInfo()
    {
        if (m_challengeInfos.Count == 0)
            return null;
        return m_challengeInfos.Dequeue();
    }

    /// <summary>
    /// Replaces any existing popup root with a new panel named after the popup kind, placed at (0,
    /// -200, 20) under the base panel.
    /// </summary>
    void CreateAchor(string name)
    {
        if (m_achor != null)
        {
            UnityEngine.Object.Destroy(m_achor);
            m_achor = null;
        }

        if (m_achor == null)
        {
            m_achor = FUITool.GetAPanel(FUITool.PanelBase, name).gameObject;
            m_achor.transform.localPosition = new Vector3(0, -200, 20);
        }
    }

    /// <summary>
    /// These gates all return before anything is dequeued, so a deferred notice is kept for the
    /// next Show.
    /// </summary>
    public void Show()
    {
        if (Main.Instance.SceneLoader.IsSceneLoading)
        {
            return;
        }
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.City)
        {
            return;
        }
        if (!LUtil.IsCanPopButtonUI())
            return;

        if (CYDATO.FUIManage.mLastUI != null && !CYDATO.FUIManage.mLastUI.IsDestory())
        {
            return;
        }

        // Challenges are checked before the block flag, so a queued challenge replaces a popup
        // already on screen, since CreateAchor destroys its anchor.
        ChallengeInfo challengeInfo = GetOneChallengeInfo();
        if (challengeInfo != null)
        {
            ShowChallengeInfo(challengeInfo);
            return;
        }

        // Everything below waits while a popup is up; ShowNext or OnClick clears the flag and
        // calls Show again.
        if (IsBlock())
        {
            return;
        }

        // Each branch consumes one notice and returns, giving the order: assets, stage reward,
        // equipment target, fame hall, activity, item, then combat change.
        if (GetAssetNum() > 0)
        {
            ShowAssetTips();
            return;
        }

        uint id = GetOneStageReward();
        if (id != 0)
        {
            ShowRewardTips(id);
            return;
        }

        EquipTargetInfo eqInfo = GetOneEquipTarget();
        if (eqInfo != null)
        {
          ShowEquipTargetTips(eqInfo);
            return;
        }

        FameHallInfo fmInfo = GetOneFameHallInfo();
        if (fmInfo != null)
        {
            ShowFameHallInfo(fmInfo);
            return;

        }

        ActivityInfo actInfo = GetOneActivityInfo();
        if (actInfo != null)
        {
            ShowActivityInfo(actInfo);
            return;
        }

        // Items come last among the queued kinds and are shown one per popup with the item voice
        // cue; with none left, the combat change is tried.
        ItemInfo info = LSingleton<CItemTips>.Instance.GetOneItemInfo();

        if (null == info)
        {
            ShowCombat();
            return;
        }
        else
        {
            if (m_items.Count == 0)
            {
                ShowOneItem(info.m_itemID, info.m_itemNum, true);
                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.ITEM_TIP);
            }
            else
            {
                ShowOneItem(info.m_itemID, info.m_itemNum, true);
                LSingleton<CAudio>.Instance.PlayVoice(VOICE_T.ITEM_TIP);
            }
            return;
        }
    }

    /// <summary>
    /// Builds one popup with up to three asset icons. Each loop pass draws the first nonzero asset
    /// in the order gold, diamond, exp, ep, credit, star soul, common ticket, mind ticket, then
    /// clears it, so the next pass finds the next one. Assets beyond three stay pending and get
    /// their own popup when Show runs after the tween.
    /// </summary>
    public void ShowAssetTips()
    {
        CreateAchor("item_tip");
        FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
        bk.LocalScal = new Vector3(432, 163);

        StringBuilder sbText = new StringBuilder(LSingleton<MCsv>.Instance.Str("get_asset_tip"));
        FUILabel lb = new FUILabel(bk.GameObj, sbText.ToString(), 11101815, new FVector2(0, 50));

        int num = GetAssetNum();
        // Example: with gold, exp, credit and star soul pending, num becomes 3; gold, exp and
        // credit are drawn and cleared, and star soul remains, so GetAssetNum returns 1 on the
        // next Show.
        if (num > 3) num = 3;

        for (int i = 0; i < num; i++)
        {
            // 下标代表位置
            int idx = 0;
            // One asset goes to the center slot, two go to left and right with the center left
            // empty, and three fill left, center and right.
            if (num == 1)
            {
                idx = 1;
            }
            else if (num == 2)
            {
                if (i == 0)
                    idx = 0;
                else
                    idx = 2;
            }
            else if (num == 3)
            {
                if (i == 0)
                    idx = 0;
                else if (i == 1)
                    idx = 1;
                else
                    idx = 2;
            }

            Vector3 pos = POS[idx];
            if (m_gold != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 3022);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_gold.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.GOLD);
            }
            else if (m_dimond != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 3023);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_dimond.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.DIAMOND);
            }
            else if (m_exp != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 3140);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_exp.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.EXP);
            }
            else if (m_ep != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 3090);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_ep.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.EP);
            }
            else if (m_credit != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 16003);
                pic.LocalPosition = new Vector3(0, 16);
                // The credit icon is the only one given an explicit scale.
                pic.LocalScal = new Vector3(44, 50);
                FUILabel label = new FUILabel(achor, m_credit.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.CREDIT);
            }
            else if (m_starSoul != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 15004);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_starSoul.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.STARSOUL);
            }
            else if (m_commonTicket != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 3076);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_commonTicket.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.COMMONTICKET);
            }
            else if (m_mindTicket != 0)
            {
                GameObject achor = FUITool.AddEmptyObject(bk.GameObj, "asset_achor");
                achor.transform.localPosition = pos;
                FUIPanel pic = new FUIPanel(achor, "asset_pic", 3071);
                pic.LocalPosition = new Vector3(0, 16);
                FUILabel label = new FUILabel(achor, m_mindTicket.ToString(), 10102315, new FVector2(0, -22));
                LUtil.UseVariable(label);
                ClearAsset(ASSET_TYPE.MINDTICKET);
            }
        }
        // Locks the queue until the tween finishes; onTweenDone then moves to the next notice.
        Clock();
        FUITool.UIAnimation(m_achor.transform, 50, onTweenDone);
        AssetManager<FxManager>.Instance.ReqEasySpawn(60, m_achor.transform);
    }

    /// <summary>
    /// Builds an item popup from the item's config: color background, icon, the localized heading
    /// and a name with count, e.g. an item named Potion with itemNum 3 reads PotionX3. With anim
    /// the popup locks the queue and advances when its tween ends; without it, it neither locks nor
    /// times out and waits for a click handled by OnClick.
    /// </summary>
    public void ShowOneItem(uint itemID, uint itemNum, bool anim)
    {
        CreateAchor("item_tip");
        ECsvItem item = null;
        LSingleton<MCsv>.Instance.TryGetValue<ECsvItem>(itemID, out item);
        if (item != null)
        {
            FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
            bk.LocalScal = new Vector3(432, 163);

            // Config colors are 1-based; subtracting one indexes UI_ItemBk, so the color must lie
            // in 1 to 6.
            int color = item["color"].ToInt() - 1;
            FUIPanel cBk = new FUIPanel(bk.GameObj, "BK", UI_ItemBk[color]);
            cBk.LocalPosition = new Vector3(-116, 8);

            FUIPanel pic = new FUIPanel(cBk.GameObj, "item_pic", item["icon"].ToInt());
            StringBuilder sbText = new StringBuilder(LSingleton<MCsv>.Instance.Str("get_item_tip"));
            FUILabel lb = new FUILabel(bk.GameObj, sbText.ToString(), 11111210, new FVector2(56, 31));

            StringBuilder sbItemName = new StringBuilder(item["name"].ToString());
            sbItemName.AppendFormat("X{0}", itemNum.ToString());
            FUILabel lb2 = new FUILabel(bk.GameObj, sbItemName.ToString(), 10101610, new FVector2(59, -16));
            if (anim)
            {
                Clock();
                FUITool.UIAnimation(m_achor.transform, 50, onTweenDone);
                AssetManager<FxManager>.Instance.ReqEasySpawn(60, m_achor.transform);
            }
            else
            {
                bk.AddCollider();
                bk.AddEvent(FEventType.OnClick, OnClick);
            }
        }
    }

    //显示关卡奖励提示框
    private void ShowRewardTips(uint id)
    {
        // Ids below 100000 are stage goal config ids; larger ids show a summary of bonuses from
        // the player's fully collected suits instead.
        CreateAchor("reward_tip");
        FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
        bk.LocalScal = new Vector3(432, 163);

        FUILabel label1 = new FUILabel(bk.GameObj, LSingleton<MCsv>.Instance.Str("battle_target"), 11101715, new FVector2(0, 56));

        // Integer division: id 1203 gives 0 and takes the stage goal branch; id 100005 gives 1 and
        // takes the suit branch.
        if (id / 100000 == 0)
        {
            ECsvStageGoal ecsInfo = null;
            // Without a goal row the half-built popup is removed and the method returns before
            // Clock, so the block flag is left as it was.
            if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvStageGoal>(id, out ecsInfo))
            {
                if (m_achor != null)
                {
                    UnityEngine.Object.Destroy(m_achor);
                    m_achor = null;
                }
                return;
            }

            STAGE_REWARD type = (STAGE_REWARD)ecsInfo.type;

            StringBuilder sbTitle = new StringBuilder();
            // The title key is built from the enum member name, and the tier is the last two
            // digits of the id written as a Chinese numeral; id 1203 gives tier 3.
            string title = LSingleton<MCsv>.Instance.Str("stagereward_title_" + Enum.GetName(typeof(STAGE_REWARD), type)) + "(" + LUtil.NumberToChinese((int)(ecsInfo.id % 100)) + ")";
            sbTitle.Append(title);
            sbTitle.AppendFormat("  [10101015]{0}[-]", LSingleton<MCsv>.Instance.Str("herosoul_record7"));
            FUILabel larbelTitle = new FUILabel(bk.GameObj, sbTitle.ToString(), 10101815, new FVector2(0, 25));

            StringBuilder sbLabel = new StringBuilder();
            sbLabel.Append(LSingleton<MCsv>.Instance.Str("active_condition"));
            sbLabel.Append(":");

            StringBuilder sbCondition = new StringBuilder();
            StringBuilder sbContin1 = new StringBuilder();
            // Stone goals put the required stone value before the condition text; other kinds use
            // the condition text alone.
            if (type != STAGE_REWARD.stone)
            {
                sbCondition.Append(LSingleton<MCsv>.Instance.Str("stagereward_con_" + Enum.GetName(typeof(STAGE_REWARD), type)));
            }
            else
            {
                sbCondition.Append(ecsInfo.stone);
                sbCondition.Append(LSingleton<MCsv>.Instance.Str("stagereward_con_" + Enum.GetName(typeof(STAGE_REWARD), type)));
            }

            // Progress reads current over required, e.g. two active suits against a value of 5
            // gives 2/5; a missing partner counts as 0, and types not listed add only the required
            // part.
            switch (type)
            {
                case STAGE_REWARD.suit: sbContin1.Append(LSingleton<MSuit>.Instance.ActiveSuitCount().ToString()); break;
                case STAGE_REWARD.partner:
                    {
                        if (LSingleton<MRole>.Instance.ePartner != null)
                            sbContin1.Append(LSingleton<MRole>.Instance.ePartner.combat.ToString());
                        else
                            sbContin1.Append("0");
                    }
                    break;
                case STAGE_REWARD.star: sbContin1.Append(LSingleton<MPackage>.Instance.GetStarSum().ToString()); break;
                case STAGE_REWARD.stone: sbContin1.Append(LSingleton<MPackage>.Instance.GetStoneSum((int)ecsInfo.stone).ToString()); break;
            }
            sbContin1.AppendFormat("/{0}", ecsInfo.value);
            sbCondition.Append(sbContin1);
            string cn = string.Format(" [10102315]{0}[-]", sbCondition.ToString());
            sbLabel.Append(cn);
            FUILabel labelActive = new FUILabel(bk.GameObj, sbLabel.ToString(), 10102015, new FVector2(0, -7));

            // Adds up the reward attributes of every goal with the same type and the actor's
            // career whose id is not above this one, giving the total reward up to this tier.
            Dictionary<string, uint> totalReward = new Dictionary<string, uint>();
            var cfgs = LSingleton<MCsv>.Instance.GetDict<ECsvStageGoal>(null, null);
            ECsvStageGoal cfgGoal = null;

            foreach (ECsvBase cfg in cfgs.Values)
            {
                cfgGoal = cfg as ECsvStageGoal;
                if (cfgGoal == null)
                    continue;
                if (cfgGoal.type != ecsInfo.type || cfgGoal.career != (uint)LSingleton<MRole>.Instance.eActor.career)
                    continue;
                if (cfgGoal.id > ecsInfo.id)
                    continue;
                Dictionary<string, JsonData> tempRes = cfgGoal.attr.Inst_Object;
                foreach (KeyValuePair<string, JsonData> res in tempRes)
                {
                    if (totalReward.ContainsKey(res.Key))
                        totalReward[res.Key] += res.Value.ToUInt32();
                    else
                        totalReward[res.Key] = res.Value.ToUInt32();
                }
            }

            // The loop breaks after one label pair, so only the first summed attribute appears;
            // its value label sits 10 units right of the name label's right edge.
            foreach (KeyValuePair<string, uint> cfg in totalReward)
            {
                FUILabel labelleft = new FUILabel(bk.GameObj, LSingleton<MCsv>.Instance.Str(cfg.Key) + ":", 10101815, new FVector2(-86, -39), UIWidget.Pivot.Left);
                string rightStr = "+";
                rightStr += cfg.Value.ToString();
                FUILabel labelRight = new FUILabel(bk.GameObj, rightStr, 10101015, new FVector2(labelleft.LocalPosition.x + labelleft.LocalScal.x + 10, labelleft.LocalPosition.y), UIWidget.Pivot.Left);
                break;
            }

        }
        else
        {
            StringBuilder sbTitle = new StringBuilder();
            string title = LSingleton<MCsv>.Instance.Str("stagereward_title_suit");
            sbTitle.Append(title);
            sbTitle.AppendFormat("  [10101015]{0}[-]", LSingleton<MCsv>.Instance.Str("herosoul_record7"));
            FUILabel larbelTitle = new FUILabel(bk.GameObj, sbTitle.ToString(), 10101815, new FVector2(0, 25));

            StringBuilder sbLabel = new StringBuilder();
            sbLabel.Append(LSingleton<MCsv>.Instance.Str("active_condition"));
            sbLabel.Append(":");

            StringBuilder sbCondition = new StringBuilder();
            sbCondition.Append(LSingleton<MCsv>.Instance.Str("stagereward_con_suit"));
            int conNum = LSingleton<MSuit>.Instance.ActiveSuitCount();
            // Shows at least 1 even before any suit is active.
            if (conNum == 0) conNum = 1;
            sbCondition.Append(conNum);
            string cn = string.Format(" [10102315]{0}[-]", sbCondition.ToString());
            sbLabel.Append(cn);
            FUILabel labelActive = new FUILabel(bk.GameObj, sbLabel.ToString(), 10102015, new FVector2(0, -7));

            Dictionary<Attr, uint> totalReward = new Dictionary<Attr, uint>();

            // Only fully collected suits, where fetchNum equals totalNum, contribute; each fashion
            // row has up to four bonus slots, and a b_type of 0 marks an empty slot.
            foreach (var suit in LSingleton<MSuit>.Instance.mSuitDetail.Values)
            {
                if (suit.fetchNum == suit.totalNum)
                {
                    ECsvFashion cfgFahion = LSingleton<MCsv>.Instance.Get<ECsvFashion>(suit.id);
                    int type = 0;
                    for (int i = 1; i <= 4; ++i)
                    {
                        type = cfgFahion["b_type" + i].ToInt();
                        if (type == 0)
                            continue;
                        Attr attr = (Attr)cfgFahion["b_type" + i].ToInt();
                        if (!totalReward.ContainsKey(attr))
                            totalReward[attr] = cfgFahion["b_value" + i].ToUInt32();
                        else
                            totalReward[attr] += cfgFahion["b_value" + i].ToUInt32();
                    }
                }
            }

            foreach (KeyValuePair<Attr, uint> cfg in totalReward)
            {
                FUILabel labelleft = new FUILabel(bk.GameObj, LSingleton<MCsv>.Instance.Str(Enum.GetName(typeof(Attr), cfg.Key)) + ":", 10101815, new FVector2(-86, -39), UIWidget.Pivot.Left);
                string rightStr = "+";
                rightStr += cfg.Value.ToString();
                FUILabel labelRight = new FUILabel(bk.GameObj, rightStr, 10101015, new FVector2(labelleft.LocalPosition.x + labelleft.LocalScal.x + 10, labelleft.LocalPosition.y), UIWidget.Pivot.Left);
                // As in the goal branch, only the first summed attribute is drawn.
                break;
            }
        }

        // Unlike the asset and item popups, this one spawns no effect; it only locks the queue and
        // animates.
        Clock();
        FUITool.UIAnimation(m_achor.transform, 50, onTweenDone);
    }

    /// <summary>
    /// The body text comes from a per-type format string filled with the level; Refine instead
    /// fills in a color name, e.g. level 4 uses the string key eq_color_4. A type outside these
    /// four leaves only the suffix added after the branches.
    /// </summary>
    private void ShowEquipTargetTips(EquipTargetInfo info)
    {
        CreateAchor("equip_tip");
        FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
        bk.LocalScal = new Vector3(432, 163);

        FUILabel title = new FUILabel(bk.GameObj, LSingleton<MCsv>.Instance.Str("upAblity_tip_tittle"), 11101215, new FVector2(0, 37));

        StringBuilder sbText = new StringBuilder();
        if (info.mType == MUpAblity.UpAblityType.Forge)
        {
            sbText.AppendFormat(LSingleton<MCsv>.Instance.Str("upAblity_tip_forge"), info.mLevel);
        }
        else if (info.mType == MUpAblity.UpAblityType.StarUp)
        {
            sbText.AppendFormat(LSingleton<MCsv>.Instance.Str("upAblity_tip_starup"), info.mLevel);
        }
        else if (info.mType == MUpAblity.UpAblityType.Refine)
        {
            StringBuilder sbColor = new StringBuilder();
            sbColor.AppendFormat("eq_color_{0}", info.mLevel);
            sbText.AppendFormat(LSingleton<MCsv>.Instance.Str("upAblity_tip_refine"), LSingleton<MCsv>.Instance.Str(sbColor.ToString()));
        }
        else if (info.mType == MUpAblity.UpAblityType.Unban)
        {
            sbText.AppendFormat(LSingleton<MCsv>.Instance.Str("upAblity_tip_unban"), info.mLevel);
        }
        sbText.AppendFormat("  [10101015]{0}[-]", LSingleton<MCsv>.Instance.Str("upAblity_tip_reach"));

        FUILabel lb = new FUILabel(bk.GameObj, sbText.ToString(), 10102315, new FVector2(0, -17));

        Clock();

        FUITool.UIAnimation(m_achor.transform, 50, onTweenDone);
    }

    private void ShowFameHallInfo(FameHallInfo info)
    {
        ECsvFameHall temp = null;
        // The notice has already been dequeued, so an honor id with no config row is dropped
        // without a popup.
        if(!LSingleton<MCsv>.Instance.TryGetValue<ECsvFameHall>(info.honorId,out temp))
            return;
        CreateAchor("fameHall_tip");
        FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
        bk.LocalScal = new Vector3(583, 214);

        //头像框
        FUIPanel p = new FUIPanel(bk.GameObj, "BK", 1702023);
        p.LocalPosition = new Vector3(-188, 8);
        p.LocalScal = new Vector3(130, 130);

        StringBuilder sbText = new StringBuilder();
        string strDes = temp.honor_des;
        // Searches for a literal backslash followed by n, not a newline, and keeps only the text
        // before it; a match at index 0 keeps the full text.
        int idx = temp.honor_des.IndexOf("\\n");
        if (idx > 0)
        {
            strDes = strDes.Substring(0, idx);
        }
        // Class 3 honors use the permanent wording; every other class uses the temporary one.
        if (temp.class_id == 3)
        {
            sbText.AppendFormat(LSingleton<MCsv>.Instance.Str("famehall_forever_tip"), strDes);
        }
        else
        {
            sbText.AppendFormat(LSingleton<MCsv>.Instance.Str("famehall_temp_tip"), strDes);
        }
        FUILabel lb = new FUILabel(bk.GameObj, sbText.ToString(), 11102315, new FVector2(-91, 66),UIWidget.Pivot.TopLeft);
        lb.MaxWidth = 450;

        // The enter button opens the fame hall UI but does not close the popup; the tween still
        // ends it.
        GameObject goEnter = FUITool.AddEmptyObject(bk.GameObj, "enter famehall");
        goEnter.transform.localPosition = new Vector3(192, -47, 0);
        FUILabel lb2 = FUI.Label(goEnter, LSingleton<MCsv>.Instance.Str("famehall_enter"), 10102315);
        FUI.SpriteWithId(goEnter, 3085, UIWidget.Pivot.Center, new FVector4(lb2.LocalScal.x, 3, 0, -15));
        FUITool.AddCollider(goEnter);
        FUITool.AddEvent(goEnter, FEventType.OnClick, OnEnterFamehall);

        Clock();
        FUITool.UIAnimation(m_achor.transform, 50, onTweenDone);

        AssetManager<FxManager>.Instance.ReqEasySpawn(60, m_achor.transform);
    }

    private void ShowActivityInfo(ActivityInfo info)
    {
        ECsvFunction temp = null;
        // A function id without a config row is dropped here, since the notice was already
        // dequeued.
        if (!LSingleton<MCsv>.Instance.TryGetValue<ECsvFunction>((uint)info.activityType, out temp))
            return;
        CreateAchor("activity_tip");
        FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
        bk.LocalScal = new Vector3(432, 163);
        // Clicking the background closes the popup early through OnClick; the enter button below
        // passes the function id to OnEnterFunc.
        bk.AddCollider();
        bk.AddEvent(FEventType.OnClick, OnClick);

        FUIPanel pic = new FUIPanel(bk.GameObj, "pic", temp.icon);
        pic.LocalPosition = new Vector3(-121, 10);
        pic.LocalScal = new Vector3(150, 150);

        FUILabel lb = new FUILabel(bk.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("activity_tip1"),temp.title), 10102315, new FVector2(-37, 37), UIWidget.Pivot.Left);
        FUILabel lb2 = new FUILabel(bk.GameObj, LSingleton<MCsv>.Instance.Str("activity_tip2"), 10102315, new FVector2(-37, -2), UIWidget.Pivot.Left);

        GameObject goEnter = FUITool.AddEmptyObject(bk.GameObj, "enter func");
        goEnter.transform.localPosition = new Vector3(133, -37, 0);
        FUILabel lb3 = FUI.Label(goEnter, LSingleton<MCsv>.Instance.Str("activity_tip3"), 10102315);
        FUI.SpriteWithId(goEnter, 3085, UIWidget.Pivot.Center, new FVector4(lb3.LocalScal.x, 3, 0, -15));
        FUITool.AddCollider(goEnter);
        FUITool.AddEvent(goEnter, FEventType.OnClick, OnEnterFunc, info.activityType);

        Clock();
        FUITool.UIAnimation(m_achor.transform, 56, onTweenDone);

        AssetManager<FxManager>.Instance.ReqEasySpawn(60, m_achor.transform);
    }

    private void ShowChallengeInfo(ChallengeInfo info)
    {
        // Starts no tween, so the popup stays until something calls ShowNext: for Ask the
        // countdown handler does so when time runs out, for Answer a click on the background opens
        // the answer UI.
        CreateAchor("challenge_info");
        FUIPanel bk = new FUIPanel(m_achor, "item_tips_bk", 5011);
        bk.LocalScal = new Vector3(432, 163);

        FUIPanel pic = new FUIPanel(bk.GameObj, "pic", 1067);
        pic.LocalPosition = new Vector3(-144, 10);

        FUILabel label;
        string text = string.Empty;
        if (info.m_type == ChallengeInfo.Type.Ask)
        {
         
            text = LSingleton<MCsv>.Instance.Str("Challenge_Ask");

            label = new FUILabel(bk.GameObj, text, 10101315, new FVector2(-90, 66), UIWidget.Pivot.TopLeft);

            // m_time is compared with Time.realtimeSinceStartup, so it is an absolute deadline in
            // seconds since startup; with m_time 130 at time 100.4 this first shows 30.
            string s = LSingleton<MCsv>.Instance.Str("Challenge_Wait", new string[] { (info.m_time - (int)Time.realtimeSinceStartup).ToString() });

            Label_CountDown = new FUILabel(bk.GameObj,s, 10101015, new FVector2(179, -50), UIWidget.Pivot.BottomRight);
            Label_CountDown.AddEvent(FEventType.OnUpdate, OnCountDownUpdate, info);
     
        }
        else
        {
            text = LSingleton<MCsv>.Instance.Str("Challenge_Answer");
            label = new FUILabel(bk.GameObj, text, 10101715, new FVector2(-90, 66), UIWidget.Pivot.TopLeft);
            bk.AddCollider();
            bk.AddEvent(FEventType.OnClick,OnChallengeClick);

            string s = LSingleton<MCsv>.Instance.Str("famehall_enter");

            Label_CountDown = new FUILabel(bk.GameObj, s, 10102315, new FVector2(179, -50), UIWidget.Pivot.BottomRight);
        }
        label.MaxWidth = 280;

        Clock();
    }

    /// <summary>
    /// Runs on each update while the Ask popup exists. The cast truncates toward zero, so remain
    /// stays 0 until a full second past the deadline: at time 130.5 with m_time 130 remain is 0 and
    /// the popup stays; at 131.0 it is -1 and ShowNext runs.
    /// </summary>
    private void OnCountDownUpdate(object obj, object args, object n)
    {
        ChallengeInfo info = (ChallengeInfo)args;
        int remain = (int)(info.m_time - Time.realtimeSinceStartup);
        if (remain < 0)
        {
            ShowNext();
            return;
        }
        if (Label_CountDown != null)
        {
            string text = LSingleton<MCsv>.Instance.Str("Challenge_Wait", new string[] { remain.ToString() });
            Label_CountDown.text = text;
        }
    }

    private void OnChallengeClick(object obj, object args, object backargs)
    {
        // Opens the answer UI; the popup itself stays until ShowNext runs.
        TipsSingleton<UIAnswerChallenge>.Instance.CreateUI();
    }

    //显示下一个
    public void ShowNext()
    {
        // Shared exit of every animated or timed popup: removes the anchor, unlocks and asks Show
        // for the next notice, which Show's gates may still defer.
        if (m_achor != null)
        {
            UnityEngine.Object.Destroy(m_achor);
            m_achor = null;
        }
        UnClock();
        Show();
    }

    //动画播放完毕
    private void onTweenDone(UITweener tween, object arg)
    {
        ShowNext();
    }


    private void OnEnterFamehall(object obj, object args, object backargs)
    {
        UISingleton<UIFameHall>.Instance.CreateUI();
    }

    private void OnEnterFunc(object obj, object args, object backargs)
    {
        // Only the Venus love, hunter and team ids open something; any other id does nothing, and
        // the popup is not closed here.
        EFunction id = (EFunction)args;
        if (id == EFunction.VenusLove)
        {
            LSingleton<CDaily>.Instance.VenusLoveInfo();
        }
        else if (id == EFunction.Hunter)
        {
            UISingleton<UIHunter>.Instance.CreateUI();
        }
        else if (id == EFunction.Team)
        {
            UISingleton<UIHuntdevil>.Instance.CreateUI();
        }
    }

    /// <summary>
    /// Destroys the anchor, unlocks the queue and moves on to the next notice.
    /// </summary>
    private void OnClick(object obj, object args, object backargs)
    {
        if (m_achor != null)
        {
            UnityEngine.Object.Destroy(m_achor);
            m_achor = null;
        }
        UnClock();
        Show();
    }
};
