using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One-shot prompt for an action in the world: cooking at a campfire, choosing a bait to fish, or
/// feeding the targeted animal its food.
/// </summary>
public class ActionsGUI : Gui {

	public enum Action {CAMPFIRE, FISHING, FEED_ANIMAL};

	/// <summary>
	/// Written by ScenarioManager right after showAction(CAMPFIRE), so only the button handlers
	/// read them.
	/// </summary>
	public int cook_idx;
	public bool b_cauldron;

	public Text title_text;
	public Text close_text;
	public GameObject campfire_panel;
	public Text cook_text;
	public Text cauldron_text;
	public GameObject fishing_panel;
	public Button larva_btn;
	public Button shrimp_btn;
	public Text larva_text;
	public Text shrimp_text;
	public GameObject feed_panel;
	public Image food_icon;
	public Text feed_text;

	private AnimalController animal;

	public void showAction(Action action)
	{
		base.show();

		campfire_panel.SetActive(action == Action.CAMPFIRE);
		fishing_panel.SetActive(action == Action.FISHING);
		feed_panel.SetActive(action == Action.FEED_ANIMAL);
		close_text.text = Language.Get("close", "General").ToUpper();

		if (action == Action.CAMPFIRE)
		{
			title_text.text = Language.Get("campfire", "Items").ToUpper();
			cook_text.text = Language.Get("cook", "General").ToUpper();
			cauldron_text.text = Language.Get("cauldron", "Items").ToUpper();
		}
		else if (action == Action.FISHING)
		{
			int larvas = ItemsActivity.getInstance().getInventoryNumObject("LARVA");
			int shrimps = ItemsActivity.getInstance().getInventoryNumObject("SHRIMP");
			title_text.text = Language.Get("fishingrod", "Items").ToUpper();
			larva_text.text = Language.Get("larva", "Items").ToUpper() + " x" + larvas;
			shrimp_text.text = Language.Get("shrimp", "Items").ToUpper() + " x" + shrimps;
			// Only the baits the player holds can be chosen.
			larva_btn.interactable = larvas > 0;
			shrimp_btn.interactable = shrimps > 0;
		}
		else
		{
			// The animal the character ran into is still the target when the prompt opens.
			animal = MainActivity.getInstance().scenario_manager.animal_target;
			title_text.text = Language.Get(animal.animal_ref.food.ToLower(), "Items").ToUpper();
			food_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(animal.animal_ref.food);
			feed_text.text = Language.Get("feed", "General").ToUpper();
		}
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		hide();
	}

	public void cook()
	{
		hide();
		// Cooking needs the kitchen, a campfire with a cauldron (structure 20).
		if (b_cauldron)
			MainActivity.getInstance().Craft_GUI.showCraft(true);
		else
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_cauldron", "Mun_dialog"), 6, 0);
	}

	public void addCauldron()
	{
		hide();
		// cookPrepare does not look in the bag, so the cauldron is checked here.
		if (ItemsActivity.getInstance().getInventoryNumObject("CAULDRON") > 0)
			MainActivity.getInstance().scenario_manager.cookPrepare(cook_idx);
		else
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_cauldron", "Mun_dialog"), 6, 0);
	}

	/// <summary>
	/// id_bait 1 is LARVA and 2 is SHRIMP, the ids FishingGUI spends.
	/// </summary>
	public void fish(int id_bait)
	{
		hide();
		MainActivity.getInstance().StartFishing(id_bait);
	}

	public void feed()
	{
		hide();
		// Fed like a charmed animal: it follows the character and the target is cleared.
		ItemsActivity.getInstance().removeInventoryNumObject(animal.animal_ref.food, 1, true);
		animal.ChangeActionTo(AnimalController.action.FOLLOW);
		MainActivity.getInstance().scenario_manager.animal_target = null;
	}
}
