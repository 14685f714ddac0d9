/*
 * Builds and drives a popup that shows another player's profile, taken from the EPlayer in
 * mPlayer, which must be set before the UI is created. OnCreateUI builds three panels under one
 * root: a role panel, a partner panel that exists only when the player has a partner and starts
 * hidden, and a side menu. The role and partner panels each spawn a rotatable 3D actor plus
 * equipment icons, with glow effects kept in mEquipmentFx. Menu presses flow through OnMenu, which
 * switches between the two panels or sends friend, chat, guild or challenge requests.
 * BeforeDestoryUI and OnDestoryUI release the spawned actors and effects.
 */
using System;
using System.Collections.Generic;
using CYDATO;
using UnityEngine;
using static SCommon;

public class UIRoleDetail : UISingleton<UIRoleDetail>
{

    /// <summary>
    /// Source of every name, level, equipment slot, partner and relation value shown in the panels.
    /// </summary>
    public EPlayer mPlayer = null;//该玩家

    GameObject mRootObj = null;
    FUIPanel mRolePanel = null;
    FUIPanel mPartnerPanel = null;
    FUIPanel mMenuPanel = null;

    FUIButton[] mEquipmentButton = new FUIButton[6];
    /// <summary>
    /// Written by OnItemSelect from the item's package slot; no other method reads it.
    /// </summary>
    int mEquipIndex = -1;
    FUIButton[] mMenuButton = new FUIButton[6];
    /// <summary>
    /// Index of the highlighted menu button; it stays -1 until the first OnMenu.
    /// </summary>
    int mMenuIndex = -1;

    /// <summary>
    /// Rows are picked by the player's relation value cast to int, so that value must be 0, 1 or 2.
    /// Columns 0 to 5 label the six menu buttons and column 6 is the trailing text label. Rows 0
    /// and 1 differ only at column 1; row 2 differs from row 0 at columns 5 and 6.
    /// </summary>
    string[ ,] mText = new string [ 3, 7]{
                {LSingleton<MCsv>.Instance.Str("Challenge"),LSingleton<MCsv>.Instance.Str("RoleDetailText1"),LSingleton<MCsv>.Instance.Str("RoleDetailText3"),LSingleton<MCsv>.Instance.Str("RoleDetailText4"),LSingleton<MCsv>.Instance.Str("RoleDetailText5"),LSingleton<MCsv>.Instance.Str("RoleDetailText6"),LSingleton<MCsv>.Instance.Str("RoleDetailText8")},
                {LSingleton<MCsv>.Instance.Str("Challenge"),LSingleton<MCsv>.Instance.Str("RoleDetailText2"),LSingleton<MCsv>.Instance.Str("RoleDetailText3"),LSingleton<MCsv>.Instance.Str("RoleDetailText4"),LSingleton<MCsv>.Instance.Str("RoleDetailText5"),LSingleton<MCsv>.Instance.Str("RoleDetailText6"),LSingleton<MCsv>.Instance.Str("RoleDetailText9")},
                {LSingleton<MCsv>.Instance.Str("Challenge"),LSingleton<MCsv>.Instance.Str("RoleDetailText1"),LSingleton<MCsv>.Instance.Str("RoleDetailText3"),LSingleton<MCsv>.Instance.Str("RoleDetailText4"),LSingleton<MCsv>.Instance.Str("RoleDetailText5"),LSingleton<MCsv>.Instance.Str("RoleDetailText7"),LSingleton<MCsv>.Instance.Str("RoleDetailText10")},
               };
    public enum Menu
    {
        Unknow,
        Follow,
        CancelFollow,
        PartnerDetail,
        Private,
        Invite,
        BlackJoin,
        BlackRemove,
        Challenge,
    }
    /// <summary>
    /// Boxed as the event argument of each menu button, so OnMenu knows both the action and which
    /// button to highlight.
    /// </summary>
    public struct MenuArgs
    {
        public Menu menu;
        public int  index;
        public MenuArgs(Menu m,int  idx)
        {
            this.menu = m;
            this.index = idx;
        }
    }
    /// <summary>
    /// Same row indexing as mText, with one action per button column; row 1 swaps Follow for
    /// CancelFollow and row 2 swaps BlackJoin for BlackRemove.
    /// </summary>
    Menu[ ,] mMenuType = new Menu[3,6]{
                { Menu.Challenge, Menu.Follow,Menu.PartnerDetail,Menu.Private,Menu.Invite,Menu.BlackJoin},
                { Menu.Challenge,Menu.CancelFollow,Menu.PartnerDetail,Menu.Private,Menu.Invite,Menu.BlackJoin},
                { Menu.Challenge, Menu.Follow,Menu.PartnerDetail,Menu.Private,Menu.Invite,Menu.BlackRemove},
               };

    private void OnQuit(object obj, object args, object backargs)
    {
        // Quit acts only when the OnPress boolean is false, the opposite test from OnItemSelect
        // and OnMenu.
        if ((bool)backargs)
            return;
        DestoryUI();
    }

    private void OnReturn(object obj, object args, object backargs)
    {
        if ((bool)backargs)
            return;
        // Partner's close button only switches back to the role view; the popup stays open.
        mPartnerPanel.Active = false;
        mRolePanel.Active = true;
    }

    protected override void OnCreateUI()
    {
        mRootObj = FUITool.AddEmptyObject(this.Center, "root");
        CreateRolePanel();
        CreatePartnerPanel();
        // Buttons and the trailing label both take their row from the player's current relation.
        CreateMenuPanel(mPlayer.relative); 
        // CreatePartnerPanel leaves the field null when there is no partner, hence the check.
        if (mPartnerPanel != null)
            mPartnerPanel.Active = false;
    }

    EActor mActorRole = null;
    EActor mActorPartner = null;

    AssetHandler mFxAssert = null;
    /// <summary>
    /// Shared by the role and partner panels; every effect handle added here is despawned in one
    /// batch by BeforeDestoryUI.
    /// </summary>
    public List<AssetHandler> mEquipmentFx = new List<AssetHandler>();

    private void CreateRolePanel()
    {
        mRolePanel = new FUIPanel(mRootObj,"role", 5015);
        mRolePanel.LocalScal = new Vector3(645,  590);
        mRolePanel.AddCollider();

        FUIButton quit = new FUIButton(mRolePanel.GameObj, 3222, "");
        quit.LocalPosition = new Vector3(290, 255);
        quit.AddEvent(FEventType.OnPress, this.OnQuit);

        // Nickname on the left, then a sprite and the force value on the right of the header row.
        new FUILabel(mRolePanel.GameObj, mPlayer.nick, 11111513, new FVector2(-260, 215), UIWidget.Pivot.Center);
        FUISprite laFUISprite = FUISprite.Create(mRolePanel.GameObj, 1052, new FVector2(150, 213), UIWidget.Pivot.TopLeft);
        laFUISprite.LocalScal = new Vector3(40, 30);
        new FUILabel(mRolePanel.GameObj, mPlayer.force.ToString(), 11111513, new FVector2(175, 215), UIWidget.Pivot.Center);

        FUIPanel stagePanel = new FUIPanel(mRolePanel.GameObj, "stagePanel", 9053);
        stagePanel.LocalPosition = new Vector3(0, 10);
        stagePanel.AddCollider();
        // Drag events on this stage rotate the role actor through OnDarg.
        stagePanel.AddEvent(FEventType.OnDrag, OnDarg);
        FUISprite.Create(stagePanel.GameObj, 3100, new FVector2(-115, 160), UIWidget.Pivot.TopLeft);
        new FUILabel(stagePanel.GameObj, mPlayer.level.ToString(), 11181610, new FVector2(-115, 160), UIWidget.Pivot.TopLeft);

        // Despawning any earlier actor first keeps a rebuild of the panel from leaving an orphaned
        // model in the scene.
        if (mActorRole != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mActorRole);
            mActorRole = null;
        }
        mActorRole = new EActor(mPlayer);
        AssetManager<ActorManager>.Instance.UISpawn(mActorRole, mRolePanel.transform);

        // Placeholder icons for empty slots, indexed like the slots, so MPackage.equipmentMaxSize
        // must not exceed 6, the size of this array and mEquipmentButton.
        int[] typeIdList = new int[6] { 6012, 6013, 6014, 6015, 6017, 6018 };
        Vector3 pos = new Vector3(-215, 140);
        for (int i = 0; i < MPackage.equipmentMaxSize; ++i)
        {
            EItem item = null;
            // Equipment is keyed by package slot 3001 + i; a missing key shows the placeholder.
            if (mPlayer.equipments.TryGetValue(3001 + i,out item))
            {
                ECsvItem cvsItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
                int color = cvsItem.color;
                // The frame sprite is indexed by color - 1, so item colors start at 1.
                int xiangkuang = UIBaseSystem.EQUIPMENT_BOTTOM[color-1];

                mEquipmentButton[i] = new FUIButton(mRolePanel.GameObj, xiangkuang, cvsItem.icon, "");
                mEquipmentButton[i].AddEvent(FEventType.OnPress, OnItemSelect, item);

                // Only colors 3 and up can glow, with the effect id taken from EQUIPMENT_FX[color
                // - 3] and parented to the button.
                if (color >= 3)
                {
                    if (item.IsShowFx())
                    {
                        AssetHandler asshandler = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)UIBaseSystem.EQUIPMENT_FX[color - 3], new Vector3(0, 0, -20), Vector3.zero, mEquipmentButton[i].GameObj.transform, null, null, null, null, true);
                        mEquipmentFx.Add(asshandler);
                    }
                }

            }
            else
                mEquipmentButton[i] = new FUIButton(mRolePanel.GameObj, typeIdList[i], "");
            mEquipmentButton[i].LocalPosition = pos;

            // Lays the slots out in two columns 430 apart with rows 135 apart: i=0 at (-215,140),
            // i=1 at (215,140), i=2 at (-215,5), i=3 at (215,5), and so on.
            if ((i + 1) % 2 == 0)
                pos = new Vector3(-215, 140 - ((i + 1) / 2) * 135);
            else
                pos = pos + new Vector3(430, 0);
        }

        //Vip勋章
        FUIButton lvipbadge;
        // Level 0 gets a placeholder badge tinted cyan; any higher level picks its sprite from
        // VIPBADGE[level - 1] and gets effect 62, whose handle is kept in mFxAssert for
        // OnDestoryUI.
        if (mPlayer.vipbadgeLv == 0)
        {
            lvipbadge = new FUIButton(mRolePanel.GameObj, 6050, 6051, "");
            lvipbadge.LocalPosition = new Vector3(-220, -230);

            lvipbadge.BackSprite.Color = new Color(0, 1, 1);
            lvipbadge.MiddleSprite.Color = new Color(0, 1, 1);

            lvipbadge.AddEvent(FEventType.OnClick, OnVipBadgeClick, mPlayer.vipbadgeLv);
        }
        else
        {
            lvipbadge = new FUIButton(mRolePanel.GameObj, 6050, UIBaseSystem.VIPBADGE[(mPlayer.vipbadgeLv - 1)], "");
            lvipbadge.BackSprite.Active = false;
            lvipbadge.LocalPosition = new Vector3(-220, -230);
            mFxAssert = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)62, new Vector3(0, 0, -3), Vector3.zero, lvipbadge.transform, null, null, null, null, true);
            lvipbadge.AddEvent(FEventType.OnClick, OnVipBadgeClick, mPlayer.vipbadgeLv);
        }

        //生成关卡奖励
        Vector3 vec = new Vector3(207, -230);
        // Draws four reward buttons for STAGE_REWARD values 1 to 4, each 72 to the right of the
        // last (x = 207, 279, 351, 423).
        for (int i = 1; i < 5; ++i)
        {
            int bg = 6039;
            if (i == 2)
                bg = 6030;
            else if (i == 3)
                bg = 6040;
            else if (i == 4)
                bg = 6041;

            // Parented to the panel's center anchor rather than its GameObject, unlike the other
            // widgets.
            FUIButton kill = new FUIButton(mRolePanel.GetAnchor(UIWidget.Pivot.Center), bg, "");
            kill.LocalPosition = vec;
            uint hasPass = 0;
            // A missing or zero entry means not passed and gets a looping gray tween. Otherwise
            // only the last two digits are shown, e.g. 1234 % 100 displays "34".
            if (mPlayer.stageReward.TryGetValue((STAGE_REWARD)i, out hasPass) && hasPass != 0)
            {
                UIFontSprite lUIFontSprite = new UIFontSprite(kill.GameObj, (hasPass % 100).ToString(), EFontSpriteStyle.Vip, EFrontSprite.None, 0.0f);
                lUIFontSprite.SetVector2Pos(15,-15);
            }
            else
            {               
                kill.TweenColor(Color.gray, 0.3f, 0f, null, null, UITweener.Style.Loop);
            }
            vec += new Vector3(72, 0);
        }
    }

    void OnVipBadgeClick(object ReceiveObj, object Arguments,object backArg)
    {
        FUIButton btn = ReceiveObj as FUIButton;
        FUITool.UIAnimation(btn.transform, 47);
        // Unboxing needs the boxed argument to be exactly a uint, so vipbadgeLv's type must match
        // or the cast throws.
        uint vipBadgeLv = (uint)Arguments;
        UIVipBadgeOther.Instance.Show(vipBadgeLv);
    }
    private void CreatePartnerPanel()
    {
        // With no partner nothing is built, and the PartnerDetail menu shows an error instead of
        // switching.
        if (mPlayer.partner == null)
            return;
        mPartnerPanel = new FUIPanel(mRootObj,"partner", 5015);
        mPartnerPanel.LocalScal = new Vector3(628, 640);
        mPartnerPanel.LocalPosition = new Vector3(8, 35);
        mPartnerPanel.AddCollider();

        FUIButton quit = new FUIButton(mPartnerPanel.GameObj, 3223, "");
        quit.LocalPosition = new Vector3(279, 279);
        quit.AddEvent(FEventType.OnPress, this.OnReturn);

        // The partner's display name comes from the experience-level table row for its level.
        ECsvExpLvl cvsExpLv = LSingleton<MCsv>.Instance.Get<ECsvExpLvl>(mPlayer.partner.level);
        string partner = LSingleton<MCsv>.Instance.Str("partner");
        FUIPanel name = new FUIPanel(mPartnerPanel.GameObj, "name", 3059);
        name.LocalPosition = new Vector3(0, 230);
        new FUILabel(name.GameObj, partner + " " + cvsExpLv.aide_name, 11102315, new FVector2(0, 0), UIWidget.Pivot.TopLeft);
        
        //伙伴模型
        FUIPanel stagePanel = new FUIPanel(this.mPartnerPanel.GameObj, "stagePanel", 9053);
        stagePanel.LocalScal = new Vector3(350, 319);
        stagePanel.LocalPosition = new Vector3(0, -35);
        stagePanel.AddCollider();
        // Drag events on this stage rotate the partner actor through OnDargPartner.
        stagePanel.AddEvent(FEventType.OnDrag, OnDargPartner);

        if (mActorPartner != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mActorPartner);
            mActorPartner = null;
        }
        mActorPartner = new EActor(mPlayer.partner.actorId, false);
        AssetManager<ActorManager>.Instance.UISpawn(mActorPartner, this.mPartnerPanel.transform, new Vector2(0, -150));

        //力量
        FUIPanel combat = new FUIPanel(mPartnerPanel.GameObj, "combat", 2064);
        combat.LocalScal = new Vector3(275, 40);
        combat.LocalPosition = new Vector3(53, -165);
        FUISprite laFUISprite = FUISprite.Create(combat.GameObj, 1052, new FVector2(-80, 0), UIWidget.Pivot.TopLeft);
        LUtil.UseVariable(laFUISprite);
        UIFontSprite combatNum = new UIFontSprite(combat.GameObj, mPlayer.partner.combat.ToString(), EFontSpriteStyle.Hurt); ;
        combatNum.transform.localPosition = new Vector3(-28, 0);

        Vector3 wea_pos = new Vector3(-207, 80);
        // Weapons fill a 2×2 grid: (-207,80), (207,80), (-207,-100), (207,-100). The loop stops at
        // the first empty entry.
        for (int i = 0; i < 4; ++i)
        {
            EItem item = mPlayer.partner.weapons[i];
            FUIButton weapon = null;

            if(item == null)
                break;                                          // partner.weapons中，weapon type id从小到大，所以 null 之后的都不会有

            ECsvItem cvsItem = LSingleton<MCsv>.Instance.Get<ECsvItem>((uint)item.typeId);
            int iconId = cvsItem.icon;
            int color = cvsItem.color;

            // Frame and glow follow the same color rules as the role panel's equipment.
            weapon = new FUIButton(this.mPartnerPanel.GameObj, UIBaseSystem.EQUIPMENT_BOTTOM[color - 1], iconId, string.Empty);
            weapon.AddEvent(FEventType.OnPress, OnItemSelect, item);

            if (color >= 3)
            {
                if (item.IsShowFx())
                {
                    AssetHandler asshandler = AssetManager<FxManager>.Instance.ReqEasySpawn((uint)UIBaseSystem.EQUIPMENT_FX[color - 3], new Vector3(0, 0, -20), Vector3.zero, weapon.GameObj.transform, null, null, null, null, true);
                    mEquipmentFx.Add(asshandler);
                }
            }

            weapon.LocalPosition = wea_pos;
            
            if ((i + 1) % 2 == 0)
                wea_pos = new Vector3(-207, -100);
            else
                wea_pos = wea_pos + new Vector3(414, 0);
        }

        // The first slot uses one caption and the other three share a second one.
        string[] str = new string[4] { LSingleton<MCsv>.Instance.Str("PartnerHerosoul9"), LSingleton<MCsv>.Instance.Str("PartnerHerosoul10"), LSingleton<MCsv>.Instance.Str("PartnerHerosoul10"), LSingleton<MCsv>.Instance.Str("PartnerHerosoul10") };
        
        Vector3 pos = new Vector3(-150, -227);
        // Four soul slots, 106 apart from x = -150. A pos of -1 draws one style of empty slot, 0
        // draws another with an extra front sprite hidden, and any other value draws the soul's
        // own icon and opens a tip on click.
        for (int i = 0; i < 4; ++i)
        {
            FUIButton soul = null;
            int index = mPlayer.partner.mSouls[i].pos;
            LUtil.Log("soul!! i = " + i + ", index = " + index);
            if (index == -1)
            {
                soul = new FUIButton(mPartnerPanel.GameObj, 9050, 9081, "");
                soul.LocalScal = new Vector3(70, 70);
                soul.BackSprite.Active = false;
                soul.BackSprite.LocalScal = new Vector3(75, 95);
            }
            else if(index == 0)
            {
                soul = new FUIButton(mPartnerPanel.GameObj, 9050, 9085, 9052, "");
                soul.LocalScal = new Vector3(70, 70);
                soul.BackSprite.Active = false;
                soul.FrontSprite.Active = false;
                soul.BackSprite.LocalScal = new Vector3(75, 95);
                soul.MiddleSprite.LocalScal = new Vector3(70, 70);
            }
            else
            {
                soul = new FUIButton(mPartnerPanel.GameObj, 9050, mPlayer.partner.mSouls[i].icon, 9052, "");
                soul.LocalScal = new Vector3(70, 70);
                soul.BackSprite.Active = false;
                soul.FrontSprite.Active = false;
                soul.BackSprite.LocalScal = new Vector3(75, 95);
            }
            new FUILabel(soul.GameObj, str[i], 10102315, new FVector2(0, -56), UIWidget.Pivot.TopLeft);
            soul.LocalPosition = pos;

            // Only the first slot shows its back sprite.
            if (i == 0)
                soul.BackSprite.Active = true;
            if (index != -1 && index != 0)
                soul.AddEvent(FEventType.OnClick, OnHerosoulTip, i);

            pos = pos + new Vector3(106, 0);
        }
    }

    public void OnHerosoulTip(object obj, object args, object backargs)
    {
        int index = (int)args;
        UIHerosoulTips.Instance.ShowWithSoul(mPlayer.partner.mSouls[index], 0);
    }

    private void CreateMenuPanel(SCommon.Relative relative)
    {
        mMenuPanel = new FUIPanel(mRootObj, "menuPanel", 5011);
        mMenuPanel.LocalScal = new Vector3(220, 490);
        mMenuPanel.LocalPosition = new Vector3(415, -16);
        mMenuPanel.AddCollider();

        // Buttons step down by 65 from y = 188 (188, 123, 58, -7, -72, -137); the text label at i
        // = 6 lands at -202 and ends the loop before any button work.
        float y_ = 188;
        for (int i = 0; i < 7; ++i)
        {
            if (i == 6)
            {
                // This label's row comes from mPlayer.relative, while the buttons use the relative
                // parameter.
                new FUILabel(mMenuPanel.GameObj, mText[(int)mPlayer.relative,i], 11101310, new FVector2(0, y_), UIWidget.Pivot.TopLeft);
                break;
            }
            else if (i == 3 && !LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Friend))
            {
                mMenuButton[i] = new FUIButton(mMenuPanel.GameObj, 3058, 10042, mText[(int)relative, i], 11102315);
                mMenuButton[i].Enable = false;
            }            
            else if(i==4)
            {
                mMenuButton[i] = new FUIButton(mMenuPanel.GameObj, 3058, 10042, mText[(int)relative, i], 11102315);
                // The invite button is enabled only when the guild allows inviting and the Union
                // function is open.
                if (LSingleton<MGuild>.Instance.CanInvite() && LSingleton<MTask>.Instance.FuncIsOpen(EFunction.Union))
                {
                    mMenuButton[i].Enable = true;
                }
                else
                {
                    mMenuButton[i].Enable = false;
                }
            }
            else
            {
                mMenuButton[i] = new FUIButton(mMenuPanel.GameObj, 3058, 10042, mText[(int)relative, i], 11102315);
            }
            mMenuButton[i].BackSprite.LocalScal = new Vector3(196, 62);
            mMenuButton[i].BackSprite.Type = UISprite.Type.Sliced;
            mMenuButton[i].MiddleSprite.LocalScal = new Vector3(196, 62);
            mMenuButton[i].MiddleSprite.Type = UISprite.Type.Sliced;
            mMenuButton[i].MiddleSprite.Active = false;
            mMenuButton[i].LocalPosition = new Vector3(0, y_);
            // Collider is narrowed to 185×60 and shifted 5 left, keeping its z center.
            mMenuButton[i].BoxCollider.size = new Vector3(185, 60, 0);
            mMenuButton[i].BoxCollider.center = new Vector3(-5, 0, mMenuButton[i].BoxCollider.center.z);
            mMenuButton[i].AddEvent(FEventType.OnPress, OnMenu,new MenuArgs(mMenuType[(int)relative,i],i));
            y_ -= 65;
        }
    }
    /// <summary>
    /// Rebuilds the menu for a new relation, e.g. after a follow or blacklist change, and does
    /// nothing if the UI was never built.
    /// </summary>
    public void RefreshMenu(SCommon.Relative relative)
    {
        if (mRootObj == null)
            return;
        if(mMenuPanel != null)
            GameObject.DestroyImmediate(mMenuPanel.GameObj);
        CreateMenuPanel(relative);
        // Re-highlights the last pressed button; this needs mMenuIndex to have been set by OnMenu,
        // since indexing with -1 throws.
        mMenuButton[mMenuIndex].MiddleSprite.Active = true;
    }

    private void OnItemSelect(object obj, object args, object backargs)
    {
        // Acts only when the OnPress boolean is true.
        if (!(bool)backargs)
            return;
        EItem item = (EItem)args;
        // Converts the package slot back to a zero-based index, e.g. packageId 3003 gives 2.
        mEquipIndex = item.packageId - 3001;
        LUtil.UseVariable(mEquipIndex);
        UIEquipmentTips.Instance.mItem = item;
        // Opens the shared equipment tip popup for this item, with mFlag false.
        UIEquipmentTips.Instance.mFlag = false;
        UIEquipmentTips.Instance.CreateUI();
    }

    private void OnMenu(object obj, object args, object backargs)
    {
        if (!(bool)backargs)
            return;
        MenuArgs _args = (MenuArgs)args;
        // Moves the highlight: the previous button's middle sprite is hidden before the new one is
        // shown.
        if (mMenuIndex != -1)
        {
            mMenuButton[mMenuIndex].MiddleSprite.Active = false;
        }
        mMenuIndex = _args.index;
        mMenuButton[mMenuIndex].MiddleSprite.Active = true;
        switch (_args.menu)
        {
            // Friend and blacklist actions send their request and return to the role view; the
            // menu itself is rebuilt only if something calls RefreshMenu.
            case Menu.Follow:
                LSingleton<CFriend>.Instance.JoinFriend(mPlayer.id);
                if (mPartnerPanel != null)
                    mPartnerPanel.Active = false;
                mRolePanel.Active = true;
                break;
            case Menu.CancelFollow:
                LSingleton<CFriend>.Instance.RemoveFriend(mPlayer.id);
                if (mPartnerPanel != null)
                    mPartnerPanel.Active = false;
                mRolePanel.Active = true;
                break;
            case Menu.PartnerDetail:
                if (mPlayer.partner == null)
                {
                    LSingleton<UIErrorTips>.Instance.CreateMessageWindow(LSingleton<MCsv>.Instance.Str("RoleDetailText11"), true, 1.5f);
                    break;
                }
                if (mPartnerPanel != null)
                    mPartnerPanel.Active = true;
                mRolePanel.Active = false;
                break;
            case Menu.Private:            
                LSingleton<CChat>.Instance.TalkTo(mPlayer.id, mPlayer.nick, mPlayer.vipbadgeLv);
            	break;
            // Sends a guild invite for the player id cast to int, then closes the popup.
            case Menu.Invite:
                LSingleton<CGuild>.Instance.SendMemOp(OP_GUILD_MEM_TYPE.OP_GUILD_MEM_TYPE_INVITE, (int)mPlayer.id, 0);
                DestoryUI();
                break;
            case Menu.BlackJoin:
                LSingleton<CFriend>.Instance.JoinBlack(mPlayer.id);
                if (mPartnerPanel != null)
                    mPartnerPanel.Active = false;
                mRolePanel.Active = true;
                break;
            case Menu.BlackRemove:
                LSingleton<CFriend>.Instance.RemoveBlack(mPlayer.id);
                if (mPartnerPanel != null)
                    mPartnerPanel.Active = false;
                mRolePanel.Active = true;
                break;
            // Checks run in order: target offline, own level below 15, target level below 15,
            // challenge cooldown, then challenging oneself. Each failure shows its message only
            // when the table string is non-empty. Only when all pass is the request sent and the
            // popup closed.
            case Menu.Challenge:
                String strTemp;
                if (mPlayer.online == 0)
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret2");
                    if(!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f); 
                    }                  
                }
                else if (LSingleton<MRole>.Instance.eRole.level < 15)
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret5");
                    if(!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f);
                    }                    
                }
                else if (mPlayer.level < 15)
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret8");
                    if(!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f);
                    }                    
                }
                else if (LSingleton<CFriend>.Instance.ChallengeCD())
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret6");
                    if(!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f);
                    }                    
                } 
                else if(mPlayer.id == LSingleton<MRole>.Instance.eRole.id)
                {
                    strTemp = LSingleton<MCsv>.Instance.Str("Challenge_Ret7");
                    if(!string.IsNullOrEmpty(strTemp))
                    {
                        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(strTemp, true, 1.5f);
                    }                    
                }
                else
                {
                    LSingleton<CFriend>.Instance.ReqAskChallenge(mPlayer.id);                    
                    DestoryUI();
                }
                break;
        }
    }

    /// <summary>
    /// Releases the VIP badge effect and drops the panel references; actors and equipment effects
    /// are handled in BeforeDestoryUI.
    /// </summary>
    protected override void OnDestoryUI()
    {
        if (mFxAssert != null)
        {
            AssetManager<FxManager>.Instance.ReqDespawn(mFxAssert);
        }

        mRolePanel = null;
        mPartnerPanel = null;
        mMenuPanel = null;
    }
    protected override void BeforeDestoryUI()
    {
        if(mActorRole != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mActorRole);
            mActorRole = null;
        }
        if(mActorPartner != null)
        {
            AssetManager<ActorManager>.Instance.ReqDespawn(mActorPartner);
            mActorPartner = null;
        }
        // Despawns every equipment glow from both panels at once, and clearing the list keeps
        // handles from being despawned twice on a later rebuild.
        AssetManager<FxManager>.Instance.ReqDespawnArray(mEquipmentFx.ToArray());
        mEquipmentFx.Clear();
    }

    void OnDarg(object obj, object arg,object d)
    {
        // The drag argument is unboxed as a Vector2 delta, and only its x part is used.
        Vector2 v2 = (Vector2)d;
        if(mActorRole != null && mActorRole.xform != null)
        {
            // Rotates the actor about its local up axis by the negated horizontal drag.
            mActorRole.xform.Rotate(Vector3.up, -v2.x);
        }
    }

    void OnDargPartner(object obj, object arg, object d)
    {
        // Same rotation rule as OnDarg, applied to the partner actor.
        Vector2 v2 = (Vector2)d;
        if (mActorPartner != null && mActorPartner.xform != null)
        {
            mActorPartner.xform.Rotate(Vector3.up, -v2.x);
        }
    }
}
