/*
 * Scripted play sessions check the crafting table, the campfire kitchen and the windmill. Each
 * test builds a game with At and starts from one of two fixed opening sequences, table or
 * campfire, which place a structure on tile 36. It then adds taps and presses on the CraftGUI and
 * ActionsGUI methods. The results are checked in three ways: preferences read through Pref, the
 * text of UI objects that "show" prints to the output, and the live state of the scene objects
 * once Run has returned.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// J29-J33: the crafting table, tools, objects, cooking and potions, windmill flour.
public class CraftTests
{
	// After the intro and the tutorial, on tile 35 of cell 56: the player builds a table on tile 36 with the hammer.
	static readonly string[] table = { "wait 1", "press AppPlayerPrefs.recordValue HAMMER_LV 1 INT", "press AppPlayerPrefs.recordValue TABLE_enabled 1 INT",
		"press ItemsActivity.addInventoryNumObject WOOD 3", "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1",
		"press StructuresGUI.selectStructure 6", "tap Tile 36/EditTile", "wait 5", "press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool" };

	// The same with a campfire (structure 17), then a tap on it opens the action prompt.
	static readonly string[] campfire = { "wait 1", "press AppPlayerPrefs.recordValue HAMMER_LV 1 INT", "press AppPlayerPrefs.recordValue CAMPFIRE_enabled 1 INT",
		"press ItemsActivity.addInventoryNumObject WOOD 2", "press ItemsActivity.addInventoryNumObject STONE 4", "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer",
		"press MainGUI.selectHability 1", "press StructuresGUI.selectStructure 4", "tap Tile 36/EditTile", "wait 5", "press ToolsGUI.show", "press ToolsGUI.selectTool 0 @No tool", "tap Tile 36" };

	/// <summary>
	/// The opening steps go first, because the later taps on tile 36 need the structure they build.
	/// The test's commands follow, then "quit" ends every session the same way. Because the
	/// Exception check is made here, each test that uses Play gets it. The returned output holds
	/// whatever each "show" printed.
	/// </summary>
	static string Play(string data, string[] start, params string[] commands)
	{
		string output = Run(data, start.Concat(commands).Concat(new[] { "quit" }).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	/// <summary>
	/// The slot index is the position on the current page of craft_window. In
	/// ToolLevelsUnlockLockAndMaxOut, slot 1 is the hammer, which SelectRecipe 1 crafts, and slot 7
	/// is the sickle.
	/// </summary>
	static bool Interactable(int slot)
	{
		return GameObject.Find("/Canvas/CraftGUI/craft_window/slot" + slot).GetComponent<Button>().interactable;
	}

	/// <summary>
	/// Reads the id stored for that tile in the current cell's structure array. The tests expect 17
	/// for a bare campfire and 20 once a cauldron has been added to it.
	/// </summary>
	static int Structure(int tile)
	{
		return GameObject.Find("/Scenario").GetComponent<ScenarioManager>().cell.structure[tile];
	}

	/// <summary>
	/// The hero walks to tile 19 first, so the table on tile 36 is tapped from a distance and still
	/// opens.
	/// </summary>
	[Fact]
	public void TableOpensFromAfarAndShowsPagesAndTheDetail()
	{
		string output = Play(At(56, 35, "SHOVEL1_enabled=1", "THREAD_enabled=1"), table, "tap Tile 19", "wait 5", "tap Tile 36", "wait 5", "show",
			"press CraftGUI.nextPage", "press CraftGUI.SelectRecipe 0", "show", "press CraftGUI.CloseCraftDetail");

		// The first "show" runs before nextPage, so the category is still tools. After nextPage
		// the category is derivated, and SelectRecipe 0 there is thread.
		Assert.Contains("CraftGUI/craft_window/category_text: " + Language.Get("tools", "Items").ToUpper(), output);
		Assert.Contains("CraftGUI/craft_window/slot0/name: " + Language.Get("shovel", "Items") + " 1", output);
		Assert.Contains("CraftGUI/craft_window/slot2/lock/text: " + Language.Get("unknow", "Items"), output);
		Assert.Contains("CraftGUI/Craft_detail_panel/result_slot/name: " + Language.Get("thread", "Items"), output);
		// no linen: the need shows as have/need and Mun asks for more instead of the craft button
		Assert.Contains("CraftGUI/Craft_detail_panel/source0/count: 0/1", output);
		Assert.Contains("CraftGUI/Craft_detail_panel/Mun2/need_more_mat_text: " + Language.Get("no_enought_mat", "Mun_dialog"), output);
		Assert.DoesNotContain("create_btn_text", output);
		Assert.Equal(Language.Get("derivated", "Items").ToUpper(), Screen<Text>("CraftGUI/craft_window/category_text").text);
		Assert.False(Active("/Canvas/CraftGUI/Craft_detail_panel"));
		Assert.True(Active("/Canvas/CraftGUI/craft_window"));
	}

	/// <summary>
	/// The shovel's first level uses the 1 METAL and 2 WOOD given, leaving both at 0. Its slot then
	/// names the next level, "shovel 2".
	/// </summary>
	[Fact]
	public void CraftingAToolRaisesItsLevelAndShowsItsDescription()
	{
		string data = At(56, 35, "SHOVEL1_enabled=1", "METAL_n_inventory=1", "WOOD_n_inventory=2");
		Play(data, table, "tap Tile 36", "press CraftGUI.SelectRecipe 0", "press CraftGUI.CreateItem");

		Assert.Equal("1", Pref("SHOVEL_LV"));
		Assert.Equal("0", Pref("METAL_n_inventory"));
		Assert.Equal("0", Pref("WOOD_n_inventory"));
		Assert.Equal(Language.Get("shovel", "Items"), Screen<Text>("DescriptionGUI/item_name").text);
		Assert.False(Active("/Canvas/DescriptionGUI/eat_btn"));
		Assert.False(Active("/Canvas/CraftGUI/Craft_detail_panel"));
		Assert.Equal(Language.Get("shovel", "Items") + " 2", Screen<Text>("CraftGUI/craft_window/slot0/name").text);
	}

	/// <summary>
	/// The table's opening sets HAMMER_LV to 1, so crafting recipe 1 raises it to 2. The two crafts
	/// together use all five METAL.
	/// </summary>
	[Fact]
	public void ToolLevelsUnlockLockAndMaxOut()
	{
		string data = At(56, 35, "HAMMER2_enabled=1", "SICKLE1_enabled=1", "METAL_n_inventory=5", "WOOD_n_inventory=5");
		Play(data, table, "tap Tile 36", "press CraftGUI.SelectRecipe 1", "press CraftGUI.CreateItem", "press CraftGUI.SelectRecipe 7", "press CraftGUI.CreateItem");

		// the hammer's second level opens four recipes
		Assert.Equal("2", Pref("HAMMER_LV"));
		foreach (string key in new[] { "WOOD_BRIDGE", "WELL", "ROPE", "TENT" })
			Assert.Equal("1", Pref(key + "_enabled"));
		// its third level is not unlocked yet
		Assert.True(Active("/Canvas/CraftGUI/craft_window/slot1/lock"));
		Assert.False(Interactable(1));
		// the sickle has a single level: built once, it is at its max
		Assert.Equal("1", Pref("SICKLE_LV"));
		Assert.True(Active("/Canvas/CraftGUI/craft_window/slot7/max_level"));
		Assert.False(Interactable(7));
		// a tool never discovered stays unknown
		Assert.Equal(Language.Get("unknow", "Items"), Screen<Text>("CraftGUI/craft_window/slot0/lock/text").text);
		Assert.False(Interactable(0));
		Assert.Equal("0", Pref("METAL_n_inventory"));
	}

	/// <summary>
	/// onMore raises the quantity to 2. At one linen per thread (the "0/1" of the first test), this
	/// turns 2 LINEN into 2 THREAD. n_objects counts one craft, not two items.
	/// </summary>
	[Fact]
	public void CraftingObjectsTakesTheQuantityTimesTheRecipe()
	{
		string data = At(56, 35, "THREAD_enabled=1", "LINEN_n_inventory=2", "LEVEL=1");
		Play(data, table, "tap Tile 36", "press CraftGUI.nextPage", "press CraftGUI.SelectRecipe 0", "press CraftGUI.onMore", "press CraftGUI.CreateItem");

		Assert.Equal("2", Pref("THREAD_n_inventory"));
		Assert.Equal("0", Pref("LINEN_n_inventory"));
		Assert.Equal("1", Pref("n_objects"));
		Assert.Equal(Language.Get("thread", "Items"), Screen<Text>("DescriptionGUI/item_name").text);
		Assert.False(Active("/Canvas/CraftGUI/Craft_detail_panel"));
	}

	/// <summary>
	/// The arrow recipe yields ten per craft, so quantity 2 gives 20 and uses all 6 THORNS. The
	/// thread recipe at quantity 2 needs 2 linen against the 1 held, which shows as "1/2" with no
	/// create text. After onMinus, the count reads just "1" and the create button is active.
	/// </summary>
	[Fact]
	public void ObjectRulesArrowsByTenAndNeedsScaledByTheQuantity()
	{
		string data = At(56, 35, "ARROW_enabled=1", "THREAD_enabled=1", "THORNS_n_inventory=6", "WOOD_n_inventory=2", "FEATHER_n_inventory=2", "LINEN_n_inventory=1");
		string output = Play(data, table, "tap Tile 36", "press CraftGUI.nextPage", "press CraftGUI.SelectRecipe 6", "press CraftGUI.onMore", "press CraftGUI.CreateItem",
			"press CraftGUI.SelectRecipe 0", "press CraftGUI.onMore", "show", "press CraftGUI.onMinus");

		Assert.Equal("20", Pref("ARROW_n_inventory"));
		Assert.Equal("0", Pref("THORNS_n_inventory"));
		// two threads need two linen: one is not enough, one thread is
		Assert.Contains("CraftGUI/Craft_detail_panel/source0/count: 1/2", output);
		Assert.DoesNotContain("create_btn_text", output);
		Assert.True(Active("/Canvas/CraftGUI/Craft_detail_panel/create_btn"));
		Assert.Equal("1", Screen<Text>("CraftGUI/Craft_detail_panel/source0/count").text);
	}

	/// <summary>
	/// addCauldron takes the cauldron from the inventory and turns the campfire (17) into the
	/// kitchen (20). Tapping the tile again reopens the prompt, and cook opens CraftGUI titled
	/// cook. Recipe 0 on the first page is bread from flour. Recipe 3 two pages on is the health
	/// potion. Both crafts count in n_cooks.
	/// </summary>
	[Fact]
	public void KitchenCooksMealsAndBrewsPotions()
	{
		string data = At(56, 35, "BREAD_enabled=1", "HEALTH_POTION_enabled=1", "CAULDRON_n_inventory=1", "FLOUR_n_inventory=1",
			"BOTTLE_n_inventory=1", "MUSHROOM_RED_n_inventory=2", "BLOOD_n_inventory=2");
		string output = Play(data, campfire, "press ActionsGUI.addCauldron", "wait 1", "tap Tile 36", "press ActionsGUI.cook",
			"press CraftGUI.SelectRecipe 0", "press CraftGUI.CreateItem", "press CraftGUI.nextPage", "press CraftGUI.nextPage",
			"press CraftGUI.SelectRecipe 3", "press CraftGUI.CreateItem");

		Assert.Equal(20, Structure(36));
		Assert.Equal("0", Pref("CAULDRON_n_inventory"));
		Assert.Equal("1", Pref("BREAD_n_inventory"));
		Assert.Equal("0", Pref("FLOUR_n_inventory"));
		Assert.Equal("1", Pref("HEALTH_POTION_n_inventory"));
		Assert.Equal("2", Pref("n_cooks"));
		Assert.Contains("Analytics event create_potion: HEALTH_POTION", output);
		Assert.Equal(Language.Get("cook", "General").ToUpper(), Screen<Text>("CraftGUI/title_text").text);
	}

	/// <summary>
	/// cook is pressed while the campfire has no cauldron. Mun answers no_cauldron and the craft
	/// window stays shut. Then addCauldron is pressed with no cauldron held: the tile stays 17 and
	/// the campfire panel ends up closed.
	/// </summary>
	[Fact]
	public void CampfireWithoutCauldronRefusesToCook()
	{
		string output = Play(At(56, 35), campfire, "press ActionsGUI.cook", "wait 3", "show", "tap Tile 36", "press ActionsGUI.addCauldron", "wait 1");

		Assert.Contains(Said("no_cauldron"), output);
		Assert.False(Active("/Canvas/CraftGUI/craft_window"));
		Assert.False(Active("/Canvas/ActionsGUI/campfire_panel"));
		Assert.Equal(17, Structure(36));
	}

	/// <summary>
	/// The second addCauldron lands on a tile that is already 20. It leaves the tile as it is and
	/// keeps one of the two cauldrons in the inventory.
	/// </summary>
	[Fact]
	public void KitchenKeepsASecondCauldron()
	{
		Play(At(56, 35, "CAULDRON_n_inventory=2"), campfire, "press ActionsGUI.addCauldron", "wait 1", "tap Tile 36", "press ActionsGUI.addCauldron");

		Assert.Equal(20, Structure(36));
		Assert.Equal("1", Pref("CAULDRON_n_inventory"));
	}

	/// <summary>
	/// The windmill opens straight onto the detail panel for flour, with no recipe window. At
	/// quantity 2 and three wheat per flour, 7 WHEAT becomes 2 FLOUR with 1 left over.
	/// </summary>
	[Fact]
	public void WindmillGrindsWheatIntoFlour()
	{
		string data = At(29, 35, "WHEAT_n_inventory=7");
		string output = Play(data, new[] { "wait 1", "tap Windmill3(Clone)", "wait 3", "tap Windmill3(Clone)", "show", "press CraftGUI.onMore", "press CraftGUI.CreateItem" });

		Assert.Contains("CraftGUI/Craft_detail_panel/result_slot/name: " + Language.Get("flour", "Items"), output);
		Assert.DoesNotContain("CraftGUI/craft_window", output);
		Assert.Equal("2", Pref("FLOUR_n_inventory"));
		Assert.Equal("1", Pref("WHEAT_n_inventory"));
		Assert.Equal("1", Pref("n_cooks"));
		Assert.False(Active("/Canvas/CraftGUI/Craft_detail_panel"));
	}

	/// <summary>
	/// Starting on tile 36 instead of 35, a single tap opens the panel. Two wheat against the three
	/// needed shows "2/3" with no create text. CloseCraftDetail then hides the whole screen, title
	/// included, and nothing is used up.
	/// </summary>
	[Fact]
	public void WindmillWithTooLittleWheatOnlyCloses()
	{
		string data = At(29, 36, "WHEAT_n_inventory=2");
		string output = Play(data, new[] { "wait 1", "tap Windmill3(Clone)", "show", "press CraftGUI.CloseCraftDetail" });

		Assert.Contains("CraftGUI/Craft_detail_panel/source0/count: 2/3", output);
		Assert.DoesNotContain("create_btn_text", output);
		Assert.False(Active("/Canvas/CraftGUI/Craft_detail_panel"));
		Assert.False(Active("/Canvas/CraftGUI/title_text"));
		Assert.Equal("2", Pref("WHEAT_n_inventory"));
		Assert.Equal("0", Pref("FLOUR_n_inventory"));
	}
}
