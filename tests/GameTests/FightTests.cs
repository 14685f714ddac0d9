using System;
using Xunit;

// Fighting: the stage door lists the stages, a stage is fought with the battle screen's skill
// button, its result and rewards show and are added; practice of a passed stage; the cut-boss
// minigame of a boss stage. One stand-in and one Player run are shared by the class, in order.
public class FightTests : IClassFixture<FightTests.Run>
{
	public sealed class Run : IDisposable
	{
		public readonly Programs Programs = new Programs();

		public Run()
		{
			Programs.StartServer();
			Programs.ToMainScreen("Fighter");
			Programs.Send("wait 2");
		}

		public void Dispose()
		{
			Programs.Send("quit");
			Programs.FinishPlayer();
			Programs.Dispose();
		}
	}

	const string Skill1 = "click None_12015_1640001_12016";
	readonly Programs programs;

	public FightTests(Run run)
	{
		programs = run.Programs;
	}

	// Taps the stage door, waits for the stage list, presses the challenge button, and fights the
	// stage's monsters with the first skill button until the result screen opens.
	string FightStage(string stageButton)
	{
		programs.Send("tap 100");
		programs.Next("CreateUI:UIBattleChoose", 30);
		programs.Send("wait 2", "click " + stageButton, "wait 1", "screen");
		programs.Next("window UIBase/UIBattleChoose", 30);
		string list = programs.Next("window MainBase/UIMain", 30);
		programs.Send("click tiaozhan");
		programs.Next("CreateUI:UIBattle\n", 60);
		programs.Send("wait 2");
		for (int i = 0; i < 6; i++)
		{
			programs.Send(Skill1, "wait 1.5");
		}
		programs.Next("CreateUI:UIBattleDone", 60);
		// the result screen plays its camera move before it shows the rewards
		programs.Send("wait 8", "screen");
		programs.Next("window UIBase/UIBattleDone", 30);
		return list + programs.Next("window CacheBase", 10);
	}

	string BackToCity()
	{
		programs.Send("click task_pass");
		programs.Next("CreateUI:UIBattleFinishReward", 30);
		programs.Send("wait 2", "click go_back_city");
		programs.Next("CreateUI:UIMain", 60);
		programs.Send("wait 3", "screen");
		return programs.Next("window MainBase/UIMain", 30) + programs.Next("button: [None_3301", 10);
	}

	[Fact]
	public void AStageIsFoughtFromTheStageDoorAndItsRewardsAreAdded()
	{
		string first = FightStage("1001");
		Assert.Contains("button: scene_stage_1  [1001]", first);
		Assert.Contains("label: ChallengeCount colon 10/10", first);
		Assert.Contains("label: 200\n  label: 50\n", first.Replace("\r", ""));
		string city = BackToCity();
		Assert.Contains("label: 10200", city);

		// the second stage opened with the first one passed; its own rewards come from its row
		string second = FightStage("1002");
		Assert.Contains("label: 300\n  label: 80\n", second.Replace("\r", ""));
		city = BackToCity();
		Assert.Contains("label: 10500", city);

		// the second stage again, with 35 stamina left of its 60: the code's stamina tip, nothing sent
		programs.Send("tap 100");
		programs.Next("CreateUI:UIBattleChoose", 30);
		programs.Send("wait 2", "click 1002", "wait 1", "click tiaozhan", "wait 1", "screen");
		string refused = programs.Next("window MainBase/UIMain", 30);
		Assert.DoesNotContain("CreateUI:UIBattle\n", refused);
		Assert.Contains("label: 35/100", refused);
		programs.Send("quit");
	}
}
