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
			string created = programs.RunPlayer("wait 8", "click landing_login", "wait 3",
				"type ", "click landing_login", "wait 0.3", "screen",
				"type Hero", "click landing_login", "wait 12", "screen", "quit");
			// an empty name gets the client's own message and is not sent
			Assert.Contains("window PanelBase/error tips\n  label: error -10016", created.Replace("\r", ""));
			Assert.True(created.IndexOf("label: error -10016") < created.IndexOf("CreateUI:UIMain"));
			Assert.Contains("window MainBase/UIMain", created);

			string selected = programs.RunPlayer("wait 8", "click landing_login", "wait 3",
				"click newRole", "wait 3", "type Hero", "click landing_login", "wait 0.3", "screen",
				"click back", "wait 3", "screen", "click landing_login", "wait 12", "screen", "quit");
			// the name is taken now; the one role the account has is selected and entered
			Assert.Contains("label: error -10004", selected);
			int from = selected.IndexOf("window UIBase/UISelectedRole"), to = selected.IndexOf("CreateUI:UIMain");
			Assert.True(from > 0 && to > from);
			string roles = selected.Substring(from, to - from);
			Assert.Single(Regex.Matches(roles, "button: Hero / LV.1  \\[None_7044"));
			Assert.Equal(2, Regex.Matches(roles, "button: newRole").Count);
			Assert.Contains("window MainBase/UIMain", selected);
		}
	}

	[Fact]
	public void WhenTheServerClosesTheLinkTheReloginPromptShows()
	{
		using (Programs programs = new Programs())
		{
			programs.StartServer();
			programs.StartPlayer();
			programs.Send("wait 8", "click landing_login", "wait 3", "screen");
			Assert.Contains("window UIBase/UICreateRole", programs.PlayerLogOnce("window UIBase/UICreateRole", 60));
			programs.StopServer();
			programs.Send("wait 3", "screen", "quit");
			string log = programs.FinishPlayer();
			Assert.Contains("window ErrorBase/UIRelogin", log);
		}
	}
}
