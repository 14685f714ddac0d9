/*
 * Draws one card in a row of cards and rebuilds its contents from the card data that
 * MMakeHuntdevil keeps by index. The constructor makes the fixed frame and click collider. Update
 * then tears down the previous model and child objects and draws the cover for the card's state.
 * An empty card, an open team with a scene and 30-minute countdown, a finished team, and a
 * reward-only team each look different. Every callback re-reads the card through mIndex, and the
 * spawned model is kept in actor, either directly or after an effect plus a 0.5 s delay, so
 * DespActor can release it.
 */
using CYDATO;
using LitJson;
using System;
using UnityEngine;

public class UIHuntdevil_card
{
    /// <summary>
    /// Root of the card button; the cover and model objects are created under it.
    /// </summary>
    public GameObject goRoot;
    private GameObject goCover;
    /// <summary>
    /// goInst holds the model and cover; goCover is created under it, so destroying goInst also
    /// removes the cover.
    /// </summary>
    private GameObject goInst;
    private FUIButton btnCard;
    private FUIButton btnTitle;
    private FUISprite sprBG;
    private EActor actor;

    /// <summary>
    /// Index of the card in MMakeHuntdevil. It is set by Update and read again by the click,
    /// countdown, Enable and delayed-model code.
    /// </summary>
    private uint mIndex;

    /// <summary>
    /// Only the model held in actor is released. Models spawned in Update are also held in actor.
    /// </summary>
    public void DespActor()
    {
        if (actor != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(actor);
            actor = null;
        }
    }

    public UIHuntdevil_card(GameObject go, int index)
    {
        // Cards sit 376 apart around the centre: index 0 at x -376, index 1 at 0 and index 2 at
        // 376.
        btnCard = CYDATO.FUI.OneSpriteButtonWidthId(go, 5004, new FVector4(304, 508, -376 + index * 376, -15));
        goRoot = btnCard.GameObj;
        CYDATO.FUI.SpriteWithId(goRoot, 5006, UIWidget.Pivot.Center, new FVector4(300, 15, 0, 260));
        sprBG = CYDATO.FUI.SpriteWithId(goRoot, 13008, UIWidget.Pivot.Center, new FVector4(0, 0, 0, 72));

        BoxCollider col = FUITool.AddCollider(goRoot);
        // Moves the collider up to y 78 and sets it to 304 by 350, so only that area of the card
        // takes clicks.
        col.center = new Vector3(col.center.x, 78, col.center.z);
        col.size = new Vector3(304, 350, 0);

        // The collider is passed as the event argument so OnClickOpencard can disable it.
        FUITool.AddEvent(goRoot, FEventType.OnClick, OnClickOpencard, col);
    }

    public void Update(uint index, bool isShowFX = false)
    {
        // The previous model is released first, even if the new card turns out to be missing.
        DespActor();

        mIndex = index;
        EHuntdevilCard card = LSingleton<MMakeHuntdevil>.Instance.GetCardInfo(mIndex);
        // When the card is missing, the method returns before goInst and goCover are rebuilt, so
        // the previous cover stays on screen.
        if (card == null)
        {
            Debug.LogWarning("card is null, index = " + mIndex);
            return;
        }

        // The checks skip objects that are already destroyed; the old objects are removed
        // immediately so the rebuilt ones do not overlap them.
        if (goInst != null && goInst.transform != null) UnityEngine.GameObject.DestroyImmediate(goInst);
        goInst = FUITool.AddEmptyObject(goRoot, "inst");

        if (goCover != null && goCover.transform != null) UnityEngine.GameObject.DestroyImmediate(goCover);
        goCover = FUITool.GetAPanel(goInst, "cover").gameObject;
        goCover.transform.localPosition = new Vector3(0, 0, -400);

        btnTitle = new FUIButton(goCover, 3059, ".", 11102315);
        btnTitle.LocalScal = new Vector3(235, 39, 1);
        btnTitle.SetVector2Pos(0, 51);
        // Removing the title's collider keeps the title from taking presses meant for the card.
        UnityEngine.GameObject.DestroyImmediate(btnTitle.BoxCollider);
        CYDATO.FUI.SpriteWithId(goCover, 5004, UIWidget.Pivot.Center, new FVector4(300, 147, 0, -180));
        CYDATO.FUI.SpriteWithId(goCover, 5006, UIWidget.Pivot.Center, new FVector4(300, 15, 0, -104));

        // A card with CsvID 0 has no team row; it shows only a fixed sprite, a tip title and a
        // white background.
        if (card.CsvID == 0)
        {
            CYDATO.FUI.SpriteWithId(goCover, 9084, UIWidget.Pivot.Center, new FVector4(0, 0, 0, -177));
            btnTitle.Text = MCsv.Instance.Str("hdt_tip1");
            sprBG.Color = new Color(1, 1, 1);
        }
        else
        {
            ECsvHuntdevil_team teamData = null; 
            // If the team row is missing, the method logs and stops, leaving a partly built cover
            // with the title empty.
            if (!MCsv.Instance.TryGetValue<ECsvHuntdevil_team>(card.CsvID, out teamData))
            {
                LUtil.LogWarning("huntdevil_team can not find id = " + card.CsvID);
                return;
            }
            btnTitle.Text = MCsv.Instance.Str("left_bracket") + MCsv.Instance.Str("team_leader") + MCsv.Instance.Str("right_bracket") + card.Creater;

            // A team with a scene gets a white background, state graphics and a drop list.
            // Otherwise the background is cyan and the team's reward list is shown.
            if (teamData.scene_id > 0)
            {
                sprBG.Color = new Color(1, 1, 1);
                CYDATO.FUILabel lableTitle = new CYDATO.FUILabel(goCover, teamData.team_name, 10111710, new FVector2(0, -131), UIWidget.Pivot.Center);

                CYDATO.FUILabel closeTips;

                // A finished card shows its model at once; any other state shows a countdown and
                // either the model or an effect.
                if (card.State == HDT_CARD_STATE.FINISHED)
                {
                    CYDATO.FUI.SpriteWithId(goCover, 2078, UIWidget.Pivot.Center, new FVector4(0, 0, -99, 202));
                    closeTips = CYDATO.FUI.Label(goCover, MCsv.Instance.Str("hdt_tip5"), 11101415, UIWidget.Pivot.Center, new FVector2(-114, 214));
                    closeTips.transform.localRotation = Quaternion.Euler(0, 0, 45);

                    actor = new EActor(teamData.model, true);
                    AssetManager<ActorManager>.Instance.UISpawn(actor, goInst.transform, new Vector2(0, -226), new Vector3(0, 145, 0));
                }
                else
                {
                    CYDATO.FUI.SpriteWithId(goCover, 2079, UIWidget.Pivot.Center, new FVector4(0, 0, -99, 202));
                    closeTips = CYDATO.FUI.Label(goCover, MCsv.Instance.Str("hdt_tip4"), 11101415, UIWidget.Pivot.Center, new FVector2(-114, 214));
                    closeTips.transform.localRotation = Quaternion.Euler(0, 0, 45);

                    string countTime = "00:00:00";
                    if (card.StartTime != 0)
                    {
                        // The team stays open for 1800 seconds from StartTime. For example,
                        // StartTime 1000 and current time 1600 give 1200 seconds, shown as
                        // 00:20:00; zero or less stays at 00:00:00.
                        float countSecond = card.StartTime + 1800 - LUtil.GetTime();
                        if (countSecond > 0f)
                        {
                            var timeSpan = new System.TimeSpan(0, 0, (int)countSecond);
                            countTime = timeSpan.ToString();
                        }
                    }
                    CYDATO.FUILabel closeTime = new CYDATO.FUILabel(goCover, countTime, 10111310, UIWidget.Pivot.Center, new FVector2(0, 13));
                    // The label recalculates its text on every update through OnUpdateCountdown.
                    closeTime.AddEvent(FEventType.OnUpdate, OnUpdateCountdown);

                    btnTitle.SetVector2Pos(-20, 51);
                    btnTitle.BackSprite.SetVector2Pos(0, -21);
                    btnTitle.BackSprite.LocalScal = new Vector3(300, 85, 1);
                    CYDATO.FUI.SpriteWithId(goCover, 2082, UIWidget.Pivot.Center, new FVector4(0, 0, 127, 28));

                    // With isShowFX, an effect plays first and the model appears after it, through
                    // OnFXCreate and OnDelay2CreateModel.
                    if (!isShowFX)
                    {
                        // This model is stored in actor, so DespActor releases it.
                        EActor eactor = new EActor(teamData.model, true);
                        actor = eactor;
                        AssetManager<ActorManager>.Instance.UISpawn(eactor, goInst.transform, new Vector2(0, -226), new Vector3(0, 145, 0));
                    }
                    else
                    {
                        AssetManager<FxManager>.Instance.ReqEasySpawn(5001, new Vector3(0, 0, -20), Vector3.zero, btnCard.transform, OnFXCreate);
                    }
                }

                // The instance id is the scene id times 10, so scene 12 reads instance 120.
                ECsvInstance csv_instance = MCsv.Instance.Get<ECsvInstance>((uint)teamData.scene_id * 10);
                if (csv_instance != null)
                {
                    if (csv_instance.drop_list1 != null)
                    {
                        CYDATO.FUILabel lableGetTitle = CYDATO.FUI.Label(goCover, MCsv.Instance.Str("hdt_tip3") + ":", 10101815, UIWidget.Pivot.Left, new FVector2(-130, -162));
                        FUIScrollGroup itemList = new FUIScrollGroup(goCover, new Vector2(0, -212), new Vector4(0, 0, 282, 100), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL);
                        // Item x positions are -105 + 70·i, giving -105, -35, 35 and 105. A
                        // skipped 0 id still advances i and leaves a gap.
                        for (int i = 0, cnt = csv_instance.drop_list1.Length; i < cnt; ++i)
                        {
                            uint dropId = csv_instance.drop_list1[i];
                            if (dropId == 0)
                                continue;
                            FUIButton item = CYDATOEx.ButtonItem(dropId, itemList.GameObj, new Vector2(-105 + 70 * i, 0), 0.5f, -1, true, 10102315, null, null);
                            itemList.AddObject(item.GameObj);
                        }
                    }
                }
                else
                    LUtil.LogWarning(" instance csv not contant " + (teamData.scene_id * 10));
            }
            else
            {
                // Reward-only teams are tinted cyan; the Enable setter applies this tint again.
                sprBG.Color = new Color(0, 1, 1);
                CYDATO.FUILabel lableTitle = new CYDATO.FUILabel(goCover, teamData.team_name, 10111710, new FVector2(0, -131), UIWidget.Pivot.Center);

                CYDATO.FUILabel lableGetTitle = CYDATO.FUI.Label(goCover, MCsv.Instance.Str("hdt_tip3") + ":", 10101815, UIWidget.Pivot.Center, new FVector2(-90, -162));
                if (teamData.reward.Count != 0)
                {
                    FUIScrollGroup itemList = new FUIScrollGroup(goCover, new Vector2(0, -212), new Vector4(0, 0, 282, 100), new Vector2(10, 0), FUIScrollGroup.STYLE.HORIZONTAL);
                    for (int i = 0, cnt = teamData.reward.Count; i < cnt; ++i)
                    {
                        JsonData data = teamData.reward[i];
                        // Each reward entry is a JSON object whose id field is the item id; an id
                        // of 0 is skipped with the same spacing rule as the drop list.
                        uint dropId = data["id"].ToUInt32();
                        if (dropId == 0)
                            continue;
                        FUIButton item = CYDATOEx.ButtonItem(dropId, itemList.GameObj, new Vector2(-105 + 70 * i, 0), 0.5f, -1, true, 10102315, null, null);
                        itemList.AddObject(item.GameObj);
                    }
                }
            }
        }
    }

    private void OnClickOpencard(object obj, object arg, object isPress)
    {
        // The collider is disabled before the card is checked, so it stays off even when the card
        // is missing or its state takes no action.
        BoxCollider col = arg as BoxCollider;
        col.enabled = false;
        EHuntdevilCard card = LSingleton<MMakeHuntdevil>.Instance.GetCardInfo(mIndex);
        if (card == null)
            return;
        // States not listed here do nothing beyond disabling the collider.
        switch (card.State)
        {
            case HDT_CARD_STATE.FIGHTING:
                ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(MCsv.Instance.Str("hdt_fighting"));
                break;
            case HDT_CARD_STATE.FINISHED:
                ErrorSingleton<UIMessageBox>.Instance.CreateMessageBox(MCsv.Instance.Str("hdt_finished"));
                break;
            case HDT_CARD_STATE.CREATING:
                LSingleton<CMakeTeam>.Instance.ReqEnterTeam(card.TeamId);
                break;
            case HDT_CARD_STATE.CLOSE:
                // Opening a closed card needs a loot count above zero; otherwise a 1.5 s error tip
                // is shown and no request is sent.
                if (LSingleton<MMakeHuntdevil>.Instance.LootCount == 0)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(MCsv.Instance.Str("non_loot_count"), true, 1.5f);
                }
                else
                    LSingleton<CMakeHuntdevil>.Instance.ReqOpenCard(mIndex);
                break;
        }
    }

    /// <summary>
    /// Runs on every label update and recalculates the remaining time as Update does, showing
    /// 00:00:00 once the card is gone or time has run out.
    /// </summary>
    private void OnUpdateCountdown(object obj, object arg, object isPress)
    {
        CYDATO.FUILabel label = obj as CYDATO.FUILabel;
        string countTime = "00:00:00";
        EHuntdevilCard card = LSingleton<MMakeHuntdevil>.Instance.GetCardInfo(mIndex);
        if (card != null)
        {
            if (card.StartTime != 0)
            {
                float countSecond = card.StartTime + 1800 - LUtil.GetTime();
                if (countSecond > 0f)
                {
                    var timeSpan = new System.TimeSpan(0, 0, (int)countSecond);
                    countTime = timeSpan.ToString();
                }
            }
        }
        label.text = countTime;
    }

    public bool Enable
    {
        get
        {
            // Reports false once the button object is gone, and never touches a destroyed
            // transform.
            if (btnCard != null && btnCard.transform != null)
                return btnCard.Enable;
            else
                return false;
        }
        set
        {
            if (btnCard != null && btnCard.transform != null)
            {
                btnCard.Enable = value;
                EHuntdevilCard card = LSingleton<MMakeHuntdevil>.Instance.GetCardInfo(mIndex);
                if (card != null)
                {
                    // After the button's enable state changes, reward-only team cards are tinted
                    // cyan again, matching the colour Update gives them.
                    if (card.CsvID != 0)
                    {
                        ECsvHuntdevil_team teamData = null;
                        if (!MCsv.Instance.TryGetValue<ECsvHuntdevil_team>(card.CsvID, out teamData))
                        {
                            LUtil.LogWarning("huntdevil_team can not find id = " + card.CsvID);
                            return;
                        }
                        if (teamData.scene_id <= 0)
                        {
                            sprBG.Color = new Color(0, 1, 1);
                        }
                    }
                }
            }
        }
    }

    private void OnFXCreate(AssetHandler hanlder)
    {
        // The model is not spawned when the effect is ready but 0.5 s later.
        iTimer.Delay(0.5f, OnDelay2CreateModel, null);
    }

    private void OnDelay2CreateModel(object arg)
    {
        try
        {
            // The card may have been rebuilt or destroyed during the delay, so the method checks
            // goInst and reads the card again.
            if (goInst == null)
                return;

            ECsvHuntdevil_team teamData = null;
            EHuntdevilCard card = LSingleton<MMakeHuntdevil>.Instance.GetCardInfo(mIndex);
            if (card != null)
            {
                // The team row is taken from the current card, so a card updated during the delay
                // spawns the new team's model.
                if (MCsv.Instance.TryGetValue<ECsvHuntdevil_team>(card.CsvID, out teamData))
                {
                    actor = new EActor(teamData.model, true);
                    AssetManager<ActorManager>.Instance.UISpawn(actor, goInst.transform, new Vector2(0, -226), new Vector3(0, 145, 0));
                }
            }
        }
        catch (Exception e)
        {
            // Errors are logged instead of being thrown out of the timer callback.
            LUtil.LogError(e.ToString());
        }
    }
}
