using UnityEngine;

/// <summary>
/// A chest structure (saved ids 23, 24 and 25 give kinds 1, 2 and 3). Touching it opens it
/// through PickableData. Kind 1 is the tutorial chest and holds what the next tutorial step needs to build stairs (the
/// hammer, which unlocks WOOD_STAIRS, and 3 WOOD); kinds 2 and 3 are locked with the otherwise
/// unused SILVER_KEY and GOLD_KEY and hold 100 COIN and a SILVER, or 300 COIN and a GOLD. An
/// opened chest is removed from the cell data, so it is not there on the next visit.
/// </summary>
public class ChestController : MonoBehaviour {

	public int chest_type;

	private bool b_opened;

	public void SetChest (int _chest_type)
	{
		chest_type = _chest_type;
	}

	public void OpenChest ()
	{
		// PickableData calls this on every touch, so a second touch does nothing.
		if (b_opened)
			return;

		string key = string.Empty;
		if (chest_type == 2)
			key = "SILVER_KEY";
		else if (chest_type == 3)
			key = "GOLD_KEY";
		if (key != string.Empty && ItemsActivity.getInstance().getInventoryNumObject(key) == 0)
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("chest_locked", "Mun_dialog"), 6, 0);
			return;
		}
		b_opened = true;
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.chest_open, 0f, false, 0.5f);

		if (chest_type == 1)
		{
			if (AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
				MainActivity.getInstance().updateTool(Params.Tool.HAMMER);
			ItemsActivity.getInstance().addInventoryNumObject("WOOD", 3, true);
		}
		else
		{
			ItemsActivity.getInstance().removeInventoryNumObject(key, 1, true);
			if (chest_type == 2)
			{
				ItemsActivity.getInstance().addInventoryNumObject("COIN", 100, true);
				ItemsActivity.getInstance().addInventoryNumObject("SILVER", 1, true);
			}
			else
			{
				ItemsActivity.getInstance().addInventoryNumObject("COIN", 300, true);
				ItemsActivity.getInstance().addInventoryNumObject("GOLD", 1, true);
			}
		}
		AppPlayerPrefs.recordValue("chest_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);

		ScenarioManager scenario_manager = MainActivity.getInstance().scenario_manager;
		scenario_manager.cell.structure[transform.parent.GetComponent<BlockController>().id] = -1;
		scenario_manager.SaveCellData();
		Destroy(gameObject);
	}
}
