using UnityEngine;

/// <summary>
/// One entry of the item catalogue that ItemsActivity builds. The catalogue instances are shared:
/// the carried and stored lists hold these same objects. Counts live in player preferences, not
/// here.
/// </summary>
public class Item {

	/// <summary>
	/// The catalogue tags every edible item CONSUMIBLE, while the bag and description screens test
	/// FOOD, so FOOD is the same value as CONSUMIBLE.
	/// </summary>
	public enum Type
	{
		CONSUMIBLE,
		MATERIAL,
		UTIL,
		POTION,
		SPECIAL,
		STATUS,
		FOOD = CONSUMIBLE
	};

	public string key;
	public Type type;
	public int health_value;
	public int hungry_value;

	/// <summary>
	/// The icon is the sprite the main screen finds for the key, as every other screen looks it
	/// up.
	/// </summary>
	public Sprite icon
	{
		get { return MainActivity.getInstance().Main_GUI.getItemIcon(key); }
	}

	/// <summary>
	/// health_value is what eating or drinking it restores to health and hungry_value to hunger or
	/// thirst; both are 0 for everything that is not eaten.
	/// </summary>
	public Item(string _key, Type _type, int _health_value, int _hungry_value)
	{
		key = _key;
		type = _type;
		health_value = _health_value;
		hungry_value = _hungry_value;
	}
}
