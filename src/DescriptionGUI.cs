/*
 * Shows a panel describing one inventory item and lets the player eat, drink or use it.
 * ShowDescription stores the key in current_key, fills the localized texts and icon, and opens the
 * panel. It then hides the action button and value titles, and turns them back on according to the
 * item's type in ItemsActivity's inventory list. use() later reads current_key, applies the effect
 * to the character, removes one unit and closes both this panel and the inventory panel, so
 * ShowDescription must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionGUI : Gui {

	public Text item_name;
	public Text item_description;
	public Text eat_btn_text;
	public Text health_value_title;
	public Text food_value_title;
	public Text health_count;
	public Text food_count;
	public Image item_icon;
	public GameObject eat_btn;
	public InventoryGUI Inventory_GUI;

	private string current_key = string.Empty;

	public void show () {
		base.show();
	}

	public void ShowDescription(string key)
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		current_key = key;
		// The localization key is the lowercased item key up to its first '-': "SHOVEL-2" becomes
		// "shovel", and the description looks up "shovel_descrip".
		item_name.text = Language.Get(key.ToLower().Split('-')[0], "Items");
		item_description.text = Language.Get(key.ToLower().Split('-')[0]+"_descrip", "Items");
		eat_btn_text.text = Language.Get("eat", "General").ToUpper();
		health_value_title.text = Language.Get("health_value", "General");
		food_value_title.text = Language.Get("food_value", "General");
		item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
		show();
		// After show(), the button and both titles start hidden; only the type branches below turn
		// them back on.
		eat_btn.SetActive(false);
		health_value_title.gameObject.SetActive(false);
		food_value_title.gameObject.SetActive(false);


		// Each Find returns the first item with this key. A key no carried item has (a crafted
		// tool, "SHOVEL-2") shows only its name, description and icon.
		if (ItemsActivity.getInstance().inventory_items.Find(x => x.key == key) == null)
			return;
		if (ItemsActivity.getInstance().inventory_items.Find(x => x.key == key).type == Item.Type.FOOD)
		{
			eat_btn.SetActive(true);
			eat_btn_text.text = Language.Get("eat", "General").ToUpper();
			health_value_title.gameObject.SetActive(true);
			food_value_title.gameObject.SetActive(true);
			health_count.text = ItemsActivity.getInstance().inventory_items.Find(x => x.key == key).health_value.ToString();
			food_count.text = ItemsActivity.getInstance().inventory_items.Find(x => x.key == key).hungry_value.ToString();
		}
		else if (ItemsActivity.getInstance().inventory_items.Find(x => x.key == key).type == Item.Type.UTIL)
		{
			// Among UTIL items only these six keys get an action button, labelled "use"; any other
			// UTIL item shows no button.
			if (key == "BANDAGE" || 
                key == "BATTLE_FEATHER" || 
                key == "PAINT" || 
                key == "MUSHROOM_BLUE" ||
                key == "SALVIA" ||
                key == "MAGIC_SEED")
            {
				eat_btn.SetActive(true);
				eat_btn_text.text = Language.Get("use", "General").ToUpper();
			}
		}
		else if (ItemsActivity.getInstance().inventory_items.Find(x => x.key == key).type == Item.Type.POTION)
		{
			eat_btn.SetActive(true);
			eat_btn_text.text = Language.Get("use", "General").ToUpper();
		}
		
	}

	public void hide()
	{
		base.hide();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
	}

	void Awake()
	{
		
	}

	/// <summary>
	/// Requires current_key to still match an item in inventory_items, since every Find result here
	/// is read without a null check.
	/// </summary>
	public void use()
	{
		if (ItemsActivity.getInstance().inventory_items.Find(x => x.key == current_key).type == Item.Type.FOOD)
		{
			// These four keys go through drinkSomething and all other food through eatSomething,
			// both with the item's health_value and hungry_value.
			if (current_key == "MILK" || current_key == "WINE" ||  current_key == "JUICE" ||  current_key == "WATER_BOTTLE")
            {
				MainActivity.getInstance().character.drinkSomething(ItemsActivity.getInstance().inventory_items.Find(x => x.key == current_key).health_value,
																				 ItemsActivity.getInstance().inventory_items.Find(x => x.key == current_key).hungry_value, false, true);
			}
			else
            {
				MainActivity.getInstance().character.eatSomething(ItemsActivity.getInstance().inventory_items.Find(x => x.key == current_key).health_value,
																				ItemsActivity.getInstance().inventory_items.Find(x => x.key == current_key).hungry_value);
			}

            // Key-specific side effects run after the item's values have been applied.
            if(current_key == "MUSHROOM_YELLOW")
            {
                MainActivity.getInstance().character.PoisonCharacter();
            }

            if(current_key == "VEGETABLES_SOUP" || current_key == "FISH_SOUP")
            {
                MainActivity.getInstance().character.warm();
            }

            // Exactly one unit is removed whether the item was eaten or used.
            ItemsActivity.getInstance().removeInventoryNumObject(current_key, 1, true);
			Inventory_GUI.hide();
			hide();
		}
		else
		{
			// Every non-food type is passed to useItem by key.
			MainActivity.getInstance().character.useItem(current_key);
            ItemsActivity.getInstance().removeInventoryNumObject(current_key, 1, true);
			Inventory_GUI.hide();
			hide();
		}
	}
	
	/// <summary>
	/// base.hide() is used here so no click sound plays when the scene starts.
	/// </summary>
	void Start () {
		base.hide();
	}
}
