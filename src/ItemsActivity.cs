/*
 * Keeps the game's item catalogue, sale prices and the player's persisted item counts, and answers
 * whether the carried load still lets the player move. A lazily created singleton registers itself
 * with ActivityManager. Start builds the catalogue and price table, then rebuilds the inventory
 * and pantry lists from counts stored through AppPlayerPrefs. Every add or remove writes the
 * clamped count back to AppPlayerPrefs and keeps the lists in step. Inventory changes also refresh
 * total_weight, which CanMove compares against a strength-based limit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemsActivity : Activity {

	// Instance
	protected static ItemsActivity _instance;

	/// <summary>
	/// Found by scene path in Awake; the inventory add and remove methods use it to show a change
	/// counter.
	/// </summary>
	public MainGUI Main_GUI;

	/// <summary>
	/// Full catalogue in declaration order, filled only in Start. Item entries in the other lists
	/// are looked up here by key, so until Start runs the inventory and pantry lists stay empty
	/// even if stored counts exist.
	/// </summary>
	private List<Item> items = new List<Item> ();
	/// <summary>
	/// Catalogue entries whose stored inventory count is above zero, each at most once; the counts
	/// live in AppPlayerPrefs, not in the list.
	/// </summary>
	public List<Item> inventory_items = new List<Item> ();
	/// <summary>
	/// Same rule as inventory_items, but driven by the pantry counts.
	/// </summary>
	public List<Item> pantry_items = new List<Item> ();
	/// <summary>
	/// Holds the catalogue entries of type STATUS, whatever their stored values.
	/// </summary>
	private List<Item> status_items = new List<Item> ();

	/// <summary>
	/// Price per item key. Not every catalogue key has an entry, for example LOVE_LETTER,
	/// PEACE_LETTER and the STATUS keys, so indexing with those keys throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, int> prices = new Dictionary<string, int>();

	/// <summary>
	/// Cached sum from UpdateWeight; it only changes when UpdateWeight runs, so it can lag behind
	/// counts written elsewhere.
	/// </summary>
	public int total_weight;

	/// <summary>
	/// Creates a GameObject carrying this component on first call, then registers it, moves it
	/// under the activities group and adds it to the exception list. Unity runs Awake during
	/// AddComponent, but Start only runs later, so the catalogue is not built yet when this first
	/// returns.
	/// </summary>
	public static ItemsActivity getInstance() {
		
		if (_instance == null) {
			_instance = new GameObject("ItemsActivity").AddComponent<ItemsActivity>();
			ActivityManager.getInstance().register(_instance);
			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		return _instance;
	}

	#region implemented abstract members of Activity
	/// <summary>
	/// Does nothing if the activity is already opened or opening, so repeated calls are harmless;
	/// it reports true in every case.
	/// </summary>
	public override bool init () {
		
		if (_state == State.OPENED || _state == State.OPENING) return true;
		setState = State.OPENED;

		return true;
	}
	
	/// <summary>
	/// Mirror of init: a closed or closing activity is left as is, and the result is always true.
	/// </summary>
	public override bool finish () {
		
		if (_state == State.CLOSED || _state == State.CLOSING) return true;
		setState = State.CLOSED;

		return true;
	}
	#endregion

	void Awake() {
		
		// Needs a MainGUI component at that exact path in the scene; if none is found the lookup
		// fails here, before any counter can be shown.
		Main_GUI = GameObject.Find ("/Canvas/MainGUI").GetComponent<MainGUI> ();
	}
	
	void Start() {

		// The key string is what ties an entry to its price and to its stored counts, so a key
		// must match the prices key and the stored key names exactly.
		items.Add (new Item ("CARROT", Item.Type.CONSUMIBLE, 5, 20));
		items.Add (new Item ("RADISH", Item.Type.CONSUMIBLE, 5, 20));
		items.Add (new Item ("BROCOLLI", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("EGG", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("TOMATO", Item.Type.CONSUMIBLE, 10, 20));
		items.Add (new Item ("GREEN_PEPPER", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("GRAPE", Item.Type.CONSUMIBLE, 10, 20));
		items.Add (new Item ("PINEAPPLE", Item.Type.CONSUMIBLE, 15, 20));
		items.Add (new Item ("STRAWBERRY", Item.Type.CONSUMIBLE, 15, 20));
		items.Add (new Item ("WHEAT", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("RICE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("APPLE", Item.Type.CONSUMIBLE, 8, 20));
		items.Add (new Item ("ACORN", Item.Type.CONSUMIBLE, 5, 15));
		items.Add (new Item ("STONE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("WOOD", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("METAL", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("CRYSTAL", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("GOLD_STONE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("SILVER_STONE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("BLOOD", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("BONE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("CLAMP", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("CLAWS", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("DIAMOND", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("EYE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FEATHER", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FINGER", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FISH_BONE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FROG", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("GEM", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("GHOST_PAW", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("HAIR", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("ICE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("INSECT_LEG", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("JAW", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("LARVA", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("MUSHROOM_BLUE", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("MUSHROOM_RED", Item.Type.CONSUMIBLE, 15, 15));
		items.Add (new Item ("MUSHROOM_BROWN", Item.Type.CONSUMIBLE, 5, 15));
		items.Add (new Item ("MUSHROOM_YELLOW", Item.Type.CONSUMIBLE, 0, 35));
		items.Add (new Item ("PEEL", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("SAPPHIRE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("SPHERE", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("STING", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("TAIL", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("TUSK", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("WORM_EGG", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("VOLCANIC_STONE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("SOIL", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("LAVENDER", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("HIBISCUS", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("VIOLET", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("LILY", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("ROSE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("LINEN", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FERN", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("THORNS", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("SALVIA", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("MAGIC_SEED", Item.Type.UTIL, 0, 0));
		
		items.Add (new Item ("BISCUIT", Item.Type.CONSUMIBLE, 30, 50));
		items.Add (new Item ("BREAD", Item.Type.CONSUMIBLE, 20, 30));
		items.Add (new Item ("CAKE", Item.Type.CONSUMIBLE, 50, 50));
		items.Add (new Item ("CANDY", Item.Type.CONSUMIBLE, 30, 40));
		items.Add (new Item ("CHEESE", Item.Type.CONSUMIBLE, 20, 35));
		items.Add (new Item ("CHOCOLATE", Item.Type.CONSUMIBLE, 15, 30));
		items.Add (new Item ("DONUT", Item.Type.CONSUMIBLE, 10, 50));
		items.Add (new Item ("EGGS", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FISH1", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FISH2", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FISH3", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FISH4", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FLOUR", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FRUIT_COMBO", Item.Type.CONSUMIBLE, 80, 60));
		items.Add (new Item ("HONEY", Item.Type.CONSUMIBLE, 10, 20));
		items.Add (new Item ("MEAT", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("MILK", Item.Type.CONSUMIBLE, 10, 20));
		items.Add (new Item ("PIE", Item.Type.CONSUMIBLE, 30, 40));
		items.Add (new Item ("PIZZA", Item.Type.CONSUMIBLE, 30, 70));
		items.Add (new Item ("ROASTED_VEGETABLES", Item.Type.CONSUMIBLE, 40, 70));
		items.Add (new Item ("SALAD", Item.Type.CONSUMIBLE, 50, 60));
		items.Add (new Item ("SHRIMP", Item.Type.CONSUMIBLE, 5, 20));
		items.Add (new Item ("SNACK", Item.Type.CONSUMIBLE, 50, 30));
		items.Add (new Item ("VEGETABLES_SOUP", Item.Type.CONSUMIBLE, 50, 80));
		items.Add (new Item ("WINE", Item.Type.CONSUMIBLE, 100, 100));
		items.Add (new Item ("MEAT_STEW", Item.Type.CONSUMIBLE, 50, 90));
		items.Add (new Item ("FISH_SOUP", Item.Type.CONSUMIBLE, 50, 90));
		items.Add (new Item ("JUICE", Item.Type.CONSUMIBLE, 20, 35));
		items.Add (new Item ("FLAN", Item.Type.CONSUMIBLE, 20, 35));
		items.Add (new Item ("ICECREAM", Item.Type.CONSUMIBLE, 15, 35));
		items.Add (new Item ("SUSHI", Item.Type.CONSUMIBLE, 40, 70));
		items.Add (new Item ("FISH_SKEWER", Item.Type.CONSUMIBLE, 30, 80));
		items.Add (new Item ("WATER_BOTTLE", Item.Type.CONSUMIBLE, 30, 100));
		
		// The potions follow the same key rules as the other items.
		items.Add (new Item ("ADVENTURE_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("ANGEL_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("ENERGY_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("HEALTH_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("LEAFS_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("LEVEL_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("LOVE_POTION", Item.Type.POTION, 0, 0));
		items.Add (new Item ("LUCK_POTION", Item.Type.POTION, 0, 0));
		
		items.Add (new Item ("ARROW", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("CAULDRON", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("COAT", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("BOTTLE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FABRIC", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("FISHINGROD", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("ROPE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("THREAD", Item.Type.MATERIAL, 0, 0));
		
		items.Add (new Item ("TENT", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("BANDAGE", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("STRAW", Item.Type.MATERIAL, 0, 0));
		
		items.Add (new Item ("SILVER_KEY", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("GOLD_KEY", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("FRAGANCE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("BATTLE_FEATHER", Item.Type.UTIL, 0, 0));
		items.Add (new Item ("GOLDEN_FEATHER", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("GOLD", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("NECKLACE", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("RING", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("SILVER", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("TIARA", Item.Type.MATERIAL, 0, 0));
		items.Add (new Item ("TIE", Item.Type.MATERIAL, 0, 0));
		
		items.Add (new Item ("PAINT", Item.Type.UTIL, 0, 0));

		items.Add (new Item ("PERIAPT", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("ICE_STAFF", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("FLAME", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("GREEN_LAYER", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("MAGIC_STAFF", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("RADAR1", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("RADAR2", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("RADAR3", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("BATTERY", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("TELEPORTER", Item.Type.SPECIAL, 0, 0));

		items.Add (new Item ("LOVE_LETTER", Item.Type.SPECIAL, 0, 0));
		items.Add (new Item ("PEACE_LETTER", Item.Type.SPECIAL, 0, 0));

		// STATUS keys are stored under the bare key for status values. COIN is also counted under
		// COIN_n_inventory through the inventory methods.
		items.Add (new Item ("COIN", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("PV", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("PE", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("LEVEL", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("STRENGTH", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("INTELLIGENCE", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("STAMINA", Item.Type.STATUS, 0, 0));
		items.Add (new Item ("AGILITY", Item.Type.STATUS, 0, 0));

		// PRICES

		prices.Add ("CARROT", 5);
		// Dictionary.Add throws ArgumentException on a repeated key, so each key may be listed
		// only once in this table.
		prices.Add ("RADISH", 5);
		prices.Add ("BROCOLLI", 10);
		prices.Add ("EGG", 10);
		prices.Add ("TOMATO", 15);
		prices.Add ("GREEN_PEPPER", 15);
		prices.Add ("GRAPE", 20);
		prices.Add ("PINEAPPLE", 20);
		prices.Add ("STRAWBERRY", 20);
		prices.Add ("WHEAT", 10);
		prices.Add ("RICE", 10);
		prices.Add ("APPLE", 4);
		prices.Add ("ACORN", 4);
		prices.Add ("STONE", 2);
		prices.Add ("WOOD", 2);
		prices.Add ("METAL", 50);

		prices.Add ("CRYSTAL", 20);
		prices.Add ("GOLD_STONE", 20);
		prices.Add ("SILVER_STONE", 10);
		prices.Add ("BLOOD", 5);
		prices.Add ("BONE", 10);
		prices.Add ("CLAMP", 10);
		prices.Add ("CLAWS", 5);
		prices.Add ("DIAMOND", 1000);
		prices.Add ("EYE", 10);
		prices.Add ("FEATHER", 5);
		prices.Add ("FINGER", 15);
		prices.Add ("FISH_BONE", 5);
		prices.Add ("FROG", 20);
		prices.Add ("GEM", 300);
		prices.Add ("GHOST_PAW", 50);
		prices.Add ("HAIR", 10);
		prices.Add ("ICE", 5);
		prices.Add ("INSECT_LEG", 5);
		prices.Add ("JAW", 5);
		prices.Add ("LARVA", 10);
		prices.Add ("MUSHROOM_BLUE", 10);
		prices.Add ("MUSHROOM_RED", 10);
		prices.Add ("MUSHROOM_BROWN", 10);
		prices.Add ("MUSHROOM_YELLOW", 10);
		prices.Add ("PEEL", 15);
		prices.Add ("SAPPHIRE", 750);
		prices.Add ("SPHERE", 500);
		prices.Add ("STING", 5);
		prices.Add ("TAIL", 5);
		prices.Add ("TUSK", 15);
		prices.Add ("WORM_EGG", 10);
		prices.Add ("VOLCANIC_STONE", 50);
		prices.Add ("MAGIC_SEED", 30);
		prices.Add ("SOIL", 2);
		prices.Add ("LAVENDER", 10);
		prices.Add ("HIBISCUS", 10);
		prices.Add ("VIOLET", 10);
		prices.Add ("LILY", 10);
		prices.Add ("ROSE", 15);
		prices.Add ("LINEN", 5);
		prices.Add ("FERN", 10);
		prices.Add ("THORNS", 10);
		prices.Add ("SALVIA", 15);

		prices.Add ("BISCUIT", 110);
		prices.Add ("BREAD", 30);
		prices.Add ("CAKE", 250);
		prices.Add ("CANDY", 144);
		prices.Add ("CHEESE", 36);
		prices.Add ("CHOCOLATE", 40);
		prices.Add ("DONUT", 115);
		prices.Add ("EGGS", 15);
		prices.Add ("FISH1", 10);
		prices.Add ("FISH2", 15);
		prices.Add ("FISH3", 20);
		prices.Add ("FISH4", 30);
		prices.Add ("FLOUR", 36);
		prices.Add ("FRUIT_COMBO", 72);
		prices.Add ("HONEY", 20);
		prices.Add ("MEAT", 15);
		prices.Add ("MILK", 15);
		prices.Add ("PIE", 85);
		prices.Add ("PIZZA", 130);
		prices.Add ("ROASTED_VEGETABLES", 54);
		prices.Add ("SALAD", 66);
		prices.Add ("SHRIMP", 10);
		prices.Add ("SNACK", 70);
		prices.Add ("VEGETABLES_SOUP", 36);
		prices.Add ("WINE", 210);
		prices.Add ("MEAT_STEW", 83);
		prices.Add ("FISH_SOUP", 98);
		prices.Add ("JUICE", 72);
		prices.Add ("FLAN", 36);
		prices.Add ("ICECREAM", 150);
		prices.Add ("SUSHI", 50);
		prices.Add ("FISH_SKEWER", 42);
		prices.Add ("WATER_BOTTLE", 70);
		
		prices.Add ("ADVENTURE_POTION", 75);
		prices.Add ("ANGEL_POTION", 95);
		prices.Add ("ENERGY_POTION", 124);
		prices.Add ("HEALTH_POTION", 65);
		prices.Add ("LEAFS_POTION", 55);
		prices.Add ("LEVEL_POTION", 124);
		prices.Add ("LOVE_POTION", 376);
		prices.Add ("LUCK_POTION", 64);
		
		prices.Add ("ARROW", 6);
		prices.Add ("CAULDRON", 182);
		prices.Add ("COAT", 60);
		prices.Add ("BOTTLE", 24);
		prices.Add ("FABRIC", 36);
		prices.Add ("FISHINGROD", 22);
		prices.Add ("ROPE", 12);
		prices.Add ("THREAD", 10);
		
		prices.Add ("TENT", 80);
		prices.Add ("BANDAGE", 30);
		prices.Add ("STRAW", 24);
		
		prices.Add ("SILVER_KEY", 500);
		prices.Add ("GOLD_KEY", 1000);
		prices.Add ("FRAGANCE", 160);
		prices.Add ("BATTLE_FEATHER", 20);
		prices.Add ("GOLDEN_FEATHER", 410);
		prices.Add ("GOLD", 200);
		prices.Add ("NECKLACE", 24);
		prices.Add ("RING", 1900);
		prices.Add ("SILVER", 100);
		prices.Add ("TIARA", 460);
		prices.Add ("TIE", 280);
		
		prices.Add ("PAINT", 70);
		
		// The SPECIAL tools share one price. SPECIAL items are left out of total_weight, so they
		// never count toward the load.
		prices.Add ("PERIAPT", 5000);
		prices.Add ("GREEN_LAYER", 5000);
		prices.Add ("FLAME", 5000);
		prices.Add ("ICE_STAFF", 5000);
		prices.Add ("MAGIC_STAFF", 5000);
		prices.Add ("RADAR1", 5000);
		prices.Add ("RADAR2", 5000);
		prices.Add ("RADAR3", 5000);
		prices.Add ("BATTERY", 5000);
		prices.Add ("TELEPORTER", 5000);
		
		// SORT INVENTARY & PANTRY ITEMS
		for (int i = 0; i < items.Count; ++i) {

			// Rebuilds the lists from stored counts on every start, in catalogue order. int.Parse
			// depends on getValue returning an integer string for the INT type, and it throws
			// FormatException otherwise.
			if(int.Parse(AppPlayerPrefs.getValue (items[i].key + "_n_inventory", AppPlayerPrefs.PARAM_TYPE.INT)) > 0)
				inventory_items.Add(items[i]);

			if(int.Parse(AppPlayerPrefs.getValue (items[i].key + "_n_pantry", AppPlayerPrefs.PARAM_TYPE.INT)) > 0)
				pantry_items.Add(items[i]);

			// Chosen by type alone, so a STATUS entry lands here even with no stored value.
			if(items[i].type == Item.Type.STATUS)
				status_items.Add(items[i]);
		}

		// Computes the starting load from the lists rebuilt above; it must come after the loop or
		// the weight would be zero.
		UpdateWeight ();
	}

	/// <summary>
	/// GET
	/// </summary>
	/// <returns>The number object.</returns>
	public int getInventoryNumObject(string key){

		// Reads the count under key plus "_n_inventory". No cached copy exists, so each call goes
		// back to AppPlayerPrefs.
		return int.Parse (AppPlayerPrefs.getValue(key + "_n_inventory", AppPlayerPrefs.PARAM_TYPE.INT));
	}

	public int getPantryNumObject(string key){
		
		// Same as the inventory read but with the "_n_pantry" suffix, so the two counts for one
		// key are independent.
		return int.Parse (AppPlayerPrefs.getValue(key + "_n_pantry", AppPlayerPrefs.PARAM_TYPE.INT));
	}

	public int getStatusParam(string key){
		
		// Reads the bare key with no suffix, so a status value and an inventory count of the same
		// key are stored separately.
		return int.Parse (AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT));
	}

	/// <summary>
	/// SET
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="num">Number.</param>
	public void setStatusParam(string key, int num){
		
		// Writes the value unclamped, unlike addStatusParam and removeStatusParam, which clamp to
		// Params.MAX_STATUS_PARAM_VALUE.
		AppPlayerPrefs.recordValue (key, num.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	/// <summary>
	/// ADD
	/// </summary>
	/// <returns>The number object.</returns>
	/// <param name="key">Key.</param>
	/// <param name="num">Number.</param>
	public int addInventoryNumObject(string key, int num, bool b_show_counter = true){

		// The item joins the list only when its count goes up from zero, so a key never appears in
		// the list twice.
		if (getInventoryNumObject (key) == 0 && num > 0) 
			inventory_items.Add (items.Find (the_item => the_item.key == key));

		// Passes the count from before the write plus the signed change, so the counter can show
		// both the old value and the delta; a zero change shows nothing.
		if(b_show_counter && num != 0)
			Main_GUI.showCounter(key, getInventoryNumObject(key), num);

		// Expects a key from the catalogue, because the list entry comes from items.Find.
		int n = 0;

		// COIN is capped at 99999 and everything else at Params.MAX_NUMBER_UNIQUE_OBJECT. For
		// example, 99990 coins plus 20 stores 99999, and 3 carrots plus -5 stores 0.
		if (key == "COIN")
			n = Mathf.Clamp (getInventoryNumObject (key) + num, 0, 99999);
		else
			n = Mathf.Clamp (getInventoryNumObject (key) + num, 0, Params.MAX_NUMBER_UNIQUE_OBJECT);

		AppPlayerPrefs.recordValue(key + "_n_inventory", n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

		// A negative change that empties the count drops the item from the list, as removing does.
		if (n == 0)
			inventory_items.Remove (items.Find (the_item => the_item.key == key));

		// Runs after the write and after the list update, because UpdateWeight reads both.
		UpdateWeight ();

		// Returns the clamped count actually stored, which can differ from old count plus num.
		return n;
	}

	/// <summary>
	/// Uses the same add-from-zero and drop-at-zero list rules as the inventory version, but shows
	/// no counter and leaves total_weight alone, so pantry stock never counts toward the load.
	/// </summary>
	public int addPantryNumObject(string key, int num){

		if (getPantryNumObject (key) == 0 && num > 0) 
			pantry_items.Add (items.Find (the_item => the_item.key == key));

		// Always capped at Params.MAX_NUMBER_UNIQUE_OBJECT; the pantry has no COIN exception.
		int n = Mathf.Clamp(getPantryNumObject(key) + num, 0, Params.MAX_NUMBER_UNIQUE_OBJECT);
		
		AppPlayerPrefs.recordValue (key + "_n_pantry", n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

		if (n == 0)
			pantry_items.Remove (items.Find (the_item => the_item.key == key));
		
		return n;
	}

	/// <summary>
	/// Clamps to 0..Params.MAX_STATUS_PARAM_VALUE and touches no list; for example, a value of 2
	/// plus -5 stores 0.
	/// </summary>
	public int addStatusParam(string key, int num){
		
		int n = Mathf.Clamp(getStatusParam(key) + num, 0, Params.MAX_STATUS_PARAM_VALUE);
		
		AppPlayerPrefs.recordValue (key, n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		
		return n;
	}

	/// <summary>
	/// REMOVE
	/// </summary>
	/// <returns>The number object.</returns>
	/// <param name="key">Key.</param>
	/// <param name="num">Number.</param>
	public int removeInventoryNumObject(string key, int num, bool b_show_counter = true){
		
		// The counter gets -num, so a removal of 4 is shown as a change of -4 against the old
		// count.
		if(b_show_counter && num != 0)
			Main_GUI.showCounter(key, getInventoryNumObject(key), -num);

		// Never adds to inventory_items; only reaching zero changes the list.
		int n = 0;
		
		// Uses the same caps as adding, so removing more than is held stops at 0. For example,
		// holding 2 and removing 5 stores 0 and drops the item from the list.
		if (key == "COIN")
			n = Mathf.Clamp (getInventoryNumObject (key) - num, 0, 99999);
		else
			n = Mathf.Clamp (getInventoryNumObject (key) - num, 0, Params.MAX_NUMBER_UNIQUE_OBJECT);
		
		
		AppPlayerPrefs.recordValue(key + "_n_inventory", n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

		if(n == 0)
			inventory_items.Remove (items.Find (the_item => the_item.key == key));

		// Recomputed after the list update so a removed item no longer counts.
		UpdateWeight ();

		return n;
	}
	
	/// <summary>
	/// Pantry counterpart of removeInventoryNumObject, with no counter and no weight update.
	/// </summary>
	public int removePantryNumObject(string key, int num){
		
		// Clamping means an over-large removal stores 0 rather than a negative count.
		int n = Mathf.Clamp(getPantryNumObject(key) - num, 0, Params.MAX_NUMBER_UNIQUE_OBJECT);
		
		AppPlayerPrefs.recordValue(key + "_n_pantry", n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

		if(n == 0)
			pantry_items.Remove (items.Find (the_item => the_item.key == key));

		return n;
	}
	
	/// <summary>
	/// Decrements the bare-key value and clamps it to the same range as addStatusParam.
	/// </summary>
	public int removeStatusParam(string key, int num){
		
		int n = Mathf.Clamp(getStatusParam(key) - num, 0, Params.MAX_STATUS_PARAM_VALUE);
		
		AppPlayerPrefs.recordValue (key, n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		
		return n;
	}

	/// <summary>
	/// Counts one unit per piece held, reading each count from AppPlayerPrefs. Only items present
	/// in inventory_items are summed, so the list must be in step with the counts.
	/// </summary>
	public void UpdateWeight(){

		total_weight = 0;

		for(int i=0; i<inventory_items.Count; i++){
			
			// SPECIAL and STATUS items weigh nothing. For example, 3 CARROT, 2 WOOD, 500 COIN and
			// 1 RADAR1 give a weight of 5.
			if(inventory_items[i].type != Item.Type.SPECIAL && inventory_items[i].type != Item.Type.STATUS)
				total_weight += getInventoryNumObject(inventory_items [i].key);
		}
	}

	/// <summary>
	/// Uses the cached total_weight, so it reflects the last UpdateWeight call rather than reading
	/// the counts again.
	/// </summary>
	public bool CanMove(){

		// The limit is Params.MAX_INVENTORY_ITEMS plus two per STRENGTH point, so a STRENGTH of 5
		// adds 10. The check is strictly greater, so a load exactly at the limit still allows
		// movement.
		if (total_weight > Params.MAX_INVENTORY_ITEMS + (ItemsActivity.getInstance().getStatusParam("STRENGTH") * 2))
			return false;

		return true;
	}
}
