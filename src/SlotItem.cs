using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the bag. A tap shows the item's description, and in delete mode its delete button
/// throws one unit away. The slot is given no key, so it finds it again from its place in the bag: slots are
/// built in catalogue order from the owned items that pass the current filter.
/// </summary>
public class SlotItem : MonoBehaviour {

	public Text item_name;
	public Text item_count;
	public Image item_icon;
	public GameObject apple_icon;
	public GameObject delete_btn;
	public InventoryGUI Inventory_GUI;

	public void showDescription ()
	{
		Inventory_GUI.showDescription(getKey());
	}

	public void deleteItem ()
	{
		ItemsActivity.getInstance().removeInventoryNumObject(getKey(), 1, true);
		Inventory_GUI.show();
	}

	string getKey ()
	{
		int n = Inventory_GUI.inventory_slots.IndexOf(gameObject);
		foreach (Item item in ItemsActivity.getInstance().inventory_items)
		{
			if (Inventory_GUI.checkFilterConditions(item.type) && ItemsActivity.getInstance().getInventoryNumObject(item.key) > 0)
			{
				if (n == 0)
					return item.key;
				n--;
			}
		}
		return string.Empty;
	}
}
