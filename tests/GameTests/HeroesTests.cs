using System;
using Xunit;

// One new user on one stand-in for the hero jobs: each test opens its screen from UIMain and
// closes it again.
public sealed class HeroesRun : IDisposable
{
	public readonly Programs Programs = new Programs();

	public HeroesRun()
	{
		Programs.StartServer();
		Assert.Contains("CreateUI:UIMain", Programs.ToMainScreen("Hero"));
		Programs.Send("wait 2");
	}

	// runs the commands, then prints the screen; what the Player printed meanwhile
	public string Screen(params string[] commands)
	{
		Programs.Send(commands);
		Programs.Send("screen", "end");
		return Programs.Next("commands: screen", 60).Replace("\r", "");
	}

	public void Dispose()
	{
		Programs.Send("quit");
		Programs.FinishPlayer();
		Programs.Dispose();
	}
}

public class HeroesTests : IClassFixture<HeroesRun>
{
	readonly HeroesRun run;

	public HeroesTests(HeroesRun run)
	{
		this.run = run;
	}

	// UIRoleSkill from the function panel: the career's five skills; two are upgraded for spirit
	// and two equipped in the first slot; the ex skill asks a higher level and the code says so
	[Fact]
	public void SkillsAreUpgradedAndEquippedAndTheExSkillWantsALevel()
	{
		string s = run.Screen("click None_1049_-1_-1", "wait 1", "click 技能", "wait 2");
		Assert.Contains("window UIBase/UIRoleSkill", s);
		foreach (string id in new[] { "1102", "1104", "1106", "1107", "1108" })
		{
			Assert.Contains("button: skill_" + id + "  [" + id + "]", s);
		}
		Assert.Contains("button: skill_1102 / 1  [None_12011_-1_-1]", s);
		Assert.Contains("label: 300/100", s);

		s = run.Screen("click 1102&1&100&0", "wait 1");
		Assert.Contains("button: skill_1102 / 2  [None_12011_-1_-1]", s);
		Assert.Contains("label: current_lv2effect:", s);
		Assert.Contains("label: 200/200", s);
		s = run.Screen("click 1104", "click 1104&1&100&0", "wait 1");
		Assert.Contains("button: skill_1104 / 2  [None_12011_-1_-1]", s);
		Assert.Contains("label: 100/200", s);

		s = run.Screen("click skill_peizhi", "click skill_1107", "click None_12015_12012_12012", "wait 1");
		Assert.Contains("button: skill_set / skill_1 1 : / skill_1107 / skill_1 2 : / skill_1104 / skill_1 3 : / skill_1106", s);
		s = run.Screen("click skill_1108", "click None_12015_12012_12012", "wait 1");
		Assert.Contains("button: skill_set / skill_1 1 : / skill_1108 / skill_1 2 : / skill_1104 / skill_1 3 : / skill_1106", s);

		s = run.Screen("click skill2", "wait 1", "click skill_shengjiWushuang", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: lv_need", s);
		Assert.Contains("label: current_lv1effect:\n  label: skill_1103_desc\n", s);
		run.Screen("click None_3056_-1_-1", "wait 1");
	}
}
