using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// J50-J55: talk to a quest giver and accept, objectives, completion and rewards, the quest log, the merchant and the shop.
public class QuestsTests
{
	static string Play(string data, params string[] commands)
	{
		string output = Run(data, new[] { "wait 2" }.Concat(commands).Concat(new[] { "quit" }).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	// J50: talking to Code at his camp plays his first quest and accepts it: the table recipe and its wood, the quest log
	// button, and the new quest's detail panel.
	[Fact]
	public void TalkingToCodeAcceptsHisFirstQuest()
	{
		string data = At(58, 0);
		string output = Play(data, Cmds(new[] { "show", "tap ANK_camp(Clone)" }, Read(1)));

		Assert.DoesNotContain("quest_GO", output.Substring(0, output.IndexOf("Dialog_text")));
		Assert.Contains(Said("quest58_0_1", "Quest"), output);
		Assert.Equal("1", Pref("current_quest_58_phase"));
		Assert.Equal("1", Pref("current_quest_58_count"));
		Assert.Equal("58-0", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("10", Pref("WOOD_n_inventory"));
		Assert.Equal("1", Pref("TABLE_enabled"));
		Assert.Equal("1", Pref("quest_tuto"));
		Assert.True(Active("/Canvas/MainGUI/quest_GO"));
		Assert.Equal(Language.Get("new_quest", "General").ToUpper(), Screen<Text>("QuestDetailGUI/title_text").text);
		Assert.Equal("0 / 1", Screen<Text>("QuestDetailGUI/progress_text").text);
	}

	// J50: a quest whose pre_condition "C-N" is not met (current_quest_C <= N) does not start; only 87/9 says why.
	[Theory]
	[InlineData(22, "ANK_temple3", "current_quest_71=2", "current_quest_22_phase", "0", null)]
	[InlineData(22, "ANK_temple3", "current_quest_71=3", "current_quest_22_phase", "1", "quest22_0_1")]
	[InlineData(87, "ANK_camp_hunter", "current_quest_87=9", "current_quest_87_phase", "0", "Harvir_last_quest")]
	public void PreConditionHoldsAQuestBack(int cell, string place, string pref, string phase_key, string phase, string said)
	{
		string output = Play(At(cell, 36, pref), Cmds(new[] { "tap " + place + "(Clone)" }, Read(1)));

		Assert.Equal(phase, Pref(phase_key));
		if (said == null)
			Assert.DoesNotContain("Dialog_text", output);
		else
			Assert.Contains("Dialog_text: " + Language.Get(said, said.StartsWith("quest") ? "Quest" : "Actions"), output);
	}

	// J50/J52: a TALK quest has nothing to do, so it ends as soon as it is told: the spaceship's first quest starts the
	// three fragment quests; the next one waits for cell 87, so the next tap opens the pantry. A tap while the quest's
	// lines run changes nothing.
	[Fact]
	public void SpaceshipQuestEndsAtOnceAndThenThePantryOpens()
	{
		string output = Play(At(56, 36), Cmds("tap Spaceship(Clone)", Read(1), "tap Spaceship(Clone)", Read(1), "tap Spaceship(Clone)"));

		Assert.Single(output.Split('\n'), l => l == "Analytics event end_quest: 56-0");

		Assert.Equal("1", Pref("current_quest_56"));
		Assert.Equal("0", Pref("current_quest_56_phase"));
		Assert.Equal("37-0|53-0|130-0", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("1", Pref("Spaceship1_empty"));
		Assert.Equal("1", Pref("LANTERN_enabled"));
		Assert.True(Active("/Canvas/PantryGUI/title_pantry"));
	}

	// J50 automatic: arriving at Eve's village starts her auto_launch quest, which ends with its reward and recipe.
	[Fact]
	public void ArrivingAtEveStartsHerQuestByItself()
	{
		Play(At(36, 36), Read(3));

		Assert.Equal("1", Pref("current_quest_36"));
		Assert.Equal("1", Pref("FISH_SOUP_n_inventory"));
		Assert.Equal("1", Pref("FISH_SOUP_enabled"));
	}

	// J51/J52 BUILD: the table built in Code's cell readies his quest; talking ends it and, auto_next, starts the saw quest.
	[Fact]
	public void BuildingTheTableReadiesCodesQuestAndTalkingEndsIt()
	{
		string[] build = { "press ToolsGUI.show", "press ToolsGUI.selectTool 2 @Hammer", "press MainGUI.selectHability 1", "press StructuresGUI.selectStructure 6", "tap Tile 1/EditTile", "wait 6" };
		Play(At(58, 0, "HAMMER_LV=1", "TABLE_enabled=1", "WOOD_n_inventory=3", "current_quest_58_phase=1", "current_quest_58_count=1", "accepted_quest=s:58-0"),
			Cmds(build, new[] { "tap ANK_camp(Clone)" }, Read(2)));

		Assert.Equal("0", Pref("WOOD_n_inventory"));
		Assert.Equal("1", Pref("current_quest_58"));
		Assert.Equal("1", Pref("current_quest_58_phase"));
		Assert.Equal("58-1", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("1", Pref("SAW1_enabled"));
	}

	// J51 MAKE: crafting the saw readies the quest; the talk ends it with the shovel recipe.
	[Fact]
	public void CraftingTheSawReadiesTheQuest()
	{
		string[] craft = { "press CraftGUI.showCraft", "press CraftGUI.SelectRecipe 3", "press CraftGUI.CreateItem", "wait 1", "press DescriptionGUI.hide", "press CraftGUI.hide" };
		Play(At(58, 0, "SAW1_enabled=1", "METAL_n_inventory=3", "WOOD_n_inventory=2", "current_quest_58=1", "current_quest_58_phase=1", "accepted_quest=s:58-1"),
			Cmds(craft, new[] { "tap ANK_camp(Clone)" }, Read(1)));

		Assert.Equal("1", Pref("SAW_LV"));
		Assert.Equal("2", Pref("current_quest_58"));
		Assert.Equal("1", Pref("SHOVEL1_enabled"));
	}

	// J51 GIVE: in the destination cell, holding every item hands the quest in (auto_next starts the local quest);
	// without them the talk goes on to the local giver and the quest waits.
	[Theory]
	[InlineData(1, "3", "0", "71-0")]
	[InlineData(0, "2", "1", "58-2|71-0")]
	public void GivingTheCrystalInRingosCity(int crystal, string quest_58, string phase_58, string accepted)
	{
		Play(At(71, 36, "CRYSTAL_n_inventory=" + crystal, "current_quest_58=2", "current_quest_58_phase=1", "accepted_quest=s:58-2"),
			Cmds(new[] { "tap ANK_village(Clone)" }, Read(2)));

		Assert.Equal(quest_58, Pref("current_quest_58"));
		Assert.Equal(phase_58, Pref("current_quest_58_phase"));
		Assert.Equal(accepted, AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("0", Pref("CRYSTAL_n_inventory"));
		Assert.Equal("3", Pref("BANDAGE_n_inventory"));
	}

	// J51 GET and ANIMAL: a talk with Bob checks the items held or the animal kept in his cell; short of them he says so.
	[Theory]
	[InlineData("current_quest_27=1", "MAGIC_SEED_n_inventory=2", "quest_items", "1", "MAGIC_SEED_n_inventory", "2")]
	[InlineData("current_quest_27=1", "MAGIC_SEED_n_inventory=3", null, "2", "MAGIC_SEED_n_inventory", "0")]
	[InlineData("current_quest_27=2", "animal_5=s:28-20", "quest_animal", "2", "SILVER_n_inventory", "0")]
	[InlineData("current_quest_27=2", "animal_5=s:27-20", null, "3", "SILVER_n_inventory", "2")]
	public void TalkingToBobChecksTheObjective(string quest, string held, string said, string next, string item, string count)
	{
		string output = Play(At(27, 36, "current_quest_71=3", quest, "current_quest_27_phase=1", held, "accepted_quest=s:27-" + quest.Split('=')[1]),
			Cmds(new[] { "tap ANK_temple2(Clone)" }, Read(1)));

		Assert.Equal(next, Pref("current_quest_27"));
		Assert.Equal(count, Pref(item));
		if (said != null)
			Assert.Contains(Said(said, "Actions"), output);
	}

	// J51 KILL: the quest's enemies are in its cell; killing the last one readies it and, auto_next, the giver speaks.
	[Fact]
	public void KillingTheAntReadiesTheQuest()
	{
		string[] attack = Enumerable.Repeat(new[] { "tap ANT(Clone)/collider", "wait 2" }, 8).SelectMany(c => c).ToArray();
		string output = Run(At(87, 36, "current_quest_87_phase=1", "current_quest_87_count=1", "accepted_quest=s:87-0"), attack.Concat(new[] { "wait 4", "show", "quit" }).ToArray());

		Assert.Equal("0", Pref("current_quest_87_count"));
		Assert.Equal("2", Pref("current_quest_87_phase"));
		Assert.Contains(Said("endquest87_0_1", "Quest"), output);
	}

	// J51 PLANT: each seed planted counts one down; the last one readies the quest.
	[Theory]
	[InlineData(6, "5", "1")]
	[InlineData(1, "0", "2")]
	public void PlantingTomatoesCountsDown(int left, string count, string phase)
	{
		Play(At(114, 28, "HOE_LV=1", "hoe_first_time=1", "TOMATO_n_inventory=10", "current_quest_114=1", "current_quest_114_phase=1", "current_quest_114_count=" + left, "accepted_quest=s:114-1"),
			"press ToolsGUI.show", "press ToolsGUI.selectTool 5 @Hoe", "press MainGUI.selectHability 2", "tap Tile 28/EditTile", "wait 5",
			"press MainGUI.selectHability 1", "press PlantGUI.selectVegetable 5", "tap Tile 28/EditTile", "wait 5");

		Assert.Equal("9", Pref("TOMATO_n_inventory"));
		Assert.Equal(count, Pref("current_quest_114_count"));
		Assert.Equal(phase, Pref("current_quest_114_phase"));
	}

	// J51 LOCATION: arriving in the destination cell ends the quest.
	[Fact]
	public void ReachingTheMarkedPlaceEndsTheQuest()
	{
		Play(At(89, 36, "current_quest_71_phase=1", "accepted_quest=s:71-0"), Read(1));

		Assert.Equal("1", Pref("current_quest_71"));
		Assert.Equal("", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
	}

	// J52: the end takes the quest's items (only as many as asked), gives the reward, the recipe and 100 x LEVEL experience.
	[Fact]
	public void EndingAQuestTakesItsItemsAndGivesTheRewards()
	{
		Play(At(27, 36, "LEVEL=1", "current_quest_71=3", "current_quest_27=3", "current_quest_27_phase=1", "accepted_quest=s:27-3", "BLOOD_n_inventory=2", "MUSHROOM_RED_n_inventory=3"),
			Cmds(new[] { "tap ANK_temple2(Clone)" }, Read(1)));

		Assert.Equal("0", Pref("BLOOD_n_inventory"));
		Assert.Equal("1", Pref("MUSHROOM_RED_n_inventory"));
		Assert.Equal("1", Pref("HEALTH_POTION_n_inventory"));
		Assert.Equal("1", Pref("HEALTH_POTION_enabled"));
		Assert.Equal("4", Pref("current_quest_27"));
		Assert.Equal("0", Pref("current_quest_27_phase"));
		Assert.True(int.Parse(Pref("EXP_POINTS")) >= 100);
	}

	// J52: a talk before the objective is done only reminds; past the chain's last quest the giver has nothing more.
	[Theory]
	[InlineData(87, 36, "ANK_camp_hunter", "current_quest_87=1 current_quest_87_phase=1 accepted_quest=s:87-1", "current_quest_87", "1", "end_quest")]
	[InlineData(89, 30, "Spaceship_fragment", "current_quest_89=1", "current_quest_89", "1", "no_more_quest")]
	public void TalkWithNothingToEnd(int cell, int node, string place, string prefs, string key, string quest, string said)
	{
		string output = Play(At(cell, node, prefs.Split(' ')), Cmds(new[] { "tap " + place + "(Clone)" }, Read(1)));

		Assert.Contains(Said(said, "Actions"), output);
		Assert.Equal(quest, Pref(key));
	}

	// J52/J54: Code's blessing ends his chain and opens the merchant for the first time.
	[Fact]
	public void CodesBlessingOpensTheMerchant()
	{
		Play(At(58, 0, "current_quest_58=3"), Cmds(new[] { "tap ANK_camp(Clone)" }, Read(2)));

		Assert.Equal("4", Pref("current_quest_58"));
		Assert.Equal("1", Pref("first_merchant"));
		Assert.True(Active("/Canvas/MerchantGUI/buy_text"));
	}

	// J53: the log lists the accepted quests; a slot's details show the progress, its map marks the destination.
	[Fact]
	public void QuestLogListsQuestsWithDetailsAndMap()
	{
		string output = Play(At(56, 35, "quest_tuto=1", "current_quest_58=1", "current_quest_87_count=2", "accepted_quest=s:58-1|87-0"),
			"press QuestGUI.show", "wait 1", "show", "press QuestGUI.hide", "press QuestGUI.show", "wait 1", "show",
			"press SlotQuest.showDetail @slot_quest_ref(Clone)#1", "show", "press QuestDetailGUI.hide", "press SlotQuest.showMap @slot_quest_ref(Clone)#1", "wait 1");

		Assert.Contains("QuestGUI/tuto/tuto_text: " + Language.Get("quest_tuto", "Actions"), output);
		Assert.Single(output.Split('\n'), l => l.StartsWith("QuestGUI/tuto/tuto_text"));   // the first opening only
		Assert.Equal("1", Pref("quest_tuto2"));
		Assert.Contains("slot_quest_ref(Clone)#0/quest_description: " + Language.Get("quest58_1_descrip", "Quest"), output);
		Assert.Contains("slot_quest_ref(Clone)#1/quest_description: " + Language.Get("quest87_0_descrip", "Quest"), output);
		Assert.Contains("QuestDetailGUI/title_text: " + Language.Get("quest", "General").ToUpper(), output);
		Assert.Contains("QuestDetailGUI/progress_text: 1 / 3", output);
		MapGUI map = Screen<MapGUI>("MapGUI");
		Assert.True(map.Quest_position.activeSelf);
		Assert.Equal(map.map_slots[87].transform, map.Quest_position.transform.parent);
	}

	// J54, J58: the camp's merchant offers a rest for 50 coins: the options are locked while the player sleeps, then
	// the tiredness is gone and the sleep has healed.
	[Fact]
	public void RestAtTheMerchantSleepsForFiftyCoins()
	{
		string output = Play(At(15, 20, "COIN_n_inventory=60", "PV=30", "TIREDNESS=3"), "tap ANK_camp(Clone)", "press MerchantGUI.Rest", "wait 1.1", "show", "wait 5");

		Assert.Contains("MainGUI/action_time_GO/action_time_count: 0:04", output);
		Assert.DoesNotContain("bag_GO/inventory_text", output);
		Assert.Equal("10", Pref("COIN_n_inventory"));
		Assert.Equal("100", Pref("TIREDNESS"));
		Assert.Equal(MainActivity.getInstance().character.MAX_PV.ToString(), Pref("PV"));
		Assert.False(Active("/Canvas/MainGUI/action_time_GO"));
		Assert.True(Active("/Canvas/MainGUI/bag_GO"));
		Assert.False(MainActivity.getInstance().character.b_action_locked);
		Assert.False(Active("/Canvas/MerchantGUI/buy_text"));
	}

	// J54: below 50 coins the rest is off; the menu shows the vendor of the cell.
	[Fact]
	public void NoRestBelowFiftyCoins()
	{
		Play(At(15, 20, "COIN_n_inventory=49"), "tap ANK_camp(Clone)");

		MerchantGUI merchant = Screen<MerchantGUI>("MerchantGUI");
		Assert.False(merchant.sleep_btn.interactable);
		Assert.Equal("vendor", merchant.Ank_icon1.sprite.name);
	}

	// J55 buying: a tap on a stock slot puts one in the cart, a tap on a cart slot takes it out; the purchase pays the
	// total and closes the shop.
	[Fact]
	public void BuyingPaysTheCartTotal()
	{
		string output = Play(At(15, 20, "COIN_n_inventory=100"), "tap ANK_camp(Clone)", "press MerchantGUI.Buy",
			"press ShopSlotItem.action @Carrot", "press ShopSlotItem.action @Carrot", "press ShopSlotItem.action @Milk", "press ShopSlotItem.action @buyer_slot_ref(Clone)#1",
			"show", "press ShopGUI.pressButton");

		Assert.Contains("ShopGUI/coins: 10", output);
		Assert.Equal("2", Pref("CARROT_n_inventory"));
		Assert.Equal("0", Pref("MILK_n_inventory"));
		Assert.Equal("90", Pref("COIN_n_inventory"));
		Assert.False(Active("/Canvas/ShopGUI/coins"));
	}

	// J55: a cart beyond the coins held turns red and hides the buy button; after a love potion the vendor is fond of
	// the player and halves the prices.
	[Fact]
	public void CartBeyondTheCoinsCannotBeBought()
	{
		string output = Play(At(15, 20, "COIN_n_inventory=20", "LOVE_POTION_n_inventory=1"), "tap ANK_camp(Clone)", "press MerchantGUI.Buy",
			"press ShopSlotItem.action @Milk", "press ShopSlotItem.action @Milk", "show", "press ShopGUI.hide", "press InventoryGUI.show",
			"press SlotItem.showDescription @" + Language.Get("love_potion", "Items"), "press DescriptionGUI.use", "wait 1",
			"tap ANK_camp(Clone)", "press MerchantGUI.Buy", "press ShopSlotItem.action @Milk", "show");

		Assert.Contains("ShopGUI/coins: 30", output);
		Assert.Contains("ShopGUI/coins: 7", output);
		Assert.Single(output.Split('\n'), l => l.StartsWith("ShopGUI/transaction_btn/transaction_btn_text"));   // only the cart within the coins
		ShopGUI shop = Screen<ShopGUI>("ShopGUI");
		Assert.True(shop.transaction_btn.gameObject.activeSelf);
		Assert.Equal("0", Pref("LOVE_POTION_n_inventory"));
	}

	// J55 selling: a tap on a bag slot moves one into the cart and its count down (the slot goes at 0); the price is
	// 0.6 + INTELLIGENCE/50 (at most 1) of the list price (the first run adds 1 to INTELLIGENCE).
	[Theory]
	[InlineData(0, "31")]
	[InlineData(39, "50")]
	public void SellingPaysByIntelligence(int intelligence, string unit)
	{
		string output = Play(At(15, 20, "COIN_n_inventory=5", "METAL_n_inventory=2", "INTELLIGENCE=" + intelligence), "tap ANK_camp(Clone)", "press MerchantGUI.Sell",
			"press ShopSlotItem.action @Metal", "press ShopSlotItem.action @seller_slot_ref(Clone)#0", "show", "press ShopGUI.pressButton");

		Assert.Contains("ShopGUI/coins: " + (2 * int.Parse(unit)), output);
		Assert.DoesNotContain("seller_slot_ref(Clone)#0/item_name: " + Language.Get("metal", "Items"), output);   // none left to sell
		Assert.Equal("0", Pref("METAL_n_inventory"));
		Assert.Equal((5 + 2 * int.Parse(unit)).ToString(), Pref("COIN_n_inventory"));
	}
}
