/*
 * Shows a full-screen world map built from one slot per world cell. Start clones the slot template
 * once per cell, gives each cell a terrain sprite by row, then destroys the template. ShowMap sets
 * the mode and the cell to centre on, then calls show, which puts up a loading message and runs
 * showWait. showWait refreshes each cell's discovered state, scrolls to the chosen cell, places
 * the player and quest markers, and calls SetPOI to set landmark icons and button states for the
 * mode. Because map_slots is only filled in Start, showing the map before Start has run would
 * fail.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MapGUI : Gui
{
	//Visibles attributes
	public Text title;
	public Text exploration;
	public Text temperature;
	public Text teleport_text;
	public Text tuto_text;
	public Text loading_text;

	public GameObject map_slot_ref;
	public Transform map_parent;
	public GameObject teleport_msg;
	public GameObject loading_msg;
	public GameObject map_window;
	public GameObject background;

	public Sprite snow1_A_sprite;
	public Sprite snow2_A_sprite;
	public Sprite forest1_A_sprite;
	public Sprite forest2_A_sprite;
	public Sprite forest3_A_sprite;
	public Sprite forest4_A_sprite;
	public Sprite desert1_A_sprite;
	public Sprite desert2_A_sprite;

	public Sprite snow1_B_sprite;
	public Sprite snow2_B_sprite;
	public Sprite forest1_B_sprite;
	public Sprite forest2_B_sprite;
	public Sprite forest3_B_sprite;
	public Sprite forest4_B_sprite;
	public Sprite desert1_B_sprite;
	public Sprite desert2_B_sprite;

	public Sprite snow1_A_deco;
	public Sprite snow2_A_deco;
	public Sprite forest1_A_deco;
	public Sprite forest2_A_deco;
	public Sprite forest3_A_deco;
	public Sprite forest4_A_deco;
	public Sprite desert1_A_deco;
	public Sprite desert2_A_deco;

	public Sprite snow1_B_deco;
	public Sprite snow2_B_deco;
	public Sprite forest1_B_deco;
	public Sprite forest2_B_deco;
	public Sprite forest3_B_deco;
	public Sprite forest4_B_deco;
	public Sprite desert1_B_deco;
	public Sprite desert2_B_deco;

	public Sprite runes_icon;
	public Sprite portal_icon;
	public Sprite portal_selected_icon;
	public Sprite harvour_icon;
	public Sprite temple_icon;
	public Sprite lake_icon;
	public Sprite altar_icon;
	public Sprite volcano_icon;
	public Sprite spaceship_icon;
	public Sprite camp_icon;
	public Sprite village_icon;
	public Sprite mine_icon;
	public Sprite windmill_icon;
	public MapSlotController[] map_slots;
	public GameObject Mun_position;
	public GameObject Quest_position;
	public GameObject tuto;

	//Visual resources
	public Sprite[] village_sprites;

	/// <summary>
	/// Parallel to village_type_runes below: entry a of each array describes the same rune cell, so
	/// both must keep the same length and order.
	/// </summary>
	private int[] runes_id = {1, 19, 42, 64, 84, 105, 121 };
	private int[] village_type_runes = { 0, 2, 1, 2, 1, 2, 0 };
	private int[] portal_id = {11, 39, 69, 87, 113};
	private int[] harvour_id = {5, 36, 119, 134};
	private int[] temple_id = {22, 27, 123};
	private int[] lake_id = {43, 50, 77};
	private int[] altar_id = { 33, 97 };
	private int[] volcano_id = { 127 };
	private int[] spaceship_id = { 37, 53, 56, 89, 130 };
	private int[] camp_id = { 15, 32, 58, 61, 95, 139 };
	private int[] village_id = { 71, 114 };
	private int[] mine_id = { 10, 26, 75, 82, 125 };
	private int[] windmill_id = {29, 85, 112 };

	/// <summary>
	/// Overwritten by ShowMap before every display, so 56 only matters if show is called directly.
	/// </summary>
	private int ini_cell = 56; //Initial cell where the explorer appears. It's points on the initial space ship
	/// <summary>
	/// Converts a cell offset into pixels when scrolling; for example, an offset of 2.5 cells
	/// becomes 325 pixels.
	/// </summary>
	private int slot_size = 130; //Sizes of map cell on pixels

	public Mode map_mode;
	/// <summary>
	/// PORTAL and TELEPORT enable the portal buttons, HARVOUR and TELEPORT enable the harbour
	/// buttons, QUEST shows the quest marker, and PORTAL alone shows the teleport message.
	/// </summary>
	public enum Mode
	{
		NORMAL,
		PORTAL, 
		HARVOUR,
		QUEST,
		TELEPORT
	}

	public void show()
	{
		background.SetActive (true);
		loading_msg.SetActive (true);
		loading_text.gameObject.SetActive (true);
		loading_text.text = Language.Get ("loading_map", "General").ToUpper ();
		// The map is filled in a coroutine rather than here so the background and loading text are
		// already active before the work starts.
		StartCoroutine (showWait ());
	}



	IEnumerator showWait ()
	{
		// Waiting for the end of the frame plus a short delay lets the loading message render
		// before the loop over every cell runs.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (0.1f);

		base.show ();
		map_window.SetActive (false);
		teleport_msg.SetActive (false);
		tuto.SetActive (false);
		//Initialize panels and texts
		title.text = Language.Get ("map","General").ToUpper();




        //Initialize GUI elements
        int percent = 0;
		// CheckCell also shows or hides each slot, so this loop refreshes every cell's visibility
		// as well as counting the discovered ones.
		for(int a=0;a<Params.WORLD_SIZE*Params.WORLD_SIZE;a++)
		{
			if (CheckCell (a))
				percent++;
		}
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.explorer_device,0,false,0.4f);

		//Set initial coordinates
		int column = ini_cell % Params.WORLD_SIZE;
		int row = ini_cell / Params.WORLD_SIZE;

		//Add 0.5f for map center
		float offset_x = (float)column - (float)Params.WORLD_SIZE/2f + 0.5f; //Scroll cell units
		float offset_y = (float)row - (float)Params.WORLD_SIZE/2f + 0.5f; //Scroll cell units

		// A higher column moves the content left, so x is negated, while the row offset is used
		// with its own sign; in the example x becomes -325, which lies inside the ±370 clamp. The
		// clamps keep the scroll from running past the map edges.
		map_parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Clamp(-slot_size * offset_x,-370f,370f), Mathf.Clamp(slot_size * offset_y,-498.25f,468.25f)); 

		//Put Mun in the current position
		Mun_position.transform.SetParent(map_slots[MainActivity.getInstance().scenario_manager.current_cell].transform);
		Mun_position.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

		//Put quest icon in the target position
		if (map_mode == Mode.QUEST) 
		{
			// In QUEST mode ini_cell holds the target that ShowMap received, so the view centres
			// on the quest target.
			Quest_position.transform.SetParent (map_slots [ini_cell].transform);
			Quest_position.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			Quest_position.SetActive (true);
		} else
			Quest_position.SetActive (false);

		//Put texts
		percent = 100*percent/(Params.WORLD_SIZE*Params.WORLD_SIZE);
		exploration.text = Language.Get ("exploration","General").ToUpper() + " " + percent.ToString()+"%";
		temperature.text = "T. "+MainActivity.getInstance().temperature.ToString()+"º";
		teleport_text.text = Language.Get ("portal_map","Actions");

		// The tutorial appears only while the stored flag is "0"; the flag is saved as "1" before
		// the tutorial is shown, so it appears once.
		if(AppPlayerPrefs.getValue("map_tuto",AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			AppPlayerPrefs.recordValue ("map_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			tuto.SetActive (true);
			tuto_text.text = Language.Get ("map_tuto","Actions");
		} else
			tuto.SetActive (false);

		//Configue panel
		if (map_mode == Mode.PORTAL)
			teleport_msg.SetActive (true);
		else
			teleport_msg.SetActive (false);

		// SetPOI runs after map_mode is final, because it uses the mode to decide which location
		// buttons are enabled.
		SetPOI ();
		map_window.SetActive (true);
		// Keeps the loading message up for half a second after the map window appears.
		yield return new WaitForSeconds (0.5f);
		loading_msg.SetActive (false);
	}

	/// <summary>
	/// _ini_cell is read only in QUEST mode; every other mode centres on the player's current cell.
	/// </summary>
	public void ShowMap(Mode mode, int _ini_cell=0)
	{
		map_mode = mode;
		// In a harbour the map lets the player pick a harbour to sail to.
		if (mode == Mode.NORMAL && System.Array.IndexOf (harvour_id, MainActivity.getInstance ().scenario_manager.current_cell) != -1)
			map_mode = Mode.HARVOUR;
		if (mode != Mode.QUEST)
			ini_cell = MainActivity.getInstance ().scenario_manager.current_cell;
		else
			ini_cell = _ini_cell;
		show ();
	}

	/// <summary>
	/// Plays the click sound before closing; Awake calls base.hide directly, so no sound plays at
	/// startup.
	/// </summary>
	public void hide()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click,0,false,1f);
		base.hide ();
	}

	void Awake()
	{
		base.hide ();
	}

	// Use this for initialization
	void Start ()
	{
		//Build world instantiting slots
		map_slots = new MapSlotController[Params.WORLD_SIZE*Params.WORLD_SIZE];
		for (int a = 0; a < (Params.WORLD_SIZE * Params.WORLD_SIZE); a++) 
		{
			GameObject slot = Instantiate (map_slot_ref);
			slot.transform.SetParent (map_parent);
			slot.transform.localScale = new Vector3 (1, 1, 1);
			MapSlotController slot_sc = slot.GetComponent<MapSlotController> ();
			// The slot id equals its index in map_slots, which SetPOI relies on when it compares
			// ids.
			slot_sc.id = a;
			slot_sc.SetEntries ();

			map_slots [a] = slot_sc;

			int row = a/Params.WORLD_SIZE;
			int column = a%Params.WORLD_SIZE;
			//Set sprites for each row
			if (row == 0) 
			{
				// Edge columns get the B sprite. The right edge mirrors it with a negative x
				// scale, so one sprite serves both sides.
				if(column == 0 || column == Params.WORLD_SIZE-1)
				{					
					slot_sc.background_icon.sprite = snow1_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				}else{
					slot_sc.background_icon.sprite = snow1_A_sprite;					
				}
				// The snow rows pass their A decoration as the fourth argument, while the forest
				// and desert rows pass their B decoration there.
				slot_sc.setDeco(snow1_A_deco, snow1_B_deco, snow1_A_deco, snow1_A_deco, row, column);
			} else if (row == 1) 
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) 
				{
					slot_sc.background_icon.sprite = snow2_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = snow2_A_sprite;
				}	
				slot_sc.setDeco(snow2_A_deco, snow2_B_deco, snow2_A_deco, snow2_A_deco, row, column);
			} else if (row == 2 || row == 3)
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) 
				{
					slot_sc.background_icon.sprite = forest1_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = forest1_A_sprite;
				}
				slot_sc.setDeco(forest1_A_deco, forest1_B_deco, forest1_A_deco, forest1_B_deco, row, column);
			}else if(row == 4 || row == 5)
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) {
					slot_sc.background_icon.sprite = forest2_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = forest2_A_sprite;
				}
				slot_sc.setDeco(forest2_A_deco, forest2_B_deco, forest2_A_deco, forest2_B_deco, row, column);
			}else if(row == 6 || row == 7)
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) {
					slot_sc.background_icon.sprite = forest3_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = forest3_A_sprite;
				}	
				slot_sc.setDeco(forest3_A_deco, forest3_B_deco, forest3_A_deco, forest3_B_deco, row, column);
			}else if(row == 8 || row == 9)
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) 
				{
					slot_sc.background_icon.sprite = forest4_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = forest4_A_sprite;
				}	
				slot_sc.setDeco(forest4_A_deco, forest4_B_deco, forest4_A_deco, forest4_B_deco, row, column);
			}else if(row == 10)
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) 
				{
					slot_sc.background_icon.sprite = desert1_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = desert1_A_sprite;
				}	
				slot_sc.setDeco(desert1_A_deco, desert1_B_deco, desert1_A_deco, desert1_B_deco, row, column);
			}else if(row == 11)
			{
				if (column == 0 || column == Params.WORLD_SIZE - 1) 
				{
					slot_sc.background_icon.sprite = desert2_B_sprite;
					if(column == Params.WORLD_SIZE-1)
						slot_sc.background_icon.gameObject.transform.localScale = new Vector3(-1,1,1);
				} else {
					slot_sc.background_icon.sprite = desert2_A_sprite;
				}	
				slot_sc.setDeco (desert2_A_deco, desert2_B_deco, desert2_A_deco, desert2_B_deco, row, column);
			}
		}

		// The template is destroyed once all cells are cloned, so the slot grid can be built only
		// once.
		Destroy (map_slot_ref);
	}

	/// <summary>
	/// Returns whether the cell's saved discovered flag is "1", and shows or hides that slot to
	/// match as a side effect.
	/// </summary>
	public bool CheckCell(int id_cell)
	{
		if (AppPlayerPrefs.getValue ("cell_" + id_cell.ToString () + "_discovered",AppPlayerPrefs.PARAM_TYPE.INT) == "1") 
		{
			map_slots [id_cell].ShowCell ();
			return true;
		}
		map_slots [id_cell].HideCell ();
		return false;
	}

	/// <summary>
	/// Applies icons by id lists; the lists share no cell, so no loop overwrites another's icon.
	/// </summary>
	void SetPOI()
	{
		//Runes
		for (int a = 0; a < runes_id.Length; a++) 
		{
			// A rune cell whose stored type is "1" shows a village sprite chosen by the parallel
			// village_type_runes entry; otherwise it shows the rune icon.
			if (AppPlayerPrefs.getValue ("runes_" + runes_id [a].ToString () + "_type",AppPlayerPrefs.PARAM_TYPE.INT) == "1")
				map_slots [runes_id [a]].setIcon (village_sprites [village_type_runes[a]]);
			else
				map_slots [runes_id [a]].setIcon (runes_icon);
		}

		//Harvours
		for (int a = 0; a < harvour_id.Length; a++) 
		{
			map_slots [harvour_id [a]].setIcon (harvour_icon);
			// Harbour buttons are clickable only in HARVOUR or TELEPORT mode and are turned off
			// again otherwise, since the slots persist between openings.
			if(map_mode == Mode.HARVOUR || map_mode == Mode.TELEPORT)
				map_slots [harvour_id [a]].location_background.GetComponent<Button> ().enabled = true;
			else
				map_slots [harvour_id [a]].location_background.GetComponent<Button> ().enabled = false;
		}

		//Temples
		for (int a = 0; a < temple_id.Length; a++) 
		{
			map_slots [temple_id [a]].setIcon (temple_icon);
		}

		//Lakes
		for (int a=0;a<lake_id.Length;a++) 
		{
			map_slots[lake_id[a]].setIcon(lake_icon);
		}

		//Altars
		for (int a=0;a<altar_id.Length;a++) 
		{
			map_slots[altar_id[a]].setIcon(altar_icon);
		}
		//Volcano
		for (int a=0;a<volcano_id.Length;a++) 
		{
			map_slots[volcano_id[a]].setIcon(volcano_icon);
		}
		//Ufos
		for (int a=0;a<spaceship_id.Length;a++) 
		{
			// Only the slot with id 56 gets the spaceship icon; the other spaceship cells keep
			// whatever icon they had.
			if(map_slots[spaceship_id[a]].id == 56)
				map_slots[spaceship_id[a]].setIcon(spaceship_icon);
		}
		//Camps
		for (int a=0;a<camp_id.Length;a++) 
		{
			map_slots[camp_id[a]].setIcon(camp_icon);
		}
		//Villages
		for (int a=0;a<village_id.Length;a++) 
		{
			// Cell 114 uses the second village sprite instead of the generic village icon.
			if(village_id[a] == 114)
				map_slots[village_id[a]].setIcon(village_sprites[1]);
			else
				map_slots[village_id[a]].setIcon(village_icon);
		}
		//Mines
		for (int a=0;a<mine_id.Length;a++) 
		{
			map_slots[mine_id[a]].setIcon(mine_icon);
		}
		//WindmillFarms
		for (int a=0;a<windmill_id.Length;a++) 
		{
			map_slots[windmill_id[a]].setIcon(windmill_icon);
		}

		//Portals
		for (int a = 0; a < portal_id.Length; a++) 
		{
			// Portals are made clickable and get the selected icon only in PORTAL or TELEPORT
			// mode.
			if (map_mode == Mode.PORTAL || map_mode == Mode.TELEPORT) {
				map_slots [portal_id [a]].location_background.GetComponent<Button> ().enabled = true;
				map_slots [portal_id [a]].setIcon (portal_selected_icon);
			} else {
				map_slots [portal_id [a]].location_background.GetComponent<Button> ().enabled = false;
				map_slots [portal_id [a]].setIcon (portal_icon);
			}
		}
	}

	/// <summary>
	/// Returns true if the cell is a rune, harbour, temple, camp, village, mine or spaceship cell;
	/// portals, lakes, altars, the volcano and windmills count as uninhabited.
	/// </summary>
	public bool isHabited(int id_cell)
	{
		for (int a = 0; a < runes_id.Length; a++) 
		{
			if (runes_id [a] == id_cell)
				return true;
		}

		for (int a = 0; a < harvour_id.Length; a++) 
		{
			if (harvour_id [a] == id_cell)
				return true;
		}

		for (int a = 0; a < temple_id.Length; a++) 
		{
			if (temple_id [a] == id_cell)
				return true;
		}

		for (int a = 0; a < camp_id.Length; a++) 
		{
			if (camp_id [a] == id_cell)
				return true;
		}

		for (int a = 0; a < village_id.Length; a++) 
		{
			if (village_id [a] == id_cell)
				return true;
		}

		for (int a = 0; a < mine_id.Length; a++) 
		{
			if (mine_id [a] == id_cell)
				return true;
		}

		for (int a = 0; a < spaceship_id.Length; a++) 
		{
			if (spaceship_id [a] == id_cell)
				return true;
		}

		return false;
	}
}
