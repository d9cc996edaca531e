using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J50-J55: talk to a quest giver and accept, objectives, completion and rewards, the quest log, the merchant and the shop.
public class QuestsTests
{
	// A data folder whose player, past the intro and the tutorial, stands on tile NODE of cell CELL, with these prefs too
	// ("KEY=N", or "KEY=s:TEXT" for a STRING pref).
	static string At(int cell, int node, params string[] prefs)
	{
		return GameRun.Saved(new[] { "first_init_scenario=1", "current_cell=" + cell, "current_node=" + node }.Concat(GameRun.tutorial_done).Concat(prefs).ToArray());
	}

	static string Play(string data, params string[] commands)
	{
		string output = GameRun.Run(data, new[] { "wait 2" }.Concat(commands).Concat(new[] { "quit" }).ToArray());
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	// The player reads N dialogue lines (typed at a letter a frame), one tap on the box after each.
	static string[] Read(int lines)
	{
		return Enumerable.Repeat(new[] { "wait 4.5", "show", "press MainGUI.NextMessage" }, lines).SelectMany(c => c).Concat(new[] { "wait 1" }).ToArray();
	}

	static string[] Then(params string[][] parts)
	{
		return parts.SelectMany(p => p).ToArray();
	}

	static T Screen<T>(string name) where T : Component
	{
		return GameObject.Find("/Canvas/" + name).GetComponent<T>();
	}

	static bool Shown(string path)
	{
		return GameObject.Find("/Canvas/" + path) != null;
	}

	static string Said(string key)
	{
		return "Dialog_text: " + Language.Get(key, "Actions");
	}

	// J50: talking to Code at his camp plays his first quest and accepts it: the table recipe and its wood, the quest log
	// button, and the new quest's detail panel.
	[Fact]
	public void TalkingToCodeAcceptsHisFirstQuest()
	{
		string data = At(58, 0);
		string output = Play(data, Then(new[] { "show", "tap ANK_camp(Clone)" }, Read(1)));

		Assert.DoesNotContain("quest_GO", output.Substring(0, output.IndexOf("Dialog_text")));
		Assert.Contains("Dialog_text: " + Language.Get("quest58_0_1", "Quest"), output);
		Assert.Equal("1", GameRun.Pref("current_quest_58_phase"));
		Assert.Equal("1", GameRun.Pref("current_quest_58_count"));
		Assert.Equal("58-0", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("10", GameRun.Pref("WOOD_n_inventory"));
		Assert.Equal("1", GameRun.Pref("TABLE_enabled"));
		Assert.Equal("1", GameRun.Pref("quest_tuto"));
		Assert.True(Shown("MainGUI/quest_GO"));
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
		string output = Play(At(cell, 36, pref), Then(new[] { "tap " + place + "(Clone)" }, Read(1)));

		Assert.Equal(phase, GameRun.Pref(phase_key));
		if (said == null)
			Assert.DoesNotContain("Dialog_text", output);
		else
			Assert.Contains("Dialog_text: " + Language.Get(said, said.StartsWith("quest") ? "Quest" : "Actions"), output);
	}

	// J50/J52: a TALK quest has nothing to do, so it ends as soon as it is told: the spaceship's first quest starts the
	// three fragment quests; the next one waits for cell 87, so the next tap opens the pantry.
	[Fact]
	public void SpaceshipQuestEndsAtOnceAndThenThePantryOpens()
	{
		Play(At(56, 36), Then(new[] { "tap Spaceship(Clone)" }, Read(2), new[] { "tap Spaceship(Clone)" }));

		Assert.Equal("1", GameRun.Pref("current_quest_56"));
		Assert.Equal("0", GameRun.Pref("current_quest_56_phase"));
		Assert.Equal("37-0|53-0|130-0", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("1", GameRun.Pref("Spaceship1_empty"));
		Assert.Equal("1", GameRun.Pref("LANTERN_enabled"));
		Assert.True(Shown("PantryGUI/title_pantry"));
	}

	// J50 automatic: arriving at Eve's village starts her auto_launch quest, which ends with its reward and recipe.
	[Fact]
	public void ArrivingAtEveStartsHerQuestByItself()
	{
		Play(At(36, 36), Read(3));

		Assert.Equal("1", GameRun.Pref("current_quest_36"));
		Assert.Equal("1", GameRun.Pref("FISH_SOUP_n_inventory"));
		Assert.Equal("1", GameRun.Pref("FISH_SOUP_enabled"));
	}

	// J51/J52 BUILD: the table built in Code's cell readies his quest; talking ends it and, auto_next, starts the saw quest.
	[Fact]
	public void BuildingTheTableReadiesCodesQuestAndTalkingEndsIt()
	{
		string[] build = { "press MainGUI.selectTool HAMMER", "press MainGUI.selectHability 1", "press StructuresGUI.selectStructure 6", "tap Tile 1/EditTile", "wait 6" };
		Play(At(58, 0, "HAMMER_LV=1", "TABLE_enabled=1", "WOOD_n_inventory=3", "current_quest_58_phase=1", "current_quest_58_count=1", "accepted_quest=s:58-0"),
			Then(build, new[] { "tap ANK_camp(Clone)" }, Read(2)));

		Assert.Equal("0", GameRun.Pref("WOOD_n_inventory"));
		Assert.Equal("1", GameRun.Pref("current_quest_58"));
		Assert.Equal("1", GameRun.Pref("current_quest_58_phase"));
		Assert.Equal("58-1", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("1", GameRun.Pref("SAW1_enabled"));
	}

	// J51 MAKE: crafting the saw readies the quest; the talk ends it with the shovel recipe.
	[Fact]
	public void CraftingTheSawReadiesTheQuest()
	{
		string[] craft = { "press CraftGUI.showCraft", "press CraftGUI.SelectRecipe 3", "press CraftGUI.CreateItem", "wait 1", "press DescriptionGUI.hide", "press CraftGUI.hide" };
		Play(At(58, 0, "SAW1_enabled=1", "METAL_n_inventory=3", "WOOD_n_inventory=2", "current_quest_58=1", "current_quest_58_phase=1", "accepted_quest=s:58-1"),
			Then(craft, new[] { "tap ANK_camp(Clone)" }, Read(1)));

		Assert.Equal("1", GameRun.Pref("SAW_LV"));
		Assert.Equal("2", GameRun.Pref("current_quest_58"));
		Assert.Equal("1", GameRun.Pref("SHOVEL1_enabled"));
	}

	// J51 GIVE: in the destination cell, holding every item hands the quest in (auto_next starts the local quest);
	// without them the talk goes on to the local giver and the quest waits.
	[Theory]
	[InlineData(1, "3", "0", "71-0")]
	[InlineData(0, "2", "1", "58-2|71-0")]
	public void GivingTheCrystalInRingosCity(int crystal, string quest_58, string phase_58, string accepted)
	{
		Play(At(71, 36, "CRYSTAL_n_inventory=" + crystal, "current_quest_58=2", "current_quest_58_phase=1", "accepted_quest=s:58-2"),
			Then(new[] { "tap ANK_village(Clone)" }, Read(2)));

		Assert.Equal(quest_58, GameRun.Pref("current_quest_58"));
		Assert.Equal(phase_58, GameRun.Pref("current_quest_58_phase"));
		Assert.Equal(accepted, AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
		Assert.Equal("0", GameRun.Pref("CRYSTAL_n_inventory"));
		Assert.Equal("3", GameRun.Pref("BANDAGE_n_inventory"));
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
			Then(new[] { "tap ANK_temple2(Clone)" }, Read(1)));

		Assert.Equal(next, GameRun.Pref("current_quest_27"));
		Assert.Equal(count, GameRun.Pref(item));
		if (said != null)
			Assert.Contains(Said(said), output);
	}

	// J51 KILL: the quest's enemies are in its cell; killing the last one readies it and, auto_next, the giver speaks.
	[Fact]
	public void KillingTheAntReadiesTheQuest()
	{
		string[] attack = Enumerable.Repeat(new[] { "tap ANT(Clone)/collider", "wait 2" }, 8).SelectMany(c => c).ToArray();
		string output = GameRun.Run(At(87, 36, "current_quest_87_phase=1", "current_quest_87_count=1", "accepted_quest=s:87-0"), attack.Concat(new[] { "wait 4", "show", "quit" }).ToArray());

		Assert.Equal("0", GameRun.Pref("current_quest_87_count"));
		Assert.Equal("2", GameRun.Pref("current_quest_87_phase"));
		Assert.Contains("Dialog_text: " + Language.Get("endquest87_0_1", "Quest"), output);
	}

	// J51 PLANT: each seed planted counts one down; the last one readies the quest.
	[Theory]
	[InlineData(6, "5", "1")]
	[InlineData(1, "0", "2")]
	public void PlantingTomatoesCountsDown(int left, string count, string phase)
	{
		Play(At(114, 28, "HOE_LV=1", "hoe_first_time=1", "TOMATO_n_inventory=10", "current_quest_114=1", "current_quest_114_phase=1", "current_quest_114_count=" + left, "accepted_quest=s:114-1"),
			"press MainGUI.selectTool HOE", "press MainGUI.selectHability 2", "tap Tile 28/EditTile", "wait 5",
			"press MainGUI.selectHability 1", "press PlantGUI.selectVegetable 5", "tap Tile 28/EditTile", "wait 5");

		Assert.Equal("9", GameRun.Pref("TOMATO_n_inventory"));
		Assert.Equal(count, GameRun.Pref("current_quest_114_count"));
		Assert.Equal(phase, GameRun.Pref("current_quest_114_phase"));
	}

	// J51 LOCATION: arriving in the destination cell ends the quest.
	[Fact]
	public void ReachingTheMarkedPlaceEndsTheQuest()
	{
		Play(At(89, 36, "current_quest_71_phase=1", "accepted_quest=s:71-0"), Read(1));

		Assert.Equal("1", GameRun.Pref("current_quest_71"));
		Assert.Equal("", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
	}

	// J52: the end takes the quest's items (only as many as asked), gives the reward, the recipe and 100 x LEVEL experience.
	[Fact]
	public void EndingAQuestTakesItsItemsAndGivesTheRewards()
	{
		Play(At(27, 36, "LEVEL=1", "current_quest_71=3", "current_quest_27=3", "current_quest_27_phase=1", "accepted_quest=s:27-3", "BLOOD_n_inventory=2", "MUSHROOM_RED_n_inventory=3"),
			Then(new[] { "tap ANK_temple2(Clone)" }, Read(1)));

		Assert.Equal("0", GameRun.Pref("BLOOD_n_inventory"));
		Assert.Equal("1", GameRun.Pref("MUSHROOM_RED_n_inventory"));
		Assert.Equal("1", GameRun.Pref("HEALTH_POTION_n_inventory"));
		Assert.Equal("1", GameRun.Pref("HEALTH_POTION_enabled"));
		Assert.Equal("4", GameRun.Pref("current_quest_27"));
		Assert.Equal("0", GameRun.Pref("current_quest_27_phase"));
		Assert.True(int.Parse(GameRun.Pref("EXP_POINTS")) >= 100);
	}

	// J52: a talk before the objective is done only reminds; past the chain's last quest the giver has nothing more.
	[Theory]
	[InlineData(87, 36, "ANK_camp_hunter", "current_quest_87=1 current_quest_87_phase=1 accepted_quest=s:87-1", "current_quest_87", "1", "end_quest")]
	[InlineData(89, 30, "Spaceship_fragment", "current_quest_89=1", "current_quest_89", "1", "no_more_quest")]
	public void TalkWithNothingToEnd(int cell, int node, string place, string prefs, string key, string quest, string said)
	{
		string output = Play(At(cell, node, prefs.Split(' ')), Then(new[] { "tap " + place + "(Clone)" }, Read(1)));

		Assert.Contains(Said(said), output);
		Assert.Equal(quest, GameRun.Pref(key));
	}

	// J52/J54: Code's blessing ends his chain and opens the merchant for the first time.
	[Fact]
	public void CodesBlessingOpensTheMerchant()
	{
		Play(At(58, 0, "current_quest_58=3"), Then(new[] { "tap ANK_camp(Clone)" }, Read(2)));

		Assert.Equal("4", GameRun.Pref("current_quest_58"));
		Assert.Equal("1", GameRun.Pref("first_merchant"));
		Assert.True(Shown("MerchantGUI/buy_text"));
	}

	// J53: the log lists the accepted quests; a slot's details show the progress, its map marks the destination.
	[Fact]
	public void QuestLogListsQuestsWithDetailsAndMap()
	{
		string output = Play(At(56, 35, "quest_tuto=1", "current_quest_58=1", "current_quest_87_count=2", "accepted_quest=s:58-1|87-0"),
			"press QuestGUI.show", "wait 1", "show", "press QuestGUI.hide", "press QuestGUI.show", "wait 1");

		Assert.Contains("QuestGUI/tuto/tuto_text: " + Language.Get("quest_tuto", "Actions"), output);
		Assert.Equal("1", GameRun.Pref("quest_tuto2"));
		Assert.False(Shown("QuestGUI/tuto"));
		SlotQuest[] slots = Screen<QuestGUI>("QuestGUI").quests_slots.Select(s => s.GetComponent<SlotQuest>()).ToArray();
		Assert.Equal(new[] { 58, 87 }, slots.Select(s => s.id_cell));
		Assert.Equal(Language.Get("quest87_0_descrip", "Quest"), slots[1].quest_description.text);

		slots[1].showDetail();
		Assert.Equal(Language.Get("quest", "General").ToUpper(), Screen<Text>("QuestDetailGUI/title_text").text);
		Assert.Equal("1 / 3", Screen<Text>("QuestDetailGUI/progress_text").text);

		slots[1].showMap();
		for (int i = 0; i < 10; i++)
			PlayerLoop.RunFrame(0.05f);
		MapGUI map = Screen<MapGUI>("MapGUI");
		Assert.True(map.Quest_position.activeSelf);
		Assert.Equal(map.map_slots[87].transform, map.Quest_position.transform.parent);
	}

	// J54: the camp's merchant offers a rest for 50 coins: the coins go and the sleep heals.
	[Fact]
	public void RestAtTheMerchantCostsFiftyCoins()
	{
		Play(At(15, 20, "COIN_n_inventory=60", "PV=30"), "tap ANK_camp(Clone)", "press MerchantGUI.Rest", "wait 7");

		Assert.Equal("10", GameRun.Pref("COIN_n_inventory"));
		Assert.Equal("100", GameRun.Pref("PV"));
		Assert.False(Shown("MerchantGUI/buy_text"));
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

	// J55 buying: the cart adds up, taking one out takes it off the total; the purchase pays it and closes the shop.
	[Fact]
	public void BuyingPaysTheCartTotal()
	{
		string output = Play(At(15, 20, "COIN_n_inventory=100"), "tap ANK_camp(Clone)", "press MerchantGUI.Buy",
			"press ShopGUI.AddItem CARROT", "press ShopGUI.AddItem CARROT", "press ShopGUI.AddItem MILK", "press ShopGUI.RemoveItem MILK", "show", "press ShopGUI.pressButton");

		Assert.Contains("ShopGUI/coins: 10", output);
		Assert.Equal("2", GameRun.Pref("CARROT_n_inventory"));
		Assert.Equal("0", GameRun.Pref("MILK_n_inventory"));
		Assert.Equal("90", GameRun.Pref("COIN_n_inventory"));
		Assert.False(Shown("ShopGUI/coins"));
	}

	// J55: a cart beyond the coins held turns red and hides the buy button; a fond vendor halves the prices.
	[Fact]
	public void CartBeyondTheCoinsCannotBeBought()
	{
		Play(At(15, 20, "COIN_n_inventory=20"), "tap ANK_camp(Clone)", "press MerchantGUI.Buy", "press ShopGUI.AddItem MILK", "press ShopGUI.AddItem MILK");
		ShopGUI shop = Screen<ShopGUI>("ShopGUI");
		Assert.Equal("30", shop.coins.text);
		Assert.False(shop.transaction_btn.gameObject.activeSelf);
		Assert.Equal((Color)new Color32(250, 72, 72, 255), shop.coins.color);

		MainActivity.getInstance().character.b_love = true;
		shop.showMode("buyer");
		shop.AddItem("MILK");
		Assert.Equal("7", shop.coins.text);
		Assert.True(shop.transaction_btn.gameObject.activeSelf);
	}

	// J55 selling: a tap on a bag slot moves one into the cart and its count down (the slot goes at 0); the price is
	// 0.6 + INTELLIGENCE/50 (at most 1) of the list price
	// (the first run adds 1 to INTELLIGENCE).
	[Theory]
	[InlineData(0, "31")]
	[InlineData(9, "40")]
	[InlineData(39, "50")]
	public void SellingPaysByIntelligence(int intelligence, string unit)
	{
		Play(At(15, 20, "COIN_n_inventory=5", "METAL_n_inventory=2", "INTELLIGENCE=" + intelligence), "tap ANK_camp(Clone)", "press MerchantGUI.Sell");
		ShopGUI shop = Screen<ShopGUI>("ShopGUI");
		ShopSlotItem metal = shop.items_seller.First(s => s.key == "METAL");
		metal.action();
		metal.action();
		Assert.False(metal.gameObject.activeSelf);
		Assert.Equal((2 * int.Parse(unit)).ToString(), shop.coins.text);
		Assert.True(shop.coins.gameObject.activeInHierarchy);

		shop.pressButton();
		Assert.Equal("0", GameRun.Pref("METAL_n_inventory"));
		Assert.Equal((5 + 2 * int.Parse(unit)).ToString(), GameRun.Pref("COIN_n_inventory"));
	}
}
