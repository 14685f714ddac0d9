using System;
using System.Text.RegularExpressions;
using Xunit;

// The modes of the battle hub (UIMain's battle button): purgatory road, hunt-devil cards, world
// boss, hero-soul raid, tournament, hero-soul stage, tower and arena, each fought through the battle
// side. One stand-in and one Player run are shared by the class; its role passes the first stage of
// the stage door first (the modes' entry checks read the role's stage progress). Each test starts
// and ends at UIMain in the main city. The tests run in a fixed order (Step, StepOrder of
// SocialTests.cs): the arena's places count the server's roles, and the tournament and the raid add
// roles after it; the tournament moves the stand-in's clock a week on (the raid's times are relative).
[TestCaseOrderer("StepOrder", "GameTests")]
public class ModesTests : IClassFixture<ModesTests.Run>
{
	public sealed class Run : IDisposable
	{
		public readonly Programs Programs = new Programs();

		public Run()
		{
			Programs.StartServer();
			Programs.ToMainScreen("Moder");
			Programs.Send("wait 2", "tap 100");
			Programs.Next("CreateUI:UIBattleChoose", 30);
			Programs.Send("wait 2", "click 1001", "wait 1", "click tiaozhan");
			Programs.Next("CreateUI:UIBattle\n", 60);
			Fight(Programs);
			ToCity(Programs);
		}

		public void Dispose()
		{
			Programs.Send("quit");
			Programs.FinishPlayer();
			Programs.Dispose();
		}
	}

	const string Skill1 = "click None_12015_1640001_12016";
	// an unknown command makes the Player print its command list: the end of what a step printed
	const string End = "commands: screen | click <text or name> | type <text> | wait <seconds> | quit";
	readonly Programs programs;

	public ModesTests(Run run)
	{
		programs = run.Programs;
	}

	// runs the commands and prints the screen; what the Player printed meanwhile
	string Screen(params string[] commands)
	{
		return Shown(programs, commands);
	}

	static string Shown(Programs p, params string[] commands)
	{
		p.Send(commands);
		p.Send("screen", "end");
		return p.Next(End, 60).Replace("\r", "");
	}

	// fights the battle the role is in with the first skill button until the result screen opens
	// and has played its camera move; what it showed
	static string Battle(Programs p)
	{
		p.Send("wait 2");
		for (int i = 0; i < 8; i++)
		{
			p.Send(Skill1, "wait 1.5");
		}
		p.Next("CreateUI:UIBattleDone", 60);
		p.Send("wait 8", "screen", "end");
		return p.Next(End, 30).Replace("\r", "");
	}

	// a battle to its rewards screen; what it showed
	static string Fight(Programs p)
	{
		Battle(p);
		p.Send("click task_pass");
		p.Next("CreateUI:UIBattleFinishReward", 30);
		p.Send("wait 1", "screen", "end");
		return p.Next(End, 30).Replace("\r", "");
	}

	// from the rewards screen back to the city
	static void ToCity(Programs p)
	{
		p.Send("click go_back_city");
		InCity(p);
	}

	// once the city's UIMain opens: the sign-in screen that opens there on entering is closed
	static void InCity(Programs p)
	{
		p.Next("CreateUI:UIMain", 60);
		p.Send("wait 3", "screen", "end");
		if (p.Next(End, 30).Contains("window UIBase/UISignin"))
		{
			p.Send("click None_3222_-1_-1", "wait 1");
		}
	}

	// the role's gold as UIMain's purse shows it on a screen
	static int Gold(string screen)
	{
		MatchCollection m = Regex.Matches(screen.Substring(screen.LastIndexOf("window MainBase/UIMain")), @"button: (\d+)  \[None_1053_-1_-1\]");
		return int.Parse(m[0].Groups[1].Value);
	}

	// opens a mode from the battle hub by its icon
	string FromBattleHub(string icon, string created)
	{
		return FromBattleHub(programs, icon, created);
	}

	static string FromBattleHub(Programs p, string icon, string created)
	{
		p.Send("click None_3301_-1_-1", "wait 1", "click " + icon);
		p.Next("CreateUI:" + created, 60);
		return Shown(p, "wait 2");
	}

	[Fact, Step(4)]
	public void PurgatoryRoadListsItsBuildingsAndEachIsFoughtInTurnWhileRunsLast()
	{
		int gold = Gold(Screen());
		string map = FromBattleHub("None_3335_-1_-1", "UIPurgatory");
		Assert.Contains("window MainBase/UIPurgatory", map);
		Assert.Contains("button: Ember Gate Lv1  [None_5004_-1_-1]", map);
		Assert.Contains("button: Cinder Hall Lv1  [None_5004_-1_-1]", map);

		// the second building before the first is passed: the code's message, nothing sent
		string refused = Screen("click Cinder Hall Lv1", "wait 0.5");
		Assert.Contains("label: Purgatoty_error_2 Ember GateLv1", refused);
		Assert.DoesNotContain("UIPurgatoryShowReward", refused);
		Assert.DoesNotContain("<- 12052 ", programs.ServerLog());

		string first = Screen("click Ember Gate Lv1", "wait 1");
		Assert.Contains("label: Purgatoty_left_times2/2", first);
		Assert.Contains("[None_6031_41014_-1]", first);
		programs.Send("click zuduiqianwang");
		programs.Next("CreateUI:UIBattle\n", 60);
		string won = Fight(programs);
		Assert.Contains("button: 120  [1300600000]", won);
		Assert.Contains("button: 1  [1300000002]", won);
		programs.Send("click go_back_city");
		programs.Next("CreateUI:UIPurgatory", 60);

		// back on the map, the second building is open with one run left
		string second = Screen("wait 2", "click Cinder Hall Lv1", "wait 1");
		Assert.Contains("label: Purgatoty_left_times1/2", second);
		Assert.Contains("[None_6007_41041_-1]", second);
		programs.Send("click zuduiqianwang");
		programs.Next("CreateUI:UIBattle\n", 60);
		won = Fight(programs);
		Assert.Contains("button: 150  [1300600000]", won);
		Assert.Contains("button: 1  [1300000101]", won);
		programs.Send("click go_back_city");
		programs.Next("CreateUI:UIPurgatory", 60);

		// no runs left: the stand-in refuses and the code shows its message
		string none = Screen("wait 2", "click Ember Gate Lv1", "wait 1", "click zuduiqianwang", "wait 1");
		Assert.Contains("label: team_has_no_count", none);
		Assert.DoesNotContain("CreateUI:UIBattle\n", none);

		programs.Send("click UIPurgatoryShowReward", "wait 0.5", "click back");
		InCity(programs);
		Assert.Equal(gold + 120 + 150, Gold(Screen("wait 2")));
	}

	[Fact, Step(3)]
	public void TheHuntDevilBoardTurnsCardsWhileTurnsLast()
	{
		string board = FromBattleHub("None_3337_-1_-1", "UIHuntdevil");
		Assert.Contains("label: loot_count:\n  label: 3/3\n", board);
		Assert.Contains("button: hdt_tip1  [None_5004_-1_-1]\n  button: hdt_tip1  [None_5004_-1_-1]\n  button: hdt_tip1  [None_5004_-1_-1]\n", board);

		// the first card hides a dungeon team (its drops shown), the second a reward
		string first = Screen("click hdt_tip1#1", "wait 1");
		Assert.Contains("label: 2/3\n", first);
		Assert.Contains("button: left_bracketteam_leaderright_bracketModer / Wolf Den / hdt_tip4 / 00:", first);
		Assert.Contains("    button: [None_6007_41041_-1]\n", first);
		string second = Screen("click hdt_tip1#1", "wait 1");
		Assert.Contains("label: 1/3\n", second);
		Assert.Contains("button: left_bracketteam_leaderright_bracketModer / Supply Cache / hdt_tip3:  [None_5004_-1_-1]\n    button: [None_6031_41014_-1]\n", second);
		Assert.Contains("label: 0/3\n", Screen("click hdt_tip1#1", "wait 1"));

		// no turn left: the code's message, nothing sent
		int sent = Regex.Matches(programs.ServerLog(), "<- 12043 ").Count;
		string refused = Screen("click None_3063_-1_-1", "wait 0.5", "click hdt_tip1#1", "wait 0.5");
		Assert.Contains("label: non_loot_count", refused);
		Assert.Equal(sent, Regex.Matches(programs.ServerLog(), "<- 12043 ").Count);

		programs.Send("click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIHuntdevil", 30);
	}

	[Fact, Step(2)]
	public void TheWorldBossesAreFoughtAndRankedByWhoBeatThemFirst()
	{
		string board = FromBattleHub("None_3336_-1_-1", "UIHunter");
		Assert.Contains("label: hunter_myHithunter_my_notHit\n  label: hunter_myRank0\n", board);
		Assert.Contains("button: Frost Giant(1) / hunter_first_reward  [5004]", board);
		Assert.Contains("button: Flame Drake(1) / hunter_first_reward  [5004]", board);
		Assert.Contains("button: Storm Titan(20) / hunter_first_reward  [5004]", board);
		Assert.Contains("label: hunter_battle\n", board);

		// the first boss: its scene, fought, then the board shows who beat it first
		int gold = Gold(board);
		programs.Send("click 13003#1");
		programs.Next("CreateUI:UIBattle\n", 60);
		Assert.Contains("button: 150  [1300600000]", Fight(programs));
		ToCity(programs);
		board = FromBattleHub("None_3336_-1_-1", "UIHunter");
		Assert.Contains("label: hunter_myHitFrost Giant(1)\n  label: hunter_myRank1\n", board);
		Assert.Contains("label: hunter_hit_first Moder\n  label: X1\n  button: Frost Giant(1)", board);
		Assert.Equal(gold + 150, Gold(board));

		// the second boss, then its ranking
		programs.Send("click 13003#2");
		programs.Next("CreateUI:UIBattle\n", 60);
		Fight(programs);
		ToCity(programs);
		board = FromBattleHub("None_3336_-1_-1", "UIHunter");
		Assert.Contains("label: hunter_myHitFlame Drake(1)\n  label: hunter_myRank1\n", board);
		Assert.Contains("label: hunter_hit_first Moder\n  label: X1\n  button: Flame Drake(1)", board);
		string rank = Screen("click hunter_hitRank", "wait 1");
		Assert.Matches(@"button: 1 / Moder / \d+ / \d\d:\d\d:\d\d / 500 / 20 / 2  \[1\]\n  button: Flame Drake  \[", rank);

		// a boss above the role's level: the stand-in refuses it, the role stays in the city
		string refused = Screen("click None_3222_-1_-1", "wait 0.5", "click 13003#3", "wait 1");
		Assert.Contains("label: error -10013", refused);
		Assert.DoesNotContain("CreateUI:UIBattle", refused);
		programs.Send("click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIHunter", 30);
	}

	[Fact, Step(1)]
	public void TheTowerIsClimbedFloorByFloorWithItsTargetsRanksAndRankRewards()
	{
		string tower = FromBattleHub("None_3339_-1_-1", "UIPata");
		Assert.Contains("label: rank_main\n  label: pata_2\n  label: highestlayer:\n  label: 1\n", tower);
		Assert.Contains("label: cur_challenge_layer :\n  label: 1layer\n", tower);
		Assert.Contains("label: first_pass_god :\n  label: pata_1\n", tower);

		// floor 1: its label by number (String.csv 623) shows; passed, it opens floor 2 and the tower
		// opens again on the floor fought, whose records now name the role
		programs.Send("click challenge");
		programs.Next("CreateUI:UIBattle\n", 60);
		Assert.Contains("window CacheBase/scene name (no panel)\n  label: pata_floor 1", Screen("wait 1.5"));
		Assert.Contains("button: go_back_city  [", Battle(programs));
		programs.Send("click go_back_city");
		programs.Next("CreateUI:UIPata", 60);
		tower = Screen("wait 2");
		Assert.Contains("label: rank_main\n  label: 1\n  label: highestlayer:\n  label: 2\n", tower);
		Assert.Contains("label: pata_7 :\n  label: 1layer\n", tower);
		Assert.Contains("label: cur_challenge_layer :\n  label: 1layer\n", tower);
		Assert.Contains("label: first_pass_god :\n  label: Moder\n  label: fast_pass_god :\n  label: Moder\n", tower);

		// floor 2 chosen (the highest open), fought
		string chosen = Screen("click select_layer", "wait 0.5", "click None_3076_-1_-1", "click sure", "wait 1");
		Assert.Contains("label: cur_challenge_layer :\n  label: 2layer\n", chosen);
		Assert.Contains("label: first_pass_god :\n  label: pata_1\n", chosen);
		programs.Send("click challenge");
		programs.Next("CreateUI:UIBattle\n", 60);
		Battle(programs);
		programs.Send("click go_back_city");
		programs.Next("CreateUI:UIPata", 60);
		chosen = Screen("wait 2");
		Assert.Contains("label: highestlayer:\n  label: 3\n", chosen);
		Assert.Contains("label: pata_7 :\n  label: 2layer\n", chosen);

		// the target reward of floor 1, the ranking and the rank reward of its first place; floor 3's
		// target and the rank reward of places 2 to 10 show their mystery points (achievement) by the
		// achievement item's icon and their arena points (integral) by the credit's, not as diamonds
		int gold = Gold(chosen);
		string target = Screen("click pata_tab3", "wait 1", "click partner_get", "wait 1", "sprites line3");
		Assert.Contains("label: pass_level 1\n  label: 300\n  label: 5\n  label: activity_done\n", target);
		Assert.Contains("label: pass_level 3\n  label: 500\n  label: 10\n  label: 30\n  label: 25\n", target);
		Assert.Contains("sprites line3: 6031 3022 6031 3023 6031 3025 6031 16003 3072\n", target);
		Assert.Equal(gold + 300, Gold(target));
		Assert.Matches(@"button: 1 / Moder / \w+ / 2 / 0min\d+sec  \[line0\]", Screen("click pata_tab1", "wait 1"));
		string rank = Screen("click pata_tab2", "wait 1", "click partner_get", "wait 1", "sprites line2");
		Assert.Contains("label: RankNum  1  :\n  label: 1000\n  label: 30\n  label: activity_done\n", rank);
		Assert.Contains("sprites line2: 6031 3022 6031 3023 6031 3025 6031 16003 3072\n", rank);
		Assert.Equal(gold + 300 + 1000, Gold(rank));

		// the third challenge of the day, then a fourth: the stand-in refuses it
		programs.Send("click pata_tab0", "wait 0.5", "click challenge");
		programs.Next("CreateUI:UIBattle\n", 60);
		Battle(programs);
		programs.Send("click go_back_city");
		programs.Next("CreateUI:UIPata", 60);
		string refused = Screen("wait 2", "click challenge", "wait 1");
		Assert.Contains("label: error -15011", refused);
		Assert.DoesNotContain("CreateUI:UIBattle", refused);
		programs.Send("click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIPata", 30);

		// opened again, floor 3 viewed: its reward's mystery and arena points by their own icons too
		FromBattleHub("None_3339_-1_-1", "UIPata");
		string third = Screen("click select_layer", "wait 0.5", "click None_3076_-1_-1", "click sure", "wait 1", "sprites new scroll group");
		Assert.Contains("label: pata_8 3\n", third);
		Assert.Contains("sprites new scroll group: 6031 3022 6031 3025 6031 16003\n", third);
		programs.Send("click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIPata", 30);
	}

	[Fact, Step(6)]
	public void TheArenaListsTheRolesAboveAWinTakesTheOpponentsPlaceALossKeepsItWhileTriesLast()
	{
		// two more users, who take places in the order the server met them (Moder, Rival, Climber);
		// the rival challenges Moder and presses nothing: killed by her copy, the failed UIBattleDone
		// takes it back to the arena, where its place stayed, the try counted, the loss's credit
		// came and the arena's log has Moder the winner
		Programs rival = new Programs(programs, "rival");
		rival.ToMainScreen("Rival");
		rival.Send("wait 2", "click 净界祈福");
		rival.Next("CreateUI:UIQualifying", 30);
		rival.Send("wait 2", "click challengerObj", "wait 1");
		rival.Next("CreateUI:UIQualifyingPrepare", 30);
		rival.Send("click tiaozhan");
		rival.Next("enqueue, type: Failed", 90);
		rival.Next("CreateUI:UIBattleDone", 10);
		rival.Next("CreateUI:UIQualifying", 60);
		string lost = Shown(rival, "wait 2");
		Assert.Contains("label: QualifyingText12 2\n  label: PracticeNum : 1/2\n", lost);
		Assert.Matches(@"label: QualifyingText17 \d\d:\d\d Moder Rival 1\n  button: 5  \[None_1053_-1_-1\]", lost);
		rival.Send("quit");
		rival.FinishPlayer();
		Programs climber = new Programs(programs, "climb");
		climber.ToMainScreen("Climber");
		climber.Send("wait 2", "click 净界祈福");
		climber.Next("CreateUI:UIQualifying", 30);
		string arena = Shown(climber, "wait 2");
		Assert.Contains("label: QualifyingText12 3\n  label: PracticeNum : 2/2\n", arena);
		Assert.Contains("button: Moder  [None_3059_-1_-1]\n  button: QualifyingText12 1  [", arena);
		Assert.Contains("button: Rival  [None_3059_-1_-1]\n  button: QualifyingText12 2  [", arena);

		// the rival: beaten, it gives its place and the win's credit
		climber.Send("click challengerObj#2", "wait 1");
		climber.Next("CreateUI:UIQualifyingPrepare", 30);
		climber.Send("click tiaozhan");
		climber.Next("CreateUI:UIBattle\n", 60);
		Assert.Contains("label: 10\n  button: go_back_city  [", Battle(climber));
		climber.Send("click go_back_city");
		climber.Next("CreateUI:UIQualifying", 60);
		arena = Shown(climber, "wait 2");
		Assert.Contains("label: QualifyingText12 2\n  label: PracticeNum : 1/2\n", arena);
		Assert.Matches(@"label: QualifyingText17 \d\d:\d\d Climber Rival 2\n", arena);
		Assert.Contains("button: 10  [None_1053_-1_-1]", arena);
		Assert.DoesNotContain("button: Rival  [None_3059_-1_-1]", arena);

		// the climber's own log, and the ranks' tips
		Assert.Matches(@"window TipsBase/UIQualifyingLog \(blocks the layers behind\)\n  label: QualifyingText5 \d\d:\d\d Rival 2\n", Shown(climber, "click draggable collider", "wait 1"));
		string tips = Shown(climber, "click UIQualifyingLog", "wait 0.5", "click QualifyingText2", "wait 1", "click RankMessage", "wait 1");
		Assert.Contains("window TipsBase/UIQualifyingRankTips (blocks the layers behind)\n  label: QualifyingRankTips_title\n  label: QualifyingRankTips_wangzhe\n", tips);
		// the credit caps of VIP levels 1 to 15 (Vip.csv rows 0 to 14, privilege13)
		Assert.Contains("label: QualifyingCreditTips_title\n  label: QualifyingCreditTips_max 1000\n  label: QualifyingCreditTips_max 1500\n", tips);
		Assert.Contains("label: QualifyingCreditTips_max 7500\n  label: QualifyingCreditTips_max 8000\n", tips);

		// Moder, the first place: beaten too; the charts have the climber first
		climber.Send("click UIQualifyingRankTips", "wait 0.5", "click QualifyingText0", "wait 2", "click challengerObj", "wait 1");
		climber.Next("CreateUI:UIQualifyingPrepare", 30);
		climber.Send("click tiaozhan");
		climber.Next("CreateUI:UIBattle\n", 60);
		Battle(climber);
		climber.Send("click go_back_city");
		climber.Next("CreateUI:UIQualifying", 60);
		arena = Shown(climber, "wait 2");
		Assert.Contains("label: QualifyingText12 1\n  label: PracticeNum : 0/2\n", arena);
		Assert.Contains("button: 20  [None_1053_-1_-1]", arena);
		Assert.Matches(@"button: Climber / \w+ / \d+ / \d+  \[None_10053_10042_-1\]\n  button: Moder / ", Shown(climber, "click QualifyingText1", "wait 2"));

		// no try left: the code's message, nothing sent
		int sent = Regex.Matches(programs.ServerLog(), "<- 10111 ").Count;
		string refused = Shown(climber, "click QualifyingText0", "wait 2", "click challengerObj", "wait 1", "click tiaozhan", "wait 1");
		Assert.Contains("label: QualifyingCountError", refused);
		Assert.Equal(sent, Regex.Matches(programs.ServerLog(), "<- 10111 ").Count);
		climber.Send("quit");
		climber.FinishPlayer();
	}

	[Fact, Step(5)]
	public void TheHeroSoulStageIsFoughtStageByStageByTheSoulsOnItsSlots()
	{
		// three souls summoned (the hero souls' reel)
		programs.Send("click None_1049_-1_-1", "wait 1", "click 魂侍");
		programs.Next("CreateUI:UIHerosoulEx", 30);
		programs.Send("wait 1", "click herosoul_text4 3", "wait 3", "click None_3056_-1_-1", "wait 1", "click soul_button_back", "wait 3");
		string board = FromBattleHub("None_3342_-1_-1", "UIHerosoulStage");
		Assert.Contains("button: Cave Mouth  [None_12011_3130_12012]\n  button: Dark Hall  [None_12011_3130_12012]\n  button: Bone Pit  [None_12011_3130_12012]\n  button: Evil Throne  [None_12011_3130_12012]\n", board);
		Assert.Contains("label: 1\n  label: Cave Mouth\n  button: 200  [None_6010_1408001_-1]\n", board);

		// a stage not reached, and the first stage with no soul on its slots: the code's messages
		Assert.Contains("label: soul_stage22 Bone Pit", Screen("click Evil Throne", "wait 0.5"));
		string stage = Screen("click Cave Mouth", "wait 1");
		Assert.Contains("button: 1 / shade / soul_stage28 ", stage);
		string refused = Screen("click soul_stage13", "wait 0.5");
		Assert.Contains("label: soul_stage15", refused);
		Assert.DoesNotContain("<- 12074 ", programs.ServerLog());

		// the souls onto the slots, then the first stage and the next from its rewards screen
		string slots = Screen("click soul_stage30", "wait 1", "click 1 / soul_7002", "wait 1", "click 1 / soul_7001#1", "wait 1", "click 1 / soul_7001#2", "wait 1");
		Assert.Contains("soul_stage8 : / soul_7002 / hpex : / 1210/1210 / ", slots);
		programs.Send("click soul_stage13", "wait 1", "click 确定");
		programs.Next("CreateUI:UIHeroSoulRaidBattle", 60);
		programs.Next("CreateUI:UIBattleFinishReward", 90);
		string won = Screen("wait 1");
		Assert.Contains("button: 200  [1300600000]\n    button: 2  [1300000002]\n", won);
		programs.Send("click fight_next_soulstage");
		programs.Next("CreateUI:UIHeroSoulRaidBattle", 60);
		programs.Next("CreateUI:UIBattleFinishReward", 90);
		won = Screen("wait 1");
		Assert.Contains("button: 300  [1300600000]\n    button: 1  [1300000101]\n", won);

		// back at the trial: the third stage is the one to fight
		programs.Send("click go_back_soulstage");
		programs.Next("CreateUI:UIHerosoulStage", 60);
		board = Screen("wait 2");
		Assert.Contains("label: 1\n  label: Bone Pit\n  button: 400  [None_6010_1408001_-1]\n", board);
		programs.Send("click None_3056_-1_-1");
		programs.Next("DestoryUI-Start:UIHerosoulStage", 30);
	}

	[Fact, Step(8)]
	public void TheHeroSoulAltarsAreBoughtAbsorbedAndRaidedWhenRipe()
	{
		// two more users with souls from the hero souls' reel, the prey one and the raider three: the
		// prey activates its second altar, whose cooldown then runs; the raider works its own altars
		// and raids it.
		Programs prey = new Programs(programs, "prey");
		Programs raider = new Programs(programs, "raider");
		prey.ToMainScreen("Prey");
		Souls(prey, 1);
		string altars = FromBattleHub(prey, "None_3340_-1_-1", "UIHeroSoulAltar");
		Assert.Equal(3, Regex.Matches(altars, "label: herosoulraid_unactivatedherosoulraid_exp_altar\n  button: herosoulraid_activate  ").Count);
		Assert.Contains("label: herosoulraid_unactivatedherosoulraid_raid_altar\n  button: herosoulraid_activate  ", altars);
		string activate = Shown(prey, "click herosoulraid_activate#2", "wait 1");
		Assert.Contains("label: 1herosoulraid_condition_level 1\n  label: 2herosoulraid_condition_gold 800\n  button: herosoulraid_activate_button_gold", activate);
		string activated = Shown(prey, "click herosoulraid_activate_button_gold", "wait 1");
		Assert.Contains("label: herosoulraid_succeeded_activate", activated);
		Assert.Matches(@"label: cool_down_time00:00:\d\d\n  label: exp_gain : \d+/200\n  label: 1singleLvlherosoulraid_exp_altar\n  button: herosoulraid_upgrade  ", activated);
		Assert.Equal(10000 - 800, Gold(activated));
		prey.Send("quit");
		prey.FinishPlayer();

		raider.ToMainScreen("Raider");
		Souls(raider, 3);
		FromBattleHub(raider, "None_3340_-1_-1", "UIHeroSoulAltar");
		// the first altar and the raid altar activated for their gold, the first one upgraded
		Shown(raider, "click herosoulraid_activate", "wait 1", "click herosoulraid_activate_button_gold", "wait 1");
		Shown(raider, "click herosoulraid_activate#3", "wait 1", "click herosoulraid_activate_button_gold", "wait 1");
		string upgrade = Shown(raider, "click herosoulraid_upgrade", "wait 1");
		Assert.Contains("label: 2herosoulraid_condition_gold 800", upgrade);
		altars = Shown(raider, "click herosoulraid_upgrade", "wait 1");
		Assert.Contains("label: herosoulraid_succeeded_upgrade", altars);
		Assert.Contains("label: 2singleLvlherosoulraid_exp_altar\n", altars);
		Assert.Contains("label: exp_gain : 0/100\n  label: 1singleLvlherosoulraid_raid_altar\n", altars);
		Assert.Equal(10000 - 500 - 300 - 800, Gold(altars));

		// the first altar absorbed while it cools down: the code's message, nothing sent
		string refused = Shown(raider, "click None_5004_-1_-1", "wait 0.5");
		Assert.Contains("label: herosoulraid_error_cd_ex", refused);
		Assert.DoesNotContain("<- 10735 ", programs.ServerLog());

		// its cooldown over, its exp into a soul, which goes up a level
		for (int i = 0; i < 20 && !Shown(raider, "wait 2").Contains("label: exp_gain : 250\n"); i++)
		{
		}
		string absorb = Shown(raider, "click None_5004_-1_-1", "wait 1", "click soul_7001 / 1 / force: / 330", "wait 0.5");
		Assert.Contains("label: herosoulraid_absorb_hint_no_raid 250\n", absorb);
		string absorbed = Shown(raider, "click herosoulraid_exp_absorb", "wait 1");
		Assert.Contains("label: herosoul_tips5 soul_7001 250\n", absorbed);
		Assert.Matches(@"button: soul_7001 / [^\n]*herosoul_level / Lv\.2 / herosoulraid_absorb_hint_no_raid 250  \[", absorbed);
		Assert.Matches(@"label: exp_gain : \d+/250\n", absorbed);

		// the charts: the prey's second altar, once ripe, raided with the raider's souls against its own
		string charts = Shown(raider, "click None_3222_-1_-1", "wait 0.5", "click herosoulraid_tab_raid_altar", "wait 1");
		string row = Regex.Match(charts, @"button: (\d / Prey / 1 / 1 / \d+)  \[").Groups[1].Value;
		Assert.NotEqual("", row);
		string target = Shown(raider, "click " + row, "wait 0.5");
		for (int i = 0; i < 20 && !target.Contains("button: herosoulraid_raid  ["); i++)
		{
			target = Shown(raider, "wait 2", "click " + row, "wait 0.5");
		}
		Assert.Contains("label: Preyherosoulraid_someones_altar[2]\n  label: 1singleLvlherosoulraid_exp_altar\n", target);
		Assert.Contains("label: herosoulraid_raid_exp_gain\n  label: 20\n  label: herosoulraid_raid_count\n  label: 0\n  button: herosoulraid_raid  [", target);
		string confirm = Shown(raider, "click herosoulraid_raid", "wait 1");
		Assert.Contains("label: Raider\n  label: herosoulraid_total_force : ", confirm);
		Assert.Contains("label: Prey\n  button: herosoulraid_raid  [", confirm);
		raider.Send("click herosoulraid_raid");
		raider.Next("CreateUI:UIHeroSoulRaidBattle", 60);
		raider.Next("CreateUI:UIBattleDone", 90);
		raider.Send("wait 2", "click go_back_city");
		raider.Next("CreateUI:UIMain", 60);
		raider.Next("CreateUI:UIHeroSoulAltar", 30);

		// back on the charts: the prey's altar counts the raid; the raid altar holds its share,
		// and the records tell the raid and the absorb
		Assert.Contains("label: herosoulraid_raid_count\n  label: 1\n", Shown(raider, "wait 1", "click " + row, "wait 0.5"));
		Assert.Contains("label: exp_gain : 20/100\n  label: 1singleLvlherosoulraid_raid_altar\n", Shown(raider, "click herosoulraid_tab_exp_altar", "wait 1"));
		string records = Shown(raider, "click herosoulraid_record", "wait 1");
		Assert.Matches(@"label: herosoulraid_record_raid_success Prey 20\n(.*\n)*  label: herosoulraid_record_absorb 250 soul_7001\n", records);
		raider.Send("click None_3056_-1_-1");
		raider.Next("DestoryUI-Start:UIHeroSoulAltar", 30);
		raider.Send("quit");
		raider.FinishPlayer();
	}

	// souls summoned with the hero souls' reel, one or three
	static void Souls(Programs p, int count)
	{
		p.Send("click None_1049_-1_-1", "wait 1", "click 魂侍");
		p.Next("CreateUI:UIHerosoulEx", 30);
		p.Send("wait 1", "click herosoul_text4 " + count, "wait 3", "click None_3056_-1_-1", "wait 1", "click soul_button_back", "wait 3");
	}

	[Fact, Step(7)]
	public void TheTournamentOfFameTakesSignUpsAndBetsAndPaysItsRewardsOnce()
	{
		// another user signs up on the season's first day (the open place's enter button): the
		// first seed, with no opponent
		Programs fan = new Programs(programs, "fan");
		fan.ToMainScreen("Fan");
		fan.Send("wait 2", "click None_3301_-1_-1", "wait 1", "click None_3341_-1_-1");
		fan.Next("CreateUI:UIWarFame", 30);
		string open = Shown(fan, "wait 1");
		Assert.Contains("button: Round of 64  [None_5004_-1_-1]\n  button: Round of 32  [None_5004_-1_-1] (disabled)\n", open);
		Assert.Contains("label: war_fame_5\n  button: war_fame_8  [None_3072_-1_-1]\n  button: war_fame_6  [None_3072_-1_-1] (disabled)\n", open);
		string signed = Shown(fan, "click war_fame_8", "wait 2");
		Assert.Contains("button: war_fame_8  [None_3072_-1_-1]\n  button: Fan  [None_3111_-1_-1]\n", signed);

		// the role: the bracket from the stand-in, a bet on the other user's fight
		int gold = Gold(Screen());
		string bracket = FromBattleHub("None_3341_-1_-1", "UIWarFame");
		Assert.Contains("button: war_fame_6  [None_3072_-1_-1]\n  button: Fan  [None_3111_-1_-1]\n  label: Fan\n", bracket);
		// the open place: the last team (32), whose winner meets the first seed's in round 2
		Assert.Contains("\n  button: war_fame_8  [None_3072_-1_-1]\n  label: di1period", bracket);
		Assert.Equal(30, Regex.Matches(bracket, @"war_fame_6  \[None_3072_-1_-1\] \(disabled\)").Count);
		string bet = Screen("click Fan", "wait 1");
		Assert.Contains("label: war_fame_9 0\n  label: war_fame_10 7 Lucky Guess\n  label: war_fame_11 500\n", bet);
		Assert.Contains("label: war_fame_13 3 0\n", bet);
		bet = Screen("click war_fame_16", "wait 1");
		Assert.Contains("label: war_fame_tip7", bet);
		Assert.Contains("label: war_fame_13 2 0\n", bet);
		Assert.Contains("button: war_fame_17  [None_14501_-1_-1]", bet);
		Assert.Equal(gold - 500, Gold(bet));

		// the other user enters: no opponent came, it goes on; the role's bet is right
		Assert.Contains("label: di 1 period war_fame_27 Round of 64war_fame_28war_fame_46 32\n", Shown(fan, "click war_fame_8", "wait 1"));
		string report = Screen("click UIWarFameGuess", "wait 0.5", "click war_fame_4", "wait 1");
		Assert.Contains("label: war_fame_4\n  label: di 1 period war_fame_27 Round of 64war_fame_34 Fan 10\n", report);

		// a reward not earned yet: the stand-in refuses it, nothing paid
		int sent = Regex.Matches(programs.ServerLog(), "<- 10335 ").Count;
		string refused = Screen("click UIWarFameReport", "wait 0.5", "click war_fame_3", "wait 1", "click activity_todone", "wait 0.5");
		Assert.Contains("label: war_fame_tip11", refused);
		Assert.Contains("label: di 1 period Last 32\n  button: 300  [None_6031_3022_-1]\n  button: activity_todone  [", refused);
		Assert.Equal(gold - 500, Gold(refused));
		Assert.Equal(sent + 1, Regex.Matches(programs.ServerLog(), "<- 10335 ").Count);

		// the role signs up and enters: the second seed, no opponent either
		string own = Screen("click UIWarFameReward", "wait 0.5", "click war_fame_8", "wait 2");
		Assert.Contains("button: war_fame_8  [None_3072_-1_-1]\n  button: Moder  [None_3111_-1_-1]\n", own);
		own = Screen("click war_fame_8", "wait 1");
		Assert.Contains("button: war_fame_6  [None_3072_-1_-1]\n  button: Moder / war_fame_18  [None_3111_-1_-1]\n", own);

		// its two rewards: round 1 won (300 gold), the bets' 10 points (200 gold and an item)
		string paid = Screen("click war_fame_3", "wait 1", "click activity_todone", "wait 1");
		Assert.Contains("label: war_fame_tip12", paid);
		Assert.Contains("label: di 1 period Last 32\n  button: 300  [None_6031_3022_-1]\n  label: activity_done\n", paid);
		Assert.Equal(gold - 500 + 300, Gold(paid));
		paid = Screen("click activity_todone#6", "wait 1");
		Assert.Contains("label: di 1 period Lucky Guess\n  button: 200  [None_6031_3022_-1]\n  button: 1  [None_6007_41042_-1]\n  label: activity_done\n", paid);
		Assert.Equal(gold - 500 + 300 + 200, Gold(paid));
		programs.Send("click UIWarFameReward", "wait 0.5", "click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIWarFame", 30);

		// the next day (the chat's GM line moves the stand-in's clock): the two entrants meet in
		// round 2; the role fights the other user's copy in the round's scene and wins
		Fixtures.Gm(programs, "day 1");
		fan.Send("click None_3222_-1_-1");
		fan.Next("DestoryUI-Start:UIWarFame", 30);
		string paired = FromBattleHub(fan, "None_3341_-1_-1", "UIWarFame");
		Assert.Contains("button: Round of 32  [None_5004_-1_-1]\n  button: Last 16  [None_5004_-1_-1] (disabled)\n", paired);
		Assert.Contains("label: war_fame_5\n  button: war_fame_8  [None_3072_-1_-1]\n  button: Fan / Moder  [None_3111_-1_-1]\n  label: Fan\n", paired);
		FromBattleHub("None_3341_-1_-1", "UIWarFame");
		programs.Send("click war_fame_8");
		programs.Next("CreateUI:UIBattle", 60);
		Battle(programs);
		programs.Send("click go_back_city");
		programs.Next("CreateUI:UIWarFame", 60);
		Assert.Contains("label: war_fame_4\n  label: di 1 period war_fame_27 Round of 32war_fame_29 Fanwar_fame_46 16\n", Screen("wait 2", "click war_fame_4", "wait 1"));

		// the loser's enter button, still shown: the stand-in's refusal; the bracket has the winner
		string refused2 = Shown(fan, "click war_fame_8", "wait 1");
		Assert.Contains("label: war_fame_tip13", refused2);
		Assert.Contains("button: war_fame_6  [None_3072_-1_-1]\n  button: Fan / Moder / war_fame_18  [None_3111_-1_-1]\n", refused2);
		fan.Send("quit");
		fan.FinishPlayer();

		// past the season's days: the closed season among the past ones, and its course
		programs.Send("click UIWarFameReport", "wait 0.5", "click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIWarFame", 30);
		Fixtures.Gm(programs, "day 6");
		FromBattleHub("None_3341_-1_-1", "UIWarFame");
		string past = Screen("click war_fame_2", "wait 2");
		Assert.Contains("button: di 1 period / 1/1  [None_3222_-1_-1]", past);
		Assert.Contains("label: Moder\n  button: Moder / war_fame_40 / war_fame_41  [None_3229_-1_-1]\n", past);
		string course = Screen("click war_fame_19", "wait 2");
		Assert.Contains("label: war_fame_7\n  label: 1\n  label: Fan\n  label: 64\n  label: 32\n  label: Moder\n", course);
		programs.Send("click None_3222_-1_-1", "wait 0.5", "click None_3222_-1_-1");
		programs.Next("DestoryUI-Start:UIWarFameBefore", 30);
	}
}
