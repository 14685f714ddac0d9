/*
 * Builds a modal ranking panel for boss hunts. It has a dimmed backdrop, a title, column headers,
 * four column dividers and a scroll group whose rows are rebuilt for whichever boss is chosen.
 * OnCreateUI reads the player's hunters and fills a pop-up chooser with one entry per boss. It
 * then calls RefBossInfo for the remembered boss if that boss is still listed, or for the first
 * boss otherwise. RefBossInfo replaces the row container, stretches the dividers to fit the rows
 * and highlights the row whose rank equals lastChooseRank. Clicking a row stores its rank and
 * requests that player's details, and the reply posts a message to create the panel again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYDATO;


/// <summary>
/// 巨兽讨伐排行
/// </summary>
public class UIHunterRank : TipsSingleton<UIHunterRank>
{
    /// <summary>
    /// Drops the widget references built in OnCreateUI. lastChooseLine and lastChooseRank are not
    /// reset, so the chosen boss and rank stay on the instance.
    /// </summary>
    protected override void OnDestoryUI()
    {
        fg1 = null;
        fg2 = null;
        fg3 = null;
        fg4 = null;

        mBtnChooseBoss = null;
        mSG = null;
        selectIcon = null;
    }
    /// <summary>
    /// Press handler for the close button. On press-down it plays animation 7 on the button, and on
    /// release it destroys the panel. isPress is cast straight to bool.
    /// </summary>
    void OnClose(object obj, object arg, object isPress)
    {
        bool isDown = (bool)isPress;

        if (isDown)
        {
            FUIButton btn = (FUIButton)obj;
            FUITool.UIAnimation(btn.transform, 7u, null, null);
        }
        else
        {
            DestoryUI();
        }
    }

    /// <summary>
    /// 上一次选择的线路
    /// </summary>
    public uint lastChooseLine = 0;

    /// <summary>
    /// The 1-based rank of the highlighted row. 0 means no choice yet, and RefBossInfo turns 0 into
    /// 1 so the top row is marked.
    /// </summary>
    public uint lastChooseRank = 0;

    /// <summary>
    /// index is the boss id string that pop.AddButton registered, parsed back to a number. Nothing
    /// changes when the same boss is picked again. For a new boss, the chooser copies the entry's
    /// name and colour, and the rank resets to 0 so that RefBossInfo highlights rank 1.
    /// </summary>
    void OnSelectBoss(string index, FUIButton selectButton)
    {
        uint hunterID = uint.Parse(index);

        ECsvHunter ebase = LSingleton<MCsv>.Instance.Get<ECsvHunter>(hunterID, true);
        if (mBtnChooseBoss != null && mBtnChooseBoss.transform != null && lastChooseLine != hunterID)
        {
            mBtnChooseBoss.Label.text = ebase.name;
            mBtnChooseBoss.Label.color = selectButton.Label.color;
            lastChooseRank = 0;

            RefBossInfo(ebase);
        }
    }
    /// <summary>
    /// 首领选择按钮
    /// </summary>
    FUIButton mBtnChooseBoss = null;

    /// <summary>
    /// Height of one ranking row. It sets the row spacing, the divider stretch and the highlight
    /// height.
    /// </summary>
    const float oneHight = 74.0f;

    protected override void OnCreateUI()
    {
        FUISprite img = FUI.SpriteWithId(Center, 5010);
        img.LocalScal = FUITool.GetScreenScal();
        img.Alpha = 0.6f;
        FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.Center, new FVector4(1080, 720)).AddCollider();
        //---按钮-关闭---
        FUIButton infoBtn = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 508, 319));
        infoBtn.BoxCollider.size = new Vector3(80, 80, 0);
        infoBtn.AddEvent(FEventType.OnPress, OnClose);

        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_rank_title"), 12102315, UIWidget.Pivot.Center, new FVector2(0, 322));
        //--中部背景---
        FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.Center, new FVector4(976, 560));
        //---列表背景----
        FUI.SpriteWithId(Center, 5006, UIWidget.Pivot.Center, new FVector4(976, 46, 0, 299));

        //---表头---
        FUI.SpriteWithId(Center, 14010, UIWidget.Pivot.Center, new FVector4(960, 2, 0, 217));

        //4个分割线
        fg1 = FUI.SpriteWithId(Center, 14010, UIWidget.Pivot.Left, new FVector4(2, 58, -340, 275));
        fg2 = FUI.SpriteWithId(Center, 14010, UIWidget.Pivot.Left, new FVector4(2, 58, -140, 275));
        fg3 = FUI.SpriteWithId(Center, 14010, UIWidget.Pivot.Left, new FVector4(2, 58, -30, 275));
        fg4 = FUI.SpriteWithId(Center, 14010, UIWidget.Pivot.Left, new FVector4(2, 58, 140, 275));


        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_rank"), 11101715, UIWidget.Pivot.Center, new FVector2(-408, 243));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_name"), 11101715, UIWidget.Pivot.Center, new FVector2(-238, 243));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_lv"), 11101715, UIWidget.Pivot.Center, new FVector2(-82, 243));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_time"), 11101715, UIWidget.Pivot.Center, new FVector2(57, 243));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("hunter_reward"), 11101715, UIWidget.Pivot.Center, new FVector2(306, 243));

        mSG = new FUIScrollGroup(Center, new Vector2(0, 0), new Vector4(0, -20, 950, 490), new Vector2(0, 0), FUIScrollGroup.STYLE.VERTICLE, true);


        ICollection<uint> hunterList = LSingleton<MHunter>.Instance.MyHunters();

        // The chooser and the rows appear only when there is at least one boss. With none, only
        // the empty frame and headers are built.
        if (hunterList.Count > 0)
        {
            mBtnChooseBoss = FUI.TwoSpriteButtonWidthId(Center, 13004, 3065, new FVector4(0, 0, -362, -312));
            mBtnChooseBoss.MiddleSprite.LocalPosition = new Vector3(91, 0);
            ECsvHunter eBase;
            // The remembered boss is reused only while the player still has it. Otherwise both
            // values are cleared, so the loop below falls back to the first boss.
            if (lastChooseLine > 0 && hunterList.Contains(lastChooseLine))
            {
                eBase = LSingleton<MCsv>.Instance.Get<ECsvHunter>(lastChooseLine, true);



                FUI.AddLabelToButton(mBtnChooseBoss, eBase.name,
                    LSingleton<MHunter>.Instance.GetBossNameFontID(eBase.boss_type), new FVector2(-32, 0));
                RefBossInfo(eBase);
            }
            else
            {
                lastChooseLine = 0;
                lastChooseRank = 0;
            }
            // Each entry's id string goes back to OnSelectBoss when that entry is picked.
            FUIPop pop = new FUIPop(mBtnChooseBoss, 3057, -1, -1, 222, OnSelectBoss, Direction.Up);
            pop.LocalPosition = new Vector2(-26, 28);

            int index = 0;
            foreach (uint id in hunterList)
            {
                eBase = LSingleton<MCsv>.Instance.Get<ECsvHunter>(id, true);
                // When nothing was remembered, the first id in the order MyHunters returns becomes
                // the shown boss and the chooser label.
                if (index == 0 && lastChooseLine == 0)
                {
                    FUI.AddLabelToButton(mBtnChooseBoss, eBase.name,
                    LSingleton<MHunter>.Instance.GetBossNameFontID(eBase.boss_type), new FVector2(-32, 0));
                    RefBossInfo(eBase);
                }
                pop.AddButton(id.ToString(), 3058, new FVector2(186, 56), -1, eBase.name,
                    LSingleton<MHunter>.Instance.GetBossNameFontID(eBase.boss_type));

                ++index;
            }

        }
    }
    void RefBossInfo(ECsvHunter hunter)
    {
        // Runs before lastChooseLine is overwritten. A rank kept from an earlier click survives,
        // and a fresh boss starts on rank 1.
        if (lastChooseRank == 0) lastChooseRank = 1;
        lastChooseLine = hunter.id;
        if (mLines != null)
        {
            // Removes the previous boss's rows at once, together with the highlight sprite that
            // was their child.
            GameObject.DestroyImmediate(mLines);
            selectIcon = null;
        }
        mLines = FUITool.AddEmptyObject(mSG.GameObj, "lines");
        mLines.transform.localPosition = new Vector3(0, -40, 0);

        Dictionary<uint, MHunter.ActorInfo> infoList = LSingleton<MHunter>.Instance.HunterRank(hunter.id);
        int num = infoList.Count;
        // All four dividers get the same height, 58 + 74 × rows. For example, 3 rows give 58 + 222
        // = 280, and an empty list leaves them at the header height of 58.
        fg1.LocalScal = fg2.LocalScal = fg3.LocalScal = fg4.LocalScal = new Vector3(2, 58 + oneHight * num, 1f);

        float startY = 291;
        Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, 45));

        foreach (var kvp in infoList)
        {
            var go = FUITool.AddEmptyObject(mLines, kvp.Key.ToString());
            // Rows are placed by their rank key, not by dictionary order: y = 291 − rank × 74.
            // Rank 1 sits at 217 and rank 2 at 143, inside a container shifted down by 40.
            go.transform.localPosition = new Vector3(0, startY - kvp.Key * oneHight);
            // Only ranks 1 to 3 get a medal sprite, rotated 45°. The rank number next to it is
            // lowered by 6 so it lines up with the medal.
            switch (kvp.Key)
            {
                case 1:
                    FUI.SpriteWithId(go, 100501002, UIWidget.Pivot.Center, new FVector4(0, 0, -424, 10)).transform.localRotation = rotation;
                    break;
                case 2:
                    FUI.SpriteWithId(go, 100501003, UIWidget.Pivot.Center, new FVector4(0, 0, -424, 10)).transform.localRotation = rotation;
                    break;
                case 3:
                    FUI.SpriteWithId(go, 100501004, UIWidget.Pivot.Center, new FVector4(0, 0, -424, 10)).transform.localRotation = rotation;
                    break;
            }

            FUI.Label(go, kvp.Key.ToString(), 10102315, UIWidget.Pivot.Center, new FVector2(-400, kvp.Key < 4 ? -6 : 0));
            FUI.Label(go, kvp.Value.mName, 10102315, UIWidget.Pivot.Center, new FVector2(-240, 0));
            FUI.Label(go, kvp.Value.mLevel.ToString(), 10102315, UIWidget.Pivot.Center, new FVector2(-79, 0));
            // Only the time of day of the hunt is shown; the date part is dropped by the format.
            string dateTime = LUtil.UnixTime2DateTime(kvp.Value.mHunter_time).ToString("HH:mm:ss");

            FUI.Label(go, dateTime, 10102315, UIWidget.Pivot.Center, new FVector2(57, 0));


            Dictionary<uint, int> rewardList = new Dictionary<uint, int>();
            Vector2 zoom = new Vector3(180, 0);

            float space = 80;
            // Reward tier by rank: rank 1 uses reward1, ranks 2–5 use reward2, ranks 6–10 use
            // reward3, and every other key, including anything above 10, uses reward4.
            if (kvp.Key == 1)
            {
                LSingleton<MActivity>.Instance.GetRewardList(hunter.reward1, rewardList);
            }
            else if (kvp.Key > 1 && kvp.Key < 6)
            {
                LSingleton<MActivity>.Instance.GetRewardList(hunter.reward2, rewardList);
            }
            else if (kvp.Key > 5 && kvp.Key < 11)
            {
                LSingleton<MActivity>.Instance.GetRewardList(hunter.reward3, rewardList);
            }
            else
            {
                LSingleton<MActivity>.Instance.GetRewardList(hunter.reward4, rewardList);
            }

            // Reward icons start at x = 180 and step 80 to the right, so three items land at 180,
            // 260 and 340.
            foreach (var rewardKvp in rewardList)
            {
                CYDATOEx.ButtonItem(rewardKvp.Key, go, zoom, 0.6f, rewardKvp.Value, false, 11102315, null, null);
                zoom.x += space;
            }
            FUI.SpriteWithId(go, 14010, UIWidget.Pivot.Center, new FVector4(960, 2, 0, -37));

            FUITool.AddCollider(go);
            // The row's actor id is passed as the event argument, and OnRankSelect casts it back
            // to uint.
            FUITool.AddEvent(go, FEventType.OnClick, OnRankSelect, kvp.Value.mActor);

            // The highlight is added to mLines at the row's own position, so it follows the row's
            // rank-based y.
            if (kvp.Key == lastChooseRank)
            {
                selectIcon = FUI.SpriteWithId(mLines, 10042, UIWidget.Pivot.Center, new FVector4(946, oneHight, go.transform.localPosition.x, go.transform.localPosition.y));
                LUtil.UseVariable(selectIcon);
            }
        }
        mSG.AddObject(mLines);
    }


    /// <summary>
    /// Column dividers at x −340, −140, −30 and 140. RefBossInfo rescales them to the row count.
    /// </summary>
    FUISprite fg1 = null, fg2 = null, fg3 = null, fg4 = null;


    void OnRankSelect(object obj, object args, object backargs)
    {
        uint actorID = (uint)args;
        GameObject go = (GameObject)obj;

        // The row object's name is its rank key (set when the row is created), so parsing it
        // recovers the rank to highlight.
        lastChooseRank = uint.Parse(go.name);
        LSingleton<CFriend>.Instance.RoleDetail(actorID, OnLookActorBack);
    }


    void OnLookActorBack(object obj, object args, object backargs)
    {
        // Posts a message to create the ranking panel again once the actor details have returned.
        Main.MsgProducerEx(SMsgDefine.OnToCreateHunterRankUI, null);
    }

    /// <summary>
    /// 排名列表
    /// </summary>
    FUIScrollGroup mSG = null;

    /// <summary>
    /// 当前排行容器
    /// </summary>
    GameObject mLines = null;

    FUISprite selectIcon = null;

}
