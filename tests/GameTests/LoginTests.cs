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
			Assert.Contains("window PanelBase/error tips\n  label: error -10016", programs.PlayerLogOnce("label: error -10016", 30).Replace("\r", ""));
			programs.Send("type Hero", "click landing_login");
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
			Assert.Single(Regex.Matches(roles, "button: Hero / LV.1  \\[None_7044"));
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
