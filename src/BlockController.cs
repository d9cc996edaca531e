/*
 * Drives one map tile's visuals. Awake hides the optional parts according to the tile's type, and
 * outside callers then toggle edit markers, tilled soil, crops, structures and fences on it. A
 * crop planted through enableHarvest runs HarvestWait, a coroutine that ticks once per second.
 * Each tick it swaps the crop's growth-stage children, shows the countdown on the tile canvas and
 * writes the elapsed seconds into the scenario cell's harvest_time slot at this tile's id.
 * Structures arrive as integer ids, which enableStructure maps to a Params.Structure kind, a
 * prefab and either a rotation or a fence pattern.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockController : MonoBehaviour
{
	public GameObject edit_mode_GO;
	public GameObject cultivate_plane;
	public GameObject harvest_alert;
	public GameObject canvas;

	public GameObject editBlock_GO;
	public GameObject edit_block1;
	public GameObject edit_block2;
	public GameObject edit_block3;
	public GameObject edit_block4;

	public GameObject cancel_GO;
	public GameObject Up_GO;
	public GameObject Down_GO;

	/// <summary>
	/// Awake checks this against "water" and "ground"; any other value skips both branches, so only
	/// edit_mode_GO is hidden.
	/// </summary>
	public string type = "ground";

	public GameObject fence1;
	public GameObject fence2;
	public GameObject fence3;
	public GameObject fence4;

	/// <summary>
	/// Indexed by the integer value of Params.Structure when a prefab is spawned.
	/// </summary>
	public GameObject[] structures;
	/// <summary>
	/// Crop prefabs, picked with a 1-based id. Each must have at least three children, which
	/// HarvestWait uses as the young, growing and ripe stages.
	/// </summary>
	public GameObject[] harvests;
	public GameObject[] water_plants;
	/// <summary>
	/// Index of this tile in the cell's per-tile arrays; HarvestWait saves growth progress under
	/// it.
	/// </summary>
	public int id;
	/// <summary>
	/// Upper-cased name of the crop prefab, set in enableHarvest and read by HarvestWait to pick
	/// the growth time.
	/// </summary>
	private string harvest_key = string.Empty;

	public Renderer height_tile;
	public Material mat_light;
	public Material mat_dark;

	public GameObject waterfall1;
	public GameObject waterfall2;
	public GameObject waterfall3;
	public GameObject waterfall4;
	public GameObject fish_signal;

	public bool b_harvest_ready = false;
	public Text counter_time;
	public Params.Structure current_structure = Params.Structure.EMPTY;

	public GameObject new_harvest;
	public GameObject new_structure;
	/// <summary>
	/// Seconds of growth counted so far, including the starting count passed to HarvestWait.
	/// </summary>
	int current_harvest_time = 0;

	void Awake ()
	{
		if (type == "water") {
			waterfall1.SetActive (false);
			waterfall2.SetActive (false);
			waterfall3.SetActive (false);
			waterfall4.SetActive (false);

			// Random.Range with ints excludes the upper bound, so this is a 1 in 6 chance of one
			// random plant; the fish signal below is a 1 in 20 chance.
			if (Random.Range (0, 6) == 0) {
				water_plants [Random.Range (0, water_plants.Length)].SetActive (true);
			}

			if (Random.Range (0, 20) == 0) {
				fish_signal.SetActive (true);
			}
		}

		edit_mode_GO.SetActive (false);

		if (type == "ground") {
			editBlock_GO.SetActive (false);

			harvest_alert.SetActive (false);
			counter_time.text = string.Empty;

			canvas.SetActive (false);

			fence1.SetActive (false);
			fence2.SetActive (false);
			fence3.SetActive (false);
			fence4.SetActive (false);
		}	
	}

	public void enableEdit (int height_offset = 0)
	{
		edit_mode_GO.SetActive (true);
		edit_mode_GO.transform.localPosition = new Vector3 (0, height_offset + 0.1f, 0);

		// All three action icons are hidden first, so at most one shows for the current tool and
		// action. A hoe set to till shows the cancel icon only on soil that is already tilled.
		cancel_GO.SetActive (false);
		Up_GO.SetActive (false);
		Down_GO.SetActive (false);

		if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.HAMMER) {
			if (MainActivity.getInstance ().Main_GUI.selected_hability == "destroy") {
				cancel_GO.SetActive (true);
			}
		} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.SHOVEL) {
			if (MainActivity.getInstance ().Main_GUI.selected_hability == "up") {
				Up_GO.SetActive (true);
			} else {
				Down_GO.SetActive (true);
			}
		} else if (MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.HOE) {
			if (MainActivity.getInstance ().Main_GUI.selected_hability == "till") {
				if (cultivate_plane.activeSelf) {
					cancel_GO.SetActive (true);
				}
			}
		}
	}

	public void disableEdit ()
	{
		edit_mode_GO.SetActive (false);
	}

	public void enableCultivate ()
	{
		cultivate_plane.SetActive (true);
	}

	public void disableCultivate ()
	{
		cultivate_plane.SetActive (false);
		harvest_alert.SetActive (false);
		// Destroy takes effect at the end of the frame. After that, Unity's null check on
		// new_harvest is true, which ends HarvestWait's loop without marking the crop ready.
		if (new_harvest != null) {
			Destroy (new_harvest);
		}
	}

	public void disableEditBlock ()
	{
		// The four side markers are treated as a set: when edit_block1 is unassigned, none of them
		// is touched.
		if (edit_block1 != null) {
			edit_block1.SetActive (false);
			edit_block2.SetActive (false);
			edit_block3.SetActive (false);
			edit_block4.SetActive (false);
		}
	}

	public void enableHarvest (int id_harvest, int ini_time)
	{
		// id_harvest is 1-based, so id 1 spawns harvests[0]. ini_time is the number of seconds
		// already grown, such as a saved harvest_time entry.
		new_harvest = GameObject.Instantiate (harvests [id_harvest - 1]);
		harvest_key = harvests [id_harvest - 1].name.ToUpper ();
		new_harvest.transform.SetParent (cultivate_plane.transform);
		new_harvest.transform.localPosition = Vector3.zero;
		new_harvest.name = "Harvest";		

		// A crop planted where another grew ends the old crop's count.
		StopAllCoroutines ();
		StartCoroutine (HarvestWait (ini_time));
	}

	public void enableStructure (int id_structure)
	{
		// Ids map to kinds by range: 1-4 wood stairs, 5-8 stone stairs, 9-12 wood bridge, 13-16
		// stone bridge, 17-22 single structures, 23-25 chest, and above 10000 a fence pattern. Ids
		// of 0 or less, and ids from 26 through 10000, change nothing.
		if (id_structure < 1) {
			return;
		} else if (id_structure < 5) {
			enableStructure (Params.Structure.WOOD_STAIRS, id_structure);
			current_structure = Params.Structure.WOOD_STAIRS;
		} else if (id_structure < 9) {
			enableStructure (Params.Structure.STONE_STAIRS, id_structure);
			current_structure = Params.Structure.STONE_STAIRS;
		} else if (id_structure < 13) {
			enableStructure (Params.Structure.WOOD_BRIDGE, id_structure);
			current_structure = Params.Structure.WOOD_BRIDGE;
		} else if (id_structure < 17) {
			enableStructure (Params.Structure.STONE_BRIDGE, id_structure);
			current_structure = Params.Structure.STONE_BRIDGE;
		} else if (id_structure == 17) {
			enableStructure (Params.Structure.CAMPFIRE, id_structure);
			current_structure = Params.Structure.CAMPFIRE;
		} else if (id_structure == 18) {
			enableStructure (Params.Structure.WELL, id_structure);
			current_structure = Params.Structure.WELL;
		} else if (id_structure == 19) {
			enableStructure (Params.Structure.TABLE, id_structure);
			current_structure = Params.Structure.TABLE;
		} else if (id_structure == 20) {
			enableStructure (Params.Structure.KITCHEN, id_structure);
			current_structure = Params.Structure.KITCHEN;
		} else if (id_structure == 21) {
			enableStructure (Params.Structure.PORTAL, id_structure);
			current_structure = Params.Structure.PORTAL;
		} else if (id_structure == 22) {
			enableStructure (Params.Structure.RUINED_STRUCT, id_structure);
			current_structure = Params.Structure.RUINED_STRUCT;
		} else if (id_structure >= 23 && id_structure <= 25) {
			enableStructure (Params.Structure.CHEST, id_structure);
			current_structure = Params.Structure.CHEST;
		} else if (id_structure > 10000) {
			enableStructure (Params.Structure.FENCE, id_structure);
			current_structure = Params.Structure.FENCE;
		}
	}

	public void enableStructure (Params.Structure structure, int id_struct, float height_offset = 0, bool b_animation = false)
	{
		current_structure = structure;

		// Fence ids spawn nothing because the fences are the four objects already on the tile.
		// new_structure then still holds whatever was spawned before, possibly null.
		if (id_struct < 10000) {
			new_structure = GameObject.Instantiate (structures [(int)structure]);
			new_structure.transform.SetParent (transform);
			new_structure.name = "Structure";
		}

		if (structure == Params.Structure.WOOD_BRIDGE || structure == Params.Structure.STONE_BRIDGE) {
			new_structure.transform.localPosition = new Vector3 (0, height_offset, 0);

			// The id is reduced to a direction from 1 to 4: wood bridge ids 9-12 drop by 8, and
			// stone bridge ids 13-16 drop by 12. For example, id 14 gives 2, which is a 180 degree
			// turn.
			id_struct -= 8;
			if (structure == Params.Structure.STONE_BRIDGE) {
				id_struct -= 4;
			}

			if (id_struct == 1) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (id_struct == 2) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 180, 0);
			} else if (id_struct == 3) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 90, 0);
			} else if (id_struct == 4) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 270, 0);
			}

			// A bridge hides any fish signal that Awake may have shown; the null check covers
			// tiles without one.
			if (fish_signal != null) {
				fish_signal.SetActive (false);
			}
		} else if (structure == Params.Structure.WOOD_STAIRS || structure == Params.Structure.STONE_STAIRS) {

			// Stone stair ids 5-8 drop by 4 so they share the 1-4 directions with wood stairs. The
			// stair angle order (90, 270, 0, 180) differs from the bridge order.
			if (structure == Params.Structure.STONE_STAIRS) {
				id_struct -= 4;
			}	

			new_structure.transform.localPosition = new Vector3 (0, 0, 0);

			if (id_struct == 1) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 90, 0);
			} else if (id_struct == 2) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 270, 0);
			} else if (id_struct == 3) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (id_struct == 4) {
				new_structure.transform.localEulerAngles = new Vector3 (0, 180, 0);
			}
		} else if (structure == Params.Structure.CAMPFIRE) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
		}  else if (structure == Params.Structure.TABLE) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
		}  else if (structure == Params.Structure.KITCHEN) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
		}  else if (structure == Params.Structure.PORTAL) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
		}  else if (structure == Params.Structure.RUINED_STRUCT) {
			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
		}   else if (structure == Params.Structure.CHEST) {
			// Chest ids 23, 24 and 25 select chest variants 1, 2 and 3; the prefab must carry a
			// ChestController.
			if(id_struct==23){
				new_structure.GetComponent<ChestController>().SetChest(1);
			}else if(id_struct==24){
				new_structure.GetComponent<ChestController>().SetChest(2);
			}
			else if(id_struct==25){
				new_structure.GetComponent<ChestController>().SetChest(3);
			}

			new_structure.transform.localPosition = new Vector3 (0, 0, 0);
		}else if (structure == Params.Structure.WELL) {
			// The well is raised 0.12 above the tile, unlike the other single structures, which
			// sit at the tile origin.
			new_structure.transform.localPosition = new Vector3 (0, 0.12f, 0);
		} else if (structure == Params.Structure.FENCE) {

			// Digits 1 to 4 of the decimal id switch fences 1 to 4, and the leading digit is
			// ignored. For 10110, fence1 is off, fence2 and fence3 are on, and fence4 is off. The
			// id needs at least five digits, which any id of 10000 or more has.
			string group = id_struct.ToString ();

			if (group [1] == '1') {
				fence1.SetActive (true);
			} else {
				fence1.SetActive (false);
			}

			if (group [2] == '1') {
				fence2.SetActive (true);
			} else {
				fence2.SetActive (false);
			}

			if (group [3] == '1') {
				fence3.SetActive (true);
			} else {
				fence3.SetActive (false);
			}

			if (group [4] == '1') {
				fence4.SetActive (true);
			} else {
				fence4.SetActive (false);
			}
		}

		// The structure grows from zero back to its prefab scale over 0.6 seconds. The original
		// scale is read before it is zeroed. Fences spawn no prefab, so nothing grows for them.
		if (b_animation && new_structure != null && id_struct < 10000) {
			Vector3 original_scale = new_structure.transform.localScale;
			new_structure.transform.localScale = new Vector3 (0, 0, 0);
			LeanTween.scale (new_structure, original_scale, 0.6f).setEase (LeanTweenType.easeSpring);
		}
	}

	public void setHeightTile ()
	{
		// World height picks the shade: below 2 gets a dark overlay, above 2 a light one, and
		// exactly 2 none. The float is compared exactly, so a height that is only near 2 still
		// gets a shade.
		if (transform.position.y < 2) {
			height_tile.gameObject.SetActive (true);
			height_tile.material = mat_dark;
		} else if (transform.position.y == 2) {
			height_tile.gameObject.SetActive (false);
		} else if (transform.position.y > 2) {
			height_tile.gameObject.SetActive (true);
			height_tile.material = mat_light;
		}
	}

	IEnumerator HarvestWait (int ini_time)
	{
		// Crop names not listed below keep the base time. If the base were 10, TOMATO would take
		// 40 seconds and STRAWBERRY 120.
		float harvest_time = Params.HARVEST_TIME;

		if (harvest_key == "BROCOLLI" || harvest_key == "EGG" || harvest_key == "WHEAT") {
			harvest_time = harvest_time * 2f;
		} else if (harvest_key == "TOMATO" || harvest_key == "GREEN_PEPPER") {
			harvest_time = harvest_time * 4f;
		} else if (harvest_key == "GRAPE" || harvest_key == "PINEAPPLE") {
			harvest_time = harvest_time * 6f;
		} else if (harvest_key == "STRAWBERRY") {
			harvest_time = harvest_time * 12f;
		}

		Debug.Log ("harvest_time " + ini_time);

		canvas.SetActive (true);
		b_harvest_ready = false;
		current_harvest_time = ini_time;
		counter_time.text = string.Empty;

		// The loop ends when the count reaches the growth time or the crop is removed. If ini_time
		// already meets the growth time, the loop never runs and the crop is ripe at once.
		while ((harvest_time - current_harvest_time) > 0 && new_harvest != null) {

			// The first half of the time shows child 0 and the second half child 1. With a 40
			// second growth resumed at 25, 25 is not below 20, so child 1 shows and the counter
			// gets 15 remaining seconds.
			if (current_harvest_time < (harvest_time / 2f)) {
				new_harvest.transform.GetChild (0).gameObject.SetActive (true);
				new_harvest.transform.GetChild (1).gameObject.SetActive (false);
				new_harvest.transform.GetChild (2).gameObject.SetActive (false);
			} else {
				new_harvest.transform.GetChild (0).gameObject.SetActive (false);
				new_harvest.transform.GetChild (1).gameObject.SetActive (true);
				new_harvest.transform.GetChild (2).gameObject.SetActive (false);
			}
			counter_time.text = Params.getTime ((harvest_time - current_harvest_time));

			yield return new WaitForSeconds (1);
			current_harvest_time++;
			// The count is written after every second, so the cell's harvest_time entry for this
			// tile always matches the elapsed growth.
			MainActivity.getInstance ().scenario_manager.cell.harvest_time [id] = current_harvest_time;
		}

		counter_time.text = string.Empty;

		// Only a crop that is still present becomes ripe: child 2 shows, the ready flag is set and
		// the alert appears. The countdown canvas is hidden either way.
		if (new_harvest != null) {
			new_harvest.transform.GetChild (0).gameObject.SetActive (false);
			new_harvest.transform.GetChild (1).gameObject.SetActive (false);
			new_harvest.transform.GetChild (2).gameObject.SetActive (true);
			b_harvest_ready = true;
			harvest_alert.SetActive (true);
		}

		canvas.SetActive (false);
	}

	public void disableFences ()
	{
		fence1.SetActive (false);
		fence2.SetActive (false);
		fence3.SetActive (false);
		fence4.SetActive (false);
	}

	public void enableEditBlock ()
	{
		editBlock_GO.SetActive (true);

		// Each side's edit marker is the inverse of its fence: shown where no fence stands, hidden
		// where one does.
		if (fence1.activeSelf) {
			edit_block1.SetActive (false);
		} else {
			edit_block1.SetActive (true);
		}

		if (fence2.activeSelf) {
			edit_block2.SetActive (false);
		} else {
			edit_block2.SetActive (true);
		}

		if (fence3.activeSelf) {
			edit_block3.SetActive (false);
		} else {
			edit_block3.SetActive (true);
		}


		if (fence4.activeSelf) {
			edit_block4.SetActive (false);
		} else {
			edit_block4.SetActive (true);
		}
	}
}
