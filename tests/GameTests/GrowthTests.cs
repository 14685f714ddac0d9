using System;
using System.Text.RegularExpressions;
using Xunit;

// One stand-in and one Player, walked to UIMain as a new user, shared by the growth jobs' tests.
public sealed class GrowthRun : OneUser
{
	public GrowthRun() : base("Grower")
	{
		Programs.Send("wait 1");
	}
}

// The role's growth from UIMain: role sheet and bag, equipment, wardrobe, wing. Each test starts and
// ends on UIMain, and uses items the others leave alone.
public class GrowthTests : IClassFixture<GrowthRun>
{
	readonly Programs programs;

	public GrowthTests(GrowthRun run)
	{
		programs = run.Programs;
	}

	// runs the commands, then prints the screen; what the Player printed up to its end
	string Screen(params string[] commands)
	{
		return Fixtures.Screen(programs, commands);
	}

	static int Number(string screen, string pattern)
	{
		Match m = Regex.Match(screen, pattern);
		Assert.True(m.Success, pattern + " not in\n" + screen);
		return int.Parse(m.Groups[1].Value);
	}

	// the gold the open screen's money bar shows
	static int Gold(string screen)
	{
		return Number(screen, "button: (\\d+)  \\[None_1053_-1_-1\\]");
	}

	// the value after an attribute's name on the role tab
	static int Attr(string screen, string name)
	{
		return Number(screen, "label: " + name + "colon\n  label: (\\d+)\n");
	}

	[Fact]
	public void TheBagListsTheStandInsItemsAndWearsUsesSellsAndOpensBoxes()
	{
		string bag = Screen("click None_1049_-1_-1", "click 背包", "wait 1");
		Assert.Contains("window UIBase/UIBaseSystem", bag);
		// the bag from the stand-in: swords, pouches, boxes
		Assert.Contains("[None_6007_41001_6032]", bag);
		Assert.Contains("[None_6006_41002_6032]", bag);
		Assert.Contains("[None_6007_41011_6032]", bag);
		Assert.Contains("[None_6007_41021_6032]", bag);

		// the role tab shows the attributes the stand-in sent; a sword adds its attack, a better one
		// takes its slot and sends the first back to the bag
		int patk = Attr(Screen("click funcRole"), "patk");
		string role = Screen("click funcPackage", "click None_6007_41001_6032", "wait 0.5", "click equipBtn", "wait 0.5", "click funcRole");
		Assert.Equal(patk + 20, Attr(role, "patk"));
		Assert.Contains("[None_6007_41001_-1]", role);
		role = Screen("click funcPackage", "click None_6006_41002_6032", "wait 0.5", "click equipBtn", "wait 0.5", "click funcRole");
		Assert.Equal(patk + 35, Attr(role, "patk"));
		Assert.Contains("[None_6006_41002_-1]", role);
		Assert.DoesNotContain("[None_6007_41001_-1]", role);
		bag = Screen("click funcPackage", "wait 1.5");
		Assert.Contains("[None_6007_41001_6032]", bag);

		// use two gold pouches: 200 gold each, two fewer in the bag
		int gold = Gold(bag);
		int pouches = Number(bag, "button: (\\d+)  \\[None_6007_41011_6032\\]");
		bag = Screen("click None_6007_41011_6032", "wait 0.5", "click useBtn", "wait 0.5", "type 2", "click useBtn", "wait 1.5");
		Assert.Contains("label: progress_getgold400", bag);
		Assert.Equal(gold + 400, Gold(bag));
		Assert.Equal(pouches - 2, Number(bag, "button: (\\d+)  \\[None_6007_41011_6032\\]"));

		// sell two wolf fangs at 25 each
		int fangs = Number(bag, "button: (\\d+)  \\[None_6031_41014_6032\\]");
		bag = Screen("click None_6031_41014_6032", "wait 0.5", "click sellBtn", "wait 0.5", "type 2", "click sellBtn", "wait 1.5");
		Assert.Contains("label: SellMoney50", bag);
		Assert.Equal(gold + 450, Gold(bag));
		Assert.Equal(fangs - 2, Number(bag, "button: (\\d+)  \\[None_6031_41014_6032\\]"));

		// an emptied amount box counts as one: one pouch used, one fang sold
		bag = Screen("click None_6007_41011_6032", "wait 0.5", "click useBtn", "wait 0.5", "type", "click useBtn", "wait 1.5",
			"click None_6031_41014_6032", "wait 0.5", "click sellBtn", "wait 0.5", "type", "click sellBtn", "wait 1.5");
		Assert.Equal(gold + 675, Gold(bag));
		Assert.Equal(pouches - 3, Number(bag, "button: (\\d+)  \\[None_6007_41011_6032\\]"));
		Assert.Equal(fangs - 3, Number(bag, "button: (\\d+)  \\[None_6031_41014_6032\\]"));

		// open a bronze box with a key: one box and one key fewer, and its reward shown
		string box = Screen("click None_6007_41021_6032", "wait 0.5", "click useBtn", "wait 1");
		Assert.Contains("window UIBase/UIOpenBox", box);
		int boxes = Number(box, "label: box_left_tip (\\d+)");
		int keys = Number(box, "label: (\\d+)\n  button: box_common_open");
		box = Screen("click box_common_open", "wait 7");
		Assert.Equal(boxes - 1, Number(box, "label: box_left_tip (\\d+)"));
		Assert.Equal(keys - 1, Number(box, "label: (\\d+)\n  button: box_again_open"));
		Assert.Matches("label: (Gold Pouch|Wolf Fang)\n  label: ItemAmount", box);

		// gear above the role's level is refused with the code's message, and stays in the bag
		bag = Screen("click None_3222_-1_-1", "wait 1", "click None_1049_-1_-1", "click 背包", "wait 1", "click None_6008_41004_6032", "wait 0.5", "click equipBtn", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: error -10013", bag);
		Assert.Contains("[None_6008_41004_6032]", bag);
		Screen("wait 2", "click None_3056_-1_-1", "wait 1");
	}

	[Fact]
	public void EquipmentStarsForgesAdvancesRefinesAndSetsAndMergesStonesOnTwoPieces()
	{
		string eq = Screen("click None_1049_-1_-1", "click 装备", "wait 2", "click wupinlan", "wait 0.5");
		Assert.Contains("window UIBase/UIEquipment", eq);
		int gold = Gold(eq);

		// star-up: 300 gold and a star stone each (MakingUse 10001), one star more
		eq = Screen("click None_41031_14502_14503", "wait 0.3", "click role_startAdd", "wait 1");
		Assert.Contains("Bronze Ring / 1singleLvl / star_stage / 1single_star", eq);
		eq = Screen("click None_41003_14502_14503", "wait 0.3", "click role_startAdd", "wait 1");
		Assert.Contains("Iron Helm / 1singleLvl / star_stage / 1single_star", eq);
		Assert.Equal(gold - 600, Gold(eq));
		// the star stones are spent: the code's message, and no gold taken
		eq = Screen("click None_41004_14502_14503", "wait 0.3", "click role_startAdd", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: error_starup_cost Star Stone", eq);
		Assert.Contains("Knight Plate / 10singleLvl / star_stage / 0single_star", eq);
		Assert.Equal(gold - 600, Gold(eq));

		// forge (500 gold), advance (800) and refine (1000) turn each piece into its row's next
		foreach (string icon in new[] { "41031", "41003" })
		{
			Screen("wait 1.5", "click EquipmentText2", "wait 1", "click wupinlan", "wait 0.3", "click None_" + icon + "_14502_14503", "wait 0.3", "click role_duanzao", "wait 1");
			Screen("click EquipmentText3", "wait 1", "click wupinlan", "wait 0.3", "click None_" + icon + "_14502_14503", "wait 0.3", "click role_jinjie", "wait 0.5", "click 确定", "wait 1");
			eq = Screen("click EquipmentText4", "wait 1", "click wupinlan", "wait 0.3", "click None_" + icon + "_14502_14503", "wait 0.3", "click role_jinglian", "wait 0.5", "click 确定", "wait 1");
		}
		Assert.Contains("label: Iron Helm*\n", eq);
		Assert.Equal(gold - 600 - 2 * 2300, Gold(eq));
		eq = Screen("click None_41031_14502_14503", "wait 0.5");
		Assert.Contains("label: Bronze Ring*\n", eq);

		// set a ruby in the ring and a jade in the helm: one stone fewer in the bag, shown in the slot
		eq = Screen("click EquipmentText1", "wait 1", "click wupinlan", "wait 0.3", "click None_41031_14502_14503", "wait 0.3", "click slot_add type_attack", "wait 0.5");
		int rubies = Number(eq, "button: (\\d+)  \\[None_41051_14502_14503\\]");
		eq = Screen("click None_41051_14502_14503", "wait 0.5", "click inlay", "wait 1");
		Assert.Contains("button: Ruby Lv1 :  + 15 patk  [None_10028_41051_-1]", eq);
		Assert.Equal(rubies - 1, Number(eq, "button: (\\d+)  \\[None_41051_14502_14503\\]"));
		eq = Screen("click wupinlan", "wait 0.3", "click None_41003_14502_14503", "wait 0.3", "click slot_add type_defence", "wait 0.5", "click None_41053_14502_14503", "wait 0.5", "click inlay", "wait 1");
		Assert.Contains("button: Jade Lv1 :  + 12 pdef  [None_10028_41053_-1]", eq);

		// merge three rubies into one of the next level for 100 gold
		gold = Gold(eq);
		eq = Screen("click wupinlan", "wait 0.3", "click None_41031_14502_14503", "wait 0.3", "click slot_add type_attack", "wait 0.5", "click None_41051_14502_14503", "wait 0.5", "click compoundBtn", "wait 0.5");
		Assert.Contains("window TipsBase/UIEquipmentStoneMerge", eq);
		eq = Screen("click heCheng", "wait 1");
		Assert.Contains("label: product_text 1 Ruby Lv2", eq);
		Assert.Contains("label: (" + (rubies - 4) + "/3)", eq);
		Assert.Equal(gold - 100, Gold(eq));
		Screen("click UIEquipmentStoneMerge", "wait 0.5", "click None_3056_-1_-1", "wait 1");
	}

	// the diamonds the open screen's money bar shows, after its gold
	static int Diamonds(string screen)
	{
		return int.Parse(Regex.Matches(screen, "button: (\\d+)  \\[None_1053_-1_-1\\]")[1].Groups[1].Value);
	}

	[Fact]
	public void TheWardrobeBuysAndPutsOnFashionAndTheDressLotteryDraws()
	{
		string role = Screen("click None_1049_-1_-1", "click 背包", "wait 1", "click funcRole", "wait 0.5");
		int hp = Attr(role, "hp"), patk = Attr(role, "patk");
		string suit = Screen("click funcFashion", "wait 1.5");
		// the suits of the role's career, complete with the gear it has had
		Assert.Matches("button: (Knight|Runner|Warrior) Set  \\[None_5008_10042_-1\\]", suit);
		int diamonds = Diamonds(suit);

		// buy a hat and a blade for their Avatar.csv cost in diamonds, and put each on
		Screen("click SuitText18", "wait 0.5", "click Red Hat", "wait 0.5", "click Shop_Buy", "wait 1", "click Shop_Buy", "wait 0.5");
		suit = Screen("click 确定", "wait 1");
		Assert.Contains("window PanelBase/error tips\n  label: herosoul_tips6 Red Hat", suit);
		Assert.Contains("button: Red Hat / SuitText20 / ", suit);
		Assert.Equal(diamonds - 30, Diamonds(suit));
		// the hats: the default, the national day's (not had), the red one worn (its tick), the blue one
		suit = Screen("click SuitText7", "wait 1", "sprites dress");
		Assert.Contains("sprites dress: 5004 5008 5008 5008 10042 3138 5008\n", suit);
		Screen("click SuitText26", "wait 0.5", "click Gold Blade", "wait 0.5", "click Shop_Buy", "wait 1", "click Shop_Buy", "wait 0.5", "click 确定", "wait 1");
		suit = Screen("click SuitText7", "wait 1", "sprites dress");
		Assert.Contains("sprites dress: 5004 5008 5008 10042 3138\n", suit);
		Assert.Equal(diamonds - 70, Diamonds(suit));
		role = Screen("click funcRole", "wait 0.5");
		Assert.Equal(hp + 30, Attr(role, "hp"));
		Assert.Equal(patk + 15, Attr(role, "patk"));

		// the blue hat costs more diamonds than are left: the code's message, nothing bought
		suit = Screen("click funcFashion", "wait 0.5", "click SuitText18", "wait 0.5", "click Blue Hat", "wait 0.5", "click Shop_Buy", "wait 1", "click Shop_Buy", "wait 0.5");
		Assert.Contains("window ErrorBase/UIMessageBox (blocks the layers behind)\n  label: cost_judge_diamondA\n  label: cost_judge_diamond\n", suit);
		suit = Screen("click UIMessageBox", "wait 0.5", "click UIEquipRecommend", "wait 0.5");
		Assert.Contains("button: Blue Hat / SuitText3 / ", suit);
		Assert.Equal(diamonds - 70, Diamonds(suit));

		// the dress lottery: each draw costs its Dress.csv cotton and draws a chip of the dress
		string lottery = Screen("click SuitText17", "wait 0.5", "click Lucky Robe", "wait 0.5", "click SuitText34", "wait 1.5");
		Assert.Contains("window UIBase/UIRotateDress", lottery);
		Assert.Contains("chip_attr 0 8", lottery);
		Assert.Contains("button: 10  [None_1053_-1_-1]", lottery);
		lottery = Screen("click None_100601015_-1_-1", "wait 9");
		// the wheel turns 7.5 s of the game's time, longer than 9 s on a busy machine
		for (int i = 0; i < 20 && !lottery.Contains("chip_attr 1 8"); i++) lottery = Screen("wait 1");
		Assert.Contains("chip_attr 1 8", lottery);
		Assert.Contains("button: 5  [None_1053_-1_-1]", lottery);
		lottery = Screen("click Silk Robe", "wait 0.5", "click None_100601015_-1_-1", "wait 9");
		for (int i = 0; i < 20 && !lottery.Contains("chip_attr 1 8"); i++) lottery = Screen("wait 1");
		Assert.Contains("chip_attr 1 8", lottery);
		Assert.Contains("button: 0  [None_1053_-1_-1]", lottery);
		// no cotton left: the code's message, and no draw
		lottery = Screen("click None_100601015_-1_-1", "wait 0.3");
		Assert.Contains("window PanelBase/error tips\n  label: cowwool_num_error", lottery);
		Assert.Contains("chip_attr 1 8", lottery);
		Screen("wait 2", "click None_3222_-1_-1", "wait 1");
	}

	[Fact]
	public void TheWingLevelsUpRaisesItsStageAndIsPicked()
	{
		int hp = Attr(Screen("click None_1049_-1_-1", "click 背包", "wait 1", "click funcRole", "wait 0.5"), "hp");
		string wing = Screen("click funcWing", "wait 1.5");
		Assert.Contains("label: wing_1\n", wing);
		Assert.Contains("label: level_info 0\n", wing);
		Assert.Contains("label: Wing Feather ( 4 / 1 )", wing);

		// a feather a level (WingStage exp 100 against WingLevel exp 100); the wing's attributes go
		// to the role
		wing = Screen("click up_level", "wait 2");
		Assert.Contains("label: level_info 1\n", wing);
		Assert.Contains("label: Wing Feather ( 3 / 1 )", wing);
		wing = Screen("click up_level", "wait 2");
		Assert.Contains("label: level_info 2\n", wing);
		Assert.Contains("button: up_stage  [", wing);
		Assert.Equal(hp + 60, Attr(Screen("click funcRole", "wait 0.5"), "hp"));

		// at the stage's top level two feathers raise the stage, whose wing the role then wears
		wing = Screen("click funcWing", "wait 1", "click up_stage", "wait 3", "sprites None_3141_3138_-1");
		Assert.Contains("label: wing_2\n", wing);
		Assert.Contains("label: Wing Feather ( 0 / 2 )", wing);
		Assert.Contains("sprites None_3141_3138_-1: 3141 3138\n", wing);

		// pick the first stage's wing instead: its tick goes on, the second's off
		wing = Screen("click None_3062_-1_-1", "wait 0.5", "sprites None_3141_3138_-1", "click Wing_Select", "wait 1", "sprites None_3141_3138_-1", "click None_3062_-1_-1", "wait 0.5", "sprites None_3141_3138_-1");
		Assert.Contains("sprites None_3141_3138_-1: 3141\nsprites None_3141_3138_-1: 3141\nsprites None_3141_3138_-1: 3141 3138\n", wing);
		Assert.Contains("button: wing_1 / wingstage_1 / ", wing);

		// no feathers left: raising the stage asks 500 diamonds the role has not, the code's message
		int diamonds = Diamonds(Screen("click None_3063_-1_-1", "wait 0.5"));
		wing = Screen("click 500", "wait 0.5");
		Assert.Contains("window ErrorBase/UIMessageBox (blocks the layers behind)\n  label: cost_judge_diamondA\n  label: cost_judge_diamond\n", wing);
		wing = Screen("click UIMessageBox", "wait 0.5");
		Assert.Contains("label: wing_2\n", wing);
		Assert.Equal(diamonds, Diamonds(wing));
		Screen("click None_3056_-1_-1", "wait 1");
	}
}
