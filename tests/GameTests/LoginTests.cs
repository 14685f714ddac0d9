using System.Text.RegularExpressions;
using Xunit;

// From the launcher to the main screen in the world: login, server, create or select a role, enter.
public class LoginTests
{
	[Fact]
	public void ANewUserCreatesARoleThenSelectsItOnTheNextRunAndEntersTheMainScreen()
	{
		using (Programs programs = new Programs())
		{
			programs.StartServer();
			ToCreateOrSelect(programs, "CreateUI:UICreateRole");
			// an empty name gets the client's own message and is not sent
			programs.Send("type ", "click landing_login", "wait 0.3", "screen");
			string created = programs.PlayerLogOnce("label: error -10016", 30).Replace("\r", "");
			Assert.Contains("window PanelBase/error tips\n  label: error -10016", created);
			// the class's star rows are named after InitRole.csv's columns they show: hp, att, def
			Assert.Contains("  label: hpcolon\n  label: attackColoncolon\n  label: defenseColoncolon\n  label: Knight_describe\n", created);
			programs.Send("type Hero", "click landing_login");
			// the new role starts in the opening battle; its skip button leads to the main city
			Assert.Contains("CreateUI:UIBattle", programs.PlayerLogOnce("CreateUI:UIBattle", 90));
			programs.Send("wait 2", "click skip");
			Assert.Contains("CreateUI:UIMain", programs.PlayerLogOnce("CreateUI:UIMain", 90));
			programs.Send("quit");
			programs.FinishPlayer();

			// the name is taken now; the one role the account has is selected and entered
			ToCreateOrSelect(programs, "CreateUI:UISelectedRole");
			programs.Send("click newRole", "wait 3", "type Hero", "click landing_login", "wait 1", "screen");
			Assert.Contains("label: error -10004", programs.PlayerLogOnce("label: error -10004", 30));
			programs.Send("click back", "wait 3", "screen", "click landing_login");
			string selected = programs.PlayerLogOnce("CreateUI:UIMain", 90);
			programs.Send("quit");
			programs.FinishPlayer();
			int from = selected.LastIndexOf("window UIBase/UISelectedRole"), to = selected.IndexOf("CreateUI:UIMain");
			Assert.True(from > 0 && to > from);
			string roles = selected.Substring(from, to - from);
			Assert.Single(Regex.Matches(roles, "button: Hero / LV.1 / career1  \\[None_7044"));
			Assert.Equal(2, Regex.Matches(roles, "button: newRole").Count);
		}
	}

	[Fact]
	public void WhenTheServerClosesTheLinkTheReloginPromptShows()
	{
		using (Programs programs = new Programs())
		{
			programs.StartServer();
			ToCreateOrSelect(programs, "CreateUI:UICreateRole");
			programs.StopServer();
			programs.Send("wait 3", "screen", "quit");
			Assert.Contains("window ErrorBase/UIRelogin", programs.FinishPlayer());
		}
	}

	[Fact]
	public void OnAMergedServerARoleStillCarryingItsServerPrefixIsRenamedBeforeItEnters()
	{
		using (Programs programs = new Programs())
		{
			programs.StartServer("--merged");
			// two accounts make a role each, at the same time
			Programs other = new Programs(programs, "player2");
			programs.StartPlayer();
			other.StartPlayer();
			foreach (Programs p in new Programs[] { programs, other })
			{
				p.Next("CreateUI:UILogin", 90);
				p.Send("wait 1", "click landing_login");
			}
			programs.Next("CreateUI:UICreateRole", 60);
			programs.Send("wait 3", "type Hero", "click landing_login");
			other.Next("CreateUI:UICreateRole", 60);
			other.Send("wait 3", "type Ace", "click landing_login");
			foreach (Programs p in new Programs[] { programs, other })
			{
				// each new role starts in the opening battle; its skip button leads to the main city
				p.Next("CreateUI:UIBattle\n", 90);
				p.Send("wait 2", "click skip");
				Assert.Contains("CreateUI:UIMain", p.Next("CreateUI:UIMain", 90));
				p.Send("quit");
				p.FinishPlayer();
			}

			// the list shows the name without its prefix; entering asks for a new name first
			ToCreateOrSelect(programs, "CreateUI:UISelectedRole");
			programs.Send("screen", "click landing_login", "wait 1", "screen");
			string opened = programs.Next("change_sure", 30);
			Assert.Contains("button: Hero / LV.1", opened);
			Assert.DoesNotContain("S1.Hero / LV.1", opened);
			Assert.Contains("window TipsBase/UIReRoleName", opened);
			Assert.Contains("label: change_name_tips S1.Hero", opened);
			// an empty name is the client's own refusal, a name another role holds the server's
			programs.Send("type ", "click change_sure", "wait 0.3", "screen");
			Assert.Contains("label: error -10003", programs.Next("label: error -10003", 30));
			programs.Send("type Ace", "click change_sure", "wait 0.3", "screen");
			string taken = programs.Next("label: error -10004", 30);
			Assert.Contains("label: error -10004", taken);
			programs.Send("wait 2", "type Hal", "click change_sure", "wait 2", "screen");
			string renamed = programs.Next("button: Hal / LV.1", 30);
			Assert.Contains("button: Hal / LV.1", renamed);
			Assert.DoesNotContain("CreateUI:UIReRoleName", renamed);
			programs.Send("click landing_login");
			Assert.Contains("CreateUI:UIMain", programs.Next("CreateUI:UIMain", 90));
			programs.Send("quit");
			programs.FinishPlayer();
		}
	}

	// Starts the Player and logs in once the login screen is up; the gate's answer opens the next one.
	static void ToCreateOrSelect(Programs programs, string opened)
	{
		programs.StartPlayer();
		Assert.Contains("CreateUI:UILogin", programs.PlayerLogOnce("CreateUI:UILogin", 90));
		programs.Send("wait 1", "click landing_login");
		Assert.Contains(opened, programs.PlayerLogOnce(opened, 60));
		programs.Send("wait 3");
	}
}
