using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using static Fixtures;

// The place of a test in its class's run, for tests that share the Players' state.
[AttributeUsage(AttributeTargets.Method)]
public sealed class StepAttribute : Attribute
{
	public StepAttribute(int n)
	{
	}
}

// Runs a class's tests in the order of their Step.
public sealed class StepOrder : ITestCaseOrderer
{
	public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
	{
		return testCases.OrderBy(t => (int)t.TestMethod.Method.GetCustomAttributes(typeof(StepAttribute).AssemblyQualifiedName).First().GetConstructorArguments().First());
	}
}

// Chat, friends, duel, mail and rankings between two Players on one stand-in. The roles' levels
// carry from test to test, and a GM line is refused within 10 s of a world line, so the tests run
// in a fixed order with the world line last.
[TestCaseOrderer("StepOrder", "GameTests")]
public class SocialTests : IClassFixture<TwoPlayers>
{
	readonly Programs alice, bob;

	public SocialTests(TwoPlayers players)
	{
		alice = players.Alice;
		bob = players.Bob;
	}

	static string Screen(Programs p, string text, params string[] commands)
	{
		return Fixtures.ScreenUpTo(p, text, commands);
	}

	// The diamonds UIMain shows (the last of its money buttons).
	static int Diamonds(Programs p)
	{
		string shown = Screen(p, "[None_3301_-1_-1]");
		MatchCollection money = Regex.Matches(shown.Substring(shown.LastIndexOf("window MainBase/UIMain")), "button: (\\d+)  \\[None_1053_-1_-1\\]");
		return int.Parse(money[money.Count - 1].Groups[1].Value);
	}

	// Opens the chat from UIMain's chat strip on the world channel.
	static void OpenChat(Programs p)
	{
		Fixtures.OpenChat(p);
		p.Send("click hat_view_world", "wait 0.5");
	}

	[Fact, Step(5)]
	public void ChatGoesToTheWorldToOnePlayerAndAsVoice()
	{
		// below level 10 a line is refused by the client, with its message ('@' lines go to the
		// server as GM commands at any level)
		OpenChat(alice);
		alice.Send("type @level 1", "click send", "wait 1");
		Screen(alice, "label: speak_lvlimit 10", "type hello", "click send");
		Assert.DoesNotContain("label: hello", Screen(alice, "window UIBase/UIChat"));
		// both roles reach level 10
		alice.Send("type @level 10", "click send", "wait 1");
		Assert.Contains("lv up to 10", alice.Next("lv up to 10", 30));
		OpenChat(bob);
		bob.Send("type @level 1", "click send", "wait 1", "type @level 10", "click send", "wait 1");
		Assert.Contains("lv up to 10", bob.Next("lv up to 10", 30));

		// a world line: both players show it
		Screen(alice, "label: hello world", "type hello world", "click send", "wait 1");
		Screen(bob, "label: hello world");
		// the friend tab has no line to send: its input is closed and its send button greyed
		string friendTab = Fixtures.Screen(alice, "click hat_view_friend", "wait 0.5", "type hello friends");
		Assert.Contains("  button: send  [None_3072_-1_-1] (disabled)\n", friendTab);
		Assert.DoesNotContain("input: \"hello friends\"", friendTab);
		alice.Send("click hat_view_world", "wait 0.5");
		// a horn line costs diamonds (Cost.csv 10021); an empty one gets the code's message
		Screen(alice, "label: chat_input_before", "click None_3078_-1_-1", "wait 0.5", "click send", "wait 0.3");
		int diamonds = Diamonds(alice);
		Screen(alice, "label: chat_fly_sure 10", "type hear me", "click send", "wait 0.5");
		alice.Send("click 确定", "wait 2");
		Assert.Equal(diamonds - 10, Diamonds(alice));
		Screen(bob, "label: hear me");

		// a private line from Bob to Alice (her name's menu): Alice's private tab shows it
		Screen(bob, "button: chat_menu_private", "click Alice");
		Screen(bob, "label: hi alice", "click chat_menu_private", "wait 0.5", "type hi alice", "click send", "wait 1");
		string shown = Screen(alice, "label: hi alice", "click hat_view_private_talk", "wait 0.5");
		Assert.Contains("button: Bob  [", shown);

		// voice: Alice holds the send button in voice mode, the recording goes to Bob as a link,
		// and Bob's click fetches it and plays it
		Screen(alice, "button: send_release", "click None_8003_-1_-1", "wait 0.3", "press send_press", "wait 2");
		Screen(alice, "button: send_press", "release", "wait 1");
		Screen(bob, "[None_8007_-1_-1]", "click hat_view_private_talk", "wait 1");
		bob.Send("click None_8007_-1_-1", "wait 1");
		Assert.Matches("voice \\d+/\\d+ plays [1-3]\\.?\\d*s", bob.Next(" plays ", 30) + bob.Next("\n", 5));

		alice.Send("click None_3222_-1_-1", "wait 0.5");
		bob.Send("click None_3222_-1_-1", "wait 0.5");
	}

	[Fact, Step(2)]
	public void FriendsAreSearchedAddedFromNearbyRemovedAndBlocked()
	{
		// Bob searches: an unknown name gets the code's message, Alice's name finds her
		Screen(bob, "label: FriendComment", "click None_1049_-1_-1", "click 好友", "wait 1");
		Screen(bob, "label: searchError", "click InteractionText4", "wait 0.5", "type Nobody", "click None_10052_-1_-1", "wait 0.6");
		Screen(bob, "input: \"inputName\" (Alice / forge_level: / 1)", "type Alice", "click None_10052_-1_-1", "wait 1");
		// Bob follows her: his list shows her, and she is told
		Screen(bob, "label: joinFriendSuccess", "click None_3169_-1_-1", "wait 0.6");
		Screen(bob, "button: Alice / forge_level: / ", "click follow", "wait 1");
		// Alice's friend tab counts one role following her
		Screen(alice, "label: InteractionText5:\n  label: 1\n", "click None_1049_-1_-1", "click 好友", "wait 1");

		// Alice finds Bob among the roles nearby and follows him, then blocks him from his card
		Screen(alice, "button: Bob / forge_level: / ", "click InteractionText1", "wait 1");
		Screen(alice, "label: joinFriendSuccess", "click None_3169_-1_-1", "wait 0.6");
		Screen(alice, "button: RoleDetailText6", "click Bob", "wait 1");
		Screen(alice, "button: Bob / forge_level: / ", "click RoleDetailText6", "wait 0.5", "click InteractionText0", "wait 1", "click black", "wait 1");
		Screen(alice, "label: FriendComment", "click follow", "wait 1");
		// and lets him off the blacklist again from there
		Screen(alice, "button: RoleDetailText7", "click black", "wait 1", "click Bob", "wait 1");
		Screen(alice, "label: BlackListComment", "click RoleDetailText7", "wait 0.5");

		// Bob removes Alice from his card: his list is empty again
		Screen(bob, "button: RoleDetailText2", "click Alice", "wait 1");
		Screen(bob, "label: removeFriendSuccess", "click RoleDetailText2", "wait 0.6");
		Screen(bob, "label: FriendComment");

		alice.Send("click None_3056_-1_-1", "wait 0.5");
		bob.Send("click None_3056_-1_-1", "wait 0.5");
	}

	[Fact, Step(3)]
	public void TheMailboxListsOpensTakesTheItemsAndDeletes()
	{
		// a new role has two mails of rewards due; the newest opens first
		Screen(alice, "label: 2/50", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText2", "wait 1");
		string shown = Screen(alice, "label: content:\n  label: mail_starter_text\n  label: 20\n");
		Assert.Contains("theme: / mail_welcome_title", shown);
		// its diamonds and item go to the role
		Screen(alice, "label: get_success", "click mail_tiqu", "wait 0.6");
		Screen(alice, "button: 1 / dailytask_label_accept  [None_6007_3151_-1]");
		Screen(alice, "label: 120\n");

		// deleting the other one while its items are not taken gets the code's warning; going back
		// leaves it in the box
		Screen(alice, "label: mail_welcome_text\n  label: 500\n", "click mail_welcome_title", "wait 1");
		Screen(alice, "label: mailtip_haveitem", "click mail_shanchu", "wait 0.5");
		Screen(alice, "label: 2/50", "click 返回", "wait 0.5");
		// its gold and items are taken; deleting both is asked about
		Screen(alice, "label: 10500\n", "click mail_tiqu", "wait 1");
		Screen(alice, "label: mailtip_multi", "click mail_quanxuan", "click mail_shanchu", "wait 0.5");
		// one at a time instead: the starter mail goes at once, and in the list rebuilt after it the
		// welcome mail's items are still taken, so it goes at once too
		Screen(alice, "label: 1/50", "click 返回", "wait 0.5", "click mail_starter_title", "wait 1", "click mail_shanchu", "wait 1");
		Screen(alice, "label: 0/50", "click mail_shanchu", "wait 1");

		alice.Send("click None_3056_-1_-1", "wait 0.5");
	}

	[Fact, Step(1)]
	public void TheChartTabRanksTheRolesByLevelAndByPower()
	{
		// Bob goes to level 9 with a GM line
		SetLevel(bob, 9);

		// Alice's chart tab: the roles by level, then by power (the role sheet's combat), each with its
		// rank, and her own rank among them
		string shown = Screen(alice, "/ Bob / career1Str / nothing / nothing / 9  [", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText3", "wait 1");
		Assert.Matches("button: [12] / Bob / career1Str / nothing / nothing / 9  \\[$", shown);
		Assert.Contains("label: rank_main\n  label: ", shown);
		Screen(alice, "/ Bob / career1Str / nothing / nothing / 545  [", "click Force_Rank", "wait 1");
		Screen(alice, "/ Alice / career1Str / nothing / nothing / ");

		alice.Send("click None_3056_-1_-1", "wait 0.5");
	}

	[Fact, Step(4)]
	public void ADuelChallengeIsRefusedThenAccepted()
	{
		// below level 15 the card's challenge is refused by the client, with its message
		Screen(alice, "button: Challenge", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText1", "wait 1", "click Bob", "wait 1");
		Screen(alice, "label: Challenge_Ret5", "click Challenge", "wait 0.5");
		alice.Send("click UIRoleDetailTips", "wait 0.5", "click None_3056_-1_-1", "wait 0.5");
		SetLevel(alice, 15);
		SetLevel(bob, 15);

		// Alice challenges Bob from his card; Bob's notice opens his answer, he refuses
		Screen(alice, "label: Challenge_Ask", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText1", "wait 1", "click Bob", "wait 1", "click Challenge", "wait 0.5", "click None_3056_-1_-1", "wait 0.5");
		Screen(bob, "button: Alice / 15 / 545  [Item_", "click item_tips_bk", "wait 0.5");
		Screen(bob, "window MainBase/UIMain", "click Refuse", "wait 0.5");
		Fixtures.ScreenUntil(alice, "label: Challenge_Ret1", 30, 0.1);

		// she asks again, and he accepts
		Screen(alice, "label: Challenge_Ask", "click None_1049_-1_-1", "click 好友", "wait 1", "click InteractionText1", "wait 1", "click Bob", "wait 1", "click Challenge", "wait 0.5", "click None_3056_-1_-1", "wait 0.5");
		Screen(bob, "button: Alice / 15 / 545  [Item_", "click item_tips_bk", "wait 0.5");
		Screen(bob, "window MainBase/UIMain", "click Accept", "wait 0.5");
		Fixtures.ScreenUntil(alice, "label: Challenge_Ret3", 30, 0.1);
	}
}
