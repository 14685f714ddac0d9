/*
 * Builds and drives a six-day tournament bracket window. OnCreateUI hides the main UI, sends a day
 * request for day 0 and lays out the fixed widgets, including six day tabs read from the
 * ECsvWarFame rows 1 to 6. Each day response reaches RefDayInfo, which enables the reachable day
 * tabs, rewrites the title, and rebuilds the previous-title block and the paged match list through
 * RefLastTitle and RefDayFightTeam. Those methods share mDay, mCurrentpage and the widgets held in
 * mCache. The left and right page handlers slide pages between x = -5000, 0 and 5000. Match
 * buttons, tabs and the top buttons send further requests through CWarFame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDATO;
using SoulProtocol;





public class UIWarFame: CYDATO.UISingleton<UIWarFame>
{

    /// <summary>
    /// Holds the widgets that later refreshes must reach or destroy. It is created in OnCreateUI
    /// and dropped in OnDestoryUI, and the refresh methods return early while it is null.
    /// </summary>
    class CacheWidget
    {
        public FUIButton left_page_button = null;
        public FUIButton right_page_button = null;
        public FUIButton[] day_choose_buttons = null;
        public FUISprite day_choose_sprite = null;

        public GameObject last_title_info = null;
        public FUILabel title = null;
        public GameObject Fight_team_base = null;

        public GameObject[] page_base = null;
    }

    /// <summary>
    /// Null before OnCreateUI and after OnDestoryUI. RefDayInfo, RefLastTitle and RefDayFightTeam
    /// check it before touching any widget.
    /// </summary>
    CacheWidget mCache = null;
    /// <summary>
    /// The day currently shown, 1 to 6. A value of 0 means no day response has arrived yet, and
    /// RefDayInfo uses that to enable the day tabs only once.
    /// </summary>
    uint mDay = 0;
    /// <summary>
    /// Only created for day 6. It holds one WarFameShowRoleAndPartner per final-day page, and each
    /// must get BeforeDestoryUI before the list is dropped.
    /// </summary>
    List<WarFameShowRoleAndPartner> mRoleAndPartner = null;


    /// <summary>
    /// Draws one match card at pos under a page object. Role1's header sits top-left and role2's
    /// bottom-right; the winner gets a stamp and the other header loses its bottom sprite. The
    /// action button enters the match when state is 1 and opens the guess request otherwise. A null
    /// fight_team leaves only a disabled button.
    /// </summary>
    private void createFightTeam( GameObject parent, uint day, Vector3 pos, uint rank1, uint rank2, PWarFameFightTeam fight_team)
    {
        // The card panel is named after rank1, which is the team index passed in by
        // RefDayFightTeam.
        FUIPanel p = FUI.SpritePanelWidthId(parent, 5004, new FVector4(296,133,pos.x, pos.y));
        p.Name = rank1.ToString();
        FUI.SpriteWithId(p.GameObj, 10082, UIWidget.Pivot.TopLeft, new FVector4(0,0, 0, 0));
        FUI.SpriteWithId(p.GameObj, 5007, UIWidget.Pivot.TopLeft, new FVector4(310,37,0, 63));

        // The shared action button; its label and handler are picked from fight_team.state below.
        FUIButton button = FUI.OneSpriteButtonWidthId(p.GameObj, 3072, new FVector4(134, 68, 0, -102));

        if (fight_team != null)
        {
            if (fight_team.role1 != null)
            {
                FUIButton button_header = FUI.OneSpriteButtonWidthId(p.GameObj, MainSingleton<UIMain>.Instance.GetActorCsvIcon(fight_team.role1.tid), new FVector4(0, 0, -118, 42));
                // The portrait uses OnClick and passes { day, teamId }. OnToGuess therefore also
                // accepts a null press flag.
                button_header.AddEvent(FEventType.OnClick, OnToGuess, new uint[2] { day, fight_team.teamId });
                FUI.Label(p.GameObj, fight_team.role1.nick, 10102315, UIWidget.Pivot.Center, new FVector2(-70,42));
                // Winner stamp: sprite 2078 plus the "war_fame_18" text turned 45 degrees over
                // role1's corner.
                if (fight_team.winner == fight_team.role1.id)
                {
                    FUI.SpriteWithId(p.GameObj, 2078, UIWidget.Pivot.TopLeft, new FVector4(54, 57, -130,50));
                    FUILabel label = FUI.Label(p.GameObj, LSingleton<MCsv>.Instance.Str("war_fame_18"), 10101415, UIWidget.Pivot.TopLeft, new FVector2(-136, 56));
                    label.transform.localRotation = Quaternion.Euler(0,0,45);
                }
                else
                if (fight_team.role2 != null && fight_team.winner == fight_team.role2.id)
                {
                    // Role2 won, so role1's header loses its bottom sprite. When winner matches
                    // neither id, both headers keep theirs.
                    button_header.BottomSprite.Enable = false;
                }
            }

            // Mirrors the role1 block with positions flipped to the bottom-right. The stamp goes
            // at (109, -34).
            if (fight_team.role2 != null)
            {
                FUIButton button_header = FUI.OneSpriteButtonWidthId(p.GameObj, MainSingleton<UIMain>.Instance.GetActorCsvIcon(fight_team.role2.tid), new FVector4(0, 0, 118, -42));
                button_header.AddEvent(FEventType.OnClick, OnToGuess, new uint[2] { day, fight_team.teamId });
                FUI.Label(p.GameObj, fight_team.role2.nick, 10102315, UIWidget.Pivot.Right, new FVector2(70,-42));
                if (fight_team.winner == fight_team.role2.id)
                {
                    FUI.SpriteWithId(p.GameObj, 2078, UIWidget.Pivot.TopLeft, new FVector4(54, 57, 109, -34));
                    FUILabel label = FUI.Label(p.GameObj, LSingleton<MCsv>.Instance.Str("war_fame_18"), 10101415, UIWidget.Pivot.TopLeft, new FVector2(102, -26));
                    label.transform.localRotation = Quaternion.Euler(0,0,45);
                }
                else
                if (fight_team.role1 != null && fight_team.winner == fight_team.role1.id)
                {
                    button_header.BottomSprite.Enable = false;
                }
            }

            // State 1 gives an enter button. Any other state gives a guess button that carries the
            // day and team id.
            if (fight_team.state == 1)
            {
                FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_8"), 11102315);
                button.AddEvent(FEventType.OnPress, OnToEnter);
            }
            else
            {
                FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_6"), 11102315);
                button.AddEvent(FEventType.OnPress, OnToGuess, new uint[2] { day, fight_team.teamId });
            }
        }
        else
        {
            // No team data for this slot: the button gets the guess label but is disabled.
            FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_6"), 11102315);
            button.Enable = false;
        }
    }

    /// <summary>
    /// Runs before teardown. It releases any final-day role displays, resets mDay, and gives the
    /// main UI back its active state, which OnCreateUI switched off.
    /// </summary>
    protected override void BeforeDestoryUI()
    {
        mDay = 0;
        if (mRoleAndPartner != null)
        {
            foreach(WarFameShowRoleAndPartner s in mRoleAndPartner)
            {
                s.BeforeDestoryUI();
            }
            mRoleAndPartner = null;
        }

        MainSingleton<UIMain>.Instance.RealActive = true;
    }

    /// <summary>
    /// Clears every cached reference and the page index, so a later OnCreateUI starts from a blank
    /// state.
    /// </summary>
    protected override void OnDestoryUI()
    {
        mCache = null;
        mDay = 0;
        mRoleAndPartner = null;
        mCurrentpage = 0;
    }

    /// <summary>
    /// Sends the first day request before building widgets. The refresh methods return early while
    /// WindowParent or mCache is null. Every day tab and both paging buttons start disabled until
    /// RefDayInfo runs.
    /// </summary>
    protected override void OnCreateUI()
    {
        MainSingleton<UIMain>.Instance.RealActive = false;

        mDay = 0;
        // Day 0 is sent. mDay stays 0 until the first RefDayInfo, which is how RefDayInfo tells
        // the first response apart.
        LSingleton<CWarFame>.Instance.WarFameDayReq(0);


        mCache = new CacheWidget();

        FUI.SpriteWithId(Center, 5009, UIWidget.Pivot.TopLeft, new FVector4(1280, 720, 0, 0));
        FUIButton close_button = FUI.OneSpriteButtonWidthId(Center, 3222, new FVector4(0, 0, 608, 318));
        // The close icon gets an 80x80 touch area. The tips and paging buttons below are widened
        // the same way.
        close_button.BoxCollider.size = new Vector3(80, 80, 0);
        close_button.AddEvent(FEventType.OnPress, OnClose);

        mCache.title = FUI.Label(WindowParent, LSingleton<MCsv>.Instance.Str("war_fame"), 12102315, UIWidget.Pivot.TopLeft, new FVector2(0, 320));

        FUIButton tips_button = FUI.OneSpriteButtonWidthId(Center, 3224, new FVector4(0, 0, -605, 317));
        tips_button.BoxCollider.size = new Vector3(90, 90, 0);
        tips_button.AddEvent(FEventType.OnPress, OnTips);

        FUI.SpriteWithId(Center, 3059, UIWidget.Pivot.TopLeft, new FVector4(500, 90, -335, 226));
        FUI.SpriteWithId(Center, 9050, UIWidget.Pivot.TopLeft, new FVector4(75, 98, -390, 228));
        FUI.Label(Center, LSingleton<MCsv>.Instance.Str("war_fame_1"), 11101415, UIWidget.Pivot.Center, new FVector2(-540, 226));

        FUIButton button = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(158, 68, 115, 222));
        FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_2"), 11102315);
        button.AddEvent(FEventType.OnPress, OnBefore);

        FUIButton reward_button = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(158, 68, 295, 222));
        FUI.AddLabelToButton(reward_button, LSingleton<MCsv>.Instance.Str("war_fame_3"), 11102315);
		reward_button.AddEvent(FEventType.OnPress, OnReward);
        // Registers the reward button with CTip for the war_fame tip type, using the offset (66,
        // 28) and sprite 3060.
        LSingleton<CTip>.Instance.Map(EN_TIP_TYPE.war_fame, reward_button, 66, 28, 3060);

        FUIButton report_button = FUI.OneSpriteButtonWidthId(Center, 3072, new FVector4(158, 68, 475, 222));
        FUI.AddLabelToButton(report_button, LSingleton<MCsv>.Instance.Str("war_fame_4"), 11102315);
        report_button.AddEvent(FEventType.OnPress, OnReport);

        mCache.left_page_button = FUI.OneSpriteButtonWidthId(Center, 3062, new FVector4(0, 0, -605, 0));
        mCache.left_page_button.BoxCollider.size = new Vector3(60,80, 0);
        mCache.left_page_button.AddEvent(FEventType.OnPress, OnLeftPage);
        // The paging buttons stay off here. RefDayFightTeam enables them once it knows the page
        // count.
        mCache.left_page_button.Enable = false;

        mCache.right_page_button = FUI.OneSpriteButtonWidthId(Center, 3063, new FVector4(0, 0, 605, 0));
        mCache.right_page_button.BoxCollider.size = new Vector3(60,80, 0);
        mCache.right_page_button.AddEvent(FEventType.OnPress, OnRightPage);
        mCache.right_page_button.Enable = false;

        // Geometry for the first tab: 130x70 at x -460, y -293. Each later tab is 184 to the
        // right, so the tabs sit at -460, -276, -92, 92, 276 and 460.
        FVector4 rect = new FVector4(130, 70, -460, -293);
        Dictionary<uint, ECsvBase> dict = LSingleton<MCsv>.Instance.GetDict<ECsvWarFame>();

        mCache.day_choose_buttons = new FUIButton[6];
        // CSV ids 1 to 6 map to array slots 0 to 5. Each button passes its id to OnChooseDay.
        for(uint id = 1; id < 7; id++)
        {
            ECsvBase outbase = null;
            if(dict != null && dict.TryGetValue(id, out outbase) && outbase != null)
            {
                ECsvWarFame csv_talent = (ECsvWarFame)outbase;
                mCache.day_choose_buttons[id-1] = FUI.OneSpriteButtonWidthId(Center, 5004, rect);
                mCache.day_choose_buttons[id-1].AddEvent(FEventType.OnClick, OnChooseDay, id);

                FUI.AddLabelToButton(mCache.day_choose_buttons[id-1], csv_talent.title, 11102315);

                // A divider goes halfway to the next tab after each of the first five tabs. The
                // first is at -460 + 92 = -368, then -184, 0, 184 and 368.
                if (id < 6)
                {
                    FUI.SpriteWithId(Center, 2072, UIWidget.Pivot.TopLeft, new FVector4(0, 0, rect.Z + 92, rect.W));
                    rect.Z += 184;
                }

                // Tabs stay disabled until RefDayInfo enables days 1 through today.
                mCache.day_choose_buttons[id-1].Enable = false;
            }
            else
            {
                // A missing or null CSV row stops the loop. Later array slots stay null and the
                // log names the missing id.
                LUtil.LogError("ECsvWarFame csv error!!!  " + id);
                return;
            }
        }
    }

    /// <summary>
    /// Applies a day response from the server. It sets mDay to day_info.today before the rebuild
    /// steps, because RefDayFightTeam picks its layout from mDay.
    /// </summary>
    public void RefDayInfo(PWarFameDayRsp day_info)
    {
        if (WindowParent == null || mCache == null) return;

        // Only the first response enables tabs. For example, with today = 3, slots 0, 1 and 2
        // (days 1 to 3) become clickable, and later responses leave the tabs unchanged.
        if (mDay == 0)
        {
            for (int i = 0; i < day_info.today; i++)
            {
                mCache.day_choose_buttons[i].Enable = true;
            }
        }

        mDay = day_info.today;
        // The title is the "di" string, then the period number between the "[10101715]" and "[-]"
        // tags, then the "period" and "war_fame" strings.
        mCache.title.text = LSingleton<MCsv>.Instance.Str("di") + "[10101715]"+ day_info.period + "[-]" + LSingleton<MCsv>.Instance.Str("period") + " " + LSingleton<MCsv>.Instance.Str("war_fame");

        RefLastTitle(day_info.last);
        // The highlight is moved to the tab of today from the response, which is also the day that
        // RefDayFightTeam lays out.
        doChooseDay(day_info.today);
        RefDayFightTeam(day_info.teams, day_info.title);
    }

    /// <summary>
    /// Rebuilds the previous-title block from scratch in a fresh "last title" container. With a
    /// null last it shows only the "war_fame_5" text.
    /// </summary>
    private void RefLastTitle(PWarFameRole last)
    {
        if (WindowParent == null || mCache == null) return;

        if (mCache.last_title_info != null)
        {
            // DestroyImmediate removes the old block at once, so it is already gone when the new
            // container is added under Center.
            GameObject.DestroyImmediate(mCache.last_title_info);
        }

        mCache.last_title_info = FUITool.AddEmptyObject(Center, "last title");

        if (last == null)
        {
            FUI.Label(mCache.last_title_info, LSingleton<MCsv>.Instance.Str("war_fame_5"), 11102315, UIWidget.Pivot.Center, new FVector2(-342, 226));
        }
        else
        {
            FUIButton button_header = FUI.OneSpriteButtonWidthId(mCache.last_title_info, MainSingleton<UIMain>.Instance.GetActorCsvIcon(last.tid), new FVector4(0, 0, -390, 226));
            // Clicking the portrait opens that role's details through OnClickRole.
            button_header.AddEvent(FEventType.OnClick, OnClickRole, last.id);

            FUI.Label(mCache.last_title_info, last.nick, 11102315, UIWidget.Pivot.Center, new FVector2(-342, 244));
            FUI.SpriteWithId(mCache.last_title_info, 1052, UIWidget.Pivot.TopLeft, new FVector4(0, 0, -314, 204));

            // The force value is drawn as a font-sprite number in the Hurt style next to sprite
            // 1052.
            UIFontSprite zhanli = new UIFontSprite(mCache.last_title_info, last.force.ToString(), EFontSpriteStyle.Hurt);
            zhanli.LocalPosition = new Vector3(-268, 204, 0);
        }
    }

    /// <summary>
    /// Rebuilds all match pages for mDay. It drops the old role displays and page objects, creates
    /// a fixed number of page objects, fills them with cards in team-id order, and finds the page
    /// with the local player. It then places each page at -5000, 0 or 5000 and sets the paging
    /// buttons.
    /// </summary>
    private void RefDayFightTeam(List<PWarFameFightTeam> fight_teams, PWarFameRole title)
    {
        Debug.Log("~~~~~~~~~" + fight_teams.Count);
        // The page index resets before the guard, so it returns to 0 even when the rebuild is
        // skipped.
        mCurrentpage = 0;

        if (WindowParent == null || mCache == null) return;


        // Final-day role displays from the previous rebuild are released before their parent pages
        // are destroyed.
        if (mRoleAndPartner != null)
        {
            foreach (WarFameShowRoleAndPartner s in mRoleAndPartner)
            {
                s.BeforeDestoryUI();
            }
            mRoleAndPartner = null;
        }


        if (mCache.Fight_team_base != null)
        {
            GameObject.DestroyImmediate(mCache.Fight_team_base);
        }

        mCache.Fight_team_base = FUITool.AddEmptyObject(Center, "fight_team base");


        uint max_team_num = 0;
        uint page_show_team_num = 0;
        // Bracket size per day: total teams, cards per page and page count. Day 1: 32 teams in 6
        // pages of 6, where 36 slots stop at team 32, so page 6 holds teams 31 and 32. Day 2: 16
        // teams in 3 pages of 6, the last holding 13 to 16. Day 3: 8 teams in 2 pages of 4. Day 4:
        // 4 teams on 1 page. Day 5: 2 teams on 1 page. Day 6: 2 pages of 1.
        switch (mDay)
        {
            case 1:
                max_team_num = 32;
                page_show_team_num = 6;
                mCache.page_base = new GameObject[6];
                break;
            case 2:
                max_team_num = 16;
                page_show_team_num = 6;
                mCache.page_base = new GameObject[3];
                break;
            case 3:
                max_team_num = 8;
                page_show_team_num = 4;
                mCache.page_base = new GameObject[2];
                break;
            case 4:
                max_team_num = 4;
                page_show_team_num = 4;
                mCache.page_base = new GameObject[1];
                break;
            case 5:
                max_team_num = 2;
                page_show_team_num = 2;
                mCache.page_base = new GameObject[1];
                break;
            case 6:
                max_team_num = 2;
                page_show_team_num = 1;
                mCache.page_base = new GameObject[2];
                // Only day 6 uses role-and-partner displays, so only it creates the list. Its
                // capacity 2 matches the two pages.
                mRoleAndPartner = new List<WarFameShowRoleAndPartner>(2);
                break;
            default:
                break;
        }

        // A 1-based team id shared across all pages, so the cards continue numbering from one page
        // to the next.
        uint index = 1;
        int page_num = mCache.page_base.Length;
        
        for (int p = 0; p < page_num; p++)
        {
            mCache.page_base[p] = FUITool.AddEmptyObject(mCache.Fight_team_base, p.ToString());
            // Pages with 4 cards get bracket lines: four short horizontal lines, one long centre
            // line and two vertical lines, plus sprite 1300 at the centre. Pages with 1 or 2 cards
            // get only the centre line and sprite, and 6-card pages get none.
            if (page_show_team_num == 4)
            {
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(125,10, -200, 96));
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(125,10, 200, 96));
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(260,10, 0, -8));
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(125,10, -200, -110));
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(125,10, 200, -110));

                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(10, 216, -133, -7));
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(10, 216, 133, -7));

                FUI.SpriteWithId(mCache.page_base[p], 1300, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -8));
            }
            else if( page_show_team_num == 2 || page_show_team_num == 1)
            {
                FUI.SpriteWithId(mCache.page_base[p], 5018, UIWidget.Pivot.TopLeft, new FVector4(260,10, 0, -8));
                FUI.SpriteWithId(mCache.page_base[p], 1300, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, -8));
            }

            Vector3 team_pos = new Vector3(0,0,0);
            for (int i = 0; i < page_show_team_num; i++)
            {
                // Before day 6, slots past the last team id stay empty, which leaves the last page
                // of day 1 or day 2 partly filled.
                if (mDay < 6 && index > max_team_num)
                {
                    break;
                }

                PWarFameFightTeam ft = null;
                // Linear search by teamId, so the order of fight_teams does not matter. A missing
                // id gives ft = null and a disabled card.
                foreach(PWarFameFightTeam fteam in fight_teams)
                {
                    if (fteam.teamId == index)
                    {
                        ft = fteam;
                        break;
                    }
                }

                // The local player's page becomes the start page. It is found by comparing both
                // role ids with MRole's eRole id. A match on page 0 leaves the default 0, so later
                // pages may still be checked.
                if (mCurrentpage == 0 && ft != null)
                {
                    if (ft.role1 != null)
                    {
                        if (ft.role1.id == LSingleton<MRole>.Instance.eRole.id)
                        {
                            mCurrentpage = p;
                        }
                    }
                    if (mCurrentpage == 0 && ft.role2 != null)
                    {
                        if (ft.role2.id == LSingleton<MRole>.Instance.eRole.id)
                        {
                            mCurrentpage = p;
                        }
                    }
                }

                if (mDay < 6)
                {
                    switch (page_show_team_num)
                    {
                        case 6:
                            // Six cards in two rows of three. For example, i = 4 gives x = -405 +
                            // 1*405 = 0 and y = -110 (second row).
                            team_pos.x = -405 + (i % 3) * 405;
                            team_pos.y = (i / 3) == 0 ? 96 : -110;
                            // The second number mirrors the first within max_team_num * 2. For
                            // example, on day 1, index 1 gives 64 and index 32 gives 33.
                            createFightTeam(mCache.page_base[p], mDay, team_pos, index, max_team_num * 2 - index + 1, ft);
                            break;
                        case 4:
                            // Four cards in a 2x2 grid at x = ±405 and y = 96 or -110. This
                            // matches the bracket lines drawn above.
                            team_pos.x = (i % 2) == 0 ?  -405 : 405;
                            team_pos.y = (i / 2) == 0 ? 96 : -110;
                            createFightTeam(mCache.page_base[p], mDay, team_pos, index, max_team_num * 2 - index + 1, ft);
                            break;
                        case 2:
                            team_pos.x = (i == 0) ? -273 : 273;
                            team_pos.y = -8;
                            createFightTeam(mCache.page_base[p], mDay, team_pos, index, max_team_num * 2 - index + 1, ft);
                            break;

                    }
                    index++;                    
                }
                else
                if (mDay == 6)
                {
                    // Only the first final-day page shows the "war_fame_7" heading, the 9050
                    // frame, and the title holder's portrait when title is not null.
                    if (p == 0)
                    {
                        FUI.Label(mCache.page_base[p], LSingleton<MCsv>.Instance.Str("war_fame_7"), 11101415, UIWidget.Pivot.TopLeft, new FVector2(0, 146));
                        FUI.SpriteWithId(mCache.page_base[p], 9050, UIWidget.Pivot.TopLeft, new FVector4(75,98,0, 80));

                        if (title != null)
                        {
                            FUIButton button_header = FUI.OneSpriteButtonWidthId(mCache.page_base[p], MainSingleton<UIMain>.Instance.GetActorCsvIcon(title.tid), new FVector4(0, 0, 0, 78));
                            button_header.AddEvent(FEventType.OnClick, OnClickRole, title.id);
                        }
                    }

                    // The final-day card is built inline rather than through createFightTeam. It
                    // has one action button plus a WarFameShowRoleAndPartner that shows both
                    // roles.
                    FUIButton button = FUI.OneSpriteButtonWidthId(mCache.page_base[p], 3072, new FVector4(134, 68, 0, -120));
                    if (ft != null)
                    {
                        mRoleAndPartner.Add(new WarFameShowRoleAndPartner(mCache.page_base[p], ft.role1, ft.role2));
                        if (ft.state == 1)
                        {
                            FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_8"), 11102315);
                            button.AddEvent(FEventType.OnPress, OnToEnter);
                        }
                        else
                        {
                            FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_6"), 11102315);
                            // Same rule as createFightTeam: state 1 enters, and any other state
                            // requests guess info for { mDay, teamId }.
                            button.AddEvent(FEventType.OnPress, OnToGuess, new uint[2]{mDay, ft.teamId});
                        }
                    }
                    else
                    {
                        FUI.AddLabelToButton(button, LSingleton<MCsv>.Instance.Str("war_fame_6"), 11102315);
                        button.Enable = false;
                    }
                    // After page 0 uses team id 1, the index is set to 3, so page 1 shows team id
                    // 3. Team id 2 is never looked up on day 6.
                    index = 3;
                }
            }
        }

        // Paging buttons follow the start page. Left is on when a page lies before it, right when
        // one lies after it. With a single page both stay off.
        if (mCurrentpage > 0)
        {
            mCache.left_page_button.Enable = true;
        }
        else
        {
            mCache.left_page_button.Enable = false;
        }

        if (mCurrentpage < (page_num - 1))
        {
            mCache.right_page_button.Enable = true;
        }
        else
        {
            mCache.right_page_button.Enable = false;
        }
        // Only the current page sits at the origin. Earlier pages are parked at x = -5000 and
        // later ones at x = 5000, and the paging handlers tween between these three spots.
        for (int p = 0; p < page_num; p++)
        {
            if (p < mCurrentpage)
                mCache.page_base[p].transform.localPosition =  new Vector3(-5000,0,0);
            else if (p > mCurrentpage)
                mCache.page_base[p].transform.localPosition =  new Vector3(5000,0,0);
            else
                mCache.page_base[p].transform.localPosition =  Vector3.zero;
        }
    }


    /// <summary>
    /// Asks the server for one day's bracket. The answer comes back through RefDayInfo.
    /// </summary>
    private void ToReqDayInfo(uint day)
    {
        LSingleton<CWarFame>.Instance.WarFameDayReq(day);
    }

    /// <summary>
    /// Moves the highlight sprite onto a day tab. It takes x and y from the tab and keeps its own
    /// z. day is 1-based, so day 3 uses array slot 2.
    /// </summary>
    private void doChooseDay(uint day)
    {
        // The highlight is created lazily on first use, and again if its object has gone, at size
        // 160x86.
        if (mCache.day_choose_sprite == null ||  mCache.day_choose_sprite.transform == null)
        {
            mCache.day_choose_sprite = FUI.SpriteWithId(Center, 14502, UIWidget.Pivot.TopLeft, new FVector4(160, 86, 0, 0));
        }

        Vector3 pos = mCache.day_choose_sprite.transform.localPosition;
        FUIButton link_button = mCache.day_choose_buttons[day -1];
        Vector2 point = link_button.LocalPosition;
        pos.x = point.x;
        pos.y = point.y;
        mCache.day_choose_sprite.transform.localPosition = pos;
    }

    /// <summary>
    /// Handles a day tab click. The arg is the CSV day id that was bound to the tab in OnCreateUI.
    /// </summary>
    private void OnChooseDay(object obj, object arg, object n)
    {
        if (WindowParent == null || mCache == null) return;

        uint day = (uint)arg;
        // Clicking the day already shown only moves the highlight and sends no request.
        if (day == mDay)
        {
            doChooseDay(day);
            return;
        }

        doChooseDay(day);
        ToReqDayInfo(day);
    }

    /// <summary>
    /// Index into mCache.page_base of the page at the origin. RefDayFightTeam sets it to the
    /// player's page, and the paging handlers move it by one.
    /// </summary>
    int mCurrentpage = 0;

    /// <summary>
    /// On release it moves back one page. Pages before the new current page tween to -5000, the new
    /// current page slides in from -5000, and later pages tween to 5000. On press it only plays the
    /// grow animation.
    /// </summary>
    private void OnLeftPage(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            // With no pages or just one there is nowhere to page, so both arrows are turned off.
            if (mCache.page_base == null || mCache.page_base.Length == 1)
            {
                mCache.left_page_button.Enable = false;
                mCache.right_page_button.Enable = false;
            }
            else
            {
                int page_num = mCache.page_base.Length;

                // Already at the first page: the click only disables the left arrow.
                if (mCurrentpage <= 0)
                {
                    mCache.left_page_button.Enable = false;
                }
                else
                {
                    mCurrentpage--;
                    if (mCurrentpage < 0)
                    {
                        mCurrentpage = 0;
                    }

                    for (int i = 0; i < page_num; i++)
                    {
                        if (i < mCurrentpage)
                        {
                            UITweener.BeginTweenPosition(mCache.page_base[i], Vector3.zero, new Vector3(-5000, 0, 0), true);
                        }
                        else
                        if (i == mCurrentpage)
                        {
                            UITweener.BeginTweenPosition(mCache.page_base[i], new Vector3(-5000, 0, 0), Vector3.zero, true);
                        }
                        else
                        if (i > mCurrentpage)
                        {
                            UITweener.BeginTweenPosition(mCache.page_base[i], Vector3.zero, new Vector3(5000, 0, 0), true);
                        }
                    }
                }

                // After moving left, a page always lies to the right, so the right arrow is
                // re-enabled. The left arrow turns off on reaching page 0.
                if (mCurrentpage < (page_num - 1))
                {
                    mCache.right_page_button.Enable = true;
                }

                if (mCurrentpage <= 0)
                {
                    mCache.left_page_button.Enable = false;
                }
            }
        }
        else
        {
            // Press half of every button handler in this window: it animates the pressed button.
            // The action runs on release.
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// Mirror of OnLeftPage. On release it moves forward one page, and the new current page slides
    /// in from +5000 while the others tween off to either side.
    /// </summary>
    private void OnRightPage(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            if (mCache.page_base == null || mCache.page_base.Length == 1)
            {
                mCache.left_page_button.Enable = false;
                mCache.right_page_button.Enable = false;
            }
            else
            {
                int page_num = mCache.page_base.Length;

                // Already at the last page: the click only disables the right arrow.
                if (mCurrentpage >= (page_num - 1))
                {
                    mCache.right_page_button.Enable = false;
                }
                else
                {
                    mCurrentpage++;
                    if (mCurrentpage > (page_num - 1))
                    {
                        mCurrentpage = (page_num - 1);
                    }

                    for (int i = 0; i < page_num; i++)
                    {
                        if (i < mCurrentpage)
                        {
                            UITweener.BeginTweenPosition(mCache.page_base[i], Vector3.zero, new Vector3(-5000, 0, 0), true);
                        }
                        else
                        if (i == mCurrentpage)
                        {
                            UITweener.BeginTweenPosition(mCache.page_base[i], new Vector3(5000, 0, 0), Vector3.zero, true);
                        }
                        else
                        if (i > mCurrentpage)
                        {
                            UITweener.BeginTweenPosition(mCache.page_base[i], Vector3.zero, new Vector3(5000, 0, 0), true);
                        }
                    }
                }

                // After moving right, a page always lies to the left, so the left arrow turns on.
                // The right arrow turns off on reaching the last page.
                if (mCurrentpage > 0)
                {
                    mCache.left_page_button.Enable = true;
                }

                if (mCurrentpage >= (page_num - 1))
                {
                    mCache.right_page_button.Enable = false;
                }
            }
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// On release it sets mIsPlayerClose and calls DestoryUI, which runs the teardown in
    /// BeforeDestoryUI and OnDestoryUI.
    /// </summary>
    private void OnClose(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            mIsPlayerClose = true;
            DestoryUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// Bound with OnClick to role portraits, and arg is the role id. An id of 0 opens nothing.
    /// </summary>
    private void OnClickRole(object obj, object arg, object n)
    {
        uint role_id = (uint)arg;
        if (role_id != 0)
        {
            LSingleton<CFriend>.Instance.RoleDetail(role_id);
        }
    }

    private void OnBefore(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            UISingleton<UIWarFameBefore>.Instance.CreateUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// The reward window's cache is cleared before it is created.
    /// </summary>
    private void OnReward(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            TipsSingleton<UIWarFameReward>.Instance.CleanCache();
            TipsSingleton<UIWarFameReward>.Instance.CreateUI();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// The stored time of the last report is sent with the report request.
    /// </summary>
    private void OnReport(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            LSingleton<CWarFame>.Instance.WarFameReqortReq(LSingleton<MWarFame>.Instance.mLastReportTime);
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// Shared by the guess buttons (OnPress) and the portrait buttons (OnClick). arg is { day,
    /// teamId }.
    /// </summary>
    private void OnToGuess(object obj, object arg, object isPress)
    {
        // A null flag is handled like a release, so the OnClick registrations send the request
        // too. A true flag (press) only animates.
        if (isPress == null || !(bool)isPress)
        {
            uint[] data = (uint[])arg;
            LSingleton<CWarFame>.Instance.WarFameGuessInfoReq(data[0], data[1]);
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }

    /// <summary>
    /// Asks to enter the match. Only buttons for teams in state 1 are bound to this handler.
    /// </summary>
    private void OnToEnter(object obj, object arg, object isPress)
    {
        if (!(bool)isPress)
        {
            LSingleton<CWarFame>.Instance.WarFameEnterReq();
        }
        else
        {
            FUITool.UIAnimation(((FUIButton)obj).transform, FUITool.EUIAnimation.Large);
        }
    }
    
    /// <summary>
    /// The branches are reversed here, but it still animates on press and opens the read-me built
    /// from the "war_fame_t_title" and "war_fame_t_content" strings on release.
    /// </summary>
    private void OnTips(object obj, object arg, object isPress)
    {
        if ((bool)isPress)
        {
            FUIButton button = ((FUIButton)obj);
            FUITool.UIAnimation(button.transform, FUITool.EUIAnimation.Large);
        }
        else
        {
            TipsSingleton<UIReadMe>.Instance.CreateReadMe(LSingleton<MCsv>.Instance.Str("war_fame_t_title"), LSingleton<MCsv>.Instance.Str("war_fame_t_content"), (int)readme_type.normal);
        }
    }
}
