/*
 * Shows the pre-battle popup for the opponent held in mDefender, which must be set before the UI
 * is created. It scales a fixed exploit reward by the VIP rate and shows the player's rank segment
 * icon and rank. It also shows a credit bonus computed from the smaller of the two ranks. It
 * spawns models with names and combat values for the player, the opponent and each side's partner
 * when present. The fight button hands the opponent id to the qualifying controller and closes the
 * popup, and closing despawns each model that was spawned.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 
/// 对战准备
/// 
/// </summary>

public class UIQualifyingPrepare : TipsSingleton<UIQualifyingPrepare>
{
    private EActor attacker = null;
    private EActor attackerPartner = null;
    private EActor defender = null;
    private EActor defenderPartner = null;

    private FUIPanel mBasePanel = null;
    private FUISprite mBaseCover = null;
    /// <summary>
    /// Must be assigned before creation; OnCreateUI reads its rankex, id, nick, combat and partner
    /// with no null check on the challenger itself.
    /// </summary>
    public EChallenger mDefender = null;

    /// <summary>
    /// Icon ids indexed by rank segment minus one, so GetRankSegment has to return a value in 1..5;
    /// segment 1 picks 10088.
    /// </summary>
    public int[] mRankAtlas = 
    {
        10088, 10087, 10086, 10085, 10084
    };

    protected override void OnCreateUI()
    {
        //添加半透明遮罩
        var screenScal = FUITool.GetScreenScal();
        mBaseCover = FUI.SpriteWithId(this.Center, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0f, 0f));
        mBaseCover.Alpha = .7f;

        mBasePanel = new FUIPanel(this.Center, "tipsPanel", 3070);
        mBasePanel.LocalScal = new Vector3(1075f, 600f);
        mBasePanel.AddCollider();

        //读取军功信息
        var dic = LSingleton<MCsv>.Instance.GetDict<ECsvMilitaryExploits>();
        // Row 100000 of the exploits table supplies the base win reward; a missing row throws
        // here.
        var csvMilitaryExploits = (ECsvMilitaryExploits)dic[100000];
        int exploits = csvMilitaryExploits.Militaryexploits; //赢了拿军功
        float rate = LSingleton<CVip>.Instance.GetRate(MVip.VIP_PRIVILEGE.QUALIFY_SCORE_RATE);
        // A zero rate is treated as 1 so the base reward survives; the int cast truncates, so base
        // 15 at rate 1.5 shows 22 and at rate 0 shows 15.
        if (rate == 0) rate = 1;
        exploits = (int)(rate * exploits); 

        //段位对比
        uint rankex = mDefender.rankex < LSingleton<MQualifying>.Instance.mRank ? mDefender.rankex : LSingleton<MQualifying>.Instance.mRank;

        FUISprite.Create(mBasePanel.GameObj, 10082, new FVector2(0, 160), UIWidget.Pivot.Center);
        FUILabel lWin = new FUILabel(mBasePanel.GameObj, LSingleton<MCsv>.Instance.Str("WinReward"), 11111710, new FVector2(0, 85f), UIWidget.Pivot.Center);
        FUILabel lExploit = new FUILabel(mBasePanel.GameObj, LSingleton<MCsv>.Instance.Str("QualifyingText14") + " :[ffffff]" + exploits, 10101815, new FVector2(-95f, 35), UIWidget.Pivot.Left);
        string popMsg = LSingleton<MCsv>.Instance.Str("QualifyingText15");
        // The second text is chosen only when the defender's rankex was the smaller value, i.e.
        // below the player's own rank.
        if (!(rankex == LSingleton<MQualifying>.Instance.mRank))
            popMsg = LSingleton<MCsv>.Instance.Str("QualifyingText16");
        LUtil.UseVariable(popMsg);

        float yPos = -7;
        FUILabel lSelf = new FUILabel(mBasePanel.GameObj, LSingleton<MCsv>.Instance.Str("SelfRank") + " :", 10101815,
            new FVector2(-95f, yPos), UIWidget.Pivot.Left);

        // The segment of the player's own rank selects the icon, e.g. segment 3 reads
        // mRankAtlas[2], id 10086.
        var srageIdx = LSingleton<CQualifying>.Instance.GetRankSegment(LSingleton<MQualifying>.Instance.mRank);
        FUISprite.Create(mBasePanel.GameObj, mRankAtlas[srageIdx - 1],
            new FVector2(25f, yPos), UIWidget.Pivot.Center).LocalScal = new Vector3(40f, 46f);
        FUILabel lRank = new FUILabel(mBasePanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("QualifyingText12"), LSingleton<MQualifying>.Instance.mRank), 10102315,
            new FVector2(40f, yPos), UIWidget.Pivot.Left);

        //挑战奖励信息
        FUILabel lBounsCredit = new FUILabel(mBasePanel.GameObj, LSingleton<MCsv>.Instance.Str("ParepareText1"), 10102015, new FVector2(0, -50f), UIWidget.Pivot.Center);
        lBounsCredit.MaxWidth = 207;

        // The credit bonus uses the smaller of the defender's rankex and the player's rank, so 120
        // against 85 asks for the credit at rank 85.
        FUILabel lBounsCreditValue = new FUILabel(mBasePanel.GameObj, string.Format(LSingleton<MCsv>.Instance.Str("ParepareText2"),
            LSingleton<CQualifying>.Instance.GetCreditWithRank(rankex).ToString()), 10102015, new FVector2(-15f, -90f), UIWidget.Pivot.Center);
        lBounsCreditValue.MaxWidth = 207;

        //开始挑战

        FUIButton fightButton = new FUIButton(mBasePanel.GameObj, 3072, LSingleton<MCsv>.Instance.Str("tiaozhan"), 12101612);
        fightButton.LocalPosition = new Vector3(0, -177f, 0);
        fightButton.LocalScal = new Vector3(165f, 65f, 0);
        // The opponent id is bound as the click argument and arrives in OnFight as args.
        fightButton.AddEvent(FEventType.OnClick, OnFight, mDefender.id);

        //----------攻击方角色-----------------
        Vector2 playerPos = new Vector3(-250f, -150f);
        // The player's model is a new EActor built from the role's actor and spawned under the
        // panel's transform.
        attacker = new EActor(LSingleton<MRole>.Instance.eActor);
        AssetManager<ActorManager>.Instance.UISpawn(attacker, mBasePanel.transform, playerPos, null);
        FUILabel pName = new FUILabel(mBasePanel.GameObj, LSingleton<MRole>.Instance.eActor.nick, 10101415, new FVector2(-250f, -205f), UIWidget.Pivot.Center);

        FUISprite.Create(mBasePanel.GameObj, 1052, new FVector2(-310, -245f), UIWidget.Pivot.Center);
        UIFontSprite pValue = new UIFontSprite(mBasePanel.GameObj, LSingleton<MRole>.Instance.eActor.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        pValue.LocalPosition = new Vector3(-260, -245f);

        //攻击方宝宝
        if (LSingleton<MRole>.Instance.ePartner != null)
            if (LSingleton<MRole>.Instance.ePartner.souls[0] != 0 && LSingleton<MRole>.Instance.ePartner.souls[0] != -1)
            {
                // The player's partner appears only when its first soul slot is neither 0 nor -1,
                // placed on the left at x -415.
                playerPos = new Vector3(-415f, -25f);
                attackerPartner = new EActor(LSingleton<MRole>.Instance.ePartner.actorId, false);
                AssetManager<ActorManager>.Instance.UISpawn(attackerPartner, mBasePanel.transform, playerPos, null);
                var data = LSingleton<MCsv>.Instance.Get<ECsvActor>(LSingleton<MRole>.Instance.ePartner.actorId);

                FUILabel pName2 = new FUILabel(mBasePanel.GameObj, data.title, 10101415, new FVector2(-415f, -75f), UIWidget.Pivot.Center);
                FUISprite.Create(mBasePanel.GameObj, 1052, new FVector2(-470, -118f), UIWidget.Pivot.Center);
                UIFontSprite pValue2 = new UIFontSprite(mBasePanel.GameObj, LSingleton<MRole>.Instance.ePartner.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
                pValue2.LocalPosition = new Vector3(-420, -118f);
            }
        //-----------防守方角色--------------------
        playerPos = new Vector3(250f, -150f);
        // The defender's model is built from the challenger record and mirrors the player's layout
        // on the right side.
        defender = new EActor(mDefender);
        AssetManager<ActorManager>.Instance.UISpawn(defender, mBasePanel.transform, playerPos, null);
        FUILabel dName = new FUILabel(mBasePanel.GameObj, mDefender.nick, 10101415, new FVector2(250f, -205f), UIWidget.Pivot.Center);
        FUISprite.Create(mBasePanel.GameObj, 1052, new FVector2(200, -245f), UIWidget.Pivot.Center);
        UIFontSprite dValue = new UIFontSprite(mBasePanel.GameObj, mDefender.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
        dValue.LocalPosition = new Vector3(250, -245f);

        //防守方宝宝
        if (mDefender.partner != null)
        {
            // Unlike the player's side, the defender's partner is shown whenever the partner
            // object exists, with no soul-slot check.
            playerPos = new Vector3(415f, -25f);
            defenderPartner = new EActor(mDefender.partner.actorId, false);
            AssetManager<ActorManager>.Instance.UISpawn(defenderPartner, mBasePanel.transform, playerPos, null);
            var data = LSingleton<MCsv>.Instance.Get<ECsvActor>(mDefender.partner.actorId);

            FUILabel pName2 = new FUILabel(mBasePanel.GameObj, data.title, 10101415, new FVector2(415f, -75f), UIWidget.Pivot.Center);
            FUISprite.Create(mBasePanel.GameObj, 1052, new FVector2(380, -118f), UIWidget.Pivot.Center);
            UIFontSprite pValue2 = new UIFontSprite(mBasePanel.GameObj, mDefender.partner.combat.ToString(), EFontSpriteStyle.Hurt, EFrontSprite.None);
            pValue2.LocalPosition = new Vector3(414f, -118f);
        }
    }

    /// <summary>
    /// 开始挑战
    /// </summary>
    public void OnFight(object obj, object args, object backargs)
    {
        // args is the uint id bound to the button when the UI was created.
        LSingleton<CQualifying>.Instance.Challenge((uint)args);
        // Closing right after the request runs OnDestoryUI, which despawns the preview models.
        DestoryUI();
    }

    protected override void OnDestoryUI()
    {
        // Each model is despawned only if it was created and still has a transform; partner fields
        // stay null when no partner was shown.
        if (attacker != null && attacker.xform != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(attacker);
        }

        if (defender != null && defender.xform != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(defender);
        }

        if (attackerPartner != null && attackerPartner.xform != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(attackerPartner);
        }

        if (defenderPartner != null && defenderPartner.xform != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(defenderPartner);
        }
    }
}
