/*
 * Drives the bag panel. show localizes the labels and rebuilds slot objects from ItemsActivity's
 * items that pass the current filter. It then sizes the scroll content and refreshes the weight
 * readout. filter_type is kept in AppPlayerPrefs under "inventory_filter": Awake reads it and
 * changeFilter writes it. b_delete switches delete mode, which hide turns off before closing.
 * During combat, show sets timeScale to 0, and hide sets it back to 1. Slot taps go through
 * showDescription to DescriptionGUI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InventoryGUI : Gui {

	public List<GameObject> inventory_slots = new List<GameObject>();
	public GameObject slot_item_ref;
	public GameObject alert_capacity;
	public Transform inventory_content;
	public Text title;
	public Text capacity;
	public Text coins;
	public Text shop_text;
	public Text delete_text;
	public DescriptionGUI Description_GUI;
	public GameObject selection;
	public GameObject[] filter_btns;
	public Text[] filter_texts;
	public GameObject delete_btn;
	public GameObject delete_arrow;
	public Image delete_icon;
	public Image delete_background;
	public Sprite delete_enabled_sp;
	public Sprite delete_disabled_sp;
	private int filter_type; //0 ALL, 1 ALIMENTS, 2 MATERIAL, 3 ESPECIALES
	public bool b_delete;
	public Image bag_icon;

	public void show () {
		base.show();
		if (MainActivity.getInstance().character.combat_enabled)
			Time.timeScale = 0;
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.inventory_open, 0f, false, 0.4f);
		title.text = Language.Get("bag", "Items").ToUpper();
		shop_text.text = Language.Get("shop", "General").ToUpper();
		filter_texts[0].text = Language.Get("filter0", "Items").ToUpper();
		filter_texts[1].text = Language.Get("filter1", "Items").ToUpper();
		filter_texts[2].text = Language.Get("filter2", "Items").ToUpper();
		filter_texts[3].text = Language.Get("filter3", "Items").ToUpper();
		delete_text.text = Language.Get("delete", "General").ToUpper();
		// Moves the highlight to the button for filter_type, so filter_btns needs an entry for
		// each value from 0 to 3.
		selection.GetComponent<RectTransform>().anchoredPosition = filter_btns[filter_type].GetComponent<RectTransform>().anchoredPosition;
		LoadInventoryItems();
		// Rows hold 8 slots and are 120 high. With 17 slots, 17/8 is 2, plus 1 gives 3 rows, so
		// the height is 360. With 16 slots the result is also 3 rows.
		inventory_content.GetComponent<RectTransform>().sizeDelta = new Vector2(850, 120 * (inventory_slots.Count / 8 + 1));
		inventory_content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		slot_item_ref.SetActive(false);
		updateCapacity();

        if (MainActivity.getInstance().b_big_bag)
        {
            bag_icon.sprite = MainActivity.getInstance().Main_GUI.big_bag_sprite;
        }
	}
	
	public void hide()
	{
		// toogleDelete re-runs show to clear the delete buttons, and base.hide then closes the
		// panel.
		if (b_delete) 
		{
			toogleDelete ();
		}
		Time.timeScale = 1;
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);
		base.hide();
	}

	void Awake()
	{
		filter_type = int.Parse(AppPlayerPrefs.getValue("inventory_filter", AppPlayerPrefs.PARAM_TYPE.INT));
	}

	/// <summary>
	/// base.hide skips the click sound and the timeScale reset at startup.
	/// </summary>
	void Start () {
		base.hide();
	}

	void updateCapacity()
	{
		capacity.text = ItemsActivity.getInstance().total_weight.ToString() +"/"+ Params.MAX_INVENTORY_ITEMS.ToString();
        // Above 90% of the limit the readout turns orange-red and the alert shows; at a limit of
        // 50, a weight of 46 gives 0.92.
        if ((float)ItemsActivity.getInstance().total_weight / (float)Params.MAX_INVENTORY_ITEMS > 0.9f) 
		{
			capacity.color = new Color32(255,78,26,255);
			alert_capacity.SetActive(true);
		} 
		else 
		{
			capacity.color = new Color32(200,200,200,255);
			alert_capacity.SetActive(false);
		}

		// The arrow to the delete button appears only when the weight reaches or passes the limit.
		if (ItemsActivity.getInstance().total_weight >= Params.MAX_INVENTORY_ITEMS) 
		{
			delete_arrow.SetActive(true);
		} 
		else 
		{
			delete_arrow.SetActive(false);
		}
	}

	void LoadInventoryItems()
	{
		// Old slots are destroyed first, so repeated show calls do not stack duplicates.
		for (int i = 0; i < inventory_slots.Count; i++)
		{
			Destroy(inventory_slots[i].gameObject);
		}
		inventory_slots.Clear();

		for (int i = 0; i < ItemsActivity.getInstance().inventory_items.Count; i++)
		{
			if (checkFilterConditions(ItemsActivity.getInstance().inventory_items[i].type))
			{
				// Items whose count is zero get no slot.
				if (ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key) > 0){
					GameObject _slot_item = Instantiate(slot_item_ref);
					_slot_item.transform.SetParent(inventory_content);
					_slot_item.transform.localScale = new Vector3(1,1,1);
	                _slot_item.GetComponent<SlotItem>().item_name.text = Language.Get(ItemsActivity.getInstance().inventory_items[i].key.ToLower(), "Items");
	                _slot_item.GetComponent<SlotItem>().item_count.text = ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key).ToString();
	                _slot_item.GetComponent<SlotItem>().item_icon.sprite = ItemsActivity.getInstance().inventory_items[i].icon;

					if (ItemsActivity.getInstance().inventory_items[i].type == Item.Type.FOOD)
						_slot_item.GetComponent<SlotItem>().apple_icon.SetActive(true);
					else
						_slot_item.GetComponent<SlotItem>().apple_icon.SetActive(false);

	                inventory_slots.Add(_slot_item);
					if (b_delete)
                    {
						// In delete mode every shown item except SPECIAL ones gets a delete
						// button.
						if (ItemsActivity.getInstance().inventory_items[i].type != Item.Type.SPECIAL)
							_slot_item.GetComponent<SlotItem>().delete_btn.SetActive(true);
						else
							_slot_item.GetComponent<SlotItem>().delete_btn.SetActive(false);
					}
					else
                    {
						_slot_item.GetComponent<SlotItem>().delete_btn.SetActive(false);
					}
				}
				
			}
				
		}

		coins.text = ItemsActivity.getInstance().getInventoryNumObject("COIN").ToString();
	}

	public void showDescription(string key)
	{
		Description_GUI.ShowDescription(key);
	}

	public bool checkFilterConditions(Item.Type item_type)
	{
		// 0 shows every type except STATUS, 1 shows food, potions and utilities, 2 shows materials
		// and 3 shows special items. Any other value shows nothing.
		if (filter_type == 0)
        {
			if (item_type != Item.Type.STATUS)
				return true;
		}
		else if (filter_type == 1)
        {
			if (item_type == Item.Type.FOOD || 
                item_type == Item.Type.POTION || 
                item_type == Item.Type.UTIL)
				return true;
		}
		else if (filter_type == 2)
        {
			if (item_type == Item.Type.MATERIAL)
				return true;
		}
		else if (filter_type == 3)
        {
			if ( item_type == Item.Type.SPECIAL)
				return true;
		}

		return false;
	}

	public void changeFilter(int _id_filter)
	{
		// The filter is saved and show rebuilds the slots with it.
		filter_type = _id_filter;
        AppPlayerPrefs.recordValue("inventory_filter", filter_type.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		show();
	}

	public void toogleDelete()
	{
		// Flipped before show, so LoadInventoryItems builds the slots with the new delete-button
		// state. The arrow is hidden afterwards because updateCapacity may have turned it on.
		b_delete = !b_delete;
		show();
		if (b_delete)
		{
			delete_btn.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
			delete_background.color = new Color32(255,43,43,255);
			delete_background.sprite = delete_enabled_sp;
			delete_arrow.SetActive(false);
		}
		else
		{
			delete_btn.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			delete_background.color = new Color32(255,255,255,255);
			delete_background.sprite = delete_disabled_sp;
		}
	}

	public void showInappGUI()
	{
		MainActivity.getInstance().Inapp_GUI.show();
		// Closing here also restores timeScale to 1 while the in-app panel is open.
		hide();
	}
}
