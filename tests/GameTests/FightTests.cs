using System;
using System.Text.RegularExpressions;
using Xunit;

// Fighting: the stage door lists the stages, a stage is fought with the battle screen's skill
// button, its result and rewards show and are added, dying shows the die screen and relive works;
// practice of a passed stage; the cut-boss minigame of the boss stage. The class shares one
// stand-in; each test logs in its own account, so each starts from a new role.
public class FightTests : IClassFixture<TestStandIn>
{
	const string Skill1 = "click None_12015_1640001_12016";
	// what the Player prints for a command it does not know: the end of a screen asked for before it
	const string End = "| wait <seconds> | quit";
	readonly TestStandIn standIn;

	public FightTests(TestStandIn standIn)
	{
		this.standIn = standIn;
	}

	// screens every second until one shows the text; that screen
	static string ScreenUntil(Programs p, string text, int seconds)
	{
		string shown = "";
		for (int i = 0; i < seconds && !shown.Contains(text); i++)
		{
			p.Send("wait 1", "screen", "mark");
			shown = p.Next(End, 30);
		}
		return shown.Replace("\r", "");
	}

	// taps the stage door and picks the stage (its icon is named by its scene id); the list shown
	static string OpenStage(Programs p, string scene)
	{
		p.Send("tap 100");
		p.Next("CreateUI:UIBattleChoose", 30);
		ScreenUntil(p, "[" + scene + "]", 30);
		p.Send("click " + scene);
		return ScreenUntil(p, "button: tiaozhan", 10);
	}

	// enters the stage picked and fights its monsters with the first skill button until the
	// result screen shows its rewards
	static string Fight(Programs p)
	{
		p.Send("click tiaozhan");
		p.Next("CreateUI:UIBattle\n", 60);
		return FightOn(p);
	}

	// fights the battle on the screen with the first skill button until the result screen shows
	static string FightOn(Programs p)
	{
		p.Send("wait 1");
		for (int i = 0; i < 4; i++)
		{
			p.Send(Skill1, "wait 1.5");
		}
		p.Next("CreateUI:UIBattleDone", 90);
		return ScreenUntil(p, "label: battleFinishtime", 30);
	}

	// from the result through the reward screen back to the city; the main screen
	static string BackToCity(Programs p)
	{
		p.Send("click task_pass");
		p.Next("CreateUI:UIBattleFinishReward", 30);
		ScreenUntil(p, "button: go_back_city", 10);
		p.Send("click go_back_city");
		p.Next("CreateUI:UIMain", 60);
		return ScreenUntil(p, "window MainBase/UIMain", 10);
	}

	// the role's gold on the main screen (its second money label)
	static int Gold(string main)
	{
		MatchCollection m = Regex.Matches(main, "label: (\\d+)\n");
		return int.Parse(m[m.Count - 2].Groups[1].Value);
	}

	[Fact]
	public void AStageIsFoughtFromTheStageDoorItsRewardsAreAddedAndARoleThatDiesIsRelived()
	{
		Programs p = standIn.NewUser("Stager", "fight-stage");
		string list = OpenStage(p, "1001");
		Assert.Contains("button: scene_stage_1  [1001]", list);
		Assert.Contains("button: scene_stage_2  [1002]", list);
		Assert.Contains("label: ChallengeCount colon 10/10", list);
		Assert.Contains("label: 200\n  label: 50\n", list);
		string done = Fight(p);
		Assert.Contains("label: 200\n  label: 50\n", done);
		string city = BackToCity(p);
		Assert.Contains("label: 95/100", city);
		Assert.Equal(10200, Gold(city));

		// the boss stage: the role waits, dies, is relived for diamonds and wins
		OpenStage(p, "1002");
		p.Send("click tiaozhan");
		p.Next("CreateUI:UIBattleDie", 90);
		string die = ScreenUntil(p, "battle_die_relive", 10);
		Assert.Contains("window UIBase/UIBattleDie", die);
		p.Send("click battle_die_relive");
		p.Next("OnWindowParentDestory:UIBattleDie", 30);
		done = FightOn(p);
		Assert.Contains("label: 300\n  label: 80\n", done);
		city = BackToCity(p);
		Assert.Contains("label: 65/100", city);
		Assert.Equal(10500, Gold(city));
		Assert.Contains("label: 90\n", city);
		Assert.Contains("button: 2  [None_3100_-1_-1]", city);

		// the third stage costs more stamina than the role has: the code's stamina tip, nothing sent
		OpenStage(p, "1003");
		p.Send("click tiaozhan");
		string refused = ScreenUntil(p, "label: EpText8", 10);
		Assert.Contains("window ErrorBase/UIHintWindow", refused);
		Assert.DoesNotContain("CreateUI:UIBattle\n", refused);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void PracticeRepeatsAPassedStageForItsRewards()
	{
		Programs p = standIn.NewUser("Practiser", "fight-practice");
		OpenStage(p, "1001");
		Fight(p);
		BackToCity(p);
		OpenStage(p, "1002");
		Fight(p);
		Assert.Equal(10500, Gold(BackToCity(p)));

		string shown = OpenStage(p, "1001");
		Assert.Contains("button: lilian", shown);
		p.Send("click lilian");
		p.Next("CreateUI:UIPractice", 30);
		shown = ScreenUntil(p, "PracticeText3", 10);
		Assert.Contains("PracticeText7 / 10/10", shown);
		p.Send("click lilianBegin");
		shown = ScreenUntil(p, "PracticeText4", 20);
		Assert.Contains("PracticeText6 / 60/5 / PracticeText7 / 9/10", shown);
		Assert.Contains("PracticeText13 / 200 / 50", shown);
		p.Send("click UIPractice");

		p.Send("click 1002");
		ScreenUntil(p, "button: lilian", 10);
		p.Send("click lilian");
		p.Next("CreateUI:UIPractice", 30);
		p.Send("click lilianBegin");
		shown = ScreenUntil(p, "PracticeText4", 20);
		Assert.Contains("PracticeText6 / 30/30 / PracticeText7 / 8/10", shown);
		Assert.Contains("PracticeText13 / 300 / 80", shown);
		p.Send("click UIPractice");

		// a stage not passed offers no practice, only the code's tip
		p.Send("click 1003");
		shown = ScreenUntil(p, "label: use_ep colon\n  label: 200", 10);
		Assert.Contains("label: (partice_tip)", shown);
		Assert.DoesNotContain("button: lilian", shown);
		p.Send("click None_3056_-1_-1");
		p.Next("DestoryUI-Start:UIBattleChoose", 30);
		Assert.Equal(11000, Gold(ScreenUntil(p, "window MainBase/UIMain", 10)));
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void TheCutBossMinigameAddsTheCoinsOfTheSwipesThatHitTheBoss()
	{
		Programs p = standIn.NewUser("Cutter", "fight-cutboss");
		OpenStage(p, "1001");
		Fight(p);
		BackToCity(p);

		// a tap on the boss is no swipe: no hit is counted and no coins are asked for
		Assert.Equal(10500, CutBoss(p, "tap 2000001"));

		// swipes across the boss while the minigame runs: its Actor.csv row's coins for each hit
		int gold = CutBoss(p, "swipe 2000001", "swipe 2000001");
		Assert.True(gold > 10800 && (gold - 10800) % 10 == 0, "gold " + gold);
		p.Send("quit");
		p.FinishPlayer();
	}

	// the boss stage, whose cut-boss minigame gets the strokes, to its end; the gold back in the city
	static int CutBoss(Programs p, params string[] strokes)
	{
		OpenStage(p, "1002");
		p.Send("click tiaozhan");
		p.Next("CreateUI:UIBattle\n", 60);
		p.Send("wait 1", Skill1);
		p.Next("enqueue, type: CutBoss", 60);
		p.Send("wait 1");
		p.Send(strokes);
		p.Next("CreateUI:UIBattleDone", 60);
		ScreenUntil(p, "label: battleFinishtime", 30);
		return Gold(BackToCity(p));
	}

	// a new user's walk up to the opening battle a new role starts in; its screen
	static string ToOpening(Programs p, string name)
	{
		p.StartPlayer();
		p.Next("CreateUI:UILogin", 90);
		p.Send("wait 1", "click landing_login");
		p.Next("CreateUI:UICreateRole", 60);
		p.Send("wait 3", "type " + name, "click landing_login");
		p.Next("CreateUI:UIBattle\n", 90);
		return ScreenUntil(p, "button: skip", 10);
	}

	[Fact]
	public void ANewRoleStartsInTheOpeningWhoseSkipButtonOrBattleLeadsToTheMainCity()
	{
		// the opening's movie puts up the skip button; it leads to the main city
		Programs skipper = new Programs(standIn.Server, "fight-skip");
		string opening = ToOpening(skipper, "Skipper");
		Assert.Contains("window PanelBase/pass button\n  button: skip", opening);
		Assert.Contains("window MainBase/UIBattle", opening);
		skipper.Send("click skip");
		skipper.Next("CreateUI:UIMain", 90);
		string city = ScreenUntil(skipper, "window MainBase/UIMain", 10);
		Assert.Contains("label: 100/100", city);
		// the skip button went with the opening's scene
		Assert.DoesNotContain("pass button", city.Substring(city.LastIndexOf("window MainBase/UIMain")));
		skipper.Send("quit");
		skipper.FinishPlayer();

		// the opening's monsters fought to the end: its result, then the main city
		Programs fighter = new Programs(standIn.Server, "fight-open");
		ToOpening(fighter, "Opener");
		Assert.Contains("label: battleFinishtime", FightOn(fighter));
		BackToCity(fighter);
		fighter.Send("quit");
		fighter.FinishPlayer();
	}
}
