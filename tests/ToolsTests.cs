/*
 * Drives the game through GameRun's Run with scripted commands and then checks the loaded cell,
 * inventory counts, saved prefs and the text the screens print. Each test starts from data built
 * by At from a cell number, the player's tile and key=value settings. It picks a tool and an
 * action, taps tiles, then asserts on the state the run left behind. Play, Cell, Marked and Count
 * read that state after the run has ended, so a test that runs twice only sees its second run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// J34-J43: the tool bar and its action buttons, the tile edits they lead to (dig, build, destroy,
// rocks, trees, fields, seeds, crops) and the use of a placed structure.
public class ToolsTests
{
	// the game started, the commands, then what the screens show
	static string Play(string data, params string[] commands)
	{
		// The leading "wait 3" lets the scene settle before the first command, and the trailing
		// "show" puts the final screens' text at the end of the returned output.
		return Run(data, new string[] { "wait 3" }.Concat(commands).Concat(new string[] { "show", "quit" }).ToArray());
	}

	/// <summary>
	/// The arrays read from this cell (h, structure, rocks, vegetation, harvest, harvest_time) are
	/// indexed by tile number.
	/// </summary>
	static Cell Cell()
	{
		return MainActivity.getInstance().scenario_manager.cell;
	}

	// the edit marker on that tile is showing
	static bool Marked(int tile)
	{
		// GameObject.Find returns null for an inactive or absent object, so a hidden EditTile
		// child counts as unmarked.
		return GameObject.Find("Tile " + tile + "/EditTile") != null;
	}

	static int Count(string key)
	{
		return ItemsActivity.getInstance().getInventoryNumObject(key);
	}

	// J34: the tool icon opens the picker, which offers the tools made so far; a pick shows the tool's two actions.
	[Fact]
	public void ChoosingAToolShowsItsTwoActions()
	{
		// No HAMMER_LV is set, so the hammer press is expected to fail with an error in the
		// output; the run goes on and the later shovel and pickaxe picks still apply.
		string output = Play(At(56, 35, "SHOVEL_LV=1", "PICKAXE_LV=2"), "press ToolsGUI.show", "show", "press ToolsGUI.selectTool 2 @Hammer",
			"press ToolsGUI.selectTool 1 @Shovel", "show", "press ToolsGUI.show", "press ToolsGUI.selectTool 3 @Pickaxe");

		// Each kept line reads "path: text", and the text after ": " is compared in order, so slot
		// 0 must be the empty slot, then shovel, then pickaxe.
		string[] offered = output.Split('\n').Where(l => l.Contains("tool_icon/tool_slots")).ToArray();
		Assert.Equal(new[] { "empty", "shovel", "pickaxe" }.Select(k => Language.Get(k, "Items")), offered.Select(l => l.Substring(l.IndexOf(": ") + 2)));
		Assert.Contains("Error: no shown ToolsGUI at " + Language.Get("hammer", "Items"), output);
		// The icon's sprite name carries the level given by PICKAXE_LV=2.
		Assert.Equal("PICKAXE-2", MainActivity.getInstance().Main_GUI.tool_icon.sprite.name);
		// These labels come from the "show" after the shovel pick, before the pickaxe replaced it:
		// action 1 is raise and action 2 is dig.
		Assert.Contains("hability1_GO/hability1_name: " + Language.Get("raise", "General").ToUpper(), output);
		Assert.Contains("hability2_GO/hability2_name: " + Language.Get("dig", "General").ToUpper(), output);
		MainGUI gui = MainActivity.getInstance().Main_GUI;
		Assert.Equal(Params.Tool.PICKAXE, gui.selected_tool);
		Assert.False(gui.hability1_GO.activeSelf);   // the pickaxe has no actions: it marks rocks
		Assert.False(gui.hability2_GO.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void BowNeedsArrowsAndTheHoeHintsOnlyTheFirstTime()
	{
		// With hoe_first_time=0 the hoe hint has not been seen yet; the assertion on the pref
		// checks that showing it sets the pref to "1".
		string data = At(56, 35, "HOE_LV=1", "BOW_LV=1", "hoe_first_time=0");
		// The bow is picked with no ARROW, giving "no_arrow". That message is dismissed with
		// NextMessage before the hoe is picked, so the hoe hint can show next.
		string output = Play(data, "press ToolsGUI.show", "press ToolsGUI.selectTool 6 @Bow", "wait 2", "show", "press MainGUI.NextMessage", "wait 1", "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "wait 4");

		Assert.Contains(Said("no_arrow"), output);
		Assert.Contains(Said("hoe_first_time1"), output);
		Assert.Equal("1", Pref("hoe_first_time"));

		// Same start data, but an arrow is added before the bow pick. The test expects no dialog
		// text at all in the final output, and the bow stays selected.
		output = Play(data, "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press ItemsActivity.addInventoryNumObject ARROW 1", "press ToolsGUI.show", "press ToolsGUI.selectTool 6 @Bow", "wait 4");
		Assert.DoesNotContain("Dialog_text", output);
		Assert.Equal(Params.Tool.BOW, MainActivity.getInstance().Main_GUI.selected_tool);
	}

	// J35
	[Fact]
	public void DiggingGivesSoilAndRaisingSpendsIt()
	{
		// Action 2 digs tile 36 and action 1 raises tile 35. Both start at height 2 (see the
		// refused case below), so 36 drops to 1 and 35 rises to 3. The one soil gained by digging
		// is spent on raising, leaving 0.
		Play(At(56, 35, "SHOVEL_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 2", "tap Tile 36/EditTile", "wait 2",
			"press MainGUI.selectHability 1", "tap Tile 35/EditTile", "wait 2");

		Assert.Equal(1, Cell().h[36]);
		Assert.Equal(3, Cell().h[35]);
		Assert.Equal(0, Count("SOIL"));
		ScenarioManager scenario = MainActivity.getInstance().scenario_manager;
		// The character stands on tile 35, so raising that tile must lift the character with it.
		Assert.Equal(scenario.nodes[35].transform.position.y, scenario.character.transform.position.y);   // raised with its tile
	}

	/// <summary>
	/// Each row gives the energy to set, the starting soil, the action (1 raise, 2 dig) and the
	/// expected message key. In both rows tile 35 must stay at height 2.
	/// </summary>
	[Theory]
	[InlineData(100, "0", 1, "no_soil")]    // raising needs soil
	[InlineData(0, "5", 2, "no_energy")]    // any edit needs energy
	public void AnEditWithoutWhatItNeedsIsRefused(int pe, string soil, int action, string message)
	{
		// The energy is set before the tool is picked, so the refusal happens at the tap.
		string output = Play(At(56, 35, "SHOVEL_LV=1", "SOIL_n_inventory=" + soil), "press ItemsActivity.setStatusParam PE " + pe, "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel",
			"press MainGUI.selectHability " + action, "tap Tile 35/EditTile", "wait 3");

		Assert.Contains(Said(message), output);
		Assert.Equal(2, Cell().h[35]);
	}

	[Fact]
	public void DiggingMarksTilesNotLowerAndRaisingTilesNotHigherNeverAStructure()
	{
		// cell 57: tile 52 is one higher than 44, a ruin stands on 45
		Play(At(57, 44, "SHOVEL_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 2");
		// Digging marks tile 52 even though it is one higher than 44; tile 45 holds a ruin and is
		// left unmarked.
		Assert.True(Marked(44) && Marked(43) && Marked(52));
		Assert.False(Marked(45));

		// Raising drops 52, the higher tile, and 45 stays unmarked for either action.
		Play(At(57, 44, "SHOVEL_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 1");
		Assert.True(Marked(44) && Marked(43));
		Assert.False(Marked(52) || Marked(45));
	}

	// Standing on the first or the last tile of a row, the tile on the far side of the wrap is no neighbour.
	[Theory]
	[InlineData(24, 25, 23)]
	[InlineData(23, 22, 24)]
	public void DiggingMarksNoTileAcrossTheRowWrap(int node, int beside, int wrapped)
	{
		// Tiles 23 and 24 have consecutive numbers but end one row and begin the next, so from
		// either of them only the tile on its own row is marked.
		Play(At(56, node, "SHOVEL_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 2");
		Assert.True(Marked(node) && Marked(beside));
		Assert.False(Marked(wrapped));
	}

	// J36
	[Fact]
	public void BuildingACampfireSpendsItsMaterials()
	{
		// Picking structure 4 from the hammer menu lists it as campfire. Placing it stores id 17
		// on tile 36 and spends 2 wood (5 to 3) and 4 stone (6 to 2).
		string output = Play(At(56, 35, "HAMMER_LV=1", "CAMPFIRE_enabled=1", "WOOD_n_inventory=5", "STONE_n_inventory=6"),
			"press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1", "show", "press StructuresGUI.selectStructure 4", "tap Tile 36/EditTile", "wait 2");

		Assert.Contains("struct_buttons4/structures_names4: " + Language.Get("campfire", "Items"), output);
		Assert.Equal(17, Cell().structure[36]);
		Assert.Equal(3, Count("WOOD"));
		Assert.Equal(2, Count("STONE"));
		Assert.Equal("1", Pref("n_structures"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheMenuOffersKnownStructuresAndLocksThoseShortOfMaterials()
	{
		Play(At(56, 35, "HAMMER_LV=1", "CAMPFIRE_enabled=1", "TABLE_enabled=1", "WOOD_n_inventory=3"), "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1");

		Button[] buttons = MainActivity.getInstance().Main_GUI.Structures_GUI.struct_buttons;
		// Of the eight buttons, only 4 (campfire) and 6 (table) are shown, as only those two are
		// enabled.
		Assert.Equal(new bool[] { false, false, false, false, true, false, true, false }, buttons.Select(b => b.gameObject.activeSelf).ToArray());
		// The campfire needs 2 wood and 4 stone. With 3 wood and no stone it stays shown but
		// cannot be pressed.
		Assert.False(buttons[4].interactable);   // 4 STONE short
		Assert.True(buttons[6].interactable);
	}

	[Fact]
	public void StairsNeedAStepAndThenLeadUpIt()
	{
		// Around tile 35 nothing is one level higher, so choosing stairs is refused with
		// "no_build" before any tap, and the wood is untouched.
		string output = Play(At(56, 35, "HAMMER_LV=1", "WOOD_STAIRS_enabled=1", "WOOD_n_inventory=6"), "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1",
			"press StructuresGUI.selectStructure 1", "wait 4");
		Assert.Contains(Said("no_build", "Actions"), output);   // flat ground all round
		Assert.Equal(6, Count("WOOD"));

		// cell 57: tile 52, east of 44, is one higher
		Play(At(57, 44, "HAMMER_LV=1", "WOOD_STAIRS_enabled=1", "WOOD_n_inventory=3", "stairs_tuto=0", "chest_tuto=0"),
			"press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1", "press StructuresGUI.selectStructure 1", "tap Tile 52/EditTile", "wait 2",
			"press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool", "tap Tile 52", "wait 3");
		// The tap went to tile 52's EditTile, but the stairs are stored as id 4 on tile 44, below
		// it. The later no-tool tap on 52 walks the player up, which moves current_node.
		Assert.Equal(4, Cell().structure[44]);   // on the lower tile, turned towards 52
		Assert.Equal("1", Pref("stairs_tuto"));
		Assert.Equal("52", Pref("current_node"));
	}

	// A saved structure id of 0 stands for none: nothing is placed on its tile.
	[Fact]
	public void ASavedStructureIdOfZeroPlacesNothing()
	{
		string data = At(56, 35);
		// The short first run produces a saved cell 56. Its structure entry for tile 20 is then
		// set to 0 and saved, and the second Play loads that edit.
		Run(data, "wait 0.1");
		Cell saved = DataActivity.getInstance().LoadCell(56);
		saved.structure[20] = 0;
		DataActivity.getInstance().SaveCell(saved);
		string output = Play(data);

		// No Structure object may be active on tile 20, and the loading must not throw.
		Assert.False(Active("Tile 20/Structure"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ABridgeSpansOneWaterTileAndCarriesThePlayer()
	{
		// cell 64: a one-tile-wide stream on 18-20, between tiles 10 and 26
		Play(At(64, 10, "HAMMER_LV=1", "WOOD_BRIDGE_enabled=1", "WOOD_n_inventory=5", "ROPE_n_inventory=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1",
			"press StructuresGUI.selectStructure 0", "tap Tile 18/EditTile", "wait 2", "press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool", "tap Tile 26", "wait 3");

		// The bridge lands on water tile 18 as id 12, and its 5 wood and 1 rope are all spent.
		// Tapping 26 from 10 then carries the player across, so current_node becomes 26.
		Assert.Equal(12, Cell().structure[18]);   // wood, turned along the crossing
		Assert.Equal(0, Count("WOOD") + Count("ROPE"));
		Assert.Equal("26", Pref("current_node"));
	}

	[Fact]
	public void FenceSidesAddUpOnTheTile()
	{
		Play(At(56, 35, "HAMMER_LV=1", "FENCE_enabled=1", "WOOD_n_inventory=4"), "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1", "press StructuresGUI.selectStructure 7",
			"tap Tile 35/editBlock_GO/EditSide3", "wait 2", "press MainGUI.selectHability 1", "press StructuresGUI.selectStructure 7", "tap Tile 35/editBlock_GO/EditSide1", "wait 2");

		// Two fence sides on one tile end up as one combined value, and the pair used all 4 wood.
		Assert.Equal(11010, Cell().structure[35]);
		Assert.Equal(0, Count("WOOD"));
	}

	// J37
	[Fact]
	public void DestroyingAStructureGivesHalfItsMaterialsBack()
	{
		string output = Play(At(56, 35, "HAMMER_LV=1", "CAMPFIRE_enabled=1", "WOOD_n_inventory=2", "STONE_n_inventory=4"), "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1",
			"press StructuresGUI.selectStructure 4", "tap Tile 36/EditTile", "wait 2", "press MainGUI.selectHability 2", "tap Tile 36/EditTile", "wait 2");

		// Here -1 is the empty value for a structure entry. The campfire used the 2 wood and 4
		// stone, and destroying it returns half of each: 1 wood and 2 stone.
		Assert.Equal(-1, Cell().structure[36]);
		Assert.Equal(1, Count("WOOD"));
		Assert.Equal(2, Count("STONE"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheTutorialRuinIsDestroyedButAChestIsNot()
	{
		// cell 57: the ruin on 45 beside 44 while the tutorial arrow shows; a chest on 19
		string output = Play(At(57, 44, "HAMMER_LV=1", "stairs_tuto=0"), "tap Tile 45", "wait 4", "show", "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 2",
			"tap Tile 45/EditTile", "wait 2");

		// Tapping the ruin while the tutorial arrow shows brings up the "destroy_first_time" text.
		// Destroying the ruin clears tile 45, gives 5 wood and hides the arrow.
		Assert.Contains(Said("destroy_first_time"), output);
		Assert.Equal(-1, Cell().structure[45]);
		Assert.Equal(5, Count("WOOD"));
		Assert.False(MainActivity.getInstance().tuto_arrow.activeSelf);

		Play(At(57, 27, "HAMMER_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 2");
		// From tile 27 the chest on 19 is not offered for destruction and keeps id 23.
		Assert.False(Marked(19));
		Assert.Equal(23, Cell().structure[19]);
	}

	// J38
	[Fact]
	public void BreakingARockGivesStone()
	{
		string output = Play(At(56, 37, "PICKAXE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 3 @Pickaxe", "tap Tile 45/EditTile", "wait 2");

		// A small rock falls in one hit with the pickaxe at level 1, leaving -1 and 2 stone, which
		// matches 1 + level.
		Assert.Equal(-1, Cell().rocks[45]);
		Assert.Equal(2, Count("STONE"));
		Assert.DoesNotContain("Exception", output);
	}

	[Theory]
	[InlineData(82, 29, 37, 5, "STONE", 4)]            // a big rock takes two hits, each 1 + the pickaxe's level; clearing this one moves the miners' quest on
	[InlineData(127, 21, 13, 7, "VOLCANIC_STONE", 2)]  // the volcano gives one volcanic stone a hit, and nothing else
	public void BigRocksTakeHitsAndTheVolcanoGivesItsOwnStone(int cell, int node, int rock, int stage, string drop, int count)
	{
		Play(At(cell, node, "PICKAXE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 3 @Pickaxe", "tap Tile " + rock + "/EditTile", "wait 2");
		// One hit lowers the rock's value by 4: 5 becomes 1 on cell 82 and 7 becomes 3 on cell
		// 127. The tile stays marked for the next hit.
		Assert.Equal(stage - 4, Cell().rocks[rock]);
		Assert.True(Marked(rock));

		// This is a fresh run from the same data, so both hits happen here.
		Play(At(cell, node, "PICKAXE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 3 @Pickaxe", "tap Tile " + rock + "/EditTile", "wait 2", "tap Tile " + rock + "/EditTile", "wait 2");
		Assert.Equal(-1, Cell().rocks[rock]);
		// On cell 82 two hits give (1 + 1) × 2 = 4 stone. On cell 127 one volcanic stone per hit
		// gives 2.
		Assert.Equal(count, Count(drop));
		// Only clearing the rock on cell 82 moves that quest to phase "2"; on cell 127 the phase
		// stays "0".
		Assert.Equal(cell == 82 ? "2" : "0", Pref("current_quest_82_phase"));
		if (cell == 127)
			Assert.Equal(0, Count("STONE"));
	}

	// J39
	[Fact]
	public void CuttingATreeStepByStepGivesWood()
	{
		string output = Play(At(56, 21, "SAW_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 4 @Saw", "tap Tile 13/EditTile", "wait 2", "tap Tile 13/EditTile", "wait 2");

		// After two cuts the tree on 13 is at value 2 and 4 wood have been gained.
		Assert.Equal(2, Cell().vegetation[13]);
		Assert.Equal(4, Count("WOOD"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void ACactusGivesNoWood()
	{
		// cell 130, in the desert rows: a cactus on 34 beside 35
		Play(At(130, 35, "SAW_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 4 @Saw", "tap Tile 34/EditTile", "wait 2");

		// The cactus is cleared to -1 in one cut and adds no wood.
		Assert.Equal(-1, Cell().vegetation[34]);
		Assert.Equal(0, Count("WOOD"));
	}

	// J40
	[Fact]
	public void TillingBesideAWellMakesAFieldAndTillingAgainUndoesIt()
	{
		// cell 71: the well on 19, west of 27
		Play(At(71, 27, "hoe_first_time=1", "HOE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2", "tap Tile 27/EditTile", "wait 2");
		// hoe_first_time=1 keeps the first-use hint from showing. Tilling beside the well turns -1
		// into 0, an empty field.
		Assert.Equal(0, Cell().harvest[27]);

		Play(At(71, 27, "hoe_first_time=1", "HOE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2", "tap Tile 27/EditTile", "wait 2",
			"press MainGUI.selectHability 2", "tap Tile 27/EditTile", "wait 2");
		// Tilling the same field a second time returns it to -1.
		Assert.Equal(-1, Cell().harvest[27]);
	}

	[Fact]
	public void DryGroundFarFromWaterCannotBeTilled()
	{
		Play(At(56, 35, "hoe_first_time=1", "HOE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2");

		// On cell 56 there is no water near tile 35, so neither it nor any of its four neighbours
		// gets a mark.
		Assert.False(Marked(35) || Marked(36) || Marked(34) || Marked(27) || Marked(43));
	}

	// J41
	[Fact]
	public void PlantingASeedStartsACrop()
	{
		string output = Play(At(71, 27, "hoe_first_time=1", "HOE_LV=1", "CARROT_n_inventory=2"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2", "tap Tile 27/EditTile", "wait 2",
			"press MainGUI.selectHability 1", "show", "press PlantGUI.selectVegetable 1", "tap Tile 27/EditTile", "wait 3");

		// The carrot is picker entry 1 but is shown in slot 0, with its count of 2.
		Assert.Contains("plant_slots0/plant_cnt0: 2", output);
		// Planting writes the crop's enum value into harvest, takes one seed (2 to 1) and sets a
		// growth time above zero.
		Assert.Equal((int)Params.Harvest.CARROT, Cell().harvest[27]);
		Assert.Equal(1, Count("CARROT"));
		Assert.True(Cell().harvest_time[27] > 0);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void WithoutSeedsThePickerSaysSoAndCloses()
	{
		string output = Play(At(71, 27, "hoe_first_time=1", "HOE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 1", "wait 3");

		Assert.Contains(Said("no_seeds"), output);
		// No "PlantGUI/" lines may appear in the final show, so the picker has closed after the
		// message.
		Assert.DoesNotContain("PlantGUI/", output);
	}

	// J42
	[Fact]
	public void ARipeCropIsPickedByWalkingToIt()
	{
		// One carrot seed is planted, leaving 0. After "wait 62" the player steps to 26 and back
		// onto 27, and that walk is what picks the crop.
		string output = Play(At(71, 27, "hoe_first_time=1", "CARROT_n_inventory=1", "HOE_LV=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2", "tap Tile 27/EditTile", "wait 2",
			"press MainGUI.selectHability 1", "press PlantGUI.selectVegetable 1", "tap Tile 27/EditTile", "wait 62", "press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool", "tap Tile 26", "wait 2", "tap Tile 27", "wait 3");

		// The picked carrot gives 2, since the planted seed already left 0. The field drops back
		// to 0 and n_harvest counts the pick.
		Assert.Equal(2, Count("CARROT"));
		Assert.Equal(0, Cell().harvest[27]);   // the field stays, empty
		Assert.Equal("1", Pref("n_harvest"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AnUnripeCropIsLeftAlone()
	{
		// a tomato grows four times as long as a carrot
		Play(At(71, 27, "hoe_first_time=1", "HOE_LV=1", "TOMATO_n_inventory=1"), "press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2", "tap Tile 27/EditTile", "wait 2",
			"press MainGUI.selectHability 1", "press PlantGUI.selectVegetable 5", "tap Tile 27/EditTile", "wait 62", "press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool", "tap Tile 26", "wait 2", "tap Tile 27", "wait 3");

		// Vegetable 5 is the tomato. After the same 62 seconds it is still unripe, so the walk
		// leaves it on the field and gains no tomato.
		Assert.Equal((int)Params.Harvest.TOMATO, Cell().harvest[27]);
		Assert.Equal(0, Count("TOMATO"));
	}

	// J43
	[Fact]
	public void DrinkingAtAWell()
	{
		string data = At(71, 27);
		// Tapping the well on 19 with thirst at 20 shows the first-time text.
		string output = Play(data, "press ItemsActivity.setStatusParam THIRST 20", "tap Tile 19", "wait 4");

		Assert.Contains(Said("well_first_time"), output);
		// Drinking fills thirst to 100, stores well_first_time as "1" and hides the tutorial
		// arrow.
		Assert.Equal(100, ItemsActivity.getInstance().getStatusParam("THIRST"));
		Assert.Equal("1", Pref("well_first_time"));
		Assert.False(MainActivity.getInstance().tuto_arrow.activeSelf);

		// A second run from the same data is expected to answer with "fill_water" instead of the
		// first-time text.
		output = Play(data, "tap Tile 19", "wait 4");
		Assert.Contains(Said("fill_water"), output);
	}

	[Fact]
	public void AWellOnAnotherLevelCannotBeUsed()
	{
		// Raising tile 27 with the single soil lifts the player a level above the well on 19. The
		// later tap then neither drinks nor shows a text, so thirst stays 20.
		string output = Play(At(71, 27, "SHOVEL_LV=1", "SOIL_n_inventory=1"), "press ItemsActivity.setStatusParam THIRST 20", "press ToolsGUI.show", "press ToolsGUI.selectTool 1 @Shovel", "press MainGUI.selectHability 1", "tap Tile 27/EditTile", "wait 2",
			"press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool", "tap Tile 19", "wait 4");

		Assert.DoesNotContain(Said("well_first_time"), output);
		Assert.Equal(20, ItemsActivity.getInstance().getStatusParam("THIRST"));
	}
}
