/*
 * Shows the player's inventory and pantry as two grids of slot copies and moves single items
 * between them. show rebuilds both grids from the counts held by ItemsActivity. On the inventory
 * side it skips special items, coins and any key whose count is zero. AddItemtoPantry and
 * AddItemtoInventory then edit the grids in place: they adjust the count text of the matching
 * slots, create a slot when the receiving side has none, and apply the same one-unit move to
 * ItemsActivity. Both move methods search items_inventory and items_pantry, so show must run
 * before either, and every path ends in updateCapacity.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PantryGUI : Gui {

	/// <summary>
	/// Hidden template slots; show deactivates them, and every grid slot is an Instantiate copy of
	/// one of them.
	/// </summary>
	public GameObject inventory_slot_ref;
	public GameObject pantry_slot_ref;
	public GameObject alert_capacity;
	public GameObject tuto;

	public Transform inventory_content;
	public Transform pantry_content;

	public Text title_inventory;
	public Text title_pantry;
	public Text capacity;
	public Text tuto_text;

	public Image bag_icon;

	/// <summary>
	/// Slots currently in each grid, searched by key in the move methods; show clears and refills
	/// them, and a slot whose count reaches zero stays listed but inactive.
	/// </summary>
	public List<ShopSlotItem> items_inventory = new List<ShopSlotItem>();
	public List<ShopSlotItem> items_pantry = new List<ShopSlotItem>();

	public void show()
	{
		base.show ();

		inventory_slot_ref.SetActive (false);
		pantry_slot_ref.SetActive (false);

		items_inventory.Clear ();
		items_pantry.Clear ();

		// The tutorial panel appears only once: the stored flag is read as a string, and "0" is
		// flipped to "1" before the panel is shown.
		if (AppPlayerPrefs.getValue ("pantry_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			AppPlayerPrefs.recordValue ("pantry_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			tuto.SetActive (true);
			tuto_text.text = Language.Get ("pantry_tuto", "Actions");
		} else {
			tuto.SetActive (false);
		}

		MainActivity.getInstance ().loadBattery ();

		//Destruir la lista vieja:
		foreach (Transform child in inventory_content) {
			// Instantiate names copies with a "(Clone)" suffix, so this removes slots from an
			// earlier show and leaves children without that suffix in place.
			if (child.gameObject.name.Contains ("Clone")) {
				GameObject.Destroy (child.gameObject);
			}
		}

		foreach (Transform child in pantry_content) {
			if (child.gameObject.name.Contains ("Clone")) {
				GameObject.Destroy (child.gameObject);
			}
		}

		// Skips SPECIAL items and the COIN key, and lists an item only if its inventory count is
		// above zero.
		for (int i = 0; i < ItemsActivity.getInstance ().inventory_items.Count; i++) {
				if (ItemsActivity.getInstance ().inventory_items [i].type != Item.Type.SPECIAL && ItemsActivity.getInstance ().inventory_items [i].key != "COIN") {
					if (ItemsActivity.getInstance ().getInventoryNumObject (ItemsActivity.getInstance ().inventory_items [i].key) > 0) {
						//SLOT:
						GameObject slot_go = Instantiate (inventory_slot_ref);
						slot_go.transform.SetParent (inventory_content);
						slot_go.transform.localScale = new Vector3 (1, 1, 1);
						slot_go.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (ItemsActivity.getInstance().inventory_items [i].key);
						slot_go.GetComponent<ShopSlotItem>().item_name.text = Language.Get (ItemsActivity.getInstance().inventory_items [i].key.ToLower(), "Items");
						slot_go.GetComponent<ShopSlotItem>().key =  ItemsActivity.getInstance().inventory_items [i].key;
						slot_go.GetComponent<ShopSlotItem> ().item_count.transform.parent.gameObject.SetActive (true);
						slot_go.GetComponent<ShopSlotItem> ().item_count.text = ItemsActivity.getInstance ().getInventoryNumObject (ItemsActivity.getInstance ().inventory_items [i].key).ToString();
						items_inventory.Add (slot_go.GetComponent<ShopSlotItem> ());
						//SLOT:
						slot_go.SetActive(true);
					}
				}
		}

		for (int i = 0; i < ItemsActivity.getInstance().pantry_items.Count; i++) {
			if (ItemsActivity.getInstance ().getPantryNumObject (ItemsActivity.getInstance ().pantry_items [i].key) > 0) {
				//SLOT:
				GameObject slot_go = Instantiate (pantry_slot_ref);
				slot_go.transform.SetParent (pantry_content);
				slot_go.transform.localScale = new Vector3 (1, 1, 1);
				slot_go.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (ItemsActivity.getInstance().pantry_items [i].key);
				slot_go.GetComponent<ShopSlotItem>().item_name.text = Language.Get (ItemsActivity.getInstance().pantry_items [i].key.ToLower(), "Items");
				slot_go.GetComponent<ShopSlotItem>().key =  ItemsActivity.getInstance().pantry_items [i].key;
				slot_go.GetComponent<ShopSlotItem> ().item_count.transform.parent.gameObject.SetActive (true);
				slot_go.GetComponent<ShopSlotItem> ().item_count.text = ItemsActivity.getInstance ().getPantryNumObject (ItemsActivity.getInstance ().pantry_items [i].key).ToString();
				items_pantry.Add (slot_go.GetComponent<ShopSlotItem> ());
				//SLOT:
				slot_go.SetActive(true);
			}
		}

		title_inventory.text = Language.Get ("inventory", "General").ToUpper();
		title_pantry.text = Language.Get ("pantry", "General").ToUpper();

		//hay que posicionarlo arriba!
		inventory_content.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (28, 0);
		pantry_content.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (28, 0);

		// Height is one 120-unit row per four slots plus one: 7 slots give 7/4+1 = 2 rows = 240,
		// and 8 slots give 3 rows = 360.
		inventory_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (480, (items_inventory.Count/4 + 1) * 120);
		pantry_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (480, (items_pantry.Count/4 + 1) * 120);

		// Only the big-bag case changes the icon here.
		if (MainActivity.getInstance ().b_big_bag) {
			bag_icon.sprite = MainActivity.getInstance ().Main_GUI.big_bag_sprite;
		}

		updateCapacity ();
	}

	public void hide()
	{
		base.hide ();
	}

	// Use this for initialization
	void Awake () 
	{
		base.hide();

	}
	
	void Start () 
	{
	
	}

	/// <summary>
	/// Moves one unit of key from the inventory grid to the pantry grid, updating both slot labels
	/// first and the stored counts in ItemsActivity afterwards.
	/// </summary>
	public void AddItemtoPantry(string key)
	{
		bool b_exist = false;
		for (int i = 0; i < items_pantry.Count; i++) {
			if (items_pantry [i].key == key) {
				// Counts live in the label text and are parsed back with int.Parse, so the text
				// must stay a plain integer; setting i to Count ends the loop after the first
				// match.
				items_pantry [i].item_count.text = (int.Parse (items_pantry [i].item_count.text) + 1).ToString();
				items_pantry [i].gameObject.SetActive (true);
				b_exist = true;
				i = items_pantry.Count;
			}
		}

		// A key new to the pantry gets a fresh slot starting at "1", and the content height is
		// recomputed with the same four-per-row formula as show.
		if (!b_exist) {
			//SLOT:
			GameObject slot_go = Instantiate (pantry_slot_ref);
			slot_go.transform.SetParent (pantry_content);
			slot_go.transform.localScale = new Vector3 (1, 1, 1);
			slot_go.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (key);
			slot_go.GetComponent<ShopSlotItem>().item_name.text = Language.Get (key.ToLower(), "Items");
			slot_go.GetComponent<ShopSlotItem>().key =  key;
			slot_go.GetComponent<ShopSlotItem> ().item_count.text = "1";
			items_pantry.Add (slot_go.GetComponent<ShopSlotItem> ());
			//SLOT:
			slot_go.SetActive(true);

			pantry_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (480, (items_pantry.Count/4 + 1) * 120);
		}

		for (int i = 0; i < items_inventory.Count; i++) {
			if (items_inventory [i].key == key) {
				items_inventory [i].item_count.text = (int.Parse (items_inventory [i].item_count.text) - 1).ToString();
				// A slot that reaches zero is hidden, not destroyed or removed from the list, so
				// moving the item back later finds it and reactivates it.
				if (int.Parse (items_inventory [i].item_count.text) <= 0) {
					items_inventory [i].gameObject.SetActive (false);
				}
				i = items_inventory.Count;
			}
		}

		//Quitar item de inventario y añadir a despensa
		ItemsActivity.getInstance().removeInventoryNumObject (key, 1, false);
		ItemsActivity.getInstance().addPantryNumObject (key, 1);

		// Runs after the stored counts change, so the label reflects the new total_weight.
		updateCapacity ();
	}

	/// <summary>
	/// Mirror of AddItemtoPantry: moves one unit of key from the pantry grid back to the inventory
	/// grid and into ItemsActivity.
	/// </summary>
	public void AddItemtoInventory(string key)
	{
		bool b_exist = false;
		for (int i = 0; i < items_inventory.Count; i++) {
			if (items_inventory [i].key == key) {
				items_inventory [i].item_count.text = (int.Parse (items_inventory [i].item_count.text) + 1).ToString();
				items_inventory [i].gameObject.SetActive (true);
				b_exist = true;
				i = items_inventory.Count;
			}
		}

		if (!b_exist) {
			//SLOT:
			GameObject slot_go = Instantiate (inventory_slot_ref);
			slot_go.transform.SetParent (inventory_content);
			slot_go.transform.localScale = new Vector3 (1, 1, 1);
			slot_go.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (key);
			slot_go.GetComponent<ShopSlotItem>().item_name.text = Language.Get (key.ToLower(), "Items");
			slot_go.GetComponent<ShopSlotItem>().key =  key;
			slot_go.GetComponent<ShopSlotItem> ().item_count.text = "1";
			items_inventory.Add (slot_go.GetComponent<ShopSlotItem> ());
			//SLOT:
			slot_go.SetActive(true);
			inventory_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (480, (items_inventory.Count/4 + 1) * 120);
		}

		for (int i = 0; i < items_pantry.Count; i++) {
			if (items_pantry [i].key == key) {
				items_pantry [i].item_count.text = (int.Parse (items_pantry [i].item_count.text) - 1).ToString();
				if (int.Parse (items_pantry [i].item_count.text) <= 0) {
					items_pantry [i].gameObject.SetActive (false);
				}
				i = items_pantry.Count;
			}
		}

		//Quitar item de despensa y añadir a inventario
		ItemsActivity.getInstance().addInventoryNumObject (key, 1, false);
		ItemsActivity.getInstance().removePantryNumObject (key, 1);

		updateCapacity ();
	}

	/// <summary>
	/// Shows total_weight against Params.MAX_INVENTORY_ITEMS and turns the label orange-red with
	/// the alert shown above 90 percent; for example, with a maximum of 50, a weight of 46 gives
	/// 0.92 and triggers it, while 45 gives exactly 0.9 and does not.
	/// </summary>
	private void updateCapacity()
	{
		capacity.text = ItemsActivity.getInstance ().total_weight.ToString () + "/" + Params.MAX_INVENTORY_ITEMS.ToString ();
		if (((float)ItemsActivity.getInstance ().total_weight / (float)Params.MAX_INVENTORY_ITEMS) > 0.9f) {
			capacity.color = new Color32 (255, 78, 26, 255); //#FF4E1A
			alert_capacity.SetActive (true);
		} else {
			capacity.color = new Color32 (200, 200, 200, 255);
			alert_capacity.SetActive (false);
		}
	}
}
