/*
 * Checks progress and its feedback by running the game on command lists, then reading saved
 * values, printed screen text and scene objects. Most tests start from Played with intro_end=1, so
 * the world exists and the intro is over; tests about the intro start from a fresh NewDataFolder.
 * Time is driven only by wait commands, so limits such as the 30-second need tick, the 5-second
 * poison and the 2-minute potion are checked by waiting just under and just over them. Several
 * checks read Time.timeScale, since the level-up and status screens pause the game.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static GameRun;

// J56-J60: level up, status screen, survival states and death, sound, unlock banners and counters.
public class ProgressTests
{
	/// <summary>
	/// Path of the state slot cloned under the HUD's list of states; Active on it tells whether a
	/// state is showing.
	/// </summary>
	const string STATE_SLOT = "/Canvas/MainGUI/alterate_states_parent/alterateState_slot_ref(Clone)";

	// ---- J56 level up

	[Fact]
	public void LevelUpRaisesTheLevelHealsAndUpgradesTheChosenStat()
	{
		// A fresh game, given 8 seconds before the commands.
		string data = NewDataFolder();
		// Lowering PV by 50 first makes the level-up's refill visible; 100 points is level 1's
		// threshold.
		string output = Run(data, "wait 8", "press Character.cureCharacter -50", "press Params.increaseExp 100", "show",
			"press LevelUpGUI.upgradeFeature 0", "quit");

		Assert.Equal("1", Pref("LEVEL"));
		Assert.Contains("LevelUpGUI/level_text: LEVEL 1", output);
		// The two offered stats are random, so the chosen one is read from the analytics line the
		// upgrade prints.
		string stat = Regex.Match(output, "Analytics event UPGRADE: (\\w+)").Groups[1].Value;
		Assert.Equal("2", Pref(stat));
		// Exactly one point is added across the four stats.
		Assert.Equal(5, new[] { "STRENGTH", "INTELLIGENCE", "STAMINA", "AGILITY" }.Sum(k => int.Parse(Pref(k))));
		// level 1, STAMINA 1: 120, filled by the level-up
		Assert.Equal("120", Pref("PV"));
		Assert.Equal("1", MainActivity.getInstance().Main_GUI.level_count.text);
		// The level-up screen is gone and time runs again.
		Assert.False(Active("/Canvas/LevelUpGUI/level_text"));
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("Exception", output);
	}

	/// <summary>
	/// The rows fit 100 × level²: 99 falls short of 100, 100 + 300 reaches level 2's 400 exactly,
	/// and 261000 passes 260100 yet the level stays at 50.
	/// </summary>
	[Theory]
	[InlineData(0, 0, 99, 0)]        // short of the 100 points of level 1
	[InlineData(1, 100, 300, 2)]     // level 2 begins at 400
	[InlineData(50, 260000, 1000, 50)]    // past level 51's 260100, but 50 is the last
	public void ExperienceRaisesTheLevelOnlyAtItsThreshold(int level, int exp, int gain, int expected)
	{
		string data = Played("intro_end=1", "LEVEL=" + level, "EXP_POINTS=" + exp);
		string output = Run(data, "wait 2", "press Params.increaseExp " + gain, "show", "quit");

		Assert.Equal(expected.ToString(), Pref("LEVEL"));
		Assert.Equal((exp + gain).ToString(), Pref("EXP_POINTS"));
		// A level change opens the level-up screen, which pauses time; no change leaves both
		// alone.
		Assert.Equal(expected != level, output.Contains("LevelUpGUI/level_text"));
		Assert.Equal(expected != level ? 0f : 1f, Time.timeScale);
	}

	[Fact]
	public void LevelUpOffersTwoDifferentStats()
	{
		string data = Played("intro_end=1", "STRENGTH=9");
		// Twenty openings each print a pair of offers, and the last show adds a twenty-first after
		// the second offer's description is opened.
		string[] commands = Enumerable.Repeat(new[] { "press LevelUpGUI.show", "show" }, 20).SelectMany(c => c).Concat(new[] { "press LevelUpGUI.showDescrip 1", "show", "quit" }).ToArray();
		string output = Run(data, commands);

		MatchCollection one = Regex.Matches(output, "feature1_text: (\\w+)");
		MatchCollection two = Regex.Matches(output, "feature2_text: (\\w+)");
		Assert.Equal(21, one.Count);
		for (int i = 0; i < one.Count; i++)
			Assert.NotEqual(one[i].Groups[1].Value, two[i].Groups[1].Value);
		// The last second offer is taken from the end of the output and lowered; its description
		// key must translate to real text.
		string last = Regex.Match(output, "feature2_text: (\\w+)", RegexOptions.RightToLeft).Groups[1].Value.ToLower();
		Assert.Contains("LevelUpGUI/characteristic_descrip: " + Language.Get(last + "_descrip", "General"), output);
		Assert.NotEqual(last + "_descrip", Language.Get(last + "_descrip", "General"));
	}

	// Choosing STAMINA (offered first here) raises the maximum health and energy at once: 10 each a point.
	[Fact]
	public void StaminaRaisesTheMaximumsAtOnce()
	{
		string output = Run(Played("intro_end=1"), "wait 2", "press Params.increaseExp 100", "show", "press LevelUpGUI.upgradeFeature 0", "press StatusGUI.show", "show", "quit");

		Assert.Contains("LevelUpGUI/feature1_text: " + Language.Get("stamina", "General").ToUpper(), output);
		Assert.Equal("2", Pref("STAMINA"));
		// The maximums in this file fit 100 plus 10 per level plus 10 per STAMINA point: level 1
		// with STAMINA 2 gives 130, level 3 with STAMINA 2 gives 150, level 0 with STAMINA 1 gives
		// 110.
		Assert.Contains("StatusGUI/health_count: 120 / 130", output);
		Assert.Equal(130, MainActivity.getInstance().character.MAX_PE);
	}

	// ---- J57 status screen

	[Fact]
	public void StatusScreenShowsTheValuesAndItsHintOnce()
	{
		string data = Played("intro_end=1", "LEVEL=3", "STAMINA=2", "PV=90", "HUNGRY=30", "THIRST=20", "COLD=100", "TIREDNESS=75");
		string output = Run(data, "wait 2", "press StatusGUI.show", "show", "press StatusGUI.hide", "press StatusGUI.show", "quit");

		Assert.Contains("StatusGUI/health_count: 90 / 150", output);
		Assert.Contains("StatusGUI/level_count: 3", output);
		// The next level shown is the current level plus one.
		Assert.Contains("StatusGUI/next_level/next_level_count: 4", output);
		// HUNGRY, COLD and TIREDNESS show as 100 minus the saved value: 30 gives 70 %, 100 gives 0
		// %, 75 gives 25 %.
		Assert.Contains("StatusGUI/hungry_count: 70%", output);
		Assert.Contains("StatusGUI/thirsty_count: 60%", output);
		Assert.Contains("StatusGUI/cold_count: 0%", output);
		Assert.Contains("StatusGUI/tiredness_cound: 25%", output);
		Assert.Contains("StatusGUI/wait_text: " + Language.Get("wait_for_night", "General"), output);
		Assert.Contains("StatusGUI/tuto/tuto_text: " + Language.Get("status_tuto", "Actions"), output);
		// Opening the status screen sets first_hungry.
		Assert.Equal("1", Pref("first_hungry"));
		// the second opening: no hint, still paused
		Assert.False(Active("/Canvas/StatusGUI/tuto/tuto_text"));
		Assert.Equal(0f, Time.timeScale);
		// max is shown only at the last level, and 3 is below it.
		Assert.False(Active("/Canvas/StatusGUI/max"));
	}

	[Fact]
	public void StatusScreenAtTheLastLevelShowsMax()
	{
		// LEVEL=50 is the last level, so max replaces the next-level and experience rows.
		string data = Played("intro_end=1", "LEVEL=50");
		Run(data, "wait 2", "press StatusGUI.show", "quit");

		Assert.True(Active("/Canvas/StatusGUI/max"));
		Assert.False(Active("/Canvas/StatusGUI/next_level"));
		Assert.False(Active("/Canvas/StatusGUI/experience"));
	}

	// ---- J58 survival, states, action time, death and respawn

	[Fact]
	public void HungerAtZeroKillsAndRespawnWakesAtTheSpaceship()
	{
		// With HUNGRY 0 and PV 5 outside the spaceship's cell, the first need tick after 30
		// seconds kills; respawn moves the player to cell 56, tile 36.
		string data = Played("intro_end=1", "HUNGRY=0", "PV=5", "current_cell=57");
		string output = Run(data, "wait 31", "show", "wait 30", "press DieGUI.respawn", "wait 5", "quit");

		Assert.Contains("DieGUI/title_text: " + Language.Get("die_title", "General").ToUpper(), output);
		Assert.Equal("56", Pref("current_cell"));
		Assert.Equal("36", Pref("current_node"));
		// Respawn fills PV and PE to the level 0 maximum of 110.
		Assert.Equal("110", Pref("PV"));
		Assert.Equal("110", Pref("PE"));
		Assert.False(Active("/Canvas/DieGUI/title_text"));
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void NeedsFallEvery30SecondsAndShowTheirIconsAtTheLimit()
	{
		// Each need starts one above its icon limit (10 for HUNGRY, 5 for THIRST), so one tick
		// after 31 seconds crosses it; TIREDNESS goes from 12 to 11 and shows no icon.
		string data = Played("intro_end=1", "HUNGRY=11", "THIRST=6", "COLD=50", "TIREDNESS=12", "PV=100");
		Run(data, "wait 1", "quit");
		Assert.False(Active("/Character/hungry_st"));
		Assert.False(Active("/Character/thirsty_st"));

		// Same folder, so this run starts from the same saved values.
		Run(data, "wait 31", "quit");

		Assert.Equal("10", Pref("HUNGRY"));
		Assert.Equal("5", Pref("THIRST"));
		Assert.Equal("11", Pref("TIREDNESS"));
		// warmth moves by one toward the weather: up at 13 degrees (down below 10)
		Assert.Equal(13, MainActivity.getInstance().temperature);
		Assert.Equal("51", Pref("COLD"));
		Assert.True(Active("/Character/hungry_st"));
		Assert.True(Active("/Character/thirsty_st"));
		Assert.False(Active("/Character/tiredness_st"));
		// While no need is at zero, PV stays as it was.
		Assert.Equal("100", Pref("PV"));
	}

	[Fact]
	public void YellowMushroomPoisonsUntilItEndsAndABandageCuresIt()
	{
		string data = Played("intro_end=1", "PV=100");
		// use applies the mushroom; after 1.1 s the poison slot is shown.
		string output = Run(data, "wait 2", "press ItemsActivity.addInventoryNumObject MUSHROOM_YELLOW 1",
			"press DescriptionGUI.ShowDescription MUSHROOM_YELLOW", "press DescriptionGUI.use", "wait 1.1", "show", "wait 5", "quit");

		Assert.Contains("alterateState_slot_ref(Clone)/state_name: Poison", output);
		Assert.Equal("90", Pref("PV"));   // 2 a second for 5 seconds
		Assert.False(Active(STATE_SLOT));

		// PV is written straight into the same folder between runs.
		AppPlayerPrefs.recordValue("PV", "60", AppPlayerPrefs.PARAM_TYPE.INT);
		// Two poison ticks in 2.1 s take 60 to 56; the bandage adds 30 and ends the poison, so the
		// 4 seconds after lose nothing.
		Run(data, "wait 2", "press Character.PoisonCharacter", "wait 2.1", "press Character.useItem BANDAGE", "wait 4", "quit");
		Assert.Equal("86", Pref("PV"));   // 60 - 2 - 2 + 30, and no more poison
		Assert.False(Active(STATE_SLOT));
	}

	[Fact]
	public void PotionStateLastsTwoMinutes()
	{
		string data = Played("intro_end=1");
		// 119 seconds is just under two minutes.
		Run(data, "wait 2", "press Character.useItem LUCK_POTION", "wait 119", "quit");
		Assert.True(MainActivity.getInstance().character.b_luck);
		// The state slot shows the LUCK sprite.
		Assert.Equal("LUCK", GameObject.Find(STATE_SLOT).GetComponent<StateSlot>().icon.sprite.name);

		// 121 seconds is just over, so both the flag and the slot are gone.
		Run(data, "wait 2", "press Character.useItem LUCK_POTION", "wait 121", "quit");
		Assert.False(MainActivity.getInstance().character.b_luck);
		Assert.False(Active(STATE_SLOT));
	}

	// ---- J59 sound, music and mute

	[Fact]
	public void DayMusicPlaysAndMuteSilencesIt()
	{
		// Rain picks the rainy day theme, otherwise the day theme; either plays on the first music
		// channel at half volume after 2.6 seconds.
		string data = Played("intro_end=1");
		Run(data, "wait 2.6", "quit");
		SoundManagerActivity sound = SoundManagerActivity.getInstance();
		AudioClip day = MainActivity.getInstance().climate.b_rain ? SoundManagerActivity.Rainy_day_theme : SoundManagerActivity.Ankora_day_theme;
		Assert.Same(day, sound.channelMusic1.clip);
		Assert.Equal(0.5f, sound.channelMusic1.volume);

		// Muting both before the music starts leaves the music at volume 0, and the lantern's
		// effect still plays, at volume 0.
		Run(data, "wait 1", "press SoundManagerActivity.MuteMusic true", "press SoundManagerActivity.MuteSounds true",
			"wait 2.6", "press MainGUI.toogleLantern", "wait 0.1", "quit");
		sound = SoundManagerActivity.getInstance();
		Assert.Equal(0f, sound.channelMusic1.volume);
		// the lantern's sound (placeholders are silent, so of no length) played at volume 0
		Assert.Contains(sound.channels, c => c.clip == SoundManagerActivity.lantern && c.volume == 0f);
	}

	[Fact]
	public void MusicStopsBeforeTheIntroEndsAndEffectsWaitHalfASecond()
	{
		// A fresh folder, so the intro is still running.
		string data = NewDataFolder();
		// 0.3 s after the start is inside the first half second, so the lantern plays no sound.
		Run(data, "press MainGUI.toogleLantern", "wait 0.3", "quit");
		Assert.Null(SoundManagerActivity.getInstance().channels[0].clip);

		// At 4 s the lantern plays its effect at 0.3 on channel 0, while both music channels stay
		// empty during the intro.
		Run(data, "wait 4", "press MainGUI.toogleLantern", "wait 0.05", "quit");
		SoundManagerActivity sound = SoundManagerActivity.getInstance();
		Assert.Null(sound.channelMusic1.clip);
		Assert.Null(sound.channelMusic2.clip);
		Assert.Same(SoundManagerActivity.lantern, sound.channels[0].clip);
		Assert.Equal(0.3f, SoundManagerActivity.getInstance().channels[0].volume);
	}

	// In cell 53, boss 4 and the Katage of Mauricio's quest each ask for the fight music as the game starts: the
	// second asks during the first one's fade-in, and the sounds still play after.
	[Fact]
	public void MusicAskedForDuringAFadeLeavesTheSoundsOn()
	{
		Run(At(53, 35, "current_quest_53=1", "current_quest_53_phase=1", "current_quest_53_count=1", "accepted_quest=s:53-1"),
			"wait 3", "press MainGUI.toogleLantern", "wait 0.05", "quit");

		// The lantern's clip on channel 0 shows the effects still play after both requests for the
		// fight music.
		Assert.Same(SoundManagerActivity.lantern, SoundManagerActivity.getInstance().channels[0].clip);
	}

	// ---- J60 unlock banners and item counters

	[Fact]
	public void UnlockingShowsQueuedBannersAndGivesExperienceEachTime()
	{
		string data = Played("intro_end=1");
		// HAMMER and WELL queue two banners shown one after the other; in the second batch the
		// repeats add no banner, and a single unlock_recipe banner follows.
		string output = Run(data, "wait 2", "press MainActivity.enableCraftRecipe HAMMER", "press MainActivity.enableCraftRecipe WELL",
			"wait 1", "show", "wait 3", "show", "press MainActivity.enableCraftRecipe WELL", "press MainActivity.enableCraftRecipe HAMMER",
			"press MainActivity.enableCraftRecipe LANTERN", "press MainActivity.enableCraftRecipe BREAD", "wait 13", "show", "quit");

		string[] banners = Regex.Matches(output, "Notify/notify_text: (.+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "unlock_tool", "unlock_structure", "unlock_recipe" }.Select(k => Language.Get(k, "General")), banners);
		// HAMMER enables two entries.
		Assert.Equal("1", Pref("HAMMER1_enabled"));
		Assert.Equal("1", Pref("HAMMER2_enabled"));
		Assert.Equal("1", Pref("WELL_enabled"));
		Assert.Equal("1", Pref("LANTERN_enabled"));
		// 3 % of level 0's 100 points on each of the 6 calls, repeats too, after 5 % for the first run's discovery
		Assert.Equal("23", Pref("EXP_POINTS"));
		// After 13 s the panel is back at its resting position, still holding the last banner's
		// text.
		Assert.Equal(new Vector2(350f, -100f), MainActivity.getInstance().notify_controller.notify_panel.anchoredPosition);
		Assert.Equal(Language.Get("unlock_recipe", "General"), MainActivity.getInstance().notify_controller.notify_text.text);
	}

	[Fact]
	public void ItemCountersShowOldValueChangeAndNewValueInTurn()
	{
		string data = Played("intro_end=1");
		string output = Run(data, "wait 2", "press ItemsActivity.addInventoryNumObject WOOD 3", "press ItemsActivity.removeInventoryNumObject WOOD 1",
			"wait 0.5", "show", "wait 0.5", "show", "wait 2", "show", "wait 0.5", "show", "wait 2", "quit");

		// Only counter lines with an integer value are collected, in printed order.
		string[] seen = Regex.Matches(output, "ElementCounter/(\\w+: [+-]?\\d+)").Select(m => m.Groups[1].Value).ToArray();
		// Old value, signed change, new value: 0, +3, 3 for the add, then 3, -1, 2 for the
		// removal, which waits until the add has been shown.
		Assert.Equal(new[] { "value: 0", "change_value: +3", "value: 3", "value: 3", "change_value: -1", "value: 2" }, seen);
		Assert.Equal("2", Pref("WOOD_n_inventory"));
		// After the last 2 seconds the counter is hidden.
		Assert.False(MainActivity.getInstance().Main_GUI.element_counter.b_showing);
		Assert.False(Active("/Canvas/ElementCounter/value"));
	}
}
