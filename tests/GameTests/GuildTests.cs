using System;
using Xunit;
using static Fixtures;

// Two players on one stand-in that behaves as a merged server (its guilds keep their server's
// prefix until renamed).
public sealed class GuildPlayers : TwoPlayers
{
	public GuildPlayers() : base("--merged", "--guild-war-phase", "40")
	{
	}
}

// The guild, its war and teams between two Players on one stand-in. The guild carries from test to
// test, so they run in a fixed order (Step, StepOrder of SocialTests.cs).
[TestCaseOrderer("StepOrder", "GameTests")]
public class GuildTests : IClassFixture<GuildPlayers>
{
	readonly Programs alice, bob;

	public GuildTests(GuildPlayers players)
	{
		alice = players.Alice;
		bob = players.Bob;
	}

	static string Screen(Programs p, string text, params string[] commands)
	{
		return Fixtures.ScreenUpTo(p, text, commands);
	}

	[Fact, Step(1)]
	public void AGuildIsCreatedAndItsServerPrefixRenamedAway()
	{
		// Bob, at level 1, is refused a guild by the server
		Screen(bob, "button: guild_create", "click None_1049_-1_-1", "click 公会", "wait 1");
		Screen(bob, "label: Guild_Error_2", "click guild_create", "wait 1", "type Beta", "click chuangjian", "wait 0.5");
		bob.Send("click None_3223_-1_-1", "wait 0.5", "click None_3222_-1_-1", "wait 0.5");

		// Alice at level 18: an empty name is the client's refusal
		SetLevel(alice, 18);
		Screen(alice, "window UIBase/UIGuildCreate", "click None_1049_-1_-1", "click 公会", "wait 1");
		Screen(alice, "label: error -10056", "click guild_create", "wait 1", "click chuangjian", "wait 0.3");
		// the guild is made for 5000 gold; its name carries the merged server's prefix, so its
		// president is asked to rename it first, where an empty name is refused too
		Screen(alice, "label: Guild_Create_Succed S1.Alpha", "type Alpha", "click chuangjian", "wait 0.5");
		Screen(alice, "label: change_guild_name_tips S1.Alpha", "wait 0.5");
		Screen(alice, "button: Alice / Guild_Job_0 / 18 / 0 / Guild_Manage_OnLine");
		Screen(alice, "label: error -10056", "click change_sure", "wait 0.3");
		Screen(alice, "label: guild_reName_ok", "type Alphas", "click change_sure", "wait 0.5");
		string renamed = Screen(alice, "label: Guild_Manage_Castle_Level");
		Assert.Contains("label: Alphas\n", renamed);
		Assert.DoesNotContain("window TipsBase/UIGuildReName", renamed);
		alice.Send("click wodeLianmeng", "wait 0.5");
		Screen(alice, "label: 5000\n");
	}

	[Fact, Step(2)]
	public void AnApplicantIsAcceptedGivenAJobKickedAndInvitedBackByMail()
	{
		// Bob finds the guild in the world list and applies
		Screen(bob, "button: 1 / Alphas / 1 / 1/10 / Alice  [", "click None_1049_-1_-1", "click 公会", "wait 1");
		Screen(bob, "label: Guild_Request_Succed", "click None_3169_3170_-1", "wait 0.5");
		// Alice accepts him from her requests
		Screen(alice, "button: Bob / Guild_Job_5 / 1 / 545  [", "click None_1049_-1_-1", "click 公会", "wait 1", "click guideTable2", "wait 0.5");
		Screen(alice, "label: 2/10", "click None_7033_-1_-1", "wait 1", "click guideTable1", "wait 0.5");
		string joined = Screen(bob, "label: Guild_Manage_Castle_Level", "click None_1049_-1_-1", "click 公会", "wait 1");
		Assert.Contains("window UIBase/UIGuildManage", joined);
		Assert.Contains("label: Alphas\n", joined);
		// his screen sets the auto-join box to the guild's flag and sends nothing (the flag is the
		// president's)
		Assert.DoesNotContain("Guild_Error_5", joined);

		// Bob gives 6 thousand gold; Alice makes him vice president, then kicks him out
		Screen(bob, "label: Guild_Present_Format 6", "click Guild_Manage_Present", "wait 1", "click 10", "type 6", "click Guild_Manage_Present", "wait 1");
		bob.Send("click None_3223_-1_-1", "wait 0.5", "click wodeLianmeng", "wait 0.5");
		Screen(alice, "button: Guild_Job_1  [check] (unchecked)", "click Bob", "wait 0.5", "click Guild_Op_Set_Job", "wait 0.5");
		Screen(alice, "button: Bob / Guild_Job_1 / 1 / 6 / Guild_Manage_OnLine", "click Guild_Job_1", "click sure", "wait 1");
		Screen(alice, "label: Guild_Confirm_KickOut_Guild Bob", "click Bob", "wait 0.5", "click Guild_Op_Kick", "wait 0.5");
		string kicked = Screen(alice, "label: 1/10", "click 确定", "wait 1");
		Assert.DoesNotContain("button: Bob / ", kicked.Substring(kicked.LastIndexOf("window UIBase/UIGuildManage")));
		string alone = Screen(bob, "window MainBase/UIMain", "wait 0.5");
		Assert.DoesNotContain("window UIBase/UIGuildManage", alone);

		// at level 18 Bob has too little gold left for a guild of his own
		SetLevel(bob, 18);
		Screen(bob, "label: Guild_Error_3", "click None_1049_-1_-1", "click 公会", "wait 1", "click guild_create", "wait 1", "type Beta", "click chuangjian", "wait 0.5");
		bob.Send("click None_3223_-1_-1", "wait 0.5", "click None_3222_-1_-1", "wait 0.5");

		// Alice invites him from his card; the invitation comes by mail, and accepting it joins him
		alice.Send("click wodeLianmeng", "wait 0.5");
		Screen(alice, "button: RoleDetailText5", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText1", "wait 1", "click Bob", "wait 1");
		alice.Send("click RoleDetailText5", "wait 0.5", "click None_3056_-1_-1", "wait 0.5");
		Screen(bob, "label: guild_invite_text Alice Alphas", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText2", "wait 1", "click guild_invite_title", "wait 0.5");
		Screen(bob, "label: Guild_join_Succed Alphas", "click mail_jieshou", "wait 0.5");
		bob.Send("click None_3056_-1_-1", "wait 0.5");
		// the chart tab names both roles' guild
		string chart = Screen(alice, "/ Bob / career1Str / Alphas / nothing / 18  [", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText3", "wait 1");
		Assert.Contains("/ Alice / career1Str / Alphas / nothing / 18  [", chart);
		alice.Send("click None_3056_-1_-1", "wait 0.5");
		Screen(alice, "button: Bob / Guild_Job_5 / 18 / 6 / Guild_Manage_OnLine", "click None_1049_-1_-1", "click 公会", "wait 1");
		alice.Send("click wodeLianmeng", "wait 0.5");
	}

	[Fact, Step(3)]
	public void DonationsGoToTheGuildWhoseBuildingsTasksSkillsAndAltarTheyPayFor()
	{
		// Alice gives thousands of gold: none is the client's refusal, 3 and 1 go to the guild's
		// money and her fortune, each a line of the log
		Screen(alice, "window UIBase/UIGuildPresent", "click None_1049_-1_-1", "click 公会", "wait 1", "click Guild_Manage_Present", "wait 1");
		Screen(alice, "label: Guild_Error_35", "click 10", "type 0", "click Guild_Manage_Present", "wait 0.3");
		Screen(alice, "label: Guild_Present_Format 3", "click 0", "type 3", "click Guild_Manage_Present", "wait 1");
		string given = Screen(alice, "label: Guild_Present_Format 1", "click 3", "type 1", "click Guild_Manage_Present", "wait 1");
		Assert.Contains("Guild_Manage_Money / 10 / Guild_Present_My_Fortue / 4 / Guild_Present_Times / 2/5", given);
		Screen(alice, "label: 1000\n");

		// the guild's scene: the camp lists the guild's tasks; the first, a donation, is done and
		// pays out once, the second is not done yet
		alice.Send("click None_3223_-1_-1", "wait 0.5", "click lianmengjianzhu");
		Assert.Contains("CreateUI:UIGuildMain", alice.Next("CreateUI:UIGuildMain", 30));
		string camp = Screen(alice, "label: guild_task_2", "wait 1", "tap Alliance_GuildCamp001", "wait 1");
		Assert.Contains("label: guild_task_1\n  label: 1/1\n", camp);
		Screen(alice, "label: 3/5\n");
		Screen(alice, "label: Guild_Error_8", "click Guild_Task_Get#2", "wait 0.3");
		Screen(alice, "label: Guild_Task_Got", "click Guild_Task_Get", "wait 1");
		// the totals count each task against its own target: one done, none left to take
		string totals = Fixtures.Screen(alice, "wait 0.1");
		Assert.Contains("label: Guild_Task_Get_Can\n  label: 1\n  label: 0\n", totals);

		// the palace's skills cost fortune (4 and the task's 1): two are learnt, the third step is
		// refused
		Screen(alice, "button: guild_skill_1 / (1/3)", "click Guild_Build_Palace", "wait 0.3", "click upLevel", "wait 1");
		Screen(alice, "label: Guild_Skill_Current_Level 1", "click guild_skill_2 / (0/3)", "wait 0.3", "click upLevel", "wait 1");
		Screen(alice, "button: guild_skill_2 / (1/3)");
		Screen(alice, "label: Guild_Error_7", "click upLevel", "wait 0.3");

		// a prayer at the altar gives a buff and a line of its log; praying again while it lasts
		// is the client's refusal
		string prayed = Screen(alice, "label: Guild_Alter_Pary_Format guild_buff_11", "click Guild_Build_Altar", "wait 0.3", "click qiDao", "wait 1");
		Assert.Contains("label: [Alice]", prayed);
		Screen(alice, "label: Guild_Error_36", "click qiDao", "wait 0.3");

		// the camp's title opens its upgrade: the guild's 12 pays the 8 it costs; the next level's
		// 16 is more than the 4 left
		alice.Send("click None_3222_-1_-1", "wait 0.5");
		Screen(alice, "label: 12/8", "tap 14309#2", "wait 1");
		Screen(alice, "label: Guild_Build_CampGuild_Build_Name_Format 2", "click upLevel", "wait 1", "tap 14309#2", "wait 1");
		Screen(alice, "label: 4/16");
		Screen(alice, "label: Guild_Error_6", "click upLevel", "wait 0.3");
		alice.Send("click None_3222_-1_-1", "wait 0.5", "click back");
		Assert.Contains("CreateUI:UIMain", alice.Next("CreateUI:UIMain", 30));
		// back in the city the guild's screen opens again (and the day's sign-in, the first time)
		string city = Screen(alice, "window MainBase/UIMain", "wait 1");
		if (city.Contains("window UIBase/UISignin"))
		{
			alice.Send("click None_3222_-1_-1", "wait 0.5");
		}
		Screen(alice, "window MainBase/UIMain", "click wodeLianmeng", "wait 0.5");
	}

	[Fact, Step(4)]
	public void TheGuildWarShowsItsRoundsRankingsAndBestGuildAndAGuildTeamIsMade()
	{
		// the war's panel from the battle entry: the round, the role's and the guild's standing
		Screen(alice, "button: gw_4  [", "click None_3301_-1_-1", "wait 1", "click None_3333_-1_-1", "wait 1");
		string info = Screen(alice, "label: gw_4 :\n  label: 1\n");
		Assert.Matches("label: gw_1 \\d+\n", info);
		// the rankings: the guilds, all roles, the guild's own members
		Screen(alice, "label: Alphas\n  label: 0\n  label: 0\n  label: 0\n");
		string all = Screen(alice, "label: Bob\n", "click gw_3", "wait 1");
		Assert.Contains("label: Alice\n  label: 0\n  label: 0\n  label: 545\n", all);
		Screen(alice, "label: Bob\n  label: 0\n  label: 0\n  label: 545\n", "click gw_6", "wait 1");

		// once a round is over, the best guild: its president and members
		Fixtures.ScreenUntil(alice, "button: gw_21  [None_3072_-1_-1]\n", 130);
		string best = Screen(alice, "label: gw_38 num_2", "click gw_21", "wait 1");
		Assert.Contains("window UIBase/UIGuildWar_best", best);
		Assert.Contains("label: Alphas\n", best);
		Assert.Contains("button: Alice  [None_3229_-1_-1]\n  label: Guild_Job_0", best);
		Assert.Contains("button: Bob  [None_3229_-1_-1]\n", best);
		alice.Send("click None_3222_-1_-1", "wait 0.5");

		// while the next round forms its teams, Alice makes the guild's
		Fixtures.ScreenUntil(alice, "button: gw_29  [None_3072_-1_-1]\n", 130);
		Screen(alice, "label: gw_0\n", "click gw_29", "wait 1");
		string made = Screen(alice, "label: gw_0 Alice", "click chuangjianDuiwu", "wait 1");
		Assert.Contains("label: team_create_ok", made);
		// it can't fight before the round's war begins: the client's message
		Screen(alice, "label: gw_39", "click kaishiZhandou", "wait 0.3");
	}

	[Fact, Step(5)]
	public void ATeamFormsByInvitationAndItsLeaderStartsIt()
	{
		// from the main screen the team list offers the team modes to make a team in
		Screen(bob, "label: helper_lianyu\n  button: chuangjianDuiwu", "click None_1049_-1_-1", "click 组队", "wait 1");
		string modes = Screen(bob, "label: 竞技团队", "click chuangjianDuiwu", "wait 1");
		Assert.Contains("window UIBase/UIBattleEnter", modes);
		Assert.Contains("label: 晶火之路", modes);
		bob.Send("click None_3222_-1_-1", "wait 0.5");

		// Alice invites Bob from the roles nearby; he takes the invitation and both list the team
		Screen(alice, "button: Bob / 545  [Bob]", "click team_nearby_player", "wait 1");
		Screen(alice, "label: team_invite_send", "click None_3169_-1_-1", "wait 0.3");
		Screen(bob, "label: team_ivite_member Alice 545 gw_0", "wait 0.3");
		string joined = Screen(bob, "button: Bob  [1]", "click None_3169_-1_-1", "wait 1");
		Assert.Contains("label: team_join_ok", joined);
		Assert.Contains("button: Alice  [0]", joined);
		Screen(alice, "button: Bob  [1]", "click team_main_team", "wait 1");
		// Bob closing the team's screen is asked first, and going back keeps him in it
		Screen(bob, "label: team_close_ui", "click None_3222_-1_-1", "wait 0.5");
		Screen(bob, "button: Alice  [0]", "click 返回", "wait 0.5");

		// when the round's war begins the leader starts: both count down, then the fight starts
		// for both (its notice, team_fight_start, shows for a few seconds; the countdown is gone)
		Fixtures.ScreenUntil(alice, "label: gw_27 :", 130);
		Screen(alice, "label: team_fight_wait", "click kaishiZhandou", "wait 0.5");
		Screen(bob, "label: team_fight_wait", "wait 0.1");
		alice.Send("wait 4");
		bob.Send("wait 3");
		Assert.DoesNotContain("label: team_fight_wait", Screen(alice, "window UIBase/UIMakeTeam"));
		Assert.DoesNotContain("label: team_fight_wait", Screen(bob, "window UIBase/UIMakeTeam"));
		// the stand-in sent both the start (POnTeamStart, 52028); no other guild has a war team, so
		// no battle follows (MSG_GW_ONNEXTTEAM, 50902)
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(alice.ServerLog(), "-> 52028 ").Count);
		Assert.DoesNotContain("-> 50902 ", alice.ServerLog());
	}

	[Fact, Step(6)]
	public void TheWarTeamBeatsAnotherGuildsTeamAndTheWinScores()
	{
		// Carol, a third user, makes a guild of her own and its war team while teams can be made
		Programs carol = new Programs(alice, "player3");
		carol.ToMainScreen("Carol");
		SetLevel(carol, 18);
		Screen(carol, "window UIBase/UIGuildCreate", "click None_1049_-1_-1", "click 公会", "wait 1");
		Screen(carol, "label: change_guild_name_tips S1.Gamma", "click guild_create", "wait 1", "type Gamma", "click chuangjian", "wait 1");
		Screen(carol, "label: guild_reName_ok", "type Gammas", "click change_sure", "wait 0.5");
		carol.Send("click None_3222_-1_-1", "wait 0.5", "click None_3301_-1_-1", "wait 1", "click None_3333_-1_-1", "wait 1");
		Fixtures.ScreenUntil(carol, "button: gw_29  [None_3072_-1_-1]\n", 130);
		Screen(carol, "label: team_create_ok", "click gw_29", "wait 1", "click chuangjianDuiwu", "wait 1");

		// in the round's war Alice starts (the team tab again: the last start left its button
		// disabled): both members go to the war's scene, where the VS screen shows Carol's guild
		Fixtures.ScreenUntil(alice, "label: gw_27 :", 130);
		alice.Send("click team_main_team", "wait 1", "click kaishiZhandou", "wait 4");
		alice.Next("CreateUI:UIBattle\n", 60);
		string vs = Fixtures.Screen(alice, "wait 1");
		Assert.Contains("window UIBase/UIGuildWar_VS", vs);
		Assert.Contains("label: gw_32\n  label: Alphas\n", vs);
		Assert.Contains("label: Gammas\n", vs);
		Assert.Contains("label: Alice\n  label: 18\n  label: 545\n  label: Bob\n", vs);
		Assert.Contains("label: Carol\n  label: 18\n", vs);
		// Alice's skill buttons beat Carol's copy; Bob presses nothing and her copy kills him: his
		// battle ends in the failed UIBattleDone, which takes him back to UIGuildWar by itself
		alice.Send("wait 5");
		for (int i = 0; i < 8; i++)
		{
			alice.Send("click None_12015_1640001_12016", "wait 1.5");
		}
		alice.Next("CreateUI:UIBattleDone", 90);
		Screen(alice, "button: go_back_city", "wait 8");
		alice.Send("click go_back_city");
		alice.Next("CreateUI:UIGuildWar", 60);
		bob.Next("enqueue, type: Failed", 90);
		bob.Next("CreateUI:UIBattleDone", 10);
		bob.Next("CreateUI:UIGuildWar", 60);
		// only Alice, who beat the team, heard its streak (MSG_GW_ONWIN, 50903)
		Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(alice.ServerLog(), "-> 50903 ").Count);

		// the win counts: each of the team a win, Alphas 4 war points, first for both guilds
		Screen(alice, "label: Alphas\n  label: 2\n  label: 4\n", "wait 2");
		carol.Send("click team_exit_cast", "wait 1", "click None_3222_-1_-1", "wait 0.5");
		Screen(carol, "label: Alphas\n  label: 2\n  label: 4\n", "click None_3301_-1_-1", "wait 1", "click None_3333_-1_-1", "wait 1");
		carol.Send("quit");
		carol.FinishPlayer();
	}
}
