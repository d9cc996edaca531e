using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static GameRun;

// Jobs J44-J49: fishing, mining, combat, animals, the runes shrine and the radar.
public class ActivitiesTests
{
	// ---------------- J44 fishing ----------------

	// Fish signals are random (1 water block in 20). Cell 36's lake fills columns 0-1; with Random seeded 0
	// when the cell loads, a signal shows on tile 11, reached from the bank tile 19. The game is past Eve's
	// first quest, whose dialogue would open on arrival and hold Mun's lines.
	static string FishingGame(params string[] prefs)
	{
		string game = At(36, 35, prefs.Concat(new string[] { "current_quest_36=1" }).ToArray());
		UnityEngine.Random.InitState(0);
		return game;
	}

	// The catch is a roll when the round ends: the seed given before casting picks it (1 catches, 0 misses).
	[Theory]
	[InlineData(1, true)]
	[InlineData(0, false)]
	public void FishingWithALarvaCatchesAFishOrNothing(int seed, bool caught)
	{
		string output = Run(FishingGame("FISHINGROD_n_inventory=1", "LARVA_n_inventory=2"), "wait 0.1", "tap Tile 19", "wait 3",
			"tap Tile 11/Fish_signal", "show", "press Random.InitState " + seed, "press ActionsGUI.fish 1", "wait 4", "show", "wait 5");

		Assert.Contains("FishingGUI/info_text: " + Language.Get(caught ? "fish_caught" : "fish_no_caught", "Mun_dialog"), output);
		Assert.Contains("ActionsGUI/larva_text: " + Language.Get("larva", "Items").ToUpper() + " x2", output);
		Assert.False(MainActivity.getInstance().Actions_GUI.shrimp_btn.interactable);
		Assert.Equal("1", Pref("LARVA_n_inventory"));
		// a catch with a larva is FISH1 or FISH2 and unlocks the rod's recipe; a miss may break the rod
		Assert.Equal(caught ? 1 : 0, int.Parse(Pref("FISH1_n_inventory")) + int.Parse(Pref("FISH2_n_inventory")));
		Assert.Equal(caught ? "1" : "0", Pref("FISHINGROD_enabled"));
		if (caught)
			Assert.Equal("1", Pref("FISHINGROD_n_inventory"));
		// the fishing scene is over: the HUD is back
		Assert.False(Active("/Canvas/FishingGUI/fish_scene"));
		Assert.True(Active("/Canvas/MainGUI/bag_GO"));
		Assert.DoesNotContain("Error", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Theory]
	[InlineData(0, 1, true, "no_fishing_rod")]
	[InlineData(1, 0, true, "no_bait")]
	[InlineData(1, 1, false, null)]   // tapped from afar: nothing happens
	public void FishingIsRefusedWithoutRodBaitOrReach(int rods, int larvas, bool on_bank, string message)
	{
		string data = FishingGame("FISHINGROD_n_inventory=" + rods, "LARVA_n_inventory=" + larvas);
		string output = Run(data, "wait 0.1", on_bank ? "tap Tile 19" : "wait 0.1", "wait 3",
			"tap Tile 11/Fish_signal", "wait 3", "show");

		if (message != null)
			Assert.Contains(Said(message), output);
		Assert.DoesNotContain("ActionsGUI/title_text", output);
		Assert.True(Active("Tile 11/Fish_signal"));
		Assert.Equal(larvas.ToString(), Pref("LARVA_n_inventory"));
		Assert.DoesNotContain("Exception", output);
	}

	// ---------------- J45 mining ----------------

	static MineSlot Slot(int id)
	{
		return Screen<MineGUI>("MineGUI").mineSlot_parent.Cast<Transform>().Select(t => t.GetComponent<MineSlot>()).Single(s => s.id == id);
	}

	[Fact]
	public void DiggingTheFirstSlotOfAMineGivesItsMaterial()
	{
		string data = At(10, 35, "current_quest_82=1");
		string output = Run(data, "wait 0.1", "tap Mine(Clone)", "wait 3", "tap Mine(Clone)", "show", "press MineSlot.Click", "wait 1.2", "press MineSlot.Click", "show");

		// the grid shows the reachable row 0 with its amounts; the tap that opened it does not dig
		Assert.Contains("MineGUI/mine_title: " + Language.Get("mine", "General").ToUpper(), output);
		Assert.Equal(4, Regex.Matches(output, "MineSlot_ref\\(Clone\\)#\\d/count: 1").Count);
		// mine 10's slot 0 holds a diamond
		Assert.Equal("1", Pref("DIAMOND_n_inventory"));
		Assert.StartsWith("1-0-0", AppPlayerPrefs.getValue("mine10_extraction", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("1", Pref("n_mine"));
		Assert.False(Active("/Canvas/MineGUI/mine_title"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheMineIsLockedUntilLaynesFirstQuest()
	{
		string output = Run(At(10, 35), "wait 0.1", "tap Mine(Clone)", "wait 3", "tap Mine(Clone)", "wait 3", "show");

		Assert.Contains(Said("no_mine"), output);
		Assert.DoesNotContain("MineGUI/mine_title", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void DugSlotsOpenTheirNeighboursAndManyDigsUnlockThePickaxe()
	{
		// slot 0 dug, the mine opened again: slot 5 below it is in reach (amount 2 for row 1), slot 10 is not
		string data = At(26, 35, "current_quest_82=1", "n_mine=10", "PICKAXE_LV=1");
		string output = Run(data, "wait 0.1", "tap Mine(Clone)", "wait 3", "tap Mine(Clone)", "wait 1.2", "press MineSlot.Click", "tap Mine(Clone)", "wait 1.2", "show",
			"press MineSlot.Click @MineSlot_ref(Clone)#5");

		Assert.Contains("MineSlot_ref(Clone)#5/count: 2", output);
		Assert.True(Slot(5).content_icon.gameObject.activeSelf);   // its material shows
		Assert.True(Slot(10).hide.activeSelf);
		// mine 26's slots 0 and 5 hold silver stone, 1 and 2 of it; the 12th dig at pickaxe level 1 unlocks the next pickaxe
		Assert.Equal("3", Pref("SILVER_STONE_n_inventory"));
		Assert.StartsWith("1-0-0-0-0-1-0", AppPlayerPrefs.getValue("mine26_extraction", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("1", Pref("PICKAXE2_enabled"));
		Assert.DoesNotContain("Exception", output);
	}

	// Every mine shows the same slots: in mine 26, the slot dug in mine 10 is whole again and the one it opened is covered.
	[Fact]
	public void AnotherMineShowsItsOwnSlots()
	{
		string output = Run(At(10, 35, "current_quest_82=1"), "wait 0.1", "tap Mine(Clone)", "wait 3", "tap Mine(Clone)", "wait 1.2", "press MineSlot.Click",
			"tap Mine(Clone)", "wait 1.2", "press MineGUI.hide", "press ScenarioManager.Teleport 26", "wait 6", "tap Mine(Clone)", "wait 5", "tap Mine(Clone)");

		Assert.Equal("26", Pref("current_cell"));
		Assert.True(Slot(0).ground.gameObject.activeSelf);
		Assert.True(Slot(5).hide.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	// ---------------- J46 combat ----------------

	// Cell 10 (the ice region, row 0) spawns a CARROT or a SNOW_CHAMAL at a low level.
	static readonly string[] monsters = { "CARROT(Clone)", "SNOW_CHAMAL(Clone)" };

	[Fact]
	public void AStrongHeroDefeatsTheMonsterWhichLeavesADrop()
	{
		string output = Run(At(10, 35, "STRENGTH=40"), "wait 0.1", "tap CARROT(Clone)", "tap SNOW_CHAMAL(Clone)", "wait 12");

		Assert.Equal("1", Pref("n_monsters"));
		Assert.True(int.Parse(Pref("EXP_POINTS")) > 0);
		Assert.DoesNotContain(monsters, m => Active(m));
		PickableData drop = GameObject.Find("/Enemies/Enemy_drop(Clone)").GetComponent<PickableData>();
		Assert.Contains(drop.key, new string[] { "PEEL", "HAIR" });
		Assert.Equal(1, drop.quantity);
		Assert.False(GameObject.Find("/Character").GetComponent<Character>().combat_enabled);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TappingATileDuringAFightFlees()
	{
		string output = Run(At(10, 35), "wait 0.1", "tap CARROT(Clone)", "tap SNOW_CHAMAL(Clone)", "wait 4");
		Assert.True(GameObject.Find("/Character").GetComponent<Character>().combat_enabled);

		output = Run(At(10, 35), "wait 0.1", "tap CARROT(Clone)", "tap SNOW_CHAMAL(Clone)", "wait 4", "tap Tile 30", "wait 0.5");
		Assert.False(GameObject.Find("/Character").GetComponent<Character>().combat_enabled);
		Assert.Equal("0", Pref("n_monsters"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AWeakHeroIsDefeated()
	{
		string output = Run(At(130, 35, "PV=5"), "wait 0.1", "tap BOSS2(Clone)", "wait 20", "show");

		Assert.Equal("0", Pref("PV"));
		Assert.Contains("DieGUI/title_text", output);
		Assert.Equal("0", Pref("boss2_defeat"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ADefeatedBossGivesACrystalAndStaysDefeated()
	{
		string data = At(130, 35, "STRENGTH=40");
		string output = Run(data, "wait 0.1", "tap BOSS2(Clone)", "wait 40");

		Assert.Equal("1", Pref("boss2_defeat"));
		Assert.Equal("1", Pref("CRYSTAL_n_inventory"));
		Assert.Null(GameObject.Find("/Enemies/Enemy_drop(Clone)"));
		Assert.DoesNotContain("Exception", output);

		Run(data, "wait 0.5");
		Assert.Null(GameObject.Find("BOSS2(Clone)"));
	}

	// ---------------- J47 animals ----------------

	[Fact]
	public void AFedRabbitFollowsAndLeavesHair()
	{
		string output = Run(At(30, 35, "CARROT_n_inventory=2"), "wait 0.1", "tap RABBIT(Clone)", "wait 5", "show", "press ActionsGUI.feed", "wait 0.5");

		Assert.Contains("ActionsGUI/feed_text: " + Language.Get("feed", "General").ToUpper(), output);
		Assert.Equal(AnimalController.action.FOLLOW, GameObject.Find("RABBIT(Clone)").GetComponent<AnimalController>().animal_action);
		Assert.Equal("1", Pref("CARROT_n_inventory"));
		// the hair is left at its feet, where the character stands and picks it up
		GameObject drop = GameObject.Find("/Animals/Enemy_drop(Clone)");
		Assert.True(Pref("HAIR_n_inventory") == "1" || drop.GetComponent<PickableData>().key == "HAIR");
		Assert.DoesNotContain("Exception", output);
	}

	[Theory]
	[InlineData(false, "no_food_animal")]   // nothing it eats: a message, no prompt
	[InlineData(true, null)]                // charmed by the love potion: follows at once
	public void AnAnimalIsFedOnlyWithItsFoodUnlessCharmed(bool love, string message)
	{
		string output = Run(At(30, 35, "LOVE_POTION_n_inventory=1"), "wait 0.1", love ? "press Character.useItem LOVE_POTION" : "wait 0.1", "tap RABBIT(Clone)", "wait 5", "show");

		if (message != null)
			Assert.Contains(Said(message), output);
		Assert.DoesNotContain("ActionsGUI/feed_text", output);
		Assert.Equal(love, GameObject.Find("RABBIT(Clone)").GetComponent<AnimalController>().animal_action == AnimalController.action.FOLLOW);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ARabbitLedToAliceEndsHerAnimalQuest()
	{
		string data = At(34, 35, "CARROT_n_inventory=1", "current_quest_22=6", "current_quest_22_phase=1");
		string output = Run(data, "wait 0.1", "tap RABBIT(Clone)", "wait 5", "press ActionsGUI.feed", "wait 0.5", "press ScenarioManager.cellUp", "wait 3",
			"tap ANK_temple3(Clone)", "wait 5", "tap ANK_temple3(Clone)", "wait 3", "press MainGUI.NextMessage", "wait 3", "press MainGUI.NextMessage", "wait 3");

		Assert.Equal("22", Pref("current_cell"));
		Assert.StartsWith("22-", AppPlayerPrefs.getValue("animal_2", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("7", Pref("current_quest_22"));
		Assert.Equal("0", Pref("current_quest_22_phase"));
		Assert.DoesNotContain("Exception", output);
	}

	// ---------------- J48 runes shrine ----------------

	// Cell 1's shrine asks for a campfire (17) and a well (18); the first run writes the cells.
	static string ShrineGame(bool built, params string[] prefs)
	{
		string data = At(1, 35, prefs);
		Run(data, "wait 0.1");
		if (built)
		{
			string file = Path.Combine(data, "Cell1.xml");
			string xml = File.ReadAllText(file);
			Match m = Regex.Match(xml, "<structure>(.*?)</structure>", RegexOptions.Singleline);
			MatchCollection ints = Regex.Matches(m.Groups[1].Value, "<int>-?\\d+</int>");
			string body = m.Groups[1].Value.Substring(0, ints[28].Index) + "<int>17</int>" + m.Groups[1].Value.Substring(ints[28].Index + ints[28].Length, ints[29].Index - ints[28].Index - ints[28].Length) + "<int>18</int>" + m.Groups[1].Value.Substring(ints[29].Index + ints[29].Length);
			File.WriteAllText(file, xml.Substring(0, m.Groups[1].Index) + body + xml.Substring(m.Groups[1].Index + m.Groups[1].Length));
		}
		return data;
	}

	[Fact]
	public void ClaimingABuiltShrineRestoresTheVillage()
	{
		string data = ShrineGame(true, "first_runes_found=1");
		string output = Run(data, "tap ANK_runes(Clone)", "wait 3", "tap ANK_runes(Clone)", "show", "press RunesGUI.ClaimAction", "wait 3", "press MainGUI.NextMessage", "wait 2");

		Assert.Contains("RunesGUI/structures_descrip1: " + Language.Get("build_well", "Actions"), output);
		Assert.True(MainActivity.getInstance().Runes_GUI.b_ready);
		Assert.Equal("1", Pref("n_claimed_runes"));
		Assert.Equal("1", Pref("runes_1_type"));
		Assert.True(GameObject.Find("ANK_runes(Clone)").transform.Find("village_GO").gameObject.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AnUnbuiltShrineCannotBeClaimedAndExplainsItself()
	{
		string data = ShrineGame(false);
		string output = Run(data, "tap ANK_runes(Clone)", "wait 3", "tap ANK_runes(Clone)", "press RunesGUI.hide", "wait 3", "show");

		Assert.False(MainActivity.getInstance().Runes_GUI.b_ready);
		Assert.False(MainActivity.getInstance().Runes_GUI.claim_btn.activeSelf);
		Assert.Contains(Said("first_runes1"), output);
		Assert.Equal("1", Pref("first_runes_found"));

		output = Run(data, "tap ANK_runes(Clone)", "wait 1", "press RunesGUI.hide", "wait 4", "show");
		Assert.Contains(Said("runes_descrip"), output);
		Assert.Equal("0", Pref("n_claimed_runes"));
		Assert.DoesNotContain("Exception", output);
	}

	// ---------------- J49 radar ----------------

	static RadarController Radar()
	{
		return GameObject.Find("/Scenario/Radar(Clone)").GetComponent<RadarController>();
	}

	[Fact]
	public void BringingTheFirstRadarPartLightsItsStage()
	{
		string data = At(56, 35, "RADAR1_n_inventory=1", "current_quest_37=1", "current_quest_37_phase=1", "accepted_quest=s:37-1");
		string output = Run(data, "wait 3", "press MainGUI.NextMessage", "wait 3");

		Assert.Equal("1", Pref("radar_fase"));
		Assert.Equal("0", Pref("RADAR1_n_inventory"));
		Assert.Equal("1", Pref("Spaceship2_empty"));
		Assert.Equal("2", Pref("current_quest_37"));
		Assert.True(Radar().fase1.activeSelf);
		Assert.False(Radar().fase2.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheLastRadarPartLeadsToTheFinalQuest()
	{
		string data = At(56, 35, "RADAR3_n_inventory=1", "radar_fase=2", "current_quest_87=9", "current_quest_87_phase=1", "accepted_quest=s:87-9", "current_quest_53=3", "current_quest_56=1");
		string output = Run(data, "wait 3", "press MainGUI.NextMessage", "wait 3", "press MainGUI.NextMessage", "wait 3", "press MainGUI.NextMessage", "wait 3");

		Assert.Equal("3", Pref("radar_fase"));
		Assert.True(Radar().fase3.activeSelf);
		Assert.Equal("10", Pref("current_quest_87"));
		Assert.Equal("2", Pref("current_quest_56"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ASecondRadarPartWaitsForTheFirst()
	{
		string data = At(56, 35, "RADAR2_n_inventory=1", "current_quest_130=1", "current_quest_130_phase=1", "accepted_quest=s:130-1");
		string output = Run(data, "wait 3");

		Assert.Equal("1", Pref("current_quest_130_phase"));
		Assert.Equal("1", Pref("RADAR2_n_inventory"));
		Assert.False(Radar().fase1.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	// J46: the magic staff casts spells whose damage grows with INTELLIGENCE: with it a clever but weak hero
	// defeats the monster in the time a fist cannot.
	[Theory]
	[InlineData(true, "1")]
	[InlineData(false, "0")]
	public void TheMagicStaffDefeatsTheMonster(bool staff, string defeated)
	{
		string output = Run(At(10, 35, "INTELLIGENCE=40", "MAGIC_STAFF_LV=1"), "wait 0.1", staff ? "press ToolsGUI.show" : "wait 0",
			staff ? "press ToolsGUI.selectTool 9 @Magic staff" : "wait 0", "tap CARROT(Clone)", "tap SNOW_CHAMAL(Clone)", "wait 6");

		Assert.Equal(defeated, Pref("n_monsters"));
		Assert.DoesNotContain("Exception", output);
	}
}
