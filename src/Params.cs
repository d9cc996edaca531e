using UnityEngine;

/// <summary>
/// Game constants, the kinds of tools, structures, crops, elements and regions, and the
/// experience rules.
/// </summary>
public static class Params
{
	// Tiles on a side of a cell, and cells on a side of the world.
	public const int CELL_SIZE = 8;
	public const int WORLD_SIZE = 12;

	// Carried weight allowed before STRENGTH is added: the basic bag's, or the big bag's.
	public static int MAX_INVENTORY_ITEMS = BAG_ITEMS;
	const int BAG_ITEMS = 100;
	public const int BIG_BAG_ITEMS = 500;

	public const int MAX_NUMBER_UNIQUE_OBJECT = 999;
	// Also the cap of EXP_POINTS, so it is above calculateExp(MAX_LEVEL).
	public const int MAX_STATUS_PARAM_VALUE = 999999;
	// StatusGUI shows level 50 as the last one.
	public const int MAX_LEVEL = 50;

	// Seconds.
	public const float HARVEST_TIME = 60f;
	public const float ANIMAL_FOLLOW_TIME = 60f;
	public const float COURAGE_TIME = 10f;
	public const float MIN_WAITING_TIME = 1f;
	public const float MAX_WAITING_TIME = 5f;
	public const float REWARD_TIME_MIN = 120f;
	public const float REWARD_TIME_MAX = 300f;
	public const float REWARD_TIME = 20f;

	// Monster speed (base + level * increment) at which the wait between attacks is the shortest.
	public const int MAX_SPEED = 200;

	// Material counts in the craft screen and the coins for a rest: enough, too few.
	public static readonly Color32 color_enable = new Color32(0, 0, 0, 255);
	public static readonly Color32 color_disable = new Color32(154, 21, 21, 255);

	public enum Tool { EMPTY, SHOVEL, HAMMER, PICKAXE, SAW, HOE, BOW, SPEAR, SICKLE, MAGIC_STAFF };

	// The numbers index builds[] and the structure prefabs.
	public enum Structure { WOOD_BRIDGE, WOOD_STAIRS, STONE_BRIDGE, STONE_STAIRS, CAMPFIRE, WELL, TABLE, FENCE, KITCHEN, PORTAL, RUINED_STRUCT, CHEST, EMPTY };

	// 0 in a cell's harvest means tilled and empty, so crops start at 1.
	public enum Harvest { CARROT = 1, RADISH, BROCOLLI, EGG, TOMATO, GREEN_PEPPER, GRAPE, PINEAPPLE, STRAWBERRY, WHEAT };

	public enum element { NONE, AIR, EARTH, FIRE, WATER, BIO, ICE, LIGHT, SHADOW };

	// FOREST is written where GREEN_FOREST is read, so they are one value.
	public enum region { GREEN_FOREST, FOREST = GREEN_FOREST, YELLOW_FOREST, PLAINS, DARK_FOREST, DESERT, SNOW_MOUNTAIN, ICE, OCEAN, VOID };

	/// <summary>
	/// The EXP_POINTS at which level begins: 0, 100, 400, 900 ...
	/// </summary>
	public static int calculateExp(int level)
	{
		return 100 * level * level;
	}

	/// <summary>
	/// Adds experience. Reaching the next level raises LEVEL by one and shows the level-up screen;
	/// a gain past two levels raises the second one on the next gain.
	/// </summary>
	public static void increaseExp(int points)
	{
		int exp = ItemsActivity.getInstance().addStatusParam("EXP_POINTS", points);
		int level = ItemsActivity.getInstance().getStatusParam("LEVEL");

		if (level < MAX_LEVEL && exp >= calculateExp(level + 1)) {
			ItemsActivity.getInstance().setStatusParam("LEVEL", level + 1);
			MainActivity.getInstance().showLevelUp();
		}
		MainActivity.getInstance().updateExp();
	}

	/// <summary>
	/// Adds that share of the experience between the current level and the next, so it also
	/// gives experience at level 0.
	/// </summary>
	public static void increaseExpPercent(float fraction)
	{
		int level = ItemsActivity.getInstance().getStatusParam("LEVEL");

		increaseExp((int)System.Math.Round(fraction * (calculateExp(level + 1) - calculateExp(level))));
	}

	/// <summary>
	/// Recomputes the values that follow the stats: the carried-weight limit (the basic one, or the
	/// big bag's once it is bought) and the character's maximum health and energy.
	/// </summary>
	public static void updateExtra(bool b_big_bag)
	{
		MAX_INVENTORY_ITEMS = (b_big_bag || MainActivity.getInstance().b_big_bag) ? BIG_BAG_ITEMS : BAG_ITEMS;
		MainActivity.getInstance().character.calculateMaxPV();
		MainActivity.getInstance().character.calculateMaxPE();
	}

	/// <summary>
	/// Seconds as "m:ss", or "h:mm:ss" from an hour on.
	/// </summary>
	public static string getTime(float seconds)
	{
		int s = (int)seconds;

		if (s >= 3600)
			return (s / 3600) + ":" + (s / 60 % 60).ToString("00") + ":" + (s % 60).ToString("00");

		return (s / 60) + ":" + (s % 60).ToString("00");
	}

	/// <summary>
	/// The kind of a saved structure code, as BlockController.enableStructure places it. Empty
	/// tiles (-1), 0, the protected 98 and 99 and other unknown codes are EMPTY.
	/// </summary>
	public static Structure getStructureType(int code)
	{
		if (code > 10000) return Structure.FENCE;
		if (code < 1 || code > 25) return Structure.EMPTY;
		if (code < 5) return Structure.WOOD_STAIRS;
		if (code < 9) return Structure.STONE_STAIRS;
		if (code < 13) return Structure.WOOD_BRIDGE;
		if (code < 17) return Structure.STONE_BRIDGE;
		if (code == 17) return Structure.CAMPFIRE;
		if (code == 18) return Structure.WELL;
		if (code == 19) return Structure.TABLE;
		if (code == 20) return Structure.KITCHEN;
		if (code == 21) return Structure.PORTAL;
		if (code == 22) return Structure.RUINED_STRUCT;

		return Structure.CHEST;
	}
}
