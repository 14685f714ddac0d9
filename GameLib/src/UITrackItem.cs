/*
 * Shows a popup listing the ways to obtain an item. DoCreate merges the item's tracking table row
 * with caller-supplied lists of unlocked purgatory ids and instance star/count records. It then
 * adds rows in a fixed order until ShowCount is reached: open channels, unlocked purgatory
 * entries, instances with stars, zero-star instances, and then the locked channels, purgatory
 * entries and instances. CreateOneLine builds each row's icon and text and attaches a click
 * handler only to open rows. OnButtonClick then closes the popup through CloseUi and opens the
 * screen that matches the row's TrackType and index.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using SoulProtocol;

public class UITrackItem : TipsSingleton<UITrackItem>
{
    /// <summary>
    /// 获取渠道显示行数
    /// </summary>
    private const int ShowCount = 6;

    #region 渠道类型
    /// <summary>
    /// 融炼
    /// </summary>
    private const uint mergeGet = 1;
    /// <summary>
    /// 探险
    /// </summary>
    private const uint exploreGet = 2;
    /// <summary>
    /// 英灵小队
    /// </summary>
    private const uint TeamGet = 3;
    /// <summary>
    /// 英灵猎人
    /// </summary>
    private const uint HunterGet = 4;
    /// <summary>
    /// 潘塔
    /// </summary>
    private const uint PataGet = 5;
    /// <summary>
    /// 星魂副本
    /// </summary>
    private const uint starSoulEx = 6;
    /// <summary>
    /// 积分赛场
    /// </summary>
    private const uint creditEx = 7;
    /// <summary>
    /// 英魂试炼
    /// </summary>
    private const uint soulstage = 8;
    #endregion

    protected override void OnCreateUI()
    {
        FUISprite back = FUI.SpriteWithId(Center, (int)GBox.BlackGround, UIWidget.Pivot.TopLeft, null);
        back.LocalScal = FUITool.GetScreenScal();
        back.Alpha = 0.8f;
        FUI.SpriteWithId(Center, (int)GFrame.Board01, UIWidget.Pivot.TopLeft, new FVector4(520,630,0,0)).AddCollider();
    }

    /// <summary>
    /// Carries everything a row's click needs. It is registered as the click argument in
    /// CreateOneLine and cast back in OnButtonClick. Only the open merge rows set star and count,
    /// and they set them to 0.
    /// </summary>
    class TrackPressParm
    {
        public uint itemId;
        public TrackType type;
        public uint index;
        public int star;
        public int count;
        public FUIManage backUi;
        public object backArg;
    }
    /// <summary>
    /// Progress for one instance. The initial -1/-1 marks a table instance with no caller-supplied
    /// record, which DoCreate later lists as locked.
    /// </summary>
    class star_count
    {
        public int star;
        public int count;
    }
    enum TrackType
    {
        purgatory,      //修为
        instance,       //本本
        merge,          //渠道
    }
    /// <summary>
    /// An itemId of 0 returns before any UI is created. backUi and backArg are carried in every
    /// row's TrackPressParm and passed to the destination screens.
    /// </summary>
    public void DoCreate(uint itemId,List<uint> purgatory, List<PTrackInsStar> instance, FUIManage backUi = null, object backArg = null)
    {
        if(itemId == 0)
            return;
        CreateUI();

        // Every table purgatory id starts as false and becomes true when it appears in the
        // purgatory argument. Ids that are only in the argument are added, but they are never
        // listed, because every listing loop walks the table's list.
        Dictionary<uint, bool> purgatory_map = new Dictionary<uint,bool>();

        Dictionary<uint, star_count> instance_map = new Dictionary<uint,star_count>();

        ECsvTrackItem evTrackItem = MCsv.Instance.Get<ECsvTrackItem>(itemId);

        if(evTrackItem.purgatory != null)
        {
            foreach(uint id in evTrackItem.purgatory)
            {
                purgatory_map[id] = false;
            }
        }
        if(evTrackItem.instance != null)
        {
            foreach(uint id in evTrackItem.instance)
            {
                instance_map[id] = new star_count(){star= -1, count=-1};
            }
        }

        if(purgatory != null)
        {
            foreach(uint id in purgatory)
            {
                purgatory_map[id] = true;
            }
        }
        if(instance != null)
        {
            star_count sc;
            foreach(PTrackInsStar ins in instance)
            {   
                // Records for instance ids that are not in the table are logged and ignored.
                if(instance_map.TryGetValue(ins.id, out sc))
                {
                    sc.star = (int)ins.star;
                    sc.count = (int)ins.count;
                }
                else
                {
                    LUtil.LogError("instance_map can't find id:" + ins.id);
                }
            }
        }

        //添加道具名
        ECsvItem evItem = MCsv.Instance.Get<ECsvItem>(itemId);
        if(null == evItem)
        {
            LUtil.LogError("item id error : " + itemId);
            // CreateUI already ran above, so the half-built popup is torn down before returning.
            DestoryUI();
            return;
        }
        int iconIndex = evItem.icon;
        if(iconIndex > 0)
        {
            // evItem.color is used as a 1-based index into EQUIPMENT_BOTTOM, so a color of 0 would
            // be out of range.
            int iconBg = UIBaseSystem.EQUIPMENT_BOTTOM[evItem.color - 1];
            FUI.SpriteWithId(Center, iconBg, UIWidget.Pivot.TopLeft, new FVector4(60,60,0,230));
            FUI.SpriteWithId(Center, iconIndex, UIWidget.Pivot.TopLeft, new FVector4(60,60,0,230));
        }

        FUI.SpriteWithId(Center, (int)GBar.BarBlodG, UIWidget.Pivot.TopLeft, new FVector4(380,50,0,164));
        FUI.Label(Center, evItem.name, (int)FontType.Yellow_25, UIWidget.Pivot.TopLeft, new FVector2(0,164));

        FUI.Label(Center, MCsv.Instance.Str("ItemAccess"), (int)FontType.GreenD_18, UIWidget.Pivot.TopLeft, new FVector2(-156,110));

        //滚动组
        FUIScrollGroup scroll = new FUIScrollGroup(Center, Vector2.zero, new Vector4(0,-90, 600,340), new Vector2(0, 10), FUIScrollGroup.STYLE.VERTICLE);
        scroll.transform.localPosition = new Vector3(0,0,-10);
        GameObject WrapBase = FUITool.AddEmptyObject(scroll.GameObj, "itemBase");
        WrapBase.transform.localPosition = new Vector3(0,-100,0);
        // Each placed row moves pos down by 68, so the six possible rows sit at y = 148, 80, 12,
        // -56, -124 and -192 inside WrapBase.
        Vector3 pos = new Vector3(0, 148, 0);
        int count = 0;
        if(evTrackItem.merge != null)
        {
            foreach(uint index in evTrackItem.merge)
            {
                // Open pass: mergeGet always passes, and each gated id passes only when its
                // function is open. Ids other than the eight constants pass with no gate and get
                // no icon or text in CreateOneLine.
                if(index == mergeGet)
                {
                    //融炼
                }
                else if(index == exploreGet)
                {
                    //探险
                    if(!MTask.Instance.FuncIsOpen(EFunction.Explore))
                        continue;
                }
                else if(index == TeamGet)
                {
                    //英灵小队
                    if(!MTask.Instance.FuncIsOpen(EFunction.Team))
                        continue;
                }
                else if(index == HunterGet)
                {
                    //英灵猎人
                    if(!MTask.Instance.FuncIsOpen(EFunction.Hunter))
                        continue;
                }
                else if(index == PataGet)
                {
                    //塔
                    if(!MTask.Instance.FuncIsOpen(EFunction.Pata))
                        continue;
                }
                else if(index == starSoulEx)
                {
                    //星魂副本
                    if(!MTask.Instance.FuncIsOpen(EFunction.StarsoulTask))
                        continue;
                }
                else if(index == creditEx)
                {
                    //积分赛场
                    if(!MTask.Instance.FuncIsOpen(EFunction.Qualifying))
                        continue;
                }
                else if(index == soulstage)
                {
                    //英魂试炼
                    if(!MTask.Instance.FuncIsOpen(EFunction.HerosoulStage))
                        continue;
                }

                TrackPressParm parm = new TrackPressParm(){type = TrackType.merge, index = index, itemId = itemId, backUi = backUi, star = 0, count = 0, backArg = backArg};
                CreateOneLine(WrapBase, pos, true, parm, -1, -1);
                ++count;
                if(count >= ShowCount)
                {
                    scroll.AddObject(WrapBase);
                    // WrapBase must be added to the scroll group on every exit path; each early
                    // return does this before leaving.
                    return ;
                }
                pos.y -= 68;
            }
        }
        if(evTrackItem.purgatory != null)
        {
            foreach(uint index in evTrackItem.purgatory)
            {
                if(purgatory_map[index])
                {
                    TrackPressParm parm = new TrackPressParm(){type = TrackType.purgatory, index = index, itemId = itemId, backUi = backUi, backArg = backArg};
                    CreateOneLine(WrapBase, pos, true, parm, -1, -1);
                    ++count;
                    if(count >= ShowCount)
                    {
                        scroll.AddObject(WrapBase);
                        return ;
                    }
                    pos.y -= 68;
                }
            }
        }
        if(count >= ShowCount)
        {
            scroll.AddObject(WrapBase);
            return ;
        }
        if(evTrackItem.instance != null)
        {
            foreach(uint index in evTrackItem.instance)
            {
                // Starred instances are listed first. A second pass then lists instances with a
                // record but zero stars, passing star -1 so no star badge is drawn while the
                // attempt count is still shown.
                if(instance_map[index].star > 0)
                {
                    TrackPressParm parm = new TrackPressParm(){type = TrackType.instance, index = index, itemId = itemId, backUi = backUi, backArg = backArg};
                    CreateOneLine(WrapBase, pos, true, parm, instance_map[index].star, instance_map[index].count);
                    ++count;
                    if(count >= ShowCount)
                    {
                        scroll.AddObject(WrapBase);
                        return ;
                    }
                    pos.y -= 68;
                }
            }
            foreach(uint index in evTrackItem.instance)
            {
                if(instance_map[index].star == 0)
                {
                    TrackPressParm parm = new TrackPressParm(){type = TrackType.instance, index = index, itemId = itemId, backUi = backUi, backArg = backArg};
                    CreateOneLine(WrapBase, pos, true, parm, -1, instance_map[index].count);
                    ++count;
                    if(count >= ShowCount)
                    {
                        scroll.AddObject(WrapBase);
                        return ;
                    }
                    pos.y -= 68;
                }
            }
        }
        if(count >= ShowCount)
        {
            scroll.AddObject(WrapBase);
            return ;
        }
        //未开启
        if(evTrackItem.merge != null)
        {
            // Locked pass: mergeGet is always skipped because the open pass already listed it, and
            // gated ids appear here only when their function is closed. The rows are built with
            // isOpen false.
            foreach(uint index in evTrackItem.merge)
            {
                if(index == mergeGet)
                {
                    //融炼
                    continue;
                }
                else if(index == exploreGet)
                {
                    //探险
                    if(MTask.Instance.FuncIsOpen(EFunction.Explore))
                        continue;
                }
                else if(index == TeamGet)
                {
                    //英灵小队
                    if(MTask.Instance.FuncIsOpen(EFunction.Team))
                        continue;
                }
                else if(index == HunterGet)
                {
                    //英灵猎人
                    if(MTask.Instance.FuncIsOpen(EFunction.Hunter))
                        continue;
                }
                else if(index == PataGet)
                {
                    //塔
                    if(MTask.Instance.FuncIsOpen(EFunction.Pata))
                        continue;
                }
                else if(index == starSoulEx)
                {
                    //星魂副本
                    if(MTask.Instance.FuncIsOpen(EFunction.StarsoulTask))
                        continue;
                }
                else if(index == creditEx)
                {
                    //积分赛场
                    if(MTask.Instance.FuncIsOpen(EFunction.Qualifying))
                        continue;
                }
                else if(index == soulstage)
                {
                    //英魂试炼
                    if(MTask.Instance.FuncIsOpen(EFunction.HerosoulStage))
                        continue;
                }

                TrackPressParm parm = new TrackPressParm(){type = TrackType.merge, index = index, itemId = itemId, backUi = backUi, backArg = backArg};
                CreateOneLine(WrapBase, pos, false, parm, -1, -1);
                ++count;
                if(count >= ShowCount)
                {
                    scroll.AddObject(WrapBase);
                    return ;
                }
                pos.y -= 68;
            }
        }
        if(evTrackItem.purgatory != null)
        {
            foreach(uint index in evTrackItem.purgatory)
            {
                // Purgatory entries the caller did not mark as unlocked are shown as locked.
                if(!purgatory_map[index])
                {
                    TrackPressParm parm = new TrackPressParm(){type = TrackType.purgatory, index = index, itemId = itemId, backUi = backUi, backArg = backArg};
                    CreateOneLine(WrapBase, pos, false, parm, -1, -1);
                    ++count;
                    if(count >= ShowCount)
                    {
                        scroll.AddObject(WrapBase);
                        return ;
                    }
                    pos.y -= 68;
                }
            }
        }
        if(count >= ShowCount)
        {
            scroll.AddObject(WrapBase);
            return ;
        }
        if(evTrackItem.instance != null)
        {
            foreach(uint index in evTrackItem.instance)
            {
                // A star of -1 means the caller sent no record for this instance, so it is shown
                // as locked with no count.
                if(instance_map[index].star < 0)
                {
                    TrackPressParm parm = new TrackPressParm(){type = TrackType.instance, index = index, itemId = itemId, backUi = backUi, backArg = backArg};
                    CreateOneLine(WrapBase, pos, false, parm, -1, -1);
                    ++count;
                    if(count >= ShowCount)
                    {
                        scroll.AddObject(WrapBase);
                        return ;
                    }
                    pos.y -= 68;
                } 
            }
        }
        // Reached only when every section finishes below the ShowCount cap.
        scroll.AddObject(WrapBase);
    }
    
    /// <summary>
    /// pos is a struct copy, so setting the row position never moves the caller's cursor. scal's
    /// default size is replaced for merge rows, which keep its last two components.
    /// </summary>
    private void CreateOneLine(GameObject parent, Vector3 pos, bool isOpen, TrackPressParm par, int star, int count)
    {
        GameObject OneLine = FUITool.AddEmptyObject(parent, "one line");
        OneLine.transform.localPosition = pos;
        int icon = 0;
        string desc = "";
        FVector4 scal = new FVector4(106, 66, -160, -2);
        //初始化数据
        switch(par.type)
        {
        case TrackType.merge:
            if(par.index == mergeGet)
            {
                icon = (int)GIcon.Pots;
                desc = MCsv.Instance.Str("track_item_merge");
                scal.X = 60;
                scal.Y = 60;
            }
            else if(par.index == exploreGet)
            {
                icon = (int)GIcon.TreasureBox2;
                desc = MCsv.Instance.Str("track_item_openbox");
                scal.X = 72;
                scal.Y = 52;
            }
            else if(par.index == TeamGet)
            {
                icon = (int)GIcon.PseudoWar;
                desc = MCsv.Instance.Str("track_item_team");
                scal.X = 60;
                scal.Y = 60;
            }
            else if(par.index == HunterGet)
            {
                icon = (int)GIcon.Skull;
                desc = MCsv.Instance.Str("track_item_hunter");
                scal.X = 60;
                scal.Y = 60;
            }
            else if(par.index == PataGet)
            {
                icon = (int)GIcon.Skull;
                desc = MCsv.Instance.Str("track_item_pata");
                scal.X = 60;
                scal.Y = 60;
            }
            else if(par.index == starSoulEx)
            {
                icon = (int)GIcon.GoldTomato;
                desc = MCsv.Instance.Str("track_item_starSoul");
                scal.X = 60;
                scal.Y = 60;
            }
            else if(par.index == creditEx)
            {
                //jf
                icon = (int)GIcon.SealBronze1;
                desc = MCsv.Instance.Str("track_item_credit");
                scal.X = 60;
                scal.Y = 60;
            }
            else if(par.index == soulstage)
            {
                icon = (int)GIcon.Shrine;
                desc = MCsv.Instance.Str("track_item_soulstage");
                scal.X = 60;
                scal.Y = 60;
            }
            break;
        case TrackType.instance:
            // An instance index packs the scene id and the difficulty: index / 10 picks the scene
            // and index % 10 is the EStageDegree value, matching OnButtonClick. For example, 1232
            // gives scene 123 and degree value 2.
            uint instanceSceneIndex = par.index / 10;
            ECsvScene instanceSceneInfo = MCsv.Instance.Get<ECsvScene>(instanceSceneIndex);
            icon = (int)instanceSceneInfo.icon;
            ECsvInstance ins = MCsv.Instance.Get<ECsvInstance>(par.index);
            switch(ins.degree)
            {
            case EStageDegree.Common:
                desc = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("common") + MCsv.Instance.Str("right_bracket") + instanceSceneInfo.name;
                break;
            case EStageDegree.Hard:
                desc = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("hard") + MCsv.Instance.Str("right_bracket") +  instanceSceneInfo.name;
                break;
            case EStageDegree.Elite:
                desc = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("elite") + MCsv.Instance.Str("right_bracket") + instanceSceneInfo.name;
                break;
            default:
                // Any degree other than the three listed is labelled the same as Common.
                desc = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("common") + MCsv.Instance.Str("right_bracket") + instanceSceneInfo.name;
                break;
            }
            int instanceTimes = (int)ins.times;
            // Remaining attempts are times minus count, floored at 0 with a different color tag.
            // For example, times 5 and count 3 shows (2/5), and count 6 shows (0/5). Locked
            // instance rows pass count -1, so no counter is added.
            if(count > -1 && instanceTimes > -1)
            {
                int remainingTime = instanceTimes - count;
                if(remainingTime > 0)
                    desc = desc + "[10101015]("+remainingTime + "/" +instanceTimes+")[-]";
                else
                {
                    remainingTime = 0;
                    desc = desc + "[10101315]("+remainingTime + "/" +instanceTimes+")[-]";
                }
            }
            break;
        case TrackType.purgatory:
            ECsvPurgatory evPurgatory = MCsv.Instance.Get<ECsvPurgatory>(par.index);
            icon = (int)evPurgatory.icon_id;
            // The limit level is appended directly after the title text.
            desc = evPurgatory.title + evPurgatory.limit_lv;
            break;
        }

        if(!isOpen)
        {
            // Locked rows get the lock suffix and a different font, and they receive no collider
            // or click handler below, so they do nothing when tapped.
            desc = desc + " "+MCsv.Instance.Str("dailytask_label_lock");
        }

        FUI.SpriteWithId(OneLine, (int)GBox.GetGridBg, UIWidget.Pivot.TopLeft, new FVector4(420,60,0,0));
        if(icon > 0)
        {
            FUI.SpriteWithId(OneLine, icon, UIWidget.Pivot.TopLeft, scal);
        }
        // Instance rows anchor their text at -120 instead of -106.
        FUILabel label = FUI.Label(OneLine, desc, isOpen ? (int)FontType.Yellow_25 : (int)FontType.Blue_20, UIWidget.Pivot.Center, new FVector2(par.type == TrackType.instance ? -120 : -106, 3));
        label.MaxWidth = 410;
        label.LocalScal = new Vector3(23, 21);
        // The star badge appears only on open instance rows whose star is positive. The zero-star
        // pass sends -1, so it never shows a badge.
        if(par.type == TrackType.instance && star > 0 && isOpen)
        {
            FUI.SpriteWithId(OneLine, (int)GIcon.SmallStarBiggerS, UIWidget.Pivot.TopLeft, new FVector4(0,0,166,0));
            FUI.Label(OneLine, star.ToString(), (int)FontType.Yellow_23, UIWidget.Pivot.TopLeft, new FVector2(190, -15));
        }
        if(isOpen)
        {
            FUITool.AddCollider(OneLine);
            FUITool.AddEvent(OneLine, FEventType.OnClick, OnButtonClick, par);
        }
    }

    /// <summary>
    /// arg is the TrackPressParm registered for the tapped row in CreateOneLine.
    /// </summary>
    private void OnButtonClick(object obj, object arg, object n)
    {
        TrackPressParm par = arg as TrackPressParm;
        switch(par.type)
        {
        case TrackType.merge:
            if(par.index == mergeGet)
            {
                //融炼
                DestoryUI();
                // The merge target is the item id minus one; for example, tracking item 5002 opens
                // merging for 5001. The first package item of that type supplies its packageId,
                // and 0 is passed when none is found. This branch calls DestoryUI directly rather
                // than CloseUi.
                uint stoneId = par.itemId - 1;
                foreach(EItem item in MPackage.Instance.pack.Values)
                {
                    if(item.typeId == stoneId)
                    {
                        TipsSingleton<UIEquipmentStoneMerge>.Instance.CreateUI(stoneId, item.packageId, true);
                        return ;
                    }
                }
                TipsSingleton<UIEquipmentStoneMerge>.Instance.CreateUI(stoneId, 0, true);
            }
            else if(par.index == exploreGet)
            {
                //探险
                CloseUi();
                // The Explore function is checked again at click time. When it is closed, an error
                // message is shown instead of opening the screen.
                if(MTask.Instance.FuncIsOpen(EFunction.Explore))
                {
                    UISingleton<UIExplore>.Instance.CreateUI(par.backUi, par.backArg);
                    UISingleton<UIExplore>.Instance.SwitchToAdvanceOrNormal(par.itemId);
                }
                else
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("SuitText32")+MCsv.Instance.Str("dailytask_label_lock"), true, 1.5f);
                }
            }
            else if(par.index == TeamGet)
            {
                //英灵小队
                CloseUi();
                UISingleton<UIHuntdevil>.Instance.CreateUI(par.backUi, par.backArg);
            }
            else if(par.index == HunterGet)
            {
                //英灵猎人
                CloseUi();
                UISingleton<UIHunter>.Instance.CreateUI(par.backUi, par.backArg);
            }
            else if(par.index == PataGet)
            {
                //tower
                CloseUi();
                LSingleton<CPata>.Instance.ToShowUI(-1, par.backUi, par.backArg);
            }
            else if(par.index == starSoulEx)
            {
                //星魂副本
                CloseUi();
                UISingleton<UIStarSoulTask>.Instance.CreateUI(par.backUi, par.backArg);
            }
            else if(par.index == creditEx)
            {
                //积分赛场
                CloseUi();
                // The start header has to be set before CreateUI so that the screen opens on that
                // header.
                UISingleton<UIQualifying>.Instance.mStartIndex = UIQualifying.Header.exchange;
                UISingleton<UIQualifying>.Instance.CreateUI(par.backUi, par.backArg);
            }
            else if(par.index == soulstage)
            {
                //英魂试炼
                CloseUi();
                UISingleton<UIHerosoulStage>.Instance.Show(UIHerosoulStage.Page.CHOOSE, par.backUi, par.backArg);
            }
            break;
        case TrackType.purgatory:
            CloseUi();
            LSingleton<CScene>.Instance.TransferScene(6);
            break;
        case TrackType.instance:
            CloseUi();
            // The index is decoded the same way as in CreateOneLine: the scene id is index / 10
            // and the difficulty is index % 10.
            LSingleton<CFindPath>.Instance.GoToScene(par.backUi, par.backArg, par.index / (uint)10, (EStageDegree)(int)(par.index % 10));
            break;
        }
    }
    /// <summary>
    /// When FUIManage.mLastUI is set, that UI is destroyed instead of this popup; otherwise this
    /// popup destroys itself.
    /// </summary>
    private void CloseUi()
    {
        if(FUIManage.mLastUI != null)
            FUIManage.mLastUI.DestoryUI();
        else
            DestoryUI();
    }
}
