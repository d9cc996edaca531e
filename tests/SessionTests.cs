using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

public class SessionTests
{
	// The intro, then Tutorial 1 step by step as a player plays it: pantry, map, east, chest, stairs.
	// A walk in the wild may stop early to pick up a mushroom or a flower on the way: the tap is repeated.
	static readonly string[] intro = { "wait 8", "press MainGUI.NextMessage", "wait 10" };
	static readonly string[] tutorial = intro.Concat(new string[] { "press MainGUI.NextMessage", "wait 2",
		"tap Spaceship(Clone)", "wait 5", "tap Spaceship(Clone)", "wait 4",   // walk to the spaceship, talk
		"press MainGUI.NextMessage", "wait 3", "press MainGUI.NextMessage", "wait 3", "press MainGUI.NextMessage", "wait 3",
		"tap Spaceship(Clone)", "wait 3", "press PantryGUI.hide", "wait 1", "press MainGUI.NextMessage", "wait 2",
		"press MainGUI.showMap", "wait 3", "press MapGUI.hide", "wait 1", "press MainGUI.NextMessage", "wait 2",
		"tap Tile 58", "wait 8", "press MainGUI.NextMessage", "wait 2",   // the east exit of cell 56
		"tap Tile 19", "wait 6", "tap Tile 19", "wait 3",   // the chest in cell 57
		"tap Tile 44", "wait 6", "tap Tile 44", "wait 3", "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1", "wait 1",
		"press StructuresGUI.selectStructure 1", "wait 1", "tap /Scenario/Tile 52/EditTile", "wait 5" }).ToArray();

	static int Now()
	{
		return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
	}

	[Fact]
	public void FirstRunSetsUpTheWorldAndTypesTheIntro()
	{
		string data = NewDataFolder();
		string output = Run(data, "wait 8", "show", "quit");

		Assert.Equal("1", Pref("first_init"));
		Assert.Equal("100", Pref("HUNGRY"));
		Assert.Equal("5", Pref("SNACK_n_pantry"));
		Assert.Equal("3", Pref("TENT_n_inventory"));
		Assert.Equal("56", Pref("current_cell"));
		Assert.Equal("35", Pref("current_node"));
		Assert.Equal(144, Directory.GetFiles(data, "Cell*.xml").Length);
		Assert.Contains(Said("endquest0_0_1", "Quest"), output);
		Assert.NotEqual("0", Pref("last_ini_time"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void LaterStartGrantsNothingAgainAndSwapsAStaff()
	{
		string data = NewDataFolder();
		Run(data, "wait 1");
		AppPlayerPrefs.recordValue("SNACK_n_pantry", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("STAFF_n_inventory", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		string output = Run(data, "wait 1");

		Assert.Equal("1", Pref("SNACK_n_pantry"));
		Assert.Equal("1", Pref("STRENGTH"));
		Assert.Equal("0", Pref("STAFF_n_inventory"));
		Assert.Equal("1", Pref("ICE_STAFF_n_inventory"));
		Assert.Equal("2", Pref("Num_inits"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void IntroEndsAfterTheCrashLineAndStartsTheTutorial()
	{
		string output = Run(NewDataFolder(), intro.Concat(new string[] { "show", "press MainGUI.NextMessage", "wait 2" }).ToArray());

		Assert.Equal("1", Pref("intro_end"));
		Assert.Equal("2", Pref("current_quest_0"));   // 0/0 ended by the intro, 0/1 by the tutorial
		Assert.True(MainActivity.getInstance().b_intro_end);
		Assert.Equal(1, MainActivity.getInstance().tuto_step);
		Assert.Contains(Said("endquest0_1_1", "Quest"), output);
		Assert.DoesNotContain("Exception", output);

		// a later start skips the intro and goes on with the tutorial where it stopped
		output = Run(Saved("intro_end=1", "pantry_tuto=1"), "wait 3", "show");
		Assert.True(MainActivity.getInstance().b_intro_end);
		Assert.Equal(2, MainActivity.getInstance().tuto_step);
		Assert.Contains(Said("start_exploration"), output);
	}

	[Fact]
	public void TutorialRunsFromThePantryToTheStairs()
	{
		string output = Run(NewDataFolder(), tutorial);

		Assert.Equal(7, MainActivity.getInstance().tuto_step);
		foreach (string flag in new string[] { "pantry_tuto", "map_tuto", "direction_tuto", "chest_tuto", "stairs_tuto" })
			Assert.Equal("1", Pref(flag));
		Assert.Equal("57", Pref("current_cell"));
		Assert.Equal("44", Pref("current_node"));
		Assert.Equal("0", Pref("WOOD_n_inventory"));   // the chest's 3 WOOD went into the stairs
		Cell cell = DataActivity.getInstance().LoadCell(57);
		Assert.InRange(cell.structure[44], 1, 4);   // wooden stairs on the lower tile, up to the raised one
		Assert.Equal(-1, cell.structure[19]);   // the opened chest is gone
		Assert.DoesNotContain("Exception", output);
	}

	[Theory]
	[InlineData("Tile 58", "intro_end=1", "pantry_tuto=1")]   // east before the map was opened
	[InlineData("Tile 3", "intro_end=1", "pantry_tuto=1", "map_tuto=1")]   // west before the stairs were built
	public void TutorialRefusesToLeaveTooEarly(string exit, params string[] prefs)
	{
		string output = Run(Saved(prefs), "wait 3", "press MainGUI.NextMessage", "wait 1", "tap " + exit, "wait 8", "show");

		Assert.Equal("56", Pref("current_cell"));
		Assert.Contains(Said("not_ready_to_explore"), output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void DialogueLineWaitsForTheTapAndATapWhileTypingCompletesIt()
	{
		string line = Language.Get("endquest0_0_1", "Quest");
		string output = Run(NewDataFolder(), "wait 4.8", "press MainGUI.NextMessage", "wait 0.1", "show", "wait 20", "show");
		MainGUI gui = MainActivity.getInstance().Main_GUI;

		// the tap mid-line showed the whole line at once; without a second tap the intro waits on it
		Assert.Equal(2, output.Split(new string[] { "Dialog_text: " + line + "\n" }, StringSplitOptions.None).Length - 1);
		Assert.True(gui.b_typing_text);
		Assert.True(gui.continue_icon.activeSelf);
		Assert.Equal("0", Pref("intro_end"));

		Run(NewDataFolder(), "wait 8", "press MainGUI.NextMessage", "wait 8");
		Assert.Equal("1", Pref("intro_end"));
	}

	// The bow without arrows has Mun say so; the hoe, picked as that line leaves, brings its first hint back on screen.
	[Fact]
	public void ALinePostedAsTheLastOneLeavesComesBackIntoView()
	{
		string output = Run(At(56, 35, "HOE_LV=1", "BOW_LV=1", "hoe_first_time=0"), "wait 3", "press ToolsGUI.show", "press ToolsGUI.selectTool 6 @Bow", "wait 2",
			"press MainGUI.NextMessage", "wait 0.1", "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "wait 2", "show");
		MainGUI gui = MainActivity.getInstance().Main_GUI;

		Assert.Contains("Character_dialog/Dialog_text: " + Language.Get("hoe_first_time1", "Mun_dialog").Substring(0, 10), output);
		Assert.Equal(1f, gui.box_dialog.alpha);
	}

	[Fact]
	public void DailyRewardComesOnceOnANewDay()
	{
		string data = NewDataFolder();
		string output = Run(data, "wait 1", "show");
		Assert.DoesNotContain("DailyRewardGUI", output);   // the first day has no reward

		AppPlayerPrefs.recordValue("last_ini_time", (Now() - 86400).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		output = Run(data, "wait 1", "show", "press DailyRewardGUI.claim", "wait 1", "show");
		Assert.Contains("DailyRewardGUI/reward_text: +100", output);
		Assert.Equal("100", Pref("COIN_n_inventory"));
		Assert.Single(output.Split('\n'), l => l.StartsWith("DailyRewardGUI/reward_text"));   // hidden once claimed

		output = Run(data, "wait 1", "show");   // the quit wrote today
		Assert.DoesNotContain("DailyRewardGUI", output);
		Assert.Equal("100", Pref("COIN_n_inventory"));
	}

	[Fact]
	public void RateDialogFromTheSixthStartUntilRated()
	{
		string data = Saved("Num_inits=4");
		Assert.DoesNotContain("RateGUI", Run(data, "wait 1", "show"));
		Assert.Equal("5", Pref("Num_inits"));

		Assert.Contains("RateGUI/rate_text", Run(data, "wait 1", "show", "press RateGUI.hide"));
		Assert.Equal("5", Pref("Num_inits"));   // closed: asked again next time

		Assert.Contains("RateGUI/rate_text", Run(data, "wait 1", "show", "press RateGUI.rate"));
		Assert.Equal("-1", Pref("Num_inits"));

		Assert.DoesNotContain("RateGUI", Run(data, "wait 1", "show"));
		Assert.Equal("-1", Pref("Num_inits"));
	}

	// The offer comes by itself after 120 to 300 s (here 271) and stays 20 s; a tap on it plays the ad, whose end
	// gives the items.
	[Fact]
	public void WatchedAdPutsTheOfferedItemsInTheBag()
	{
		string output = Run(Saved(tutorial_done), "wait 275", "show", "press MainGUI.showAd", "wait 1", "show", "quit");

		Assert.Contains("MainGUI/ad_slot/ad_text: +15", output);
		Assert.Contains("MainGUI/ad_slot/ad_free: " + Language.Get("free", "General").ToUpper(), output);
		Assert.Equal("15", Pref(MainActivity.getInstance().Main_GUI.ad_icon.sprite.name + "_n_inventory"));
		Assert.Single(output.Split('\n'), l => l.StartsWith("MainGUI/ad_slot/ad_free"));   // gone once watched
	}

	[Fact]
	public void QuitAndPauseSaveWhereThePlayerIs()
	{
		string data = Saved(tutorial_done);
		Run(data, "wait 1", "tap Tile 58", "wait 8", "tap Tile 12", "wait 3", "tap Tile 12", "wait 3", "quit");
		Assert.Equal("57", Pref("current_cell"));
		Assert.Equal("12", Pref("current_node"));
		Assert.InRange(int.Parse(Pref("last_ini_time")), Now() - 60, Now());
		Assert.InRange(DataActivity.getInstance().LoadCell(57).last_time_visited, Now() - 60L, Now());

		// the next start is where the player left; in the background the system may end the game without
		// quitting, so the pause has saved the time and the cell
		AppPlayerPrefs.recordValue("last_ini_time", "5", AppPlayerPrefs.PARAM_TYPE.INT);
		Cell cell = DataActivity.getInstance().LoadCell(57);
		cell.last_time_visited = 5;
		DataActivity.getInstance().SaveCell(cell);
		Run(data, "wait 1", "pause");
		ScenarioManager scenario = MainActivity.getInstance().scenario_manager;
		Assert.Equal(57, scenario.current_cell);
		Assert.Equal(12, scenario.current_node);
		Assert.InRange(int.Parse(Pref("last_ini_time")), Now() - 60, Now());
		Assert.InRange(DataActivity.getInstance().LoadCell(57).last_time_visited, Now() - 60L, Now());
	}

	[Fact]
	public void ResetWipesTheGameAndQuitsIntoAFirstRun()
	{
		string data = Saved(tutorial_done);
		string output = Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject WOOD 7", "press MainActivity.ResetGame", "wait 5", "show");

		Assert.DoesNotContain("level_count", output);   // quit before the last command
		Assert.Equal("0", Pref("first_init"));
		Assert.Equal("0", Pref("WOOD_n_inventory"));
		Assert.Equal("0", Pref("stairs_tuto"));
		foreach (string flag in new string[] { "periapt_purchased", "battery_purchased", "explorer_bag_purchased", "teleporter_purchased", "hunter_bow_purchased" })
			Assert.Equal("0", Pref(flag));   // nothing bought, nothing restored
		Assert.False(File.Exists(Path.Combine(data, "Cell55.xml")));

		Run(data, "wait 1");
		Assert.Equal("1", Pref("first_init"));
		Assert.Equal("5", Pref("SNACK_n_pantry"));
		Assert.Equal("56", Pref("current_cell"));
		Assert.Equal(144, Directory.GetFiles(data, "Cell*.xml").Length);
	}

	// Talking at the spaceship once the radar chain (cell 87) is over plays the last quest and ends the game.
	[Theory]
	[InlineData("10", true)]
	[InlineData("9", false)]
	public void EndOfTheGameOnlyOnceTheRadarChainIsDone(string quest_87, bool ends)
	{
		string data = Saved(tutorial_done.Concat(new string[] { "current_quest_87=" + quest_87, "current_quest_56=1" }).ToArray());
		string output = Run(data, "wait 2", "tap Spaceship(Clone)", "wait 4", "tap Spaceship(Clone)", "wait 3",
			"press MainGUI.NextMessage", "wait 3", "press MainGUI.NextMessage", "wait 5", "show", "press MainGUI.NextMessage", "wait 12", "press MainGUI.showMap", "wait 2", "show");

		Assert.Equal(!ends, output.Contains("MapGUI/title"));   // the game quit before the last commands
		Assert.Equal(ends ? "3" : "1", Pref("current_quest_56"));
		if (ends)
			Assert.Contains(Said("endquest56_2_1", "Quest"), output);
		else
			Assert.Contains("PantryGUI/title_pantry", output);
		Assert.DoesNotContain("Exception", output);
	}
}
