/*
 * Each test here builds a data folder with GameRun's Played or At, runs the game on a list of
 * typed commands, then checks the printed screen text and the saved values read back through Pref.
 * Played(EmptyBag, ...) starts after the first run with the tents set to zero, so bag counts and
 * weights come only from what the test adds. The scene stays as the last Run left it, so GUI
 * components can be read after Run returns. SlotNames and Describe give the bag's slot labels and
 * the two taps that open an item's description.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// Jobs J20-J28: pantry, bag, discard, description, eat and drink, potions, in-app shop, pick-ups, chests.
public class ItemsTests
{
	// The first run's tents out of the bag: it holds only what a test gives.
	const string EmptyBag = "TENT_n_inventory=0";

	// The bag's slots as the player sees them: the names of the live slots, in order.
	static string[] SlotNames()
	{
		// Reads inventory_slots in list order and takes each slot's item_name label, so the test
		// must have opened the bag in its last run for the slots to be filled.
		return Screen<InventoryGUI>("InventoryGUI").inventory_slots.Select(s => s.GetComponent<SlotItem>().item_name.text).ToArray();
	}

	// The player opens the bag and taps the slot of that item.
	static string[] Describe(string key)
	{
		// The slot is addressed by the name it shows: the key is lowered and translated from the
		// Items sheet, so APPLE targets the slot labelled with the text for apple.
		return new[] { "press InventoryGUI.show", "press SlotItem.showDescription @" + Language.Get(key.ToLower(), "Items") };
	}

	// ---- J20 pantry

	// The tutorial's line on the pantry read, a tap on the spaceship opens it; a tap on a slot moves one unit across.
	[Fact]
	public void PantryAtTheSpaceshipStoresAndTakesFood()
	{
		// The pantry quest is in phase 1 and the pantry tutorial is not yet done; Read(3) gets
		// through three dialogue lines before the tap on the spaceship.
		string data = Played(EmptyBag, "intro_end=1", "current_node=36", "current_quest_0=2", "accepted_quest=s:56-0", "current_quest_56_phase=1");
		string output = Run(data, Cmds("wait 2", Read(3), "tap Spaceship(Clone)", "wait 1", "show",
			"press ShopSlotItem.action @pantry_slot_ref(Clone)#0", "press ShopSlotItem.action @pantry_slot_ref(Clone)#0", "press ShopSlotItem.action @Water bottle",
			"press ShopSlotItem.action @inventory_slot_ref(Clone)#0", "wait 1", "show", "quit"));

		Assert.Contains("PantryGUI/tuto/tuto_text: " + Language.Get("pantry_tuto", "Actions"), output);
		Assert.Equal("1", Pref("pantry_tuto"));
		Assert.Equal("1", Pref("SNACK_n_inventory"));
		Assert.Equal("4", Pref("SNACK_n_pantry"));
		Assert.Equal("1", Pref("WATER_BOTTLE_n_inventory"));
		Assert.Equal("1", Pref("WATER_BOTTLE_n_pantry"));
		// 2/100 agrees with the one snack and one water bottle left in the bag, since EmptyBag
		// zeroed the tents.
		Assert.Contains("PantryGUI/capacity: 2/100", output);
		Assert.Contains("PantryGUI/inventory_content/inventory_slot_ref(Clone)#1/count/item_count: 1", output);
		Assert.DoesNotContain("Exception", output);

		// the tutorial note shows on the first visit only
		Run(data, "wait 1", "press PantryGUI.show", "quit");
		// The second Run reuses the same data folder, so the pantry_tuto=1 saved by the first run
		// is what keeps the note hidden.
		Assert.False(Screen<PantryGUI>("PantryGUI").tuto.activeSelf);
	}

	[Fact]
	public void PantryWarnsAbove90PercentOfTheBag()
	{
		string data = Played(EmptyBag);
		// 91 wood puts the bag at 91 of 100, one past the 90 % line.
		Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject WOOD 91", "press PantryGUI.show", "quit");
		PantryGUI pantry = Screen<PantryGUI>("PantryGUI");
		Assert.Equal("91/100", pantry.capacity.text);
		Assert.True(pantry.alert_capacity.activeSelf);

		// Moving one wood to the pantry brings the bag to exactly 90/100, which clears the alert,
		// so the warning is for strictly more than 90.
		Run(data, "wait 1", "press PantryGUI.show", "press ShopSlotItem.action @Wood", "quit");
		pantry = Screen<PantryGUI>("PantryGUI");
		Assert.Equal("90/100", pantry.capacity.text);
		Assert.False(pantry.alert_capacity.activeSelf);
		Assert.Equal("1", Pref("WOOD_n_pantry"));
	}

	// ---- J21 bag and filters

	[Theory]
	[InlineData(0, "Apple,Wood,Sphere,Health potion,Silver key")]
	[InlineData(1, "Apple,Health potion,Silver key")]
	[InlineData(2, "Wood")]
	[InlineData(3, "Sphere")]
	public void BagListsOwnedItemsUnderItsFilter(int filter, string names)
	{
		// Seven coins and five kinds of item go in; the rows show what each filter lists: 0
		// everything, 1 the apple, potion and key, 2 the wood, 3 the sphere.
		string data = Played(EmptyBag);
		string output = Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject APPLE 3", "press ItemsActivity.addInventoryNumObject WOOD 4",
			"press ItemsActivity.addInventoryNumObject SPHERE 1", "press ItemsActivity.addInventoryNumObject HEALTH_POTION 1",
			"press ItemsActivity.addInventoryNumObject SILVER_KEY 1", "press ItemsActivity.addInventoryNumObject COIN 7",
			"press InventoryGUI.show", "press InventoryGUI.changeFilter " + filter, "wait 0.1", "quit");

		Assert.Equal(names.Split(','), SlotNames());
		InventoryGUI bag = Screen<InventoryGUI>("InventoryGUI");
		Assert.Equal("7", bag.coins.text);
		Assert.Equal("9/100", bag.capacity.text);   // coins and special items weigh nothing
		// The expected array is built from the slot names themselves, so only an apple slot may
		// have apple_icon on, under every filter.
		Assert.Equal(SlotNames().Select(n => n == "Apple").ToArray(), bag.inventory_slots.Select(s => s.GetComponent<SlotItem>().apple_icon.activeSelf).ToArray());
		// The chosen filter is saved as inventory_filter, and the second run below depends on it.
		Assert.Equal(filter.ToString(), Pref("inventory_filter"));
		Assert.DoesNotContain("Exception", output);

		// the next start opens the bag on the same filter
		Run(data, "wait 1", "press InventoryGUI.show", "quit");
		Assert.Equal(names.Split(','), SlotNames());
	}

	// Taking away more than the bag holds empties the count: a later gain lists the item once and weighs once.
	[Fact]
	public void TakingAwayAnItemTheBagLacksListsItOnceLater()
	{
		// STONE -1 on an empty bag must leave 0, not -1: then +2 gives 2, and WOOD 2, -2, +3 gives
		// 3, so the weight is 5. Had the count gone negative, stone would end at 1 and the total
		// at 4.
		Run(Played(EmptyBag), "wait 1", "press ItemsActivity.addInventoryNumObject STONE -1", "press ItemsActivity.addInventoryNumObject STONE 2",
			"press ItemsActivity.addInventoryNumObject WOOD 2", "press ItemsActivity.addInventoryNumObject WOOD -2", "press ItemsActivity.addInventoryNumObject WOOD 3",
			"press InventoryGUI.show", "quit");

		// Wood falling to zero and coming back must not leave two Wood slots.
		Assert.Equal(new[] { "Stone", "Wood" }, SlotNames());
		Assert.Equal("5/100", Screen<InventoryGUI>("InventoryGUI").capacity.text);
	}

	// ---- J22 discard

	// In delete mode each slot but a special item's shows a delete button, which throws one unit away.
	[Fact]
	public void DeleteModeThrowsAwayOneUnitAndNeverSpecialItems()
	{
		// Two taps on slot 0's delete button take the wood from 3 to 1; the third tap aims at the
		// sphere's slot, which has no delete button.
		string output = Run(Played(EmptyBag), "wait 1", "press ItemsActivity.addInventoryNumObject WOOD 3", "press ItemsActivity.addInventoryNumObject SPHERE 1",
			"press InventoryGUI.show", "press InventoryGUI.toogleDelete", "press SlotItem.deleteItem @slot_item_ref(Clone)#0/delete_btn",
			"press SlotItem.deleteItem @slot_item_ref(Clone)#0/delete_btn", "press SlotItem.deleteItem @slot_item_ref(Clone)#1/delete_btn", "wait 0.1", "show",
			"press InventoryGUI.hide", "quit");

		Assert.Contains("Error: no shown SlotItem at slot_item_ref(Clone)#1/delete_btn", output);
		Assert.Equal("1", Pref("WOOD_n_inventory"));
		Assert.Equal("1", Pref("SPHERE_n_inventory"));
		Assert.Contains("slot_item_ref(Clone)#0/item_count: 1", output);
		// A weight of 1 is the single wood left; the sphere adds nothing.
		Assert.Equal(1, ItemsActivity.getInstance().total_weight);
		// closing the bag leaves delete mode
		Assert.False(Screen<InventoryGUI>("InventoryGUI").b_delete);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J23 description

	[Fact]
	public void TappingASlotDescribesItsItem()
	{
		// With filter 2 the apple drops out and wood comes before stone, so slot 1 is the stone.
		string output = Run(Played(EmptyBag), "wait 1", "press ItemsActivity.addInventoryNumObject APPLE 1", "press ItemsActivity.addInventoryNumObject WOOD 1",
			"press ItemsActivity.addInventoryNumObject STONE 1", "press InventoryGUI.show", "press InventoryGUI.changeFilter 2",
			"press SlotItem.showDescription @slot_item_ref(Clone)#1", "wait 0.1", "show", "quit");

		Assert.Contains("DescriptionGUI/item_name: " + Language.Get("stone", "Items"), output);
		Assert.Contains("DescriptionGUI/item_description: " + Language.Get("stone_descrip", "Items"), output);
	}

	/// <summary>
	/// Food gets an EAT button and its health/food values (8 and 20 for an apple); bandages and
	/// potions get USE without values; wood gets no button.
	/// </summary>
	[Theory]
	[InlineData("APPLE", "EAT", "8/20")]
	[InlineData("BANDAGE", "USE", null)]
	[InlineData("HEALTH_POTION", "USE", null)]
	[InlineData("WOOD", null, null)]
	public void DescriptionOffersEatOrUseByKind(string key, string button, string values)
	{
		string data = Played(EmptyBag);
		string output = Run(data, Cmds("wait 1", "press ItemsActivity.addInventoryNumObject " + key + " 1", Describe(key), "wait 0.1", "show", "quit"));
		DescriptionGUI description = Screen<DescriptionGUI>("DescriptionGUI");
		Assert.Equal(button != null, description.eat_btn.activeSelf);
		if (button != null)
			Assert.Contains("eat_btn/eat_btn_text: " + Language.Get(button.ToLower(), "General").ToUpper(), output);
		Assert.Equal(values != null, description.health_value_title.gameObject.activeSelf);
		if (values != null)
			Assert.Equal(values, description.health_count.text + "/" + description.food_count.text);
	}

	// ---- J24 eat and drink

	[Theory]
	[InlineData("APPLE", "HUNGRY", "60", "58")]
	[InlineData("MILK", "THIRST", "50", "60")]
	[InlineData("FISH_SOUP", "COLD", "70", "100")]   // a soup warms too (and feeds)
	public void EatingAndDrinkingFromTheBag(string key, string need, string value, string pv)
	{
		// The low starting values leave room to see each gain: an apple takes HUNGRY from 40 to 60
		// and PV from 50 to 58, the 20 and 8 its description shows.
		string data = Played(EmptyBag, "HUNGRY=40", "THIRST=30", "COLD=20", "PV=50");
		// Two units are given so that 1 left over proves exactly one was spent.
		string output = Run(data, Cmds("wait 1", "press ItemsActivity.addInventoryNumObject " + key + " 2", Describe(key), "press DescriptionGUI.use", "wait 1", "quit"));

		Assert.Equal(value, Pref(need));
		Assert.Equal(pv, Pref("PV"));
		Assert.Equal(int.Parse(pv), MainActivity.getInstance().character.current_PV);
		Assert.Equal("1", Pref(key + "_n_inventory"));
		// Using an item closes both the bag and the description.
		Assert.False(Screen<InventoryGUI>("InventoryGUI").title.gameObject.activeSelf);
		Assert.False(Screen<DescriptionGUI>("DescriptionGUI").item_name.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J25 potions and utility items

	[Fact]
	public void PotionsAndUtilityItemsTakeEffectAndAreSpent()
	{
		// PV and PE start low so the potion's and the mushroom's effects can be seen; with
		// EmptyBag, spending the three items leaves inventory_items empty.
		string data = Played(EmptyBag, "PV=50", "PE=20");
		string output = Run(data, Cmds("wait 1", "press ItemsActivity.addInventoryNumObject HEALTH_POTION 1", "press ItemsActivity.addInventoryNumObject LUCK_POTION 1",
			"press ItemsActivity.addInventoryNumObject MUSHROOM_BLUE 1", Describe("HEALTH_POTION"), "press DescriptionGUI.use", "wait 0.1",
			Describe("LUCK_POTION"), "press DescriptionGUI.use", "wait 0.1", Describe("MUSHROOM_BLUE"), "press DescriptionGUI.use", "wait 1", "quit"));

		Character character = MainActivity.getInstance().character;
		Assert.Equal(character.MAX_PV.ToString(), Pref("PV"));
		Assert.Equal("50", Pref("PE"));
		Assert.True(character.b_luck);
		Assert.All(new[] { "HEALTH_POTION", "LUCK_POTION", "MUSHROOM_BLUE" }, k => Assert.Equal("0", Pref(k + "_n_inventory")));
		Assert.Empty(ItemsActivity.getInstance().inventory_items);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J26 in-app shop

	[Fact]
	public void ShopOpensFromTheHudAndTheBagAndGrantsNothing()
	{
		string data = Played(EmptyBag, "map_tuto=1");
		// The first opening comes from the HUD and buy prints store_unavailable; the second comes
		// from the bag, which closes the bag.
		string output = Run(data, "wait 1", "press MainGUI.showShop", "press InappGUI.buy", "wait 0.1", "show",
			"press InappGUI.hide", "press InventoryGUI.show", "press InventoryGUI.showInappGUI", "wait 0.1", "quit");

		Assert.Contains("InappGUI/info_text: " + Language.Get("store_unavailable", "General"), output);
		Assert.True(Screen<InappGUI>("InappGUI").title_text.gameObject.activeSelf);
		// The info line is empty again when the shop is reopened.
		Assert.Equal("", Screen<InappGUI>("InappGUI").info_text.text);
		Assert.False(Screen<InventoryGUI>("InventoryGUI").title.gameObject.activeSelf);
		// The saved prefs file has no purchase record.
		Assert.DoesNotContain("purchased", System.IO.File.ReadAllText(System.IO.Path.Combine(data, "playerprefs.json")));
		// Nothing was bought: the bag limit stays 100 and the big bag stays off.
		Assert.Equal(100, Params.MAX_INVENTORY_ITEMS);
		Assert.False(MainActivity.getInstance().b_big_bag);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J27 pick-ups

	// Cell 44 grows a lily on tile 0 (Random seeded with the cell): a step onto it picks it up.
	[Fact]
	public void WalkingOntoAFlowerPicksItUp()
	{
		// wait 6 gives the walk from tile 35 time to finish.
		string output = Run(At(44, 35), "wait 1", "tap Tile 0", "wait 6", "quit");

		Assert.Equal("1", Pref("LILY_n_inventory"));
		Assert.False(Active("Tile 0/Flower"));
		Assert.DoesNotContain("Exception", output);
	}

	// Cell 55 grows a fern on tile 19: without the sickle Mun says so; with it, the next step onto it picks it.
	[Fact]
	public void HerbsNeedTheSickle()
	{
		// SICKLE_LV=1 owns the sickle, but it counts only once chosen in the tool picker (tool 8);
		// the step to tile 27 makes the second tap on 19 a new step onto the fern.
		string output = Run(At(55, 35, "SICKLE_LV=1"), "wait 1", "tap Tile 19", "wait 6", "show", "press ToolsGUI.show", "press ToolsGUI.selectTool 8 @Sickle",
			"tap Tile 27", "wait 3", "tap Tile 19", "wait 3", "quit");

		Assert.Contains(Said("no_sickle"), output);
		Assert.Equal("1", Pref("FERN_n_inventory"));
		Assert.False(Active("Tile 19/Herb"));
	}

	// ---- J28 chests

	[Fact]
	public void TutorialChestGivesTheHammerAndWood()
	{
		// chest_tuto and stairs_tuto are left unset so the tutorial chest is still closed; tile 58
		// leads to cell 57, where the chest stands on tile 19.
		string data = Played(EmptyBag, "intro_end=1", "pantry_tuto=1", "map_tuto=1", "direction_tuto=1");
		string output = Run(data, "wait 2", "tap Tile 58", "wait 8", "tap Tile 19", "wait 8", "quit");

		Assert.Equal("57", Pref("current_cell"));
		Assert.Equal("1", Pref("chest_tuto"));
		Assert.Equal("1", Pref("HAMMER_LV"));
		Assert.Equal("3", Pref("WOOD_n_inventory"));
		// The opened chest's tile reads -1 in the loaded cell, as with the locked chest below.
		Assert.Equal(-1, MainActivity.getInstance().scenario_manager.cell.structure[19]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void LockedChestOpensOnlyWithItsKey()
	{
		// The chest on tile 43 is tapped first without a key; after the key is given the player
		// steps back to 36, so the second tap is a fresh approach.
		string data = Played(EmptyBag, "intro_end=1", "pantry_tuto=1", "map_tuto=1", "direction_tuto=1", "chest_tuto=1",
			"current_cell=58", "current_node=36");
		string output = Run(data, "wait 2", "tap Tile 43", "wait 6", "show",
			"press ItemsActivity.addInventoryNumObject SILVER_KEY 1", "tap Tile 36", "wait 5", "tap Tile 43", "wait 6", "quit");

		Assert.Contains(Said("chest_locked"), output);
		// Opening spends the key; the chest gives 100 coins and one silver.
		Assert.Equal("0", Pref("SILVER_KEY_n_inventory"));
		Assert.Equal("100", Pref("COIN_n_inventory"));
		Assert.Equal("1", Pref("SILVER_n_inventory"));
		Assert.Equal(-1, MainActivity.getInstance().scenario_manager.cell.structure[43]);
		Assert.DoesNotContain("Exception", output);
	}
}
