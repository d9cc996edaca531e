/*
 * Shows a seed picker with ten fixed slots, each bound to one inventory key by array index. show
 * localizes the labels, displays a slot only when the player holds at least one of its item, and
 * sizes the background to the number of slots shown. When no slot is shown, show posts a dialogue
 * message and closes the panel. A slot's button calls selectVegetable, which hands the chosen
 * harvest to MainGUI, shows the harvest nodes and closes the picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlantGUI : Gui {

	public MainGUI Main_GUI;
	/// <summary>
	/// plant_names, plant_cnt and plant_slots share one index order, which must match the keys used
	/// in show and LocalizateTexts, from 0 CARROT to 9 WHEAT.
	/// </summary>
	public Text [] plant_names;
	public Text [] plant_cnt;
	public GameObject [] plant_slots;
	public Text title;
	public RectTransform background;

	public void show()
	{
		base.show ();
		LocalizateTexts ();
		int n_visible = 0;
		// Each block repeats one pattern for its index: a zero count hides the slot; otherwise the
		// count is written and n_visible grows.
		if (ItemsActivity.getInstance().getInventoryNumObject("CARROT") == 0)
		{
			plant_slots[0].SetActive(false);
		}
		else
		{
			plant_slots[0].SetActive(true);
			plant_cnt[0].text = ItemsActivity.getInstance().getInventoryNumObject("CARROT").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("RADISH") == 0)
		{
			plant_slots[1].SetActive(false);
		}
		else
		{
			plant_slots[1].SetActive(true);
			plant_cnt[1].text = ItemsActivity.getInstance().getInventoryNumObject("RADISH").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("BROCOLLI") == 0)
		{
			plant_slots[2].SetActive(false);
		}
		else
		{
			plant_slots[2].SetActive(true);
			plant_cnt[2].text = ItemsActivity.getInstance().getInventoryNumObject("BROCOLLI").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("EGG") == 0)
		{
			plant_slots[3].SetActive(false);
		}
		else
		{
			plant_slots[3].SetActive(true);
			plant_cnt[3].text = ItemsActivity.getInstance().getInventoryNumObject("EGG").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("TOMATO") == 0)
		{
			plant_slots[4].SetActive(false);
		}
		else
		{
			plant_slots[4].SetActive(true);
			plant_cnt[4].text = ItemsActivity.getInstance().getInventoryNumObject("TOMATO").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("GREEN_PEPPER") == 0)
		{
			plant_slots[5].SetActive(false);
		}
		else
		{
			plant_slots[5].SetActive(true);
			plant_cnt[5].text = ItemsActivity.getInstance().getInventoryNumObject("GREEN_PEPPER").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("GRAPE") == 0)
		{
			plant_slots[6].SetActive(false);
		}
		else
		{
			plant_slots[6].SetActive(true);
			plant_cnt[6].text = ItemsActivity.getInstance().getInventoryNumObject("GRAPE").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("PINEAPPLE") == 0)
		{
			plant_slots[7].SetActive(false);
		}
		else
		{
			plant_slots[7].SetActive(true);
			plant_cnt[7].text = ItemsActivity.getInstance().getInventoryNumObject("PINEAPPLE").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("STRAWBERRY") == 0)
		{
			plant_slots[8].SetActive(false);
		}
		else
		{
			plant_slots[8].SetActive(true);
			plant_cnt[8].text = ItemsActivity.getInstance().getInventoryNumObject("STRAWBERRY").ToString();
			n_visible++;
		}

		if (ItemsActivity.getInstance().getInventoryNumObject("WHEAT") == 0)
		{
			plant_slots[9].SetActive(false);
		}
		else
		{
			plant_slots[9].SetActive(true);
			plant_cnt[9].text = ItemsActivity.getInstance().getInventoryNumObject("WHEAT").ToString();
			n_visible++;
		}

		// Six or more visible slots keep 650x380; with five or fewer, the height drops to 260 and
		// the width shrinks by 90 per slot under five, so 3 visible slots give 650 - 2*90 = 470.
		int new_x = 650;
		int new_y = 380;
		if (n_visible <= 5)
		{
			new_y = 260;
			new_x = new_x - (5-n_visible)*90;
		}
		background.sizeDelta = new Vector2(new_x, new_y);

		// With no seeds the panel is shown and closed in the same call, leaving only the dialogue
		// message.
		if (n_visible == 0)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_seeds", "Mun_dialog"), 6, 0);
			hide ();
		}
	}

	public void hide()
	{
		base.hide();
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
	/// id_harvest is cast directly to Params.Harvest, so the number each button passes must be that
	/// enum's value.
	/// </summary>
	public void selectVegetable(int id_harvest)
	{
		Main_GUI.selectHarvest((Params.Harvest)id_harvest);
		Main_GUI.scenario_manager.showHarvestNodes ();
		hide ();
	}

	public void LocalizateTexts()
	{
		// Keys are the lowercase item names in the same index order as the slots.
		title.text = Language.Get ("seeds", "Items").ToUpper();
		plant_names[0].text = Language.Get ("carrot", "Items");
		plant_names[1].text = Language.Get ("radish", "Items");
		plant_names[2].text = Language.Get ("brocolli", "Items");
		plant_names[3].text = Language.Get ("egg", "Items");
		plant_names[4].text = Language.Get ("tomato", "Items");
		plant_names[5].text = Language.Get ("green_pepper", "Items");
		plant_names[6].text = Language.Get ("grape", "Items");
		plant_names[7].text = Language.Get ("pineapple", "Items");
		plant_names[8].text = Language.Get ("strawberry", "Items");
		plant_names[9].text = Language.Get ("wheat", "Items");
	}
}
