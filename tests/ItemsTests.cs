using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs J20-J28: pantry, bag, discard, description, eat and drink, potions, in-app shop, pick-ups, chests.
public class ItemsTests
{
	// A game after its first run (world, first-run goods), with these prefs ("key=value") written on top; the bag
	// holds only what a test gives. Seeded: the herbs, flowers and feathers a cell spawns stay where they were.
	static string Prepared(params string[] prefs)
	{
		UnityEngine.Random.InitState(1);
		string data = GameRun.NewDataFolder();
		GameRun.Run(data, "quit");
		return GameRun.Write(data, new[] { "TENT_n_inventory=0" }.Concat(prefs).ToArray());
	}

	static T Screen<T>(string name) where T : Component
	{
		return GameObject.Find("/Canvas/" + name).GetComponent<T>();
	}

	// The bag's slots as the player sees them: the names of the live slots, in order.
	static string[] SlotNames()
	{
		return Screen<InventoryGUI>("InventoryGUI").inventory_slots.Select(s => s.GetComponent<SlotItem>().item_name.text).ToArray();
	}

	// A tap on a world object after the run, and the frames that follow (the stand-in's host calls).
	static void TapAndRun(string name, float seconds)
	{
		PlayerLoop.Tap(GameObject.Find(name));
		for (float t = 0f; t < seconds; t += 0.05f)
			PlayerLoop.RunFrame(0.05f);
	}

	// A pickable like the ones the game spawns, lying on that tile.
	static PickableData Lay(GameObject prefab, string tile, string key)
	{
		GameObject go = Object.Instantiate(prefab);
		go.transform.SetParent(GameObject.Find(tile).transform);
		go.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		go.GetComponent<PickableData>().key = key;
		go.GetComponent<PickableData>().quantity = 2;
		return go.GetComponent<PickableData>();
	}

	// ---- J20 pantry

	[Fact]
	public void PantryAtTheSpaceshipStoresAndTakesFood()
	{
		string data = Prepared("intro_end=1", "current_node=36", "current_quest_0=2", "accepted_quest=s:56-0", "current_quest_56_phase=1");
		string output = GameRun.Run(data, "wait 2", "tap Spaceship(Clone)", "wait 1", "show",
			"press PantryGUI.AddItemtoInventory SNACK", "press PantryGUI.AddItemtoInventory SNACK", "press PantryGUI.AddItemtoInventory WATER_BOTTLE",
			"press PantryGUI.AddItemtoPantry SNACK", "wait 1", "quit");

		Assert.Contains("PantryGUI/tuto/tuto_text: " + Language.Get("pantry_tuto", "Actions"), output);
		Assert.Equal("1", GameRun.Pref("pantry_tuto"));
		Assert.Equal("1", GameRun.Pref("SNACK_n_inventory"));
		Assert.Equal("4", GameRun.Pref("SNACK_n_pantry"));
		Assert.Equal("1", GameRun.Pref("WATER_BOTTLE_n_inventory"));
		Assert.Equal("1", GameRun.Pref("WATER_BOTTLE_n_pantry"));
		Assert.Equal("2/100", Screen<PantryGUI>("PantryGUI").capacity.text);
		Assert.Equal(new[] { "1", "1" }, Screen<PantryGUI>("PantryGUI").items_inventory.Select(s => s.item_count.text).ToArray());
		Assert.DoesNotContain("Exception", output);

		// the tutorial note shows on the first visit only
		GameRun.Run(data, "wait 1", "press PantryGUI.show", "quit");
		Assert.False(Screen<PantryGUI>("PantryGUI").tuto.activeSelf);
	}

	[Fact]
	public void PantryWarnsAbove90PercentOfTheBag()
	{
		string data = Prepared();
		GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject WOOD 91", "press PantryGUI.show", "quit");
		PantryGUI pantry = Screen<PantryGUI>("PantryGUI");
		Assert.Equal("91/100", pantry.capacity.text);
		Assert.True(pantry.alert_capacity.activeSelf);

		pantry.AddItemtoPantry("WOOD");
		Assert.Equal("90/100", pantry.capacity.text);
		Assert.False(pantry.alert_capacity.activeSelf);
		Assert.Equal("1", GameRun.Pref("WOOD_n_pantry"));
	}

	// ---- J21 bag and filters

	[Theory]
	[InlineData(0, "Apple,Wood,Sphere,Health potion,Silver key")]
	[InlineData(1, "Apple,Health potion,Silver key")]
	[InlineData(2, "Wood")]
	[InlineData(3, "Sphere")]
	public void BagListsOwnedItemsUnderItsFilter(int filter, string names)
	{
		string data = Prepared();
		string output = GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject APPLE 3", "press ItemsActivity.addInventoryNumObject WOOD 4",
			"press ItemsActivity.addInventoryNumObject SPHERE 1", "press ItemsActivity.addInventoryNumObject HEALTH_POTION 1",
			"press ItemsActivity.addInventoryNumObject SILVER_KEY 1", "press ItemsActivity.addInventoryNumObject COIN 7",
			"press InventoryGUI.show", "press InventoryGUI.changeFilter " + filter, "wait 0.1", "quit");

		Assert.Equal(names.Split(','), SlotNames());
		InventoryGUI bag = Screen<InventoryGUI>("InventoryGUI");
		Assert.Equal("7", bag.coins.text);
		Assert.Equal("9/100", bag.capacity.text);   // coins and special items weigh nothing
		Assert.Equal(SlotNames().Select(n => n == "Apple").ToArray(), bag.inventory_slots.Select(s => s.GetComponent<SlotItem>().apple_icon.activeSelf).ToArray());
		Assert.Equal(filter.ToString(), GameRun.Pref("inventory_filter"));
		Assert.DoesNotContain("Exception", output);

		// the next start opens the bag on the same filter
		GameRun.Run(data, "wait 1", "press InventoryGUI.show", "quit");
		Assert.Equal(names.Split(','), SlotNames());
	}

	// ---- J22 discard

	[Fact]
	public void DeleteModeThrowsAwayOneUnitAndNeverSpecialItems()
	{
		string data = Prepared();
		string output = GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject WOOD 2", "press ItemsActivity.addInventoryNumObject SPHERE 1",
			"press InventoryGUI.show", "press InventoryGUI.toogleDelete", "wait 0.1", "quit");
		InventoryGUI bag = Screen<InventoryGUI>("InventoryGUI");
		Assert.True(bag.b_delete);
		Assert.Equal(new[] { true, false }, bag.inventory_slots.Select(s => s.GetComponent<SlotItem>().delete_btn.activeSelf).ToArray());

		bag.inventory_slots[0].GetComponent<SlotItem>().deleteItem();
		Assert.Equal("1", GameRun.Pref("WOOD_n_inventory"));
		Assert.Equal(1, ItemsActivity.getInstance().total_weight);
		bag.inventory_slots[0].GetComponent<SlotItem>().deleteItem();
		Assert.Equal("0", GameRun.Pref("WOOD_n_inventory"));
		Assert.Equal(new[] { "Sphere" }, SlotNames());

		// closing the bag leaves delete mode
		bag.hide();
		Assert.False(bag.b_delete);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J23 description

	[Fact]
	public void TappingASlotDescribesItsItem()
	{
		string data = Prepared();
		GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject APPLE 1", "press ItemsActivity.addInventoryNumObject WOOD 1",
			"press ItemsActivity.addInventoryNumObject STONE 1", "press InventoryGUI.show", "press InventoryGUI.changeFilter 2", "quit");
		Screen<InventoryGUI>("InventoryGUI").inventory_slots[1].GetComponent<SlotItem>().showDescription();
		Assert.Equal(Language.Get("stone", "Items"), Screen<DescriptionGUI>("DescriptionGUI").item_name.text);
		Assert.Equal(Language.Get("stone_descrip", "Items"), Screen<DescriptionGUI>("DescriptionGUI").item_description.text);
	}

	[Theory]
	[InlineData("APPLE", "EAT", "8/20")]
	[InlineData("BANDAGE", "USE", null)]
	[InlineData("HEALTH_POTION", "USE", null)]
	[InlineData("SILVER_KEY", null, null)]
	[InlineData("WOOD", null, null)]
	public void DescriptionOffersEatOrUseByKind(string key, string button, string values)
	{
		string data = Prepared();
		string output = GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject " + key + " 1", "press InventoryGUI.show",
			"press InventoryGUI.showDescription " + key, "wait 0.1", "show", "quit");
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
		string data = Prepared("HUNGRY=40", "THIRST=30", "COLD=20", "PV=50");
		string output = GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject " + key + " 2", "press InventoryGUI.show",
			"press InventoryGUI.showDescription " + key, "press DescriptionGUI.use", "wait 1", "quit");

		Assert.Equal(value, GameRun.Pref(need));
		Assert.Equal(pv, GameRun.Pref("PV"));
		Assert.Equal(int.Parse(pv), MainActivity.getInstance().character.current_PV);
		Assert.Equal("1", GameRun.Pref(key + "_n_inventory"));
		Assert.False(Screen<InventoryGUI>("InventoryGUI").title.gameObject.activeSelf);
		Assert.False(Screen<DescriptionGUI>("DescriptionGUI").item_name.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J25 potions and utility items

	[Fact]
	public void PotionsAndUtilityItemsTakeEffectAndAreSpent()
	{
		string data = Prepared("PV=50", "PE=20");
		string output = GameRun.Run(data, "wait 1", "press ItemsActivity.addInventoryNumObject HEALTH_POTION 1", "press ItemsActivity.addInventoryNumObject LUCK_POTION 1",
			"press ItemsActivity.addInventoryNumObject MUSHROOM_BLUE 1",
			"press InventoryGUI.show", "press InventoryGUI.showDescription HEALTH_POTION", "press DescriptionGUI.use",
			"press InventoryGUI.show", "press InventoryGUI.showDescription LUCK_POTION", "press DescriptionGUI.use",
			"press InventoryGUI.show", "press InventoryGUI.showDescription MUSHROOM_BLUE", "press DescriptionGUI.use", "wait 1", "quit");

		Character character = MainActivity.getInstance().character;
		Assert.Equal(character.MAX_PV.ToString(), GameRun.Pref("PV"));
		Assert.Equal("50", GameRun.Pref("PE"));
		Assert.True(character.b_luck);
		Assert.All(new[] { "HEALTH_POTION", "LUCK_POTION", "MUSHROOM_BLUE" }, k => Assert.Equal("0", GameRun.Pref(k + "_n_inventory")));
		Assert.Empty(ItemsActivity.getInstance().inventory_items);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J26 in-app shop

	[Fact]
	public void ShopOpensFromTheHudAndTheBagAndGrantsNothing()
	{
		string data = Prepared("map_tuto=1");
		string output = GameRun.Run(data, "wait 1", "press MainGUI.showShop", "press InappGUI.buy", "wait 0.1", "show",
			"press InappGUI.hide", "press InventoryGUI.show", "press InventoryGUI.showInappGUI", "wait 0.1", "quit");

		Assert.Contains("InappGUI/info_text: " + Language.Get("store_unavailable", "General"), output);
		Assert.True(Screen<InappGUI>("InappGUI").title_text.gameObject.activeSelf);
		Assert.Equal("", Screen<InappGUI>("InappGUI").info_text.text);
		Assert.False(Screen<InventoryGUI>("InventoryGUI").title.gameObject.activeSelf);
		Assert.DoesNotContain("purchased", System.IO.File.ReadAllText(System.IO.Path.Combine(data, "playerprefs.json")));
		Assert.Equal(100, Params.MAX_INVENTORY_ITEMS);
		Assert.False(MainActivity.getInstance().b_big_bag);
		Assert.DoesNotContain("Exception", output);
	}

	// ---- J27 pick-ups

	[Fact]
	public void WalkingOntoADropPicksItUp()
	{
		string data = Prepared("intro_end=1", "pantry_tuto=1", "map_tuto=1");
		GameRun.Run(data, "wait 1", "quit");
		GameObject drop_prefab = TemplatesActivity.getInstance().getTemplateGObyName("Enemy_drop");
		PickableData drop = Lay(drop_prefab, "Tile 37", "FEATHER");

		TapAndRun("Tile 37", 3f);
		Assert.Equal("2", GameRun.Pref("FEATHER_n_inventory"));
		Assert.True(drop == null);
	}

	[Fact]
	public void HerbsNeedTheSickle()
	{
		string data = Prepared("intro_end=1", "pantry_tuto=1", "map_tuto=1", "direction_tuto=1", "SICKLE_LV=1");
		GameRun.Run(data, "wait 1", "quit");
		PickableData herb = Lay(MainActivity.getInstance().scenario_manager.plant_prefabs[2], "Tile 36", "FERN");

		TapAndRun("Tile 36", 4f);
		Assert.Equal("0", GameRun.Pref("FERN_n_inventory"));
		Assert.Equal(Language.Get("no_sickle", "Mun_dialog"), GameObject.Find("Dialog_text").GetComponent<Text>().text);

		MainActivity.getInstance().Main_GUI.selectTool(Params.Tool.SICKLE);
		TapAndRun("Tile 35", 2f);
		TapAndRun("Tile 36", 2f);
		Assert.Equal("2", GameRun.Pref("FERN_n_inventory"));
		Assert.True(herb == null);
	}

	// ---- J28 chests

	[Fact]
	public void TutorialChestGivesTheHammerAndWood()
	{
		string data = Prepared("intro_end=1", "pantry_tuto=1", "map_tuto=1", "direction_tuto=1");
		string output = GameRun.Run(data, "wait 2", "press ScenarioManager.cellRight", "wait 5", "tap Tile 19", "wait 8", "quit");

		Assert.Equal("57", GameRun.Pref("current_cell"));
		Assert.Equal("1", GameRun.Pref("chest_tuto"));
		Assert.Equal("1", GameRun.Pref("HAMMER_LV"));
		Assert.Equal("3", GameRun.Pref("WOOD_n_inventory"));
		Assert.Equal(-1, MainActivity.getInstance().scenario_manager.cell.structure[19]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void LockedChestOpensOnlyWithItsKey()
	{
		string data = Prepared("intro_end=1", "pantry_tuto=1", "map_tuto=1", "direction_tuto=1", "chest_tuto=1",
			"current_cell=58", "current_node=36");
		string output = GameRun.Run(data, "wait 2", "tap Tile 43", "wait 6", "show",
			"press ItemsActivity.addInventoryNumObject SILVER_KEY 1", "tap Tile 36", "wait 5", "tap Tile 43", "wait 6", "quit");

		Assert.Contains("Dialog_text: " + Language.Get("chest_locked", "Mun_dialog"), output);
		Assert.Equal("0", GameRun.Pref("SILVER_KEY_n_inventory"));
		Assert.Equal("100", GameRun.Pref("COIN_n_inventory"));
		Assert.Equal("1", GameRun.Pref("SILVER_n_inventory"));
		Assert.Equal(-1, MainActivity.getInstance().scenario_manager.cell.structure[43]);
		Assert.DoesNotContain("Exception", output);
	}
}
