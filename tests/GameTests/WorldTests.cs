using System;
using System.Text.RegularExpressions;
using Xunit;

// The world from UIMain: walking and auto-path, NPC talk and story, tasks and chapter rewards,
// the newbie guide and the unlock reveal.
public class WorldTests : IClassFixture<TestStandIn>
{
	const string MinMap = "None_1118_1119_-1";
	const string Tracker = "None_1019_-1_-1";
	const string CloseTask = "None_3056_-1_-1";
	readonly TestStandIn server;

	public WorldTests(TestStandIn server)
	{
		this.server = server;
	}

	static int syncs;

	// Waits until the Player has run every command sent so far, and skips what it printed.
	static void Sync(Programs p)
	{
		string mark = "sync" + (++syncs);
		p.Send("tap " + mark);
		p.Next("nothing named " + mark, 60);
	}

	// What the Player printed while it looked at the screen, once a second, until text shows.
	static string ScreenUntil(Programs p, string text, int seconds)
	{
		Sync(p);
		string seen = "";
		for (int i = 0; i < seconds && !seen.Contains(text); i++)
		{
			p.Send("screen", "wait 1");
			seen += p.Next(text, 2);
		}
		return seen + p.Next("\n", 2);
	}

	// Opens UITask from its function button, opening the main screen's function panel first when
	// it is closed.
	static void OpenTasks(Programs p)
	{
		Sync(p);
		p.Send("screen");
		string main = p.Next("window MainBase/UIMain", 10) + p.Next("button: [None_1118_1119_-1]", 10);
		if (!main.Contains("[func objs]"))
		{
			p.Send("click None_1049_-1_-1", "wait 1");
		}
		p.Send("click 任务");
	}

	// The names `tap` lists as what there is to tap in the world.
	static string[] Tappable(Programs p)
	{
		p.Send("tap nothing");
		p.Next("tap: nothing named nothing in the world; there are: ", 30);
		return p.Next("\n", 5).Trim().Split(", ");
	}

	[Fact]
	public void WalkTheMinimapsNpcsTheWorldMapAndTheTrackersAutoPath()
	{
		Programs p = new Programs(server.Server, "walker");
		p.ToMainScreen("Walker");
		p.Send("wait 2", "click " + MinMap);
		string map = ScreenUntil(p, "button: [npc_gate]", 10);
		Assert.Contains("button: [npc_guide]", map);
		Assert.Contains("button: [npc_smith]", map);

		// an NPC of the minimap's list: the role walks there and he talks
		p.Send("click npc_smith");
		Assert.Contains("window UIBase/UIStory", ScreenUntil(p, "npc_smithcolon_ChainThe forge is hot today.", 20));
		p.Send("click UIStory", "wait 3");

		// the gate of the list: the stand-in moves the role to the world map, its cities' buildings
		p.Send("click " + MinMap, "wait 1", "click npc_gate");
		p.Next("CreateUI:UIMain", 60);
		p.Send("wait 2");
		Assert.Equal(new[] { "1000", "2000" }, Array.FindAll(Tappable(p), n => n.Length == 4));

		// a city above the role's level: it walks there but is not let in, and stays on the world map
		p.Send("tap 25,25", "wait 2", "tap 2000", "wait 6");
		string[] still = Tappable(p);
		Assert.Contains("2000", still);
		Assert.DoesNotContain("101", still);

		// the main city's building takes it back to the city and its NPCs
		p.Send("tap 1000");
		p.Next("CreateUI:UIMain", 60);
		p.Send("wait 2");
		string[] city = Tappable(p);
		Assert.Contains("101", city);
		Assert.Contains("150", city);
		Assert.Contains("151", city);
		Assert.DoesNotContain("2000", city);

		// another player coming into the city comes into sight: a new role comes from its opening, a
		// scene transfer, which the stand-in tells the others of on the role's first move there
		Programs other = new Programs(server.Server, "watcher");
		other.ToMainScreen("Watcher");
		other.Send("wait 1", "tap 25,25");
		Sync(other);
		p.Send("wait 2");
		Assert.True(Array.FindAll(Tappable(p), n => n.Length == 5).Length >= 2);
		other.Send("quit");
		other.FinishPlayer();

		// the task tracker's auto-path: the way is shown while the role walks to the task's NPC
		p.Send("click " + Tracker, "screen");
		Assert.Contains("label: Finding the way...", p.Next("Finding the way...", 30));
		Assert.Contains("button: task_get", ScreenUntil(p, "npc_guidecolon_ChainI have a task for you", 20) + p.Next("window MainBase", 10));

		// the guide's offer has no close, so it is taken; at level 10 (a GM line) the city 2000 lets the role in
		p.Send("click task_get", "wait 1", "click UIStory", "wait 1", "click UIStory", "wait 1", "click task_done");
		Fixtures.ScreenUntil(p, "button: sure", 30);
		p.Send("click sure", "wait 1", "click sure", "wait 1");
		Fixtures.OpenChat(p);
		p.Send("type @level 10", "click send", "wait 1");
		Assert.Contains("lv up to 10", p.Next("lv up to 10", 30));
		p.Send("click None_3222_-1_-1", "wait 0.5", "click " + MinMap, "wait 1", "click npc_gate");
		p.Next("CreateUI:UIMain", 60);
		p.Send("wait 2", "tap 25,25", "wait 2", "tap 2000");
		Assert.Contains("CreateUI:UIMain", p.Next("CreateUI:UIMain", 60));
		p.Send("wait 2");
		Assert.DoesNotContain("2000", Tappable(p));
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void TalkToTheSmithAndTheGuideAcceptAndFinishHisTaskInTheDialogueAndSeeTheCutScene()
	{
		Programs p = new Programs(server.Server, "talker");
		p.ToMainScreen("Talker");

		// the smith's task needs level 5: he only talks, and offers nothing to accept
		p.Send("wait 2", "click " + MinMap, "wait 1", "click npc_smith");
		string smith = ScreenUntil(p, "npc_smithcolon_ChainThe forge is hot today.", 20) + p.Next("window MainBase", 10);
		Assert.DoesNotContain("task_get", smith);
		p.Send("click UIStory", "wait 3");

		// the guide: his task is accepted in the dialogue, its story told, and it is handed in
		p.Send("click " + MinMap, "wait 1", "click npc_guide");
		string offer = ScreenUntil(p, "npc_guidecolon_ChainI have a task for you, if you are willing.", 20) + p.Next("window MainBase", 10);
		Assert.Contains("button: task_get", offer);
		Assert.Contains("button: 100  [None_6005_6031_3022]", offer);
		p.Send("click task_get");
		ScreenUntil(p, "npc_guidecolon_ChainThe road east leads to the forge.", 10);
		p.Send("click UIStory");
		ScreenUntil(p, "Talkercolon_ChainI will remember it.", 10);
		p.Send("click UIStory");
		Assert.Contains("button: task_done", ScreenUntil(p, "npc_guidecolon_ChainWell done. Take this for your trouble.", 10) + p.Next("window MainBase", 10));

		// handing it in starts the cut-scene the tables name; the task's gold is the role's
		p.Send("click task_done");
		string movie = ScreenUntil(p, "label: Your journey begins.", 20) + p.Next("label: 10100", 10);
		Assert.Contains("window UIBase/UIScreenLabel", movie);
		Assert.Contains("label: The guide watches you go.", movie);
		Assert.Contains("label: 10100", movie);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void UITaskListsTheTasksTracesTheMainOneGivesUpASideOneAndClaimsAChapterReward()
	{
		Programs p = new Programs(server.Server, "tasker");
		p.ToMainScreen("Tasker");
		p.Send("wait 2");
		OpenTasks(p);
		string list = ScreenUntil(p, "button: task_zhuizong", 30);
		Assert.Contains("button: Meet the guide / (task_accept)", list);
		p.Send("click task_side_2 (1)");
		string side = ScreenUntil(p, "button: task_zhuizong", 30);
		Assert.Contains("button: Old tools / (task_limit_lvel 5)", side);
		Assert.Contains("button: task_zhuizong  [None_3072_-1_-1] (shows icon_3075) (disabled)", side);

		// a side task the role's level does not reach can't be given up: the stand-in refuses it
		p.Send("click task_fangqi");
		ScreenUntil(p, "label: error -10200", 10);

		// the main task: traced from the list to the guide, accepted, told and handed in
		p.Send("wait 2");
		OpenTasks(p);
		p.Send("wait 1", "click Meet the guide", "click task_zhuizong");
		ScreenUntil(p, "button: task_get", 20);
		p.Send("click task_get", "wait 1", "click UIStory", "wait 1", "click UIStory");
		ScreenUntil(p, "button: task_done", 10);
		p.Send("click task_done");
		ScreenUntil(p, "button: sure", 30);
		p.Send("click sure", "wait 1", "click sure", "wait 1");
		OpenTasks(p);
		p.Send("wait 1", "click task_side_2 (3)");
		string after = ScreenUntil(p, "button: task_zhuizong", 30) + p.Next("label: 10100", 10);
		Assert.Contains("button: A greeting / (task_accept)", after);
		Assert.Contains("button: task_main_2 (1)", after);
		Assert.Contains("label: 10100", after);

		// a side task: accepted at the smith, then given up from the list, to be accepted again
		p.Send("click Healing herbs", "click task_zhuizong");
		ScreenUntil(p, "npc_smithcolon_ChainThe river herbs heal well. Bring me five of them.", 20);
		p.Send("click task_get", "wait 4");
		OpenTasks(p);
		p.Send("wait 1", "click task_side_2 (3)", "wait 1", "click Healing herbs");
		Assert.Contains("button: Healing herbs / (0/5)", ScreenUntil(p, "button: task_zhuizong", 30));
		p.Send("click task_fangqi", "wait 2");
		OpenTasks(p);
		p.Send("wait 1", "click task_side_2 (3)");
		Assert.Contains("button: Healing herbs / (task_accept)", ScreenUntil(p, "button: task_zhuizong", 30));

		// the chapter: its first star's reward is claimed (diamonds), the second star is not reached
		p.Send("click section");
		Assert.Contains("label: 1/2", ScreenUntil(p, "button: get_section_reward", 10));
		p.Send("click get_section_reward");
		string claimed = ScreenUntil(p, "label: 120", 20);
		Assert.Contains("button: get_section_reward  [None_3072_-1_-1] (disabled)", claimed);
		p.Send("quit");
		p.FinishPlayer();
	}

	[Fact]
	public void FinishingTheFirstTaskRevealsTheChapterTabAndTheGuideStepsAdvanceWithTheirClicks()
	{
		Programs p = new Programs(server.Server, "learner");
		p.ToMainScreen("Learner");
		p.Send("wait 2");
		OpenTasks(p);
		Assert.DoesNotContain("button: section", ScreenUntil(p, "button: task_zhuizong", 30));
		p.Send("click " + CloseTask, "wait 1", "click " + Tracker);
		ScreenUntil(p, "button: task_get", 20);
		p.Send("click task_get", "wait 1", "click UIStory", "wait 1", "click UIStory");
		ScreenUntil(p, "button: task_done", 10);
		p.Send("click task_done");
		Assert.Contains("window PanelBase/guide panel", ScreenUntil(p, "window PanelBase/guide panel", 20));

		// the guide's first step; a button it does not ask for can't be reached under it
		Assert.Contains("button: sure", ScreenUntil(p, "label: A new tab has opened in your task window: Chapters.", 20) + p.Next("window MainBase", 10));
		p.Send("click 任务");
		Assert.Contains("click: nothing named 任务", p.Next("click: nothing named 任务", 10));
		p.Send("click sure");
		ScreenUntil(p, "label: Open Task on the main screen to read your chapters.", 10);
		p.Send("click sure", "wait 1");
		OpenTasks(p);
		Assert.Contains("button: section  [None_3014_-1_-1]", ScreenUntil(p, "button: task_zhuizong", 30));
		p.Send("click section");
		Assert.Contains("label: Chapter 1colon_ChainFinish the tasks of chapter 1", ScreenUntil(p, "button: get_section_reward", 10));
		p.Send("click " + CloseTask, "wait 1", "quit");
		p.FinishPlayer();

		// on the next entry the stand-in still has the function open and the guide done
		p.StartPlayer();
		p.Next("CreateUI:UILogin", 90);
		p.Send("wait 1", "click landing_login");
		p.Next("CreateUI:UISelectedRole", 60);
		p.Send("wait 3", "click landing_login");
		p.Next("CreateUI:UIMain", 90);
		p.Send("wait 3");
		OpenTasks(p);
		string again = ScreenUntil(p, "button: task_zhuizong", 30);
		Assert.DoesNotContain("window PanelBase/newbie guide", again);
		Assert.Contains("button: section  [None_3014_-1_-1]", again);
		p.Send("quit");
		p.FinishPlayer();
	}
}
