using UnityEngine; 
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.IO;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using MapNavKit;

/// <summary>
/// Members such as grid, CreateGrid, Path and Distance are used below but not declared here, so
/// they come from the MapNavSquare base class; OnGridChanged overrides one of its hooks.
/// </summary>
public class ScenarioManager : MapNavKit.MapNavSquare {

	/// <summary>
	/// Tiles per side of a cell. defineMap allocates size*size tile objects and passes size to
	/// CreateGrid, so the cell arrays must hold the same number of entries.
	/// </summary>
	private int size = Params.CELL_SIZE;
	public GameObject block_prefab,block_water_prefab,empty_block_prefab;
	public GameObject[] vegetation_forest1_prefabs,vegetation_forest2_prefabs,vegetation_forest3_prefabs,vegetation_forest4_prefabs,vegetation_desert_prefabs,vegetation_snow_prefabs,vegetation_dark_prefabs,mushroom_prefabs,plant_prefabs,flower_prefabs,decoration_forest_prefabs,decoration_desert_prefabs,decoration_snow_prefabs,decoration_dark_prefabs,rocks_forest_prefabs,rocks_desert_prefabs,rocks_snow_prefabs,rocks_dark_prefabs,animals_prefabs;
	/// <summary>
	/// Tile GameObjects named "Tile n", indexed exactly like the cell arrays and grid. i+1 and i-1
	/// are neighbours within one run of CELL_SIZE tiles, and i+CELL_SIZE and i-CELL_SIZE are the
	/// matching tiles in the next and previous run.
	/// </summary>
	public GameObject[] nodes;
	public Character character;
	public GameObject dest_point_signal,output_GO,letter_W_GO,letter_S_GO,letter_N_GO,letter_E_GO,birds,volcanic_rock,no_volcanic_rock;
	public Material tile_mat,tile_big_mat;
	List<int> vegetation_nodes = new List<int>();
	/// <summary>
	/// Sets where the character appears on the next load. 0 to 3 pick the exit whose direction code
	/// matches (0 left, 1 up, 2 right, 3 down). Values above 3 are a tile index used directly. 1000
	/// means the first exit built, and -1 keeps the node restored from prefs.
	/// </summary>
	public int entry_point = -1;
	public CombatManager combat_manager;
	public Transform enemies_parent,animals_parent;
	public Texture forest1_texture,forest2_texture,forest3_texture,forest4_texture,desert_texture,snow1_texture,snow2_texture,dark_texture;
	/// <summary>
	/// Prefab sets for the current biome. defineMap replaces these references with one of the
	/// public arrays, so the starting lengths no longer matter once a cell has loaded.
	/// </summary>
	GameObject[] vegetation_prefabs = new GameObject[5];
	GameObject[] decoration_prefabs = new GameObject[2];
	GameObject[] rocks_prefabs = new GameObject[3];
	public GameObject frog;
	public MonsterController enemy_target;
	public AnimalController animal_target;
	public LocationController location_target;
	public MainGUI Main_GUI;
	public PlantGUI Plant_GUI;
	public Material edit_mat;
	public Texture edit_white_texture,edit_blue_texture;

	public Cell cell;
	/// <summary>
	/// Index of the loaded cell in the world grid and of the tile the character stands on. Both are
	/// stored in AppPlayerPrefs so Start can restore them, and a cell id divided by
	/// Params.WORLD_SIZE gives the row that selects the biome.
	/// </summary>
	public int current_cell,current_node;
	/// <summary>
	/// b_up selects raising (true) or lowering for the shovel. b_change_cell blocks overlapping
	/// cell changes. b_cell_loading stays true from preloadCell until the character has been placed
	/// in the new cell.
	/// </summary>
	bool b_up = true,b_change_cell = false,b_cell_loading = false;
	public bool b_sail = false;
	public bool b_edit_mode,b_birds;
	GameObject mushroom,herb_plant;
	private bool b_structure_mode;
	private string structure_type;
	/// <summary>
	/// Tile indices currently highlighted for editing. clearEditNodes switches their highlights off
	/// and empties the list, so the show methods that call it start from a clean set.
	/// </summary>
	List<int> edit_id_nodes = new List<int>();
	/// <summary>
	/// Seconds since this cell was last saved. defineMap computes it and adds it to crop timers, so
	/// planted crops keep growing while the player is elsewhere.
	/// </summary>
	public int time_passed = 0;
	public Camera cam;
	/// <summary>
	/// Path markers in walking order. Each is named "Marker n" with n the grid index, and NextNode
	/// and stopCharacter get the index back by parsing that name.
	/// </summary>
	public List<GameObject> markers = new List<GameObject>();
	public GameObject pathMarkerFab;
	/// <summary>
	/// selectedNode is the tile the character occupies for game logic; altSelectedNode is the
	/// tapped target and the end point GeneratePath routes to.
	/// </summary>
	public MapNavNode selectedNode;
	public MapNavNode altSelectedNode;
	/// <summary>
	/// Time of the last press that was not over the UI; a release within 0.2 s of it counts as a
	/// tap in Update.
	/// </summary>
	float ini_time;
	/// <summary>
	/// Set when the tapped target is an interactable structure, so NextNode uses that structure
	/// instead of stepping onto it. checkInteractable returns false while the flag is set.
	/// </summary>
	bool dest_interactable;
	bool b_add_rock,b_add_tree,b_add_decoration,b_add_structure,b_add_water;
	List<MapNavNode> path;
	List<GameObject> markedObjects = new List<GameObject>();
	/// <summary>
	/// Grid nodes that paths must not enter. UpdateInvalidNodes rebuilds the list and
	/// OnNodeCostCallback reads it; Update briefly takes an interactable target out so a path can
	/// be computed toward it.
	/// </summary>
	List<MapNavNode> invalidNodes = new List<MapNavNode>();

	void Start () 
	{
		// On the first run the start position is fixed at cell 56, node 35 and stored. Later runs
		// parse both values back from prefs, so a stored value that is not a number makes
		// int.Parse throw.
		if (AppPlayerPrefs.getValue("first_init_scenario",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			AppPlayerPrefs.recordValue("current_cell","56",AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("current_node","35",AppPlayerPrefs.PARAM_TYPE.INT);
			current_cell = 56;
			current_node = 35;
			AppPlayerPrefs.recordValue("first_init_scenario","1",AppPlayerPrefs.PARAM_TYPE.INT);
		} else {
			current_cell = int.Parse(AppPlayerPrefs.getValue("current_cell",AppPlayerPrefs.PARAM_TYPE.INT));
			current_node = int.Parse(AppPlayerPrefs.getValue("current_node",AppPlayerPrefs.PARAM_TYPE.INT));
		}
		Debug.Log("current_cell "+current_cell);
		Debug.Log("current_node "+current_node);

		// The existence of Cell55.xml in persistent data marks that the initial cell files were
		// copied. When it is missing the initial files are copied, and init runs only after the
		// copy counter reaches zero.
		FileInfo theSourceFile = new FileInfo(Application.persistentDataPath+"/Cell55.xml");

		if (!theSourceFile.Exists)
		{
			DataActivity.getInstance().copyIniFiles();
			StartCoroutine(WaitCopyIniFiles());
		} else {
			init();
		}
	}

	/// <summary>
	/// Hides the destination signal and starts loading the saved cell. Start calls it directly or
	/// through WaitCopyIniFiles.
	/// </summary>
	void init () {
		dest_point_signal.SetActive(false);
		preloadCell(current_cell);
	}

	/// <summary>
	/// Polls once per frame until DataActivity reports no files left to copy, so preloadCell does
	/// not start before the copy counter reaches zero.
	/// </summary>
	IEnumerator WaitCopyIniFiles () {
		while (DataActivity.getInstance().num_files > 0) {
			yield return new WaitForEndOfFrame();
		}
		init();
	}

	/// <summary>
	/// Moves one cell to the right (id + 1). The move is refused until the map tutorial flag is
	/// set, and leaving cell 52 needs the magic staff selected. Leaving cell 57 while quest 58 is
	/// in phase 2 also opens the screenshot help.
	/// </summary>
	public void cellRight () {
		if (AppPlayerPrefs.getValue("map_tuto",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			MainActivity.getInstance().TypeTextMessage(Language.Get("not_ready_to_explore","Mun_dialog"),5,0);
		} else {
			if (current_cell == 52) {
				if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF) {
					MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass","Mun_dialog"),0,0);
				} else {
					MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass","Mun_dialog"),6,0);
					return;
				}
			} else if (current_cell == 57 && AppPlayerPrefs.getValue("current_quest_58",AppPlayerPrefs.PARAM_TYPE.INT) == "2") {
				MainActivity.getInstance().ScreenshotHelp_GUI.show();
			}
			// The outgoing cell is saved before current_cell changes, because SaveCellData writes
			// the cell object still loaded. ChangeWait sets b_change_cell in its first step, which
			// runs inside StartCoroutine, so a second tap in the same frame is ignored.
			if (!b_change_cell) {
				SaveCellData();
				current_cell += 1;
				StartCoroutine(ChangeWait());
				// Setting entry_point after the coroutine has started is still in time, because
				// ChangeWait reads it only after its 0.6 s fade wait. The value 0 puts the
				// character on the left exit of the new cell.
				entry_point = 0;
				if (AppPlayerPrefs.getValue("direction_tuto",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
					AppPlayerPrefs.recordValue("direction_tuto","1",AppPlayerPrefs.PARAM_TYPE.INT);
				}
			}
		}
	}

	/// <summary>
	/// Moves one cell to the left (id - 1) and enters through the right exit (entry 2). The move is
	/// refused until the stairs tutorial is done, and leaving cell 54 needs the magic staff.
	/// Leaving cell 58 is blocked while the saw is at level 1 and the shovel at level 0.
	/// </summary>
	public void cellLeft () {
		if (AppPlayerPrefs.getValue("stairs_tuto",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			MainActivity.getInstance().TypeTextMessage(Language.Get("not_ready_to_explore","Mun_dialog"),5,0);
		} else {
			if (current_cell == 54) {
				if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF) {
					MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass","Mun_dialog"),0,0);
				} else {
					MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass","Mun_dialog"),6,0);
					return;
				}
			}
			if (current_cell == 58 && AppPlayerPrefs.getValue("SHOVEL_LV",AppPlayerPrefs.PARAM_TYPE.INT) == "0" && AppPlayerPrefs.getValue("SAW_LV",AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
				MainActivity.getInstance().TypeTextMessage(Language.Get("craft_shovel","Mun_dialog"),0,0);
				return;
			}
			if (!b_change_cell) {
				SaveCellData();
				current_cell -= 1;
				StartCoroutine(ChangeWait());
				entry_point = 2;
			}
		}
	}

	/// <summary>
	/// Moves up one world row by subtracting Params.WORLD_SIZE and enters through the bottom exit
	/// (entry 3). No gates apply in this direction.
	/// </summary>
	public void cellUp () {
		if (!b_change_cell) {
			SaveCellData();
			current_cell -= Params.WORLD_SIZE;
			StartCoroutine(ChangeWait());
			entry_point = 3;
		}
	}

	/// <summary>
	/// Moves down one world row and enters through the top exit (entry 1). Leaving cell 41 requires
	/// the magic staff to be selected.
	/// </summary>
	public void cellDown () {
		if (current_cell == 41) {
			if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF) {
				MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass","Mun_dialog"),0,0);
			} else {
				MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass","Mun_dialog"),6,0);
				return;
			}
		}
		if (!b_change_cell) {
			SaveCellData();
			current_cell += Params.WORLD_SIZE;
			StartCoroutine(ChangeWait());
			entry_point = 1;
		}
	}

	/// <summary>
	/// Runs one cell change: fade out, stop the fight theme if it is playing, wait 0.6 s, load
	/// current_cell, wait for loading to finish, then stop the character and store the new cell id.
	/// b_change_cell is cleared only at the end, so further cell moves are ignored for the whole
	/// change.
	/// </summary>
	IEnumerator ChangeWait () {
		if (!b_change_cell) {
			b_change_cell = true;
			Visor3DActivity.getInstance().Fade();
			if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme)) {
				SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme,false);
			}
			yield return new WaitForSeconds(0.6f);
			MainActivity.getInstance().HideTutoArrow();
			preloadCell(current_cell);
			// preloadCell either loads at once or waits for a file copy. Both paths clear
			// b_cell_loading after placing the character, and that ends this loop.
			while (b_cell_loading) {
				yield return new WaitForEndOfFrame();
			}
			stopCharacter();
			AppPlayerPrefs.recordValue("current_cell",current_cell.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
			b_change_cell = false;
		}
	}

	/// <summary>
	/// Travels by boat to cell_dest, which defaults to 56.
	/// </summary>
	public void Sail (int cell_dest = 56) {
		StartCoroutine(SailWait(cell_dest));
	}

	/// <summary>
	/// Hides the character for 2 s, then changes cell with a fixed landing tile for each known
	/// port; for example 56 lands on tile 36 and 5 on tile 61. Any other destination keeps the
	/// previous entry_point. The character is shown again 1 s after the change starts, when the
	/// load may still be running.
	/// </summary>
	IEnumerator SailWait (int cell_dest) {
		b_sail = true;
		character.character_GO.SetActive(false);
		yield return new WaitForSeconds(2f);
		current_cell = cell_dest;
		if (cell_dest == 56) {
			entry_point = 36;
		} else if (cell_dest == 5) {
			entry_point = 61;
		} else if (cell_dest == 36) {
			entry_point = 19;
		} else if (cell_dest == 119) {
			entry_point = 44;
		} else if (cell_dest == 134) {
			entry_point = 26;
		}
		StartCoroutine(ChangeWait());
		yield return new WaitForSeconds(1f);
		character.character_GO.SetActive(true);
		b_sail = false;
	}

	/// <summary>
	/// Travels to cell_dest by teleporter. With b_death the teleport animation is skipped.
	/// </summary>
	public void Teleport (int cell_dest = 56,bool b_death = false) {
		StartCoroutine(TeleportWait(cell_dest,b_death));
	}

	/// <summary>
	/// Without b_death it waits 1 s and until the typed message ends, then shows the glow and the
	/// teleport animation for 1.5 s. Known destinations map to a fixed landing tile; any other id
	/// sets entry_point to 1000, so defineMap lands on the first exit it builds. The glow is turned
	/// off 3.5 s after the change starts.
	/// </summary>
	IEnumerator TeleportWait (int cell_dest,bool b_death = false) {
		if (!b_death) {
			yield return new WaitForSeconds(1f);
			while (MainActivity.getInstance().Main_GUI.b_typing_text) {
				yield return new WaitForEndOfFrame();
			}
			character.transporter_glow.SetActive(true);
			character.ChangeActionTo(Character.action.TELEPORTING);
			yield return new WaitForSeconds(1.5f);
		} 
		current_cell = cell_dest;
		if (cell_dest == 56) {
			entry_point = 36;
		} else if (cell_dest == 11) {
			entry_point = 36;
		} else if (cell_dest == 39) {
			entry_point = 8;
		} else if (cell_dest == 69) {
			entry_point = 21;
		} else if (cell_dest == 87) {
			entry_point = 20;
		} else if (cell_dest == 113) {
			entry_point = 25;
		} else {
			entry_point = 1000;
		}
		StartCoroutine(ChangeWait());
		yield return new WaitForSeconds(3.5f);
		character.transporter_glow.SetActive(false);
	}

	/// <summary>
	/// Loads cell id_cell into the scene. A saved file larger than 8800 bytes is loaded directly
	/// and the character placed one frame later. A missing or smaller file is first copied again
	/// from the initial data, and the cell loads when the copy ends.
	/// </summary>
	public void preloadCell (int id_cell) {

		// The character's box collider stays off for the whole load. waitForLoadCell or
		// waitForCopyOneCell turns it back on after moving the character to its tile.
		character.GetComponent<BoxCollider>().enabled = false;
		b_cell_loading = true;
		FileInfo theSourceFile = new FileInfo(Application.persistentDataPath+"/Cell"+id_cell+".xml");
		if (theSourceFile.Exists && theSourceFile.Length > 8800) {
			loadCell(id_cell);
			// current_node may already have been replaced in defineMap when the cell was entered
			// through an exit or a landing tile; otherwise it is still the node restored from
			// prefs.
			selectedNode = grid[current_node];
			StartCoroutine(waitForLoadCell());

		} else {
			Debug.Log("entramos a copiar "+id_cell);
			DataActivity.getInstance().copyOneCell(id_cell);
			StartCoroutine(waitForCopyOneCell(id_cell));
		}
	}

	/// <summary>
	/// Waits to the end of the frame, then moves the character onto selectedNode and ends the
	/// loading state.
	/// </summary>
	IEnumerator waitForLoadCell () {
		yield return new WaitForEndOfFrame();
		character.transform.position = selectedNode.position;
		b_cell_loading = false;
		character.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Waits until DataActivity has finished copying, plus one more frame, then loads the fresh
	/// cell and places the character the same way waitForLoadCell does.
	/// </summary>
	IEnumerator waitForCopyOneCell (int id_cell) {
		yield return new WaitForEndOfFrame();
		while (DataActivity.getInstance().copying_file) {
			yield return new WaitForEndOfFrame();			
		}
		yield return new WaitForEndOfFrame();
		loadCell(id_cell);
		selectedNode = grid[current_node];
		character.transform.position = selectedNode.position;
		b_cell_loading = false;
		character.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Rebuilds the scene for id_cell. It runs enableEditMode again if edit mode was active, clears
	/// the old objects and builds the tiles. It then spawns enemies when the cell allows them,
	/// resets the camera and updates the climate.
	/// </summary>
	public void loadCell (int id_cell) {
		if (b_edit_mode) {
			enableEditMode();
		}
		clearScenario(id_cell);
		defineMap (id_cell);
		if (cell.b_enemy) {
			setEnemies();
		}
		Visor3DActivity.getInstance().resetCamera();
		MainActivity.getInstance().climate.UpdateClimate();


		// The first visit to a cell calls increaseExpPercent(0.05f); the per-cell discovered flag
		// stops this from happening again.
		if (AppPlayerPrefs.getValue("cell_"+id_cell+"_discovered",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			Params.increaseExpPercent(0.05f);
			AppPlayerPrefs.recordValue("cell_"+id_cell+"_discovered","1",AppPlayerPrefs.PARAM_TYPE.INT);
		}
		MainActivity.getInstance().getTemperature();
		// In cell 69 a hint about ropes is typed when the hammer is at level 2, no rope is carried
		// and cell 81 has not been discovered.
		if (id_cell == 69 && AppPlayerPrefs.getValue("HAMMER_LV",AppPlayerPrefs.PARAM_TYPE.INT) == "2" && ItemsActivity.getInstance().getInventoryNumObject("ROPE") == 0 && AppPlayerPrefs.getValue("cell_81_discovered",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_ropes","Mun_dialog"),5,0);
		}
	}

	/// <summary>
	/// Builds the tile objects and scenery for id_cell from its saved Cell data, places the
	/// character according to entry_point and spawns random finds. The order matters: exits may
	/// move the character while tiles are created, CreateGrid needs the full nodes array, and
	/// getValidNode needs the grid.
	/// </summary>
	void defineMap (int id_cell) {
		// A new array is made for the new tiles. clearScenario queued the old tile objects for
		// destruction, but Unity destroys objects at the end of the frame, so they still exist
		// while these are created.
		nodes = new GameObject[size * size];
		vegetation_nodes.Clear();

		cell = DataActivity.getInstance().LoadCell(id_cell);

		// A cell with no exit in any of its four directions is treated as bad data. It is copied
		// again and defineMap returns before building anything, leaving waitForCopyOneCell to
		// reload it.
		if (cell.outputs[0] == -1 && cell.outputs[1] == -1 && cell.outputs[2] == -1 && cell.outputs[3] == -1) {
			DataActivity.getInstance().copyOneCell(id_cell);
			StartCoroutine(waitForCopyOneCell(id_cell));
			return;
		}

		// Current Unix seconds minus the saved last visit. Example: saved at 1000 and loaded at
		// 4600 gives time_passed 3600.
		time_passed = (int)((long)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds) - cell.last_time_visited);

		Debug.Log("ID_cell"+id_cell+"  Time from last "+Params.getTime(time_passed));
		// The world row chooses the biome: rows 0 and 1 are snow, rows 2-3, 4-5, 6-7 and 8-9 are
		// four forest sets, and rows 10-11 are desert. A row outside 0 to 11 matches no branch and
		// keeps the prefabs and textures of the previous cell.
		int row = id_cell / Params.WORLD_SIZE;
		edit_mat.mainTexture = edit_white_texture;

		// Nieve 
		if (row < 2) {
			vegetation_prefabs = vegetation_snow_prefabs;
			decoration_prefabs = decoration_snow_prefabs; 
			rocks_prefabs = rocks_snow_prefabs;
			if (row == 0) {
				tile_mat.mainTexture = snow1_texture;
				tile_big_mat.mainTexture = snow1_texture;
			} else {
				tile_mat.mainTexture = snow2_texture;
				tile_big_mat.mainTexture = snow2_texture;
			}
			mushroom = null;
			herb_plant = plant_prefabs[3];
			edit_mat.mainTexture = edit_blue_texture;
		// Bosque oscuro
		} else if (row == 2 || row == 3) {
			vegetation_prefabs = vegetation_forest2_prefabs;
			decoration_prefabs = decoration_forest_prefabs; 
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest2_texture;
			tile_big_mat.mainTexture = forest2_texture;
			mushroom = mushroom_prefabs[3];
			herb_plant = plant_prefabs[3];
		// Bosque verde
		} else if (row == 4 || row == 5) {
			vegetation_prefabs = vegetation_forest1_prefabs;
			decoration_prefabs = decoration_forest_prefabs; 
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest1_texture;
			tile_big_mat.mainTexture = forest1_texture;
			mushroom = mushroom_prefabs[0];
			herb_plant = plant_prefabs[2];
		// Bosque amarillo
		} else if ( row == 6 || row == 7) {
			vegetation_prefabs = vegetation_forest3_prefabs;
			decoration_prefabs = decoration_forest_prefabs; 
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest3_texture;
			tile_big_mat.mainTexture = forest3_texture;
			mushroom = mushroom_prefabs[2];
			herb_plant = plant_prefabs[1];
		// Bosque azul
		} else if (row == 8 || row == 9) {
			vegetation_prefabs = vegetation_forest4_prefabs;
			decoration_prefabs = decoration_forest_prefabs; 
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest4_texture;
			tile_big_mat.mainTexture = forest4_texture;
			mushroom = mushroom_prefabs[1];
			herb_plant = plant_prefabs[0];
		// Desierto
		} else if ( row == 10  || row == 11 ) {
			vegetation_prefabs = vegetation_desert_prefabs;
			decoration_prefabs = decoration_desert_prefabs; 
			rocks_prefabs = rocks_desert_prefabs;
			tile_mat.mainTexture = desert_texture;
			tile_big_mat.mainTexture = desert_texture;
			// rocks_prefabs refers to the same array as rocks_desert_prefabs, so writing element 0
			// changes the desert array itself. Cell 127 therefore sets it to the volcanic rock,
			// and every other desert cell sets it back.
			if ( current_cell == 127) {
				rocks_prefabs[0] = volcanic_rock;
			} else {
				rocks_prefabs[0] = no_volcanic_rock;
			}
			herb_plant = plant_prefabs[0];
			mushroom = null;
			herb_plant = null;
		}
		// Cueva
		if (id_cell == 52 || id_cell == 53 || id_cell == 54 || id_cell == 41 || (id_cell == 71 && AppPlayerPrefs.getValue("current_quest_82",AppPlayerPrefs.PARAM_TYPE.INT) != "0")) {
			// Cave cells 41, 52, 53 and 54, and cell 71 once quest 82 has started, override the
			// biome with the dark set and have no mushroom or herb.
			vegetation_prefabs = vegetation_dark_prefabs;
			decoration_prefabs = decoration_dark_prefabs; 
			rocks_prefabs = rocks_dark_prefabs;
			tile_mat.mainTexture = dark_texture;
			tile_big_mat.mainTexture = dark_texture;
			mushroom = null; 
			herb_plant = null;
		
		}


		// Scenario Structures

			// Spaceship
			if (cell.id == 56) {
				// Fixed landmarks are created per cell id under this transform, so clearScenario
				// removes them together with the tiles. enter_block_id on a LocationController is
				// the tile the character must stand on to use the landmark; Update sends taps on
				// the landmark to that tile. Mine cells also write their id into
				// Mine_GUI.current_mine.
				GameObject spaceship_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship"));
				spaceship_GO.transform.SetParent(transform);
				GameObject transporter_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Transporter"));
				transporter_GO.transform.SetParent(transform);
				GameObject radar_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Radar"));
				radar_GO.transform.SetParent(transform);
				QuestActivity.getInstance().CheckCondition("RADAR");
			// Mine
			} else if(cell.id == 10) {
				GameObject mine_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
				mine_GO.transform.SetParent(transform);
				mine_GO.transform.localPosition = new Vector3(-4.95f,0.2f,0f);
				mine_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
				mine_GO.GetComponent<LocationController>().enter_block_id = 4;
				MainActivity.getInstance().Mine_GUI.current_mine = 10;
			// Camp1
			} else if (cell.id == 15) {
				GameObject camp_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
				camp_GO.transform.SetParent(transform);
				camp_GO.transform.localPosition = new Vector3(-4f,1.92f,0f);
				camp_GO.transform.localEulerAngles = new Vector3(0f,90f,0f);
				camp_GO.GetComponent<LocationController>().enter_block_id = 20;
			// Mine
			} else if (cell.id == 26) {
				GameObject mine_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
				mine_GO.transform.SetParent(transform);
				mine_GO.transform.localPosition = new Vector3(0.08f,2.12f,4.95f);
				mine_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
				mine_GO.GetComponent<LocationController>().enter_block_id = 37;
				MainActivity.getInstance().Mine_GUI.current_mine = 26;
			// Moulin
			} else if (cell.id == 29) {
				GameObject windmill_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Windmill3"));
				windmill_GO.transform.SetParent(transform);
			// Camp3
			} else if (cell.id == 32) {
				GameObject camp_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
				camp_GO.transform.SetParent(transform);
				camp_GO.transform.localPosition = new Vector3(-2f,2.92f,0f);
				camp_GO.transform.localEulerAngles = new Vector3(0f,90f,0f);
				camp_GO.GetComponent<LocationController>().enter_block_id = 28;
			// Fragment1
			} else if (cell.id == 37) {
				GameObject objectiveFragment_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
				objectiveFragment_GO.transform.SetParent(transform);
				objectiveFragment_GO.transform.localPosition = new Vector3(-8.44f,1.08f,3.44f);
				objectiveFragment_GO.transform.localEulerAngles = new Vector3(0f,76f,0f);
				objectiveFragment_GO.GetComponent<LocationController>().enter_block_id = 7;
			// Fragment2
			} else if (cell.id == 53) {
				GameObject objectiveFragment_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
				objectiveFragment_GO.transform.SetParent(transform);
				objectiveFragment_GO.transform.localPosition = new Vector3(0.5f,0.05f,-8.59f);
				objectiveFragment_GO.GetComponent<LocationController>().enter_block_id = 24;
			} else if (cell.id == 58) {
				GameObject camp_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
				camp_GO.transform.SetParent(transform);
				// In cell 58 the merchant arrow is shown once quest 58 has reached phase 3, until
				// first_merchant is set.
				if (AppPlayerPrefs.getValue("first_merchant",AppPlayerPrefs.PARAM_TYPE.INT) == "0" && int.Parse(AppPlayerPrefs.getValue("current_quest_58",AppPlayerPrefs.PARAM_TYPE.INT)) >= 3) {
					MainActivity.getInstance().ShowTutoArrow(camp_GO.transform.position + new Vector3(0f,2f,0f));
				}
			// Town
			} else if (cell.id == 61) {
				GameObject camp_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
				camp_GO.transform.SetParent(transform);
				camp_GO.transform.localPosition = new Vector3(0f,0.92f,0f);
				camp_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
				camp_GO.GetComponent<LocationController>().enter_block_id = 36;
			// Small village CELL70
			} else if (cell.id == 70) {
				// The orb appears in cell 70 while quest 71 is past phase 0, the first portal is
				// not yet enabled and no sphere is carried.
				if (Int32.Parse(AppPlayerPrefs.getValue("current_quest_71_phase",AppPlayerPrefs.PARAM_TYPE.INT)) > 0  && AppPlayerPrefs.getValue("first_portal_enabled",AppPlayerPrefs.PARAM_TYPE.INT) == "0" && ItemsActivity.getInstance().getInventoryNumObject("SPHERE") == 0) {
					GameObject orb_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ORB"));
					orb_GO.transform.SetParent(transform);
				}
			// City CELL71
			} else if (cell.id == 71) {
				GameObject village_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_village"));
				village_GO.transform.SetParent(transform);
				if (AppPlayerPrefs.getValue("well_first_time",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
					MainActivity.getInstance().ShowTutoArrow(new Vector3(-4f,4.13f,-1.95f));
				}
			} else if (cell.id == 75) {
				GameObject mine_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
				mine_GO.transform.SetParent(transform);
				mine_GO.transform.localPosition = new Vector3(-4.2f,2.1f,-3f);
				mine_GO.transform.localEulerAngles = Vector3.zero;
				mine_GO.GetComponent<LocationController>().enter_block_id = 20;
				MainActivity.getInstance().Mine_GUI.current_mine = 75;
			// Moulin
			} else if (cell.id == 85) {
				GameObject windmill_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Windmill1"));
				windmill_GO.transform.SetParent(transform);
			} else if (cell.id == 87) {
				GameObject camp_hunter_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp_hunter"));
				camp_hunter_GO.transform.SetParent(transform);
			} else if (cell.id == 82) {
				GameObject camp_hunter_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp_miner"));
				camp_hunter_GO.transform.SetParent(transform);
				MainActivity.getInstance().Mine_GUI.current_mine = 82;
			} else if (cell.id == 89) {
				GameObject objectiveFragment_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
				objectiveFragment_GO.transform.SetParent(transform);
				objectiveFragment_GO.transform.localPosition = new Vector3(0.5f,0.05f,3.45f);
				objectiveFragment_GO.GetComponent<LocationController>().enter_block_id = 30;
			} else if (cell.id == 95) {
				GameObject fishers_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
				fishers_GO.transform.SetParent(transform);
				fishers_GO.transform.localPosition = new Vector3(-4f,0.92f,2f);
				fishers_GO.transform.localEulerAngles = new Vector3(0f,0f,0f);
				fishers_GO.GetComponent<LocationController>().enter_block_id = 21;
			} else if (cell.id == 112) {
				GameObject windmill_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Windmill2"));
				windmill_GO.transform.SetParent(transform);
			} else if (cell.id == 114) {
				GameObject hamlet_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_village_farmer"));
				hamlet_GO.transform.SetParent(transform);
			} else if (cell.id == 123) {
				GameObject temple_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple"));
				temple_GO.transform.SetParent(transform);
			} else if (cell.id == 125) {
				GameObject mine_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
				mine_GO.transform.SetParent(transform);
				mine_GO.transform.localPosition = new Vector3(4.08f,1.1f,5f);
				mine_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
				mine_GO.GetComponent<LocationController>().enter_block_id = 53;
				MainActivity.getInstance().Mine_GUI.current_mine = 125;
			} else if (cell.id == 130) {
				GameObject objectiveFragment_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
				objectiveFragment_GO.transform.SetParent(transform);
				objectiveFragment_GO.transform.localPosition = new Vector3(-0.4f,-1f,6.63f);
				objectiveFragment_GO.transform.localEulerAngles = new Vector3(0f,187f,0f);
				objectiveFragment_GO.GetComponent<LocationController>().enter_block_id = 47;
			} else if (cell.id == 139) {
				GameObject camp_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
				camp_GO.transform.SetParent(transform);
				camp_GO.transform.localPosition = new Vector3(0f,1.92f,2f);
				camp_GO.transform.localEulerAngles = new Vector3(0f,90f,0f);
				camp_GO.GetComponent<LocationController>().enter_block_id = 37;
			} else if (cell.id == 27) {
				GameObject temple_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple2"));
				temple_GO.transform.SetParent(transform);
			} else if (cell.id == 22) {
				GameObject temple_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple3"));
				temple_GO.transform.SetParent(transform);
			} else if (cell.id == 5) {
				GameObject village_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers"));
				village_GO.transform.SetParent(transform);
			} else if (cell.id == 119) {
				GameObject village_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers2"));
				village_GO.transform.SetParent(transform);
			} else if (cell.id == 36) {
				GameObject village_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers3"));
				village_GO.transform.SetParent(transform);
			} else if (cell.id == 134) {
				GameObject village_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers4"));
				village_GO.transform.SetParent(transform);
			} else if (cell.id == 127) {
				GameObject toy_volcano_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Volcano"));
				toy_volcano_GO.transform.SetParent(transform);
			} else if ((cell.id == 33) || (cell.id == 97)) {
				GameObject altar_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Altar"));
				altar_GO.transform.SetParent(transform);
				if (cell.id == 97) {
					altar_GO.transform.localPosition = new Vector3(-4.98f,11.5f,-4.31f);
					altar_GO.GetComponent<LocationController>().enter_block_id = 29;
				}
			} else if ((cell.id == 1) || (cell.id == 19) || (cell.id == 105) || (cell.id == 42) || (cell.id == 84) || (cell.id == 121) || (cell.id == 64)) {
				GameObject runes_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_runes"));
				runes_GO.transform.SetParent(transform);
				// Runes whose stored type is 1 switch to their updated look before being
				// positioned.
				if (AppPlayerPrefs.getValue("runes_"+cell.id+"_type",AppPlayerPrefs.PARAM_TYPE.INT) == "1") {
					runes_GO.GetComponent<LocationController>().UpdateRunes();
				}
				if (cell.id == 105) {
					runes_GO.transform.localPosition = new Vector3(1.64f,1.5f,1f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,-90f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 37;
				} else if (cell.id == 42) {
					runes_GO.transform.localPosition = new Vector3(-0.73f,1.5f,3.5f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 29;
				} else if (cell.id == 84) {
					runes_GO.transform.localPosition = new Vector3(5.73f,2.42f,-7.16f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 48;
				} else if (cell.id == 121) {
					runes_GO.transform.localPosition = new Vector3(-1f,3.46f,1.22f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 28;
				} else if (cell.id == 1) {
					runes_GO.transform.localPosition = new Vector3(1f,-0.5f,0.44f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,0f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 37;
				}  else if (cell.id == 19) {
					runes_GO.transform.localPosition = new Vector3(1.41f,2.42f,-3.28f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 35;
				} else if (cell.id == 64) {
					runes_GO.transform.localPosition = new Vector3(3.12f,1.5f,5.58f);
					runes_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
					runes_GO.GetComponent<LocationController>().enter_block_id = 54;
				}
			}
		// Blocks Setup
		for (int i=0; i < cell.h.Length; i++) {
			// One tile object per index. A hole (h -1) or a bridge tile on dry ground gets an
			// empty block, water gets a water block at its water level, and other tiles get a
			// solid block with its height tile.
			GameObject temp_block = null;
			if (cell.h[i] != -1 ) {
				if (!cell.isWaterBlock(i)) {
					// Structures 9 to 16 are bridges. Off water they span a hole, so an empty
					// block is used instead of a solid tile.
					if (cell.structure[i] >= 9 && cell.structure[i] <= 16) {
						temp_block = GameObject.Instantiate(empty_block_prefab);
						temp_block.transform.SetParent(transform);
						// The block goes to x = (i / SIZE) * 2 - SIZE, z = (i % SIZE) * 2 - SIZE,
						// y = h. Example with SIZE 8 and i 19: x = 2*2 - 8 = -4 and z = 3*2 - 8 =
						// -2.
						temp_block.transform.position = new Vector3((i/cell.SIZE)*2 - cell.SIZE,cell.h[i],(i%cell.SIZE)*2 - cell.SIZE);
						temp_block.GetComponent<BlockController>().id = i;
					} else {
						temp_block = GameObject.Instantiate(block_prefab);
						temp_block.transform.SetParent(transform);
						temp_block.transform.position = new Vector3((i/cell.SIZE)*2 - cell.SIZE,cell.h[i],(i%cell.SIZE)*2 - cell.SIZE);
						temp_block.GetComponent<BlockController>().id = i;
						temp_block.GetComponent<BlockController>().setHeightTile();
					}
				} else {
					temp_block = GameObject.Instantiate(block_water_prefab);
					temp_block.transform.SetParent(transform);
					// Water blocks sit 0.2 below water_level. After a bridge has been built, h on
					// a water tile differs from its water level.
					temp_block.transform.position = new Vector3((i/cell.SIZE)*2 - cell.SIZE,cell.water_level[i]-0.2f,(i%cell.SIZE)*2 - cell.SIZE);
					temp_block.GetComponent<BlockController>().id = i;
				}
			} else {
				temp_block = GameObject.Instantiate(empty_block_prefab);
				temp_block.transform.SetParent(transform);
				temp_block.transform.position = new Vector3((i/cell.SIZE)*2 - cell.SIZE,cell.h[i],(i%cell.SIZE)*2 - cell.SIZE);
				temp_block.GetComponent<BlockController>().id = i;
			}
			if (cell.structure[i] != -1) {
				temp_block.GetComponent<BlockController>().enableStructure(cell.structure[i]);
				// A bridge over water is lifted by h - water_level + 0.2 so its deck sits at the
				// stored height h. Example: h 2 and water level 1 put the block at 0.8 and raise
				// the deck by 1.2 to 2.0.
				if (cell.isWaterBlock(i) && cell.structure[i] > 8 && cell.structure[i] < 17) {
					Debug.Log("Height "+cell.h[i]+" Water level "+cell.water_level[i]);
					temp_block.GetComponent<BlockController>().new_structure.transform.localPosition += new Vector3(0f,cell.h[i]-cell.water_level[i]+0.2f,0f);
				}
			}
			// Decorations go only on dry tiles that exist. Their rotation is not stored, so each
			// load gives them a new random quarter turn.
			if (cell.decoration[i] != -1 && cell.h[i] != -1 && !cell.isWaterBlock(i)) {
				GameObject new_deco_GO = GameObject.Instantiate(decoration_prefabs[cell.decoration[i]]);
				new_deco_GO.transform.SetParent(temp_block.transform);
				new_deco_GO.transform.localPosition = Vector3.zero;
				new_deco_GO.transform.Rotate(new Vector3(0f,UnityEngine.Random.Range(0,4)*90,0f));
			}
			// harvest -1 means untilled, 0 means tilled and empty, and above 0 means a planted
			// crop. Planted crops get the time spent away added to their timer; 100 s grown plus
			// 3600 s away gives 3700 s.
			if (cell.harvest[i] != -1 && cell.h[i] != -1 && !cell.isWaterBlock(i)) {
				if (cell.harvest[i] != 0) {
					cell.harvest_time[i]+=time_passed;
					temp_block.GetComponent<BlockController>().enableHarvest(cell.harvest[i],cell.harvest_time[i]);
				}
				// A tilled tile on dry ground shows the cultivated soil whether or not it has been
				// planted.
				temp_block.GetComponent<BlockController>().enableCultivate();
			}
			// Vegetation placing
			SetVegetation(temp_block.transform,i);
			// Rock placing
			SetRocks(temp_block.transform,i);
			// Output exit to label
			if (cell.checkOutput(i)) {
				// instanciar el output
				GameObject new_output_GO = GameObject.Instantiate(output_GO);
				// An exit tile gets an arrow object 0.25 above its block and a compass letter
				// beside it.
				new_output_GO.transform.SetParent(temp_block.transform);
				new_output_GO.transform.localPosition = new Vector3(0f,0.25f,0f);

				int O_dir;
				O_dir = cell.getOutPutDirection(i);
				// Direction codes 0 to 3 name the exit left, up, right or down. Each code sets the
				// arrow's rotation, shifts the arrow one unit toward that edge and adds the letter
				// W, N, E or S.
				if (O_dir == 0) {
					new_output_GO.name = "left";
					new_output_GO.transform.localEulerAngles = new Vector3(90f,0f,0);
					new_output_GO.transform.position -= transform.right;
					GameObject new_letter_GO = GameObject.Instantiate(letter_W_GO);
					new_letter_GO.transform.SetParent(temp_block.transform);
					new_letter_GO.transform.localPosition = new Vector3(-1f,0.65f,0f);
				} else if (O_dir == 1) {
					new_output_GO.name = "up";
					new_output_GO.transform.localEulerAngles = new Vector3(90f,90f,0);
					new_output_GO.transform.position += transform.forward;
					GameObject new_letter_GO = GameObject.Instantiate(letter_N_GO);
					new_letter_GO.transform.SetParent(temp_block.transform);
					new_letter_GO.transform.localPosition = new Vector3(0f,0.65f,1f);
				} else if (O_dir == 2) {
					new_output_GO.name = "right";
					new_output_GO.transform.localEulerAngles = new Vector3(90f,180f,0);
					new_output_GO.transform.position += transform.right;
					GameObject new_letter_GO = GameObject.Instantiate(letter_E_GO);
					new_letter_GO.transform.SetParent(temp_block.transform);
					new_letter_GO.transform.localPosition = new Vector3(1f,0.65f,0f);
				} else {
					new_output_GO.name = "down";
					new_output_GO.transform.localEulerAngles = new Vector3(90f,-90f,0);
					new_output_GO.transform.position -= transform.forward;
					GameObject new_letter_GO = GameObject.Instantiate(letter_S_GO);
					new_letter_GO.transform.SetParent(temp_block.transform);
					new_letter_GO.transform.localPosition = new Vector3(0f,0.65f,-1f);
				}
				// ExitController receives the direction name and the tile index of this exit.
				new_output_GO.GetComponent<ExitController>().direction = new_output_GO.name;
				new_output_GO.GetComponent<ExitController>().cell_id = i;
				// When the cell is entered from a neighbour, the exit with the same direction code
				// as entry_point becomes the character's tile, and that tile is stored as
				// current_node.
				if (entry_point == O_dir && entry_point < 4) {
					character.transform.position = temp_block.transform.position;
					selectedNode = grid[i];
					current_node = i;
					AppPlayerPrefs.recordValue("current_node",current_node.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
				}
				// With entry 1000 the first exit built wins: entry_point becomes its direction
				// code, so no later exit matches 1000 again.
				if (entry_point == 1000 && cell.checkOutput(i)) {
					entry_point = cell.getOutPutDirection(i);
					character.transform.position = temp_block.transform.position;
					selectedNode = grid[i];
					current_node = i;
					AppPlayerPrefs.recordValue("current_node",current_node.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
				}
			}
			nodes[i] = temp_block;
			if (temp_block != null) {
				temp_block.name = "Tile "+i;
			} else  {
				nodes[i] = null;
			}
		}
		// End of Block for
		CreateGrid (nodes, size);
		// CreateGrid has just built the navigation grid from nodes. Grid nodes of water tiles are
		// then moved to height h, so paths over a bridge use the deck height and not the height of
		// the water block.
		for(int i = 0; i < nodes.Length; i++) {
			if (cell.isWaterBlock(i)) {
				grid[i].localPosition = new Vector3(grid[i].localPosition.x,cell.h[i],grid[i].localPosition.z);
			}
		}
		// Waterfalls need the whole cell built first. Animals are placed one frame later by
		// WaitForSetAnimals.
		SetWaterfalls();
		StartCoroutine(WaitForSetAnimals());
		// Random finds are skipped in inhabited cells. A mushroom needs the biome to have one, and
		// then either a random 0..water roll above 0.3 together with a 1 in 4 chance, or rain
		// together with a 1 in 2 chance.
		if (!MainActivity.getInstance().Map_GUI.isHabited(current_cell)) {
			if ((UnityEngine.Random.Range(0f,cell.water) > 0.3f && mushroom != null && UnityEngine.Random.Range(0,4) == 0) || (MainActivity.getInstance().climate.b_rain && UnityEngine.Random.Range(0,2) == 0 && mushroom != null)) {
				MapNavNode node_temp = getValidNode();
				if (node_temp != null) {
					GameObject new_mushroom_GO = GameObject.Instantiate(mushroom);
					new_mushroom_GO.transform.SetParent(nodes[node_temp.idx].transform);
					new_mushroom_GO.transform.localPosition = Vector3.zero;
					new_mushroom_GO.transform.Rotate(new Vector3(0f,UnityEngine.Random.Range(0,4)*90,0f));
					new_mushroom_GO.name = "Mushroom";
				}
			}
			// A herb needs a 0..lushness roll above 0.3, a herb for the biome and a 1 in 3 chance.
			// When that test fails, a flower is tried instead with a 1 in 5 chance.
			if (UnityEngine.Random.Range(0f,cell.lushness) > 0.3f && herb_plant != null && UnityEngine.Random.Range(0,3) == 0) {
				MapNavNode node_temp = getValidNode();
				if (node_temp != null) {
					GameObject new_plant_GO = GameObject.Instantiate(herb_plant);
					new_plant_GO.transform.SetParent(nodes[node_temp.idx].transform);
					new_plant_GO.transform.localPosition = Vector3.zero;
					new_plant_GO.transform.Rotate(new Vector3(0f,UnityEngine.Random.Range(0,4)*90,0f));
					new_plant_GO.name = "Herb";
				}
			} else {
				if (UnityEngine.Random.Range(0,5) == 0) {
					MapNavNode node_temp = getValidNode();
					if (node_temp != null) {
						GameObject new_flower_GO = GameObject.Instantiate(flower_prefabs[UnityEngine.Random.Range(0,flower_prefabs.Length)]);
						new_flower_GO.transform.SetParent(nodes[node_temp.idx].transform);
						new_flower_GO.transform.localPosition = Vector3.zero;
						new_flower_GO.name = "Flower";
					}
				}
			}
			// Cells 50, 77 and 43 may get a frog, with a 1 in 3 chance.
			if (current_cell == 50 || current_cell == 77 || current_cell == 43) {				
				if (UnityEngine.Random.Range(0,3) == 0) {
					MapNavNode node_temp = getValidNode();
					if (node_temp != null) {
						GameObject new_frog_GO = GameObject.Instantiate(frog);
						new_frog_GO.transform.SetParent(nodes[node_temp.idx].transform);
						new_frog_GO.transform.localPosition = Vector3.zero;
						new_frog_GO.name = "Frog";
					}
				}
			}
		}
		// Entry codes 0 to 3 make the exit tile listed in cell.outputs the logical node. Larger
		// values are tile indices, so the character is moved there directly and the node stored;
		// Sail to 56 sets entry 36 and lands on tile 36.
		if (entry_point >= 0 && entry_point <= 3) {
			selectedNode = grid[cell.outputs[entry_point]];
		} else if (entry_point > 3) {
			character.transform.position = nodes[entry_point].transform.position;
			selectedNode = grid[entry_point];
			current_node = entry_point;
			AppPlayerPrefs.recordValue("current_node",current_node.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
		}
		MainActivity.getInstance().UpdateNightAfraid();
		QuestActivity.getInstance().CheckQuest(current_cell,true,false);
		QuestActivity.getInstance().CheckLocationCondition();
		QuestActivity.getInstance().checkQuestEnemies();
	}

	/// <summary>
	/// True when id_node is one of the cell's exit tiles listed in outputs.
	/// </summary>
	public bool isOutput (int id_node) {
		for (int i=0; i < cell.outputs.Length; i++) {
			if (id_node == cell.outputs[i]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Calls getValidNode up to 101 times, each call sampling up to 10 random tiles. It returns 0
	/// when nothing qualifies, so callers get tile 0 instead of an error.
	/// </summary>
	public int getRandomNodeId () {
		MapNavNode node_temp = getValidNode();
		int num_attempts = 0;
		while (node_temp == null && num_attempts < 100) {
			node_temp = getValidNode();
			num_attempts++;
		}
		if (node_temp == null) {
			return 0;
		} else {
			return node_temp.idx;
		}
	}

	/// <summary>
	/// rocks[id] packs prefab and rotation: value / 4 picks the prefab and value % 4 the number of
	/// quarter turns. Example: 6 gives prefab 1 turned 180 degrees. -1 means no rock.
	/// </summary>
	public void SetRocks (Transform node,int id) {
		// starting block
		if (cell.rocks[id] != -1 ) {
			GameObject new_rocks_GO = GameObject.Instantiate(rocks_prefabs[cell.rocks[id]/4]);
			new_rocks_GO.transform.SetParent(node);
			new_rocks_GO.transform.localPosition = Vector3.zero;
			new_rocks_GO.transform.Rotate(new Vector3(0f,(cell.rocks[id]%4)*90,0f));
			new_rocks_GO.name = "Rocks";
		}
	}

	/// <summary>
	/// Counts structures of one type in the cell. Fences are counted by side: a fence value such as
	/// 10101 has one digit per side after the leading 1, so it counts as 2.
	/// </summary>
	public int getNumStructures (Params.Structure structure) {
		int num_structures = 0;
		for (int i=0; i < cell.structure.Length; i++) {
			if (Params.getStructureType(cell.structure[i]) == structure) {
				if (structure == Params.Structure.FENCE) {
					string temp = cell.structure[i].ToString();
					if (temp[1] == '1') num_structures++;
					if (temp[2] == '1') num_structures++;
					if (temp[3] == '1') num_structures++;
					if (temp[4] == '1') num_structures++;
				} else {
					num_structures++;
				}
			}
		}
		return num_structures;
	}

	/// <summary>
	/// Counts tilled tiles, planted or empty, that is harvest values of 0 and above.
	/// </summary>
	public int getNumFields () {
		int num = 0;
		for (int i=0; i < cell.harvest.Length; i++) {
			if (cell.harvest[i] > -1) {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Values below 12 are trees packed like rocks (value / 4 picks the prefab, value % 4 the
	/// quarter turns). Values of 12 and above select the flower prefab at value - 12, with no
	/// rotation. b_anim grows the new object from half size to full size in 0.6 s.
	/// </summary>
	public void SetVegetation (Transform node,int id, bool b_anim = false) {
		// starting block
		if (cell.vegetation[id] != -1 ) {
			GameObject new_vegetation_GO;
			// pinos y rocas...
			if (cell.vegetation[id] < 12) {
				new_vegetation_GO = GameObject.Instantiate(vegetation_prefabs[cell.vegetation[id]/4]);
				new_vegetation_GO.transform.SetParent(node);
				new_vegetation_GO.transform.localPosition = Vector3.zero;
				new_vegetation_GO.transform.Rotate(new Vector3(0f,(cell.vegetation[id]%4)*90,0f));
				new_vegetation_GO.name = "Vegetation";
			// flores
			} else {
				new_vegetation_GO = GameObject.Instantiate(vegetation_prefabs[cell.vegetation[id]-12]);
				new_vegetation_GO.transform.SetParent(node);
				new_vegetation_GO.transform.localPosition = Vector3.zero;
				new_vegetation_GO.name = "Flower";
			}
			if (b_anim) {
				new_vegetation_GO.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				LeanTween.scale(new_vegetation_GO,new Vector3(1,1,1),0.6f).setEase( LeanTweenType.easeSpring);
			}
		}

	}

	/// <summary>
	/// Waits one frame so the grid and tiles exist, then decides on birds, may drop a feather, and
	/// spawns this cell's animals.
	/// </summary>
	IEnumerator WaitForSetAnimals () {
		yield return new WaitForEndOfFrame();
		List<Animal> animals = new List<Animal>();
		animals = AnimalActivity.getInstance().getAnimals(cell.id);
		int row = (current_cell / Params.WORLD_SIZE);
		// Birds appear with a 1 in 5 chance in daytime without rain, in rows 2 to 8. With birds
		// there is a further 1 in 3 chance of a feather on a free tile.
		if (UnityEngine.Random.Range(0,5) == 0 && MainActivity.getInstance().climate.b_day && !MainActivity.getInstance().climate.b_rain && row > 1 && row < 9) {
			b_birds = true;
			if (UnityEngine.Random.Range(0,3) == 0) {
				MapNavNode node_temp = getValidNode();
				if (node_temp != null) {
					GameObject new_feather_GO = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Feather"));
					new_feather_GO.transform.SetParent(nodes[node_temp.idx].transform);
					new_feather_GO.transform.localPosition = new Vector3(0f,0.65f,0f);
					new_feather_GO.transform.Rotate(new Vector3(0f,0f,0f));
					new_feather_GO.name = "Feather";
				}
			}
		} else {
			b_birds = false;
		}
		birds.SetActive(b_birds);
		// Each animal goes back to its stored tile. An animal with no stored tile gets a random
		// free tile, which is written back to it so the next visit reuses that tile.
		for (int i = 0; i < animals.Count; i++) {
			GameObject new_animal_GO = GameObject.Instantiate(animals_prefabs[(int)animals[i].type]);
			new_animal_GO.transform.SetParent(animals_parent);
			int temp_id = animals[i].last_block;
			// If the animal has no last place generate a random place
			if (temp_id == -1) {
				// Up to 11 getValidNode calls are made before this animal is given up.
				MapNavNode node_temp = getValidNode();
				for (int j = 0; j < 10 && node_temp == null; j++) {
					node_temp = getValidNode();
				}
				// With no free node found the animal stays out of this visit.
				if (node_temp == null) {
					Destroy(new_animal_GO);
					continue;
				}
				temp_id = node_temp.idx;
			}
			animals[i].last_block = temp_id;
			// The tile's world position is used as the local position under animals_parent, so the
			// two agree only while that parent has no offset.
			new_animal_GO.transform.localPosition = nodes[temp_id].transform.position;
			new_animal_GO.GetComponent<AnimalController>().current_block_id = temp_id;
			new_animal_GO.GetComponent<AnimalController>().animal_ref = animals[i];
		}
	}

	/// <summary>
	/// Shows waterfall faces on water tiles where water would spill: on a side facing a hole (h -1)
	/// or a lower water tile. waterfall1 faces i-1, waterfall3 faces i+1, waterfall4 faces
	/// i-CELL_SIZE and waterfall2 faces i+CELL_SIZE.
	/// </summary>
	public void SetWaterfalls () {
		for (int i=0; i < cell.h.Length; i++) {
			if (cell.isWaterBlock(i)) {
				// The modulo tests stop i-1 and i+1 from wrapping into the neighbouring run of
				// tiles; the division tests do the same for the first and last runs.
				if (i%Params.CELL_SIZE != 0) {
					if ((i-1 > 0 && cell.h[i-1] == -1) || (cell.isWaterBlock(i-1) && cell.isWaterBlock(i) && cell.water_level[i-1] < cell.water_level[i])) {
						nodes[i].GetComponent<BlockController>().waterfall1.SetActive(true);
					}
				}
				if ((i+1)%Params.CELL_SIZE != 0) {
					if ((i+1 < Params.CELL_SIZE*Params.CELL_SIZE && cell.h[i+1] == -1) || (cell.isWaterBlock(i+1) && cell.isWaterBlock(i) && cell.water_level[i+1] < cell.water_level[i])) {
						nodes[i].GetComponent<BlockController>().waterfall3.SetActive(true);
					}
				}
				if (i/Params.CELL_SIZE != 0) {
					if ((i-Params.CELL_SIZE > 0 && cell.h[i-Params.CELL_SIZE] == -1) || (cell.isWaterBlock(i-Params.CELL_SIZE) && cell.isWaterBlock(i) && cell.water_level[i-Params.CELL_SIZE] < cell.water_level[i])) {
						nodes[i].GetComponent<BlockController>().waterfall4.SetActive(true);
					}
				} 
				if (i/Params.CELL_SIZE != Params.CELL_SIZE-1) {
					
					if ((i+Params.CELL_SIZE < Params.CELL_SIZE*Params.CELL_SIZE && cell.h[i+Params.CELL_SIZE] == -1) || (cell.isWaterBlock(i+Params.CELL_SIZE) && cell.isWaterBlock(i) && cell.water_level[i+Params.CELL_SIZE] < cell.water_level[i])) {
						nodes[i].GetComponent<BlockController>().waterfall2.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns up to three enemies unless the cell is safe. The region follows the world row as the
	/// biome does, and rows outside 0 to 11 keep FOREST. Cell 57 gets no enemies until quest 58
	/// reaches phase 4.
	/// </summary>
	public void setEnemies () {
		if (!(MonsterActivity.getInstance().checkSafeCell(current_cell))) {
			if (current_cell == 57 && Int32.Parse(AppPlayerPrefs.getValue("current_quest_58",AppPlayerPrefs.PARAM_TYPE.INT)) < 4) {
				return;
			}
			Params.region temp_region = Params.region.FOREST;
			int row = cell.id / Params.WORLD_SIZE;
			if (row == 0) {
				temp_region = Params.region.ICE;
			} else if (row == 1) {
				temp_region = Params.region.SNOW_MOUNTAIN;
			} else if (row == 2 || row == 3) {
				temp_region = Params.region.DARK_FOREST;
			} else if (row == 4 || row == 5) {
				temp_region = Params.region.FOREST;
			}else if ( row == 6 || row == 7) {
				temp_region = Params.region.YELLOW_FOREST;
			} else if (row == 8 || row == 9) {
				temp_region = Params.region.PLAINS;
			} else if ( row == 10  || row == 11 ) {
				temp_region = Params.region.DESERT;
			}

			MapNavNode node_temp = getValidNode();
			List<int> idx_temp = new List<int>();
			// First enemy is obligatory in normal cells
			if (node_temp != null || (current_cell == 37 && AppPlayerPrefs.getValue("boss3_defeat",AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 89 && AppPlayerPrefs.getValue("boss1_defeat",AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 130 && AppPlayerPrefs.getValue("boss2_defeat",AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 53 && AppPlayerPrefs.getValue("boss4_defeat",AppPlayerPrefs.PARAM_TYPE.INT) == "0")) {
				// A boss cell whose boss is not defeated gets its enemy even with no free tile,
				// placed on tile 36 as a fallback. Enemies stand 0.1 above the tile top.
				if (node_temp == null) {
					node_temp = grid[36];
				}
				idx_temp.Add(node_temp.idx);
				combat_manager.setEnemies(temp_region,node_temp.position+new Vector3(0f,0.1f,0f),node_temp.idx);
			}
			// Second enemy for avoiding extreme easiness
			int max_lv_check = ItemsActivity.getInstance().getStatusParam("LEVEL");
			// A second enemy needs level 10 or higher and a 1 in 2 chance; a third needs level 20
			// and another 1 in 2 chance. Boss cells get neither, and a tile that already holds an
			// enemy is skipped.
			if (max_lv_check >= 10 && UnityEngine.Random.Range(0,2) == 0 && current_cell != 37 && current_cell != 89 && current_cell != 130 && current_cell != 53) {
				node_temp = getValidNode();
				if (node_temp != null && !idx_temp.Contains(node_temp.idx)) {
					idx_temp.Add(node_temp.idx);
					combat_manager.setEnemies(temp_region,node_temp.position+new Vector3(0f,0.1f,0f),node_temp.idx);
				}
			}
			// Third enemy for avoiding extreme easiness
			if (max_lv_check >= 20 && UnityEngine.Random.Range(0,2) == 0 && current_cell != 37 && current_cell != 89 && current_cell != 130 && current_cell != 53) {
				node_temp = getValidNode();
				if (node_temp != null && !idx_temp.Contains(node_temp.idx)) {
					combat_manager.setEnemies(temp_region,node_temp.position+new Vector3(0f,0.1f,0f),node_temp.idx);
				}
			}
		}
	}

	/// <summary>
	/// Samples up to 10 random grid nodes and returns the first that has ground and no vegetation,
	/// rock, structure or water, is not an exit and is not the character's tile. It returns null
	/// after 10 misses. Harvest and decoration are not part of the test.
	/// </summary>
	public MapNavNode getValidNode () {
		bool b_valid = false;
		MapNavNode node_temp = null;
		for (int i = 10; !b_valid && i > 0; i--) {
			node_temp = grid[UnityEngine.Random.Range(0,grid.Length)];
			if (node_temp.h != -1 && cell.vegetation[node_temp.idx] == -1 && cell.rocks[node_temp.idx] == -1 && cell.structure[node_temp.idx] == -1 && cell.water_level[node_temp.idx] == -1 && !cell.checkOutput(node_temp.idx) && node_temp.idx != current_node) {
				b_valid = true;
				return node_temp;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes everything built for the previous cell except the child named Dest_point, along with
	/// all enemies and the animals not following the character. Following animals stay and save
	/// their position for next_id_cell. The destruction itself completes at the end of the frame.
	/// </summary>
	void clearScenario (int next_id_cell) {
		foreach (Transform child in transform) {
			if (child.name != "Dest_point") {
				Destroy(child.gameObject);
			}
		}
		foreach (Transform child in combat_manager.enemies_parent) {
			Destroy(child.gameObject);
		}
		foreach (Transform child in animals_parent) {
			if (child.GetComponent<AnimalController>()) {
				if (child.GetComponent<AnimalController>().animal_action != AnimalController.action.FOLLOW) {
					Destroy(child.gameObject);
				} else {
					child.GetComponent<AnimalController>().SavePosition(next_id_cell);
				}
			} else {
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Starts collecting a ripe crop on next_node_id: the character stops walking, turns to the
	/// tile and plays PICKUP, and WaitEndGetHarvest adds the items. Returns true so the caller
	/// stops further movement.
	/// </summary>
	public bool checkHarvest (int next_node_id) {
		if (cell.harvest[next_node_id] > 0 && nodes[next_node_id].GetComponent<BlockController>().b_harvest_ready ) {
			stopCharacter();
			character.transform.LookAt(nodes[next_node_id].transform);
			character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
			character.ChangeActionTo(Character.action.PICKUP);
			StartCoroutine(WaitEndGetHarvest(next_node_id));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Structures 17 to 22 are used instead of walked onto. While dest_interactable is already set
	/// this returns false.
	/// </summary>
	public bool checkInteractable (int idx) {
		if (!dest_interactable) {
			if (cell.structure[idx] == 17 || cell.structure[idx] == 18 || cell.structure[idx] == 19 || cell.structure[idx] == 20 || cell.structure[idx] == 21 || cell.structure[idx] == 22) {
				return true;
			}
		}
		return false;
	}



	/// <summary>
	/// After 1 s, grows one tree on the character's tile, or types a message if the tile already
	/// has vegetation or is not valid ground.
	/// </summary>
	public void GrownOneVegetation() {
		StartCoroutine(WaitforGrownOne());
	}

	IEnumerator WaitforGrownOne () {
		yield return new WaitForSeconds(1f);
		if (cell.vegetation[selectedNode.idx] == -1 && checkForValidBlock(selectedNode.idx)) {
			// Range(0, 12) gives 0 to 11, so only tree values are chosen, never a flower.
			cell.vegetation[selectedNode.idx] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx].transform,selectedNode.idx,true);
			SaveCellData();
		} else {
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_grown","Mun_dialog"),0,0);
		}
	}

	/// <summary>
	/// Grows trees on the character's tile and on each of its four neighbours that is free, valid
	/// and at most one level lower than the character's tile, then saves once.
	/// </summary>
	public void GrownVegetation() {
		if (cell.vegetation[selectedNode.idx] == -1 && checkForValidBlock(selectedNode.idx)) {
			cell.vegetation[selectedNode.idx] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx].transform,selectedNode.idx,true);
		}
		// h[sel] - h[n] <= 1 accepts any higher neighbour and one at most a level lower. The %
		// tests keep i+1 and i-1 inside the same run of tiles.
		if ((selectedNode.idx+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx+1] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx+1] <= 1 && checkForValidBlock(selectedNode.idx+1) ) {
			cell.vegetation[selectedNode.idx+1] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx+1].transform,selectedNode.idx+1,true);
		}
		if ((selectedNode.idx-1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx-1] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx-1] <= 1 && checkForValidBlock(selectedNode.idx-1) ) {
			cell.vegetation[selectedNode.idx-1] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx-1].transform,selectedNode.idx-1,true);
		}

		if ((selectedNode.idx+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.vegetation[selectedNode.idx+Params.CELL_SIZE] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx+Params.CELL_SIZE] <= 1 && checkForValidBlock(selectedNode.idx+Params.CELL_SIZE) ) {
			cell.vegetation[selectedNode.idx+Params.CELL_SIZE] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx+Params.CELL_SIZE].transform,selectedNode.idx+Params.CELL_SIZE,true);
		}
		if ((selectedNode.idx-Params.CELL_SIZE) >= 0 && cell.vegetation[selectedNode.idx-Params.CELL_SIZE] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx-Params.CELL_SIZE] <= 1 && checkForValidBlock(selectedNode.idx-Params.CELL_SIZE) ) {
			cell.vegetation[selectedNode.idx-Params.CELL_SIZE] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx-Params.CELL_SIZE].transform,selectedNode.idx-Params.CELL_SIZE,true);
		}
		SaveCellData();
	}

	/// <summary>
	/// Runs when the pickaxe hits a rock. It keeps only the target highlighted and waits for the
	/// CHOP animation to end, then shrinks the rock by one prefab step and grants stone, with a
	/// rare bonus material.
	/// </summary>
	IEnumerator WaitEndChop (int idx) {
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while (character.character_action == Character.action.CHOP) {
			yield return new WaitForEndOfFrame();
		}
		// Subtracting 4 drops one prefab step and keeps the rotation; values below 0 clamp to -1,
		// which removes the rock. Example: 6 becomes 2, then 2 becomes -1.
		cell.rocks[idx] = Mathf.Clamp(cell.rocks[idx]-4,-1,100);
		Destroy(nodes[idx].transform.FindChildByName("Rocks").gameObject);
		SetRocks(nodes[idx].transform,idx);
		GameObject new_particle_effect = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("RocksHit"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f,0.2f,0f);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rock_drop,0f,false,0.4f);
		if (current_cell == 127) {
			ItemsActivity.getInstance().addInventoryNumObject("VOLCANIC_STONE",1,true);
		} else {
			// The stone yield is 1 plus the pickaxe level; level 2 gives 3.
			ItemsActivity.getInstance().addInventoryNumObject("STONE",1+int.Parse(AppPlayerPrefs.getValue("PICKAXE_LV",AppPlayerPrefs.PARAM_TYPE.INT)),true);
			// The bonus comes on a 1 in 20 roll or with luck: ice in rows 0-1 and volcanic stone
			// in rows 10 and above. Other rows roll 0..9: 0-4 gives metal, 5-7 gives 2 silver and
			// 8-9 gives 2 gold.
			if (UnityEngine.Random.Range(0,20) == 0 || character.b_luck) {
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert,0f,false,0.3f);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				int row = current_cell / Params.WORLD_SIZE;
				if (row < 2) {
					ItemsActivity.getInstance().addInventoryNumObject("ICE",1,true);
				} else if (row > 9) {
					ItemsActivity.getInstance().addInventoryNumObject("VOLCANIC_STONE",1,true);
				} else {
					int material = UnityEngine.Random.Range(0,10);
					if (material < 5) {
						ItemsActivity.getInstance().addInventoryNumObject("METAL",1,true);
					} else if (material < 8) {
						ItemsActivity.getInstance().addInventoryNumObject("SILVER_STONE",2,true);
					} else {
						ItemsActivity.getInstance().addInventoryNumObject("GOLD_STONE",2,true);
					}
					MainActivity.getInstance().TypeTextMessage(Language.Get("rock_material","Mun_dialog"),1,0);
				}
			}
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		// Highlights are rebuilt from the new rock values, so the next swing can target neighbours
		// that still hold rock.
		showRocksNodes();
		SaveCellData();
		// Clearing tile 37 in cell 82 moves quest 82 to phase 2.
		if (current_cell == 82 && idx == 37 && cell.rocks[idx] == -1) {
			AppPlayerPrefs.recordValue("current_quest_82_phase","2",AppPlayerPrefs.PARAM_TYPE.INT);
		}
		// Experience is twice the character level.
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// The tree counterpart of WaitEndChop: after the CUT animation the tree shrinks by one prefab
	/// step, and the player gets wood or, in the desert rows, a chance of thorns and water.
	/// </summary>
	IEnumerator WaitEndCut (int idx) {
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while (character.character_action == Character.action.CUT) {
			yield return new WaitForEndOfFrame();
		}
		// Same step as for rocks: a tree value of 10 becomes 6, then 2, then -1.
		cell.vegetation[idx] = Mathf.Clamp(cell.vegetation[idx]-4,-1,100);
		Destroy(nodes[idx].transform.FindChildByName("Vegetation").gameObject);
		SetVegetation(nodes[idx].transform,idx,true);
		GameObject new_particle_effect = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("LeavesHit"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f,0.3f,0f);
		// Rows below 10 give 1 plus the saw level in wood. A 1 in 6 roll or luck adds a magic seed
		// in rows 0-1, an acorn in rows 2-7 or an apple in rows 8-9.
		if (current_cell / Params.WORLD_SIZE < 10) {
			ItemsActivity.getInstance().addInventoryNumObject("WOOD",1+int.Parse(AppPlayerPrefs.getValue("SAW_LV",AppPlayerPrefs.PARAM_TYPE.INT)),true);
			if (UnityEngine.Random.Range(0,6) == 0 || character.b_luck) {
				if (current_cell/Params.WORLD_SIZE <= 1) {
					ItemsActivity.getInstance().addInventoryNumObject("MAGIC_SEED",1,true);
					SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				} if (current_cell/Params.WORLD_SIZE > 1 && current_cell/Params.WORLD_SIZE < 8) {
					ItemsActivity.getInstance().addInventoryNumObject("ACORN",1,true);
					SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				} else if (current_cell/Params.WORLD_SIZE >= 8) {
					ItemsActivity.getInstance().addInventoryNumObject("APPLE",1,true);
					SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				}
			}
		} else {
			// Rows 10 and above give no wood. Thorns and a drink of 50 each have their own 1 in 4
			// chance.
			if (UnityEngine.Random.Range(0,4) == 0 || character.b_luck) {
				ItemsActivity.getInstance().addInventoryNumObject("THORNS",1,true);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
			}
			if (UnityEngine.Random.Range(0,4) == 0 || character.b_luck) {
				character.drinkSomething(0,50,true,true);
				MainActivity.getInstance().TypeTextMessage(Language.Get("cactus_water","Mun_dialog"),0,0);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
			}
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		showVegetationNodes();
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// After the CULTIVATE animation, toggles tilling: untilled (-1) becomes tilled (0), and a
	/// tilled tile, planted or not, goes back to -1. The crop timer restarts at 0.
	/// </summary>
	IEnumerator WaitEndCultivate (int idx) {
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while (character.character_action == Character.action.CULTIVATE) {
			yield return new WaitForEndOfFrame();
		}
		cell.harvest_time[idx] = 0;
		if (cell.harvest[idx] == -1) {
			cell.harvest[idx] = 0;
			nodes[idx].GetComponent<BlockController>().enableCultivate();
		} else {
			cell.harvest[idx] = -1;
			nodes[idx].GetComponent<BlockController>().disableCultivate();
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		Main_GUI.selectHability(2);
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// After the PLANT animation, plants the seed selected in Main_GUI: harvest takes the crop's
	/// enum value, one seed is used and the timer starts at 0. While seeds remain, empty fields are
	/// highlighted again for the next planting.
	/// </summary>
	IEnumerator WaitEndHarvest (int idx) {
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while (character.character_action == Character.action.PLANT) {
			yield return new WaitForEndOfFrame();
		}
		cell.harvest[idx] = (int)Main_GUI.selected_harvest;
		cell.harvest_time[idx] = 0;
		ItemsActivity.getInstance().removeInventoryNumObject(Main_GUI.selected_harvest.ToString(),1,true);
		QuestActivity.getInstance().CheckCondition(Main_GUI.selected_harvest);
		nodes[idx].GetComponent<BlockController>().enableHarvest(cell.harvest[idx],0);
		nodes[idx].GetComponent<BlockController>().disableEdit();
		if (ItemsActivity.getInstance().getInventoryNumObject(Main_GUI.selected_harvest.ToString()) > 0) {
			showHarvestNodes();
		} else {
			Main_GUI.selectHability(1);
		}
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// After the PICKUP animation, the crop's Params.Harvest name is used as the item key and 1
	/// plus the hoe level items are added. The field goes back to tilled and empty.
	/// </summary>
	IEnumerator WaitEndGetHarvest (int idx) {
		while (character.character_action == Character.action.PICKUP) {
			yield return new WaitForEndOfFrame();
		}
		ItemsActivity.getInstance().addInventoryNumObject(((Params.Harvest)(cell.harvest[idx])).ToString(),1+int.Parse(AppPlayerPrefs.getValue("HOE_LV",AppPlayerPrefs.PARAM_TYPE.INT)),true);
		cell.harvest[idx] = 0;
		cell.harvest_time[idx] = 0;
		nodes[idx].GetComponent<BlockController>().harvest_alert.SetActive(false);
		Destroy(nodes[idx].GetComponent<BlockController>().new_harvest);
		GameObject new_particle_effect = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f,0.1f,0f);
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
		// n_harvest in prefs counts every harvest collected.
		int num_harvest = int.Parse(AppPlayerPrefs.getValue("n_harvest",AppPlayerPrefs.PARAM_TYPE.INT));
		AppPlayerPrefs.recordValue("n_harvest",(num_harvest+1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
	}

	/// <summary>
	/// Finishes a hammer action after the BUILD animation. Destroy removes the structure on idx and
	/// refunds half of its materials; otherwise the current structure_type is built and its full
	/// cost taken. id_side is the fence side, 1 to 4.
	/// </summary>
	IEnumerator WaitEndBuild (int idx,int id_side = 0) {
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		// Using the destroy ability dismisses an active tutorial arrow.
		if (Main_GUI.selected_hability == "destroy" && MainActivity.getInstance().tuto_arrow.activeSelf) {
			MainActivity.getInstance().HideTutoArrow();
			MainActivity.getInstance().Main_GUI.hideTutoArrow();
		}
		while (character.character_action == Character.action.BUILD) {
			yield return new WaitForEndOfFrame();
		}
		// This is the index difference between the character's tile and the target.
		// A difference of +1 or -1 means a neighbour along the row, and ±CELL_SIZE means the next
		// or previous row. It is mapped to a rotation code from 1 to 4.
		int delta_idx = selectedNode.idx - idx;
		// Rotation codes 1 to 4 for stairs and bridges; the value stays 1 when the target is not
		// one of the four direct neighbours.
		int rotation_direction = 1;
		if (Main_GUI.selected_hability == "destroy" ) {
			// Removing a bridge (9 to 16) sets h back to the water level. On a hole tile
			// water_level is -1, so the tile becomes a hole again.
			if (cell.structure[idx] > 8 && cell.structure[idx] < 17 ) {
				cell.h[idx] = cell.water_level[idx];
			}
			// Values of 10000 and above are fences, which are hidden instead of destroyed.
			if (cell.structure[idx] < 10000) {
				Destroy(nodes[idx].transform.FindChildByName("Structure").gameObject);
			} else {
				nodes[idx].GetComponent<BlockController>().disableFences();
			}
			Params.Structure structure_temp = nodes[idx].GetComponent<BlockController>().current_structure;
			// Each refund is the integer half of a recipe line, so a cost of 5 returns 2 and a
			// cost of 1 returns 0.
			ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials[0].key,MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials[0].number/2,true);
			if (MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials.Count > 1) {
				ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials[1].key,MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials[1].number/2,true);
			}
			if (MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials.Count > 2) {
				ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials[2].key,MainActivity.getInstance().builds_manager.builds[(int)structure_temp].materials[2].number/2,true);
			}
			// Removing a campfire or kitchen can make the night frightening again, so that state
			// is recomputed.
			if (cell.structure[idx] == 17 || cell.structure[idx] == 20) {
				MainActivity.getInstance().UpdateNightAfraid();
			}
			cell.structure[idx] = -1;
			showStructureNodes(); 
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.structure_break,0f,false,0.4f);
			GameObject new_particle_effect = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
			new_particle_effect.transform.SetParent(nodes[idx].transform);
			new_particle_effect.transform.localPosition = new Vector3(0f,0.1f,0f);
		} else { // Construir
			// The total structure counter in prefs goes up for every build.
			int num_structures = int.Parse(AppPlayerPrefs.getValue("n_structures",AppPlayerPrefs.PARAM_TYPE.INT));
			AppPlayerPrefs.recordValue("n_structures",(num_structures+1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_build,0f,false,0.3f);
			// Campfire, well and table store the fixed codes 17, 18 and 19. A new campfire also
			// clears the night fear at once.
			if (structure_type == "campfire") {
				cell.structure[idx] = 17;
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,17,0f,true);
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
				MainActivity.getInstance().b_night_afraid = false;
			} else if (structure_type == "well") {
				cell.structure[idx] = 18;
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,18,0f,true);
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
			} else if (structure_type == "table") {
				cell.structure[idx] = 19;
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,19,0f,true);
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
			} else if (structure_type == "fence") {
				nodes[idx].GetComponent<BlockController>().disableEdit();
				// Fences are stored as a five-digit number whose first digit is 1; digits 1 to 4
				// mark the sides toward i+1, i-1, i+CELL_SIZE and i-CELL_SIZE. Example: side 2 on
				// an empty tile gives 10100, and adding side 4 gives 10101.
				char[] array_number = "10000".ToCharArray();
				if (cell.structure[idx] > 10000) {
					array_number = cell.structure[idx].ToString().ToCharArray();
				}
				array_number[id_side] = '1';
				cell.structure[idx] = int.Parse(new string(array_number));
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,int.Parse(new string(array_number)),0f,true);
			} else if (structure_type == "bridge") {
				// The bridge code is rotation + 8, plus 4 for stone. With the character on tile
				// 20, building on 21 gives delta -1, rotation 1 and wood bridge 9; building on 19
				// gives delta 1, rotation 2 and code 10. Codes 9, 10, 13 and 14 run along i±1,
				// while 11, 12, 15 and 16 run along i±CELL_SIZE.
				if (delta_idx == 1) {
					rotation_direction = 2;
				} else if (delta_idx == -1) {
					rotation_direction = 1;
				} else if (delta_idx == Params.CELL_SIZE) {
					rotation_direction = 3;
				} else if (delta_idx == -Params.CELL_SIZE) {
					rotation_direction = 4;
				}
				cell.structure[idx] = rotation_direction+8;
				if (Main_GUI.selected_structure == Params.Structure.STONE_BRIDGE) {
					cell.structure[idx] += 4;
				}
				// The bridge tile takes the character's height in both the cell data and the grid,
				// so paths cross it level.
				cell.h[idx] = grid[selectedNode.idx].h;
				grid[idx].h = grid[selectedNode.idx].h;
				grid[idx].localPosition = new Vector3(grid[idx].localPosition.x,grid[idx].h,grid[idx].localPosition.z);
				// Over water the structure is lifted by h - water_level + 0.2, the same offset
				// defineMap applies when the cell is reloaded.
				if (cell.isWaterBlock(idx)) {
					nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[idx],cell.h[idx]-cell.water_level[idx]+0.2f,true);
				} else {
					nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[idx],0f,true);
				}
			} else { // Stairs to empty NODE
				AppPlayerPrefs.recordValue("stairs_tuto","1",AppPlayerPrefs.PARAM_TYPE.INT);
				// Stairs go on the lower of the two tiles with a code pointing at the higher one.
				// Going up, they are placed on the character's tile: a target at +1 gives delta -1
				// and code 1. Going down, they are placed on the target with the reverse code, so
				// a target at +1 gives code 2; stone adds 4. UpdateInvalidNodes reads 1/5, 2/6,
				// 3/7 and 4/8 as climbs toward i+1, i-1, i-CELL_SIZE and i+CELL_SIZE.
				if (grid[idx].h > grid[selectedNode.idx].h) {
					if (delta_idx == 1) {
						rotation_direction = 2;
					} else if (delta_idx == -1) {
						rotation_direction = 1;
					} else if (delta_idx == Params.CELL_SIZE) {
						rotation_direction = 3;
					} else if (delta_idx == -Params.CELL_SIZE) {
						rotation_direction = 4;
					}
					cell.structure[selectedNode.idx] = rotation_direction;
					if (Main_GUI.selected_structure == Params.Structure.STONE_STAIRS) {
						cell.structure[selectedNode.idx] += 4;
					}
					nodes[selectedNode.idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[selectedNode.idx],0f,true);
				} else {
					if (delta_idx == 1) {
						rotation_direction = 1;
					} else if (delta_idx == -1) {
						rotation_direction = 2;
					} else if (delta_idx == Params.CELL_SIZE) {
						rotation_direction = 4;
					} else if (delta_idx == -Params.CELL_SIZE) {
						rotation_direction = 3;
					}
					cell.structure[idx] = rotation_direction;
					if (Main_GUI.selected_structure == Params.Structure.STONE_STAIRS) {
						cell.structure[idx] += 4;
					}
					nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[idx],0f,true);
				}
			}
			// After building, the full recipe is removed, one call per material line, up to three
			// lines.
			ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[0].key,MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[0].number,true);
			if (MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials.Count > 1) {
				ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[1].key,MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[1].number,true);
			}
			if (MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials.Count > 2) {
				ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[2].key,MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[2].number,true);
			}
		}

		nodes[idx].GetComponent<BlockController>().disableEdit();
		if (Main_GUI.selected_hability == "destroy") {
			Main_GUI.selectHability(2);
		} else {
			Main_GUI.selectHability(1);
		}
		SaveCellData();
		Main_GUI.selectHability(1);
		Main_GUI.Structures_GUI.hide();
		// Building gives three times the character level in experience.
		Params.increaseExp(3*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// After the DIG animation, raises or lowers idx by one level depending on b_up. Raising uses
	/// one soil and lowering gives one back. The cell data, grid height and block position change
	/// together.
	/// </summary>
	IEnumerator WaitEndDig (int idx) {
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while (character.character_action == Character.action.DIG) {
			yield return new WaitForEndOfFrame();
		}
		if (b_up) {
			nodes[idx].transform.position += new Vector3(0f,1f,0f);
			cell.h[idx] += 1;
			grid[idx].h +=1;
			nodes[idx].GetComponent<BlockController>().setHeightTile();
			ItemsActivity.getInstance().removeInventoryNumObject("SOIL",1,true);
		} else {
			nodes[idx].transform.position -= new Vector3(0f,1f,0f);
			cell.h[idx] -= 1;
			grid[idx].h -=1;
			nodes[idx].GetComponent<BlockController>().setHeightTile();
			ItemsActivity.getInstance().addInventoryNumObject("SOIL",1,true);
		}
		// The grid node takes the block's new position, and a character standing on the tile moves
		// with it.
		grid[idx].localPosition = nodes[idx].transform.position;
		if (selectedNode.idx == idx) {
			character.transform.position = nodes[idx].transform.position;
		}
		GameObject new_particle_effect = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("GroundHit"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f,0.1f,0f);
		nodes[idx].GetComponent<BlockController>().disableEdit();
		if (b_up) {
			Main_GUI.selectHability(1);
		} else {
			Main_GUI.selectHability(2);
		}
		SaveCellData();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_dig,0f,false,0.3f);
		// Digging gives experience equal to the character level.
		Params.increaseExp(ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// Turns a campfire (17) into a kitchen (20) by swapping its model, saving and using one
	/// cauldron. Tiles with any other structure are left as they are.
	/// </summary>
	public void cookPrepare (int idx) {
		if (cell.structure[idx] == 17) {
			cell.structure[idx] = 20;
			Destroy(nodes[idx].transform.FindChildByName("Structure").gameObject);
			nodes[idx].GetComponent<BlockController>().enableStructure(Params.Structure.KITCHEN,20,0f,false);
			SaveCellData();
			ItemsActivity.getInstance().removeInventoryNumObject("CAULDRON",1,true);
		}
	}

	/// <summary>
	/// Uses the structure on idx when it is at the same height as the character's tile. 18 refills
	/// water; 17 and 20 open cooking unless there is heavy rain; 19 opens crafting; 22 points at
	/// the tool during the tutorial; 21 is the portal.
	/// </summary>
	void characterInteraction (int idx) {
		if (cell.h[idx] == cell.h[selectedNode.idx]) {
			if (cell.structure[idx] == 18 ) {
				Debug.Log("Recargar agua");
				character.drinkSomething(0,100,true,true);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.take_water,0f,false,0.3f);
				if (AppPlayerPrefs.getValue("well_first_time",AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
					AppPlayerPrefs.recordValue("well_first_time","1",AppPlayerPrefs.PARAM_TYPE.INT);
					MainActivity.getInstance().TypeTextMessage(Language.Get("well_first_time","Mun_dialog"),0,0);
					MainActivity.getInstance().HideTutoArrow();
				} else {
					MainActivity.getInstance().TypeTextMessage(Language.Get("fill_water","Mun_dialog"),1,0);
				}
			} else if ((cell.structure[idx] == 17 || cell.structure[idx] == 20)) {
				if (MainActivity.getInstance().climate.rain_heavy.activeSelf) {
					MainActivity.getInstance().TypeTextMessage(Language.Get("no_campfire","Mun_dialog"),6,0);
				} else {
					MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.CAMPFIRE);
					MainActivity.getInstance().Actions_GUI.cook_idx = idx;
					// b_cauldron tells the cooking action whether the fire has been upgraded to a
					// kitchen (20).
					if (cell.structure[idx] == 17) {
						MainActivity.getInstance().Actions_GUI.b_cauldron = false;
					} else {
						MainActivity.getInstance().Actions_GUI.b_cauldron = true;
					}
				}
			} else if (cell.structure[idx] == 19 ) {
				MainActivity.getInstance().Craft_GUI.showCraft(false);
			} else if (cell.structure[idx] == 22 ) {
				if (MainActivity.getInstance().tuto_arrow.activeSelf) {
					MainActivity.getInstance().TypeTextMessage(Language.Get("destroy_first_time","Mun_dialog"),6,0);
					MainActivity.getInstance().Main_GUI.showTutoArrow(Main_GUI.tool_icon.transform.position-new Vector3(110f,0f,0f),true);
				}
			} else if (cell.structure[idx] == 21) {
				// An active first child marks the portal as enabled, and the map then opens in
				// portal mode. Otherwise one sphere enables it, records which portal was opened
				// (cell 11, or the first portal elsewhere) and teleports to cell 87.
				if (nodes[idx].transform.FindChildByName("Structure").GetChild(0).gameObject.activeSelf) {
					MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.PORTAL,0);
				} else if (ItemsActivity.getInstance().getInventoryNumObject("SPHERE") > 0) {
					ItemsActivity.getInstance().removeInventoryNumObject("SPHERE",1,true);
					MainActivity.getInstance().TypeTextMessage(Language.Get("portal_enabled","Mun_dialog"),1,0);
					if (current_cell == 11) {
						AppPlayerPrefs.recordValue("north_portal_enabled","1",AppPlayerPrefs.PARAM_TYPE.INT);
						AppPlayerPrefs.recordValue("current_quest_87_phase","2",AppPlayerPrefs.PARAM_TYPE.INT);
					} else {
						AppPlayerPrefs.recordValue("first_portal_enabled","1",AppPlayerPrefs.PARAM_TYPE.INT);
					}
					nodes[idx].transform.FindChildByName("Structure").GetChild(0).gameObject.SetActive(true);
					Teleport(87);
				} else {
					MainActivity.getInstance().TypeTextMessage(Language.Get("no_sphere","Mun_dialog"),6,0);
				}
			}
		}
	}

	public void interactLocation () {
		location_target.Interaction();
	}

	/// <summary>
	/// Stamps the cell with the current Unix time, saves it, and rebuilds blocked nodes and links,
	/// so edits such as new structures or heights change pathing at once.
	/// </summary>
	public void SaveCellData() {
		cell.last_time_visited = (long)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
		DataActivity.getInstance().SaveCell(cell);
		UpdateInvalidNodes();
	}

	/// <summary>
	/// Quit and pause save the timestamp and the cell without rebuilding navigation.
	/// </summary>
	public void OnApplicationQuit () {
		cell.last_time_visited = (long)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
		DataActivity.getInstance().SaveCell(cell);
	}

	void OnApplicationPause(bool b_pause) {
		if (b_pause) {
			cell.last_time_visited = (long)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds);
			DataActivity.getInstance().SaveCell(cell);
		}
	}

	/// <summary>
	/// Highlights the tiles the shovel may change: the character's tile and neighbours within one
	/// level that have no structure on or next to them and are not water. Heights stay between 0
	/// and 4, because lowering needs a height above 0 and raising a height below 4.
	/// </summary>
	void ShowEditNodes() {
		clearEditNodes();
		int current_height = cell.h[selectedNode.idx];
		// En positivo o negativo segun donde nos encontremos
		if (checkNodeStructures(selectedNode.idx)) {
			if (!b_up && current_height > 0) {
				nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx);
			} else if (b_up && current_height < 4){
				nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx);
			}
		}
		// For a neighbour, lowering (b_up false) accepts heights above 0 at the character's level
		// or one level higher. Raising accepts heights below 4 at the character's level or one
		// level lower. Example: standing at 2 and raising, neighbours at 1 or 2 qualify and 3 does
		// not.
		if ((selectedNode.idx + 1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.h[selectedNode.idx+1] != -1 && Mathf.Abs(cell.h[selectedNode.idx+1]- current_height) < 2 ) {
			if (!b_up && cell.h[selectedNode.idx+1] > 0) {
				if (b_up && current_height >= cell.h[selectedNode.idx+1]) {
					if (checkNodeStructures(selectedNode.idx+1) && !cell.isWaterBlock(selectedNode.idx+1)) { 
						nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+1);
					}
				} else if (!b_up && cell.h[selectedNode.idx+1] >= current_height) {
					if (checkNodeStructures(selectedNode.idx+1) && !cell.isWaterBlock(selectedNode.idx+1)) { 
						nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+1);
					}
				}
			} else if (b_up && cell.h[selectedNode.idx+1] < 4){
				if (b_up && current_height >= cell.h[selectedNode.idx+1]) {
					if (checkNodeStructures(selectedNode.idx+1) && !cell.isWaterBlock(selectedNode.idx+1)) { 
						nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+1);
					}
				} else if (!b_up && cell.h[selectedNode.idx+1] >= current_height) {
					if (checkNodeStructures(selectedNode.idx+1) && !cell.isWaterBlock(selectedNode.idx+1)) { 
						nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+1);
					}
				}
			}
		}
		if ((selectedNode.idx - 1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && cell.h[selectedNode.idx-1] != -1 && Mathf.Abs(cell.h[selectedNode.idx-1]- current_height) < 2) {
			if (!b_up && cell.h[selectedNode.idx-1] > 0) {
				if (b_up && current_height >= cell.h[selectedNode.idx-1]) {
					if (checkNodeStructures(selectedNode.idx-1) && !cell.isWaterBlock(selectedNode.idx-1)) { 
						nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-1);
					}
				} else if (!b_up && cell.h[selectedNode.idx-1] >= current_height) {
					if (checkNodeStructures(selectedNode.idx-1) && !cell.isWaterBlock(selectedNode.idx-1)) { 
						nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-1);
					}
				}
			} else if (b_up && cell.h[selectedNode.idx-1] < 4){
				if (b_up && current_height >= cell.h[selectedNode.idx-1]) {
					if (checkNodeStructures(selectedNode.idx-1) && !cell.isWaterBlock(selectedNode.idx-1)) {
						nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-1);
					}
				} else if (!b_up && cell.h[selectedNode.idx-1] >= current_height) {
					if (checkNodeStructures(selectedNode.idx-1) && !cell.isWaterBlock(selectedNode.idx-1)) {
						nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-1);
					}
				}
			}	
		}

		if ((selectedNode.idx + Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.h[selectedNode.idx+Params.CELL_SIZE] != -1  && Mathf.Abs(cell.h[selectedNode.idx+Params.CELL_SIZE]-current_height) < 2 ) {
			if (!b_up && cell.h[selectedNode.idx+Params.CELL_SIZE] > 0) {
				if (b_up && current_height >= cell.h[selectedNode.idx+Params.CELL_SIZE]) {
					if (checkNodeStructures(selectedNode.idx+Params.CELL_SIZE)  && !cell.isWaterBlock(selectedNode.idx+Params.CELL_SIZE)) {
						nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
					}
				} else if (!b_up && cell.h[selectedNode.idx+Params.CELL_SIZE] >= current_height) {
					if (checkNodeStructures(selectedNode.idx+Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx+Params.CELL_SIZE)) {
						nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
					}
				}
			} else if (b_up && cell.h[selectedNode.idx+Params.CELL_SIZE] < 4){
				if (b_up && current_height >= cell.h[selectedNode.idx+Params.CELL_SIZE]) {
					if (checkNodeStructures(selectedNode.idx+Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx+Params.CELL_SIZE)) {
						nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
					}
				} else if (!b_up && cell.h[selectedNode.idx+Params.CELL_SIZE] >= current_height) {
					if (checkNodeStructures(selectedNode.idx+Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx+Params.CELL_SIZE)) {
						nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
					}
				}
			}	
		}
		if ((selectedNode.idx - Params.CELL_SIZE) >= 0 && cell.h[selectedNode.idx-Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx-Params.CELL_SIZE]-current_height) < 2 ) {
			if (!b_up && cell.h[selectedNode.idx-Params.CELL_SIZE] > 0) {
				if (b_up && current_height >= cell.h[selectedNode.idx-Params.CELL_SIZE]) {
					if (checkNodeStructures(selectedNode.idx-Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx-Params.CELL_SIZE)) {
						nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
					}
				} else if (!b_up && cell.h[selectedNode.idx-Params.CELL_SIZE] >= current_height) {
					if (checkNodeStructures(selectedNode.idx-Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx-Params.CELL_SIZE)) { 
						nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
					}
				}
			} else if (b_up && cell.h[selectedNode.idx-Params.CELL_SIZE] < 4){
				if (b_up && current_height >= cell.h[selectedNode.idx-Params.CELL_SIZE]) {
					if (checkNodeStructures(selectedNode.idx-Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx-Params.CELL_SIZE)) {
						nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
					}
				} else if (!b_up && cell.h[selectedNode.idx-Params.CELL_SIZE] >= current_height) {
					if (checkNodeStructures(selectedNode.idx-Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx-Params.CELL_SIZE)) { 
						nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
					}
				}
			}	
		}
	}

	/// <summary>
	/// Highlights neighbours that hold rocks at the character's height; the character's own tile is
	/// not included.
	/// </summary>
	public void showRocksNodes () {
		clearEditNodes();
		if ((selectedNode.idx + 1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && cell.rocks[selectedNode.idx+1] != -1 && cell.h[selectedNode.idx+1] == cell.h[selectedNode.idx] ) {
			nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+1);
		}
		if ((selectedNode.idx - 1) >= 0 && (selectedNode.idx)  % Params.CELL_SIZE != 0 && cell.rocks[selectedNode.idx-1] != -1 && cell.h[selectedNode.idx-1] == cell.h[selectedNode.idx] ) {
			nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-1);
		}
		if ((selectedNode.idx + Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.rocks[selectedNode.idx+Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx+Params.CELL_SIZE]  == cell.h[selectedNode.idx]) {
			nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
		}
		if ((selectedNode.idx - Params.CELL_SIZE) >= 0 && cell.rocks[selectedNode.idx-Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx-Params.CELL_SIZE] == cell.h[selectedNode.idx]) {
			nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Highlights free neighbours at the same height for a campfire, well or table: valid ground
	/// with no vegetation and no field. If none is found, NoBuildCoroutine cancels the mode.
	/// </summary>
	public void showCampfireNodes () {
		clearEditNodes();
		if ((selectedNode.idx+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx+1) && cell.h[selectedNode.idx+1] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx+1] == -1 && cell.harvest[selectedNode.idx+1] == -1) {
			nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+1);
		}
		if ((selectedNode.idx-1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx-1) && cell.h[selectedNode.idx-1] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx-1] == -1 && cell.harvest[selectedNode.idx-1] == -1) {
			nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-1);
		}
		if ((selectedNode.idx+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && checkForValidBlock(selectedNode.idx+Params.CELL_SIZE)&& cell.h[selectedNode.idx+Params.CELL_SIZE] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx+Params.CELL_SIZE] == -1 && cell.harvest[selectedNode.idx+Params.CELL_SIZE] == -1) {
			nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
		}
		if ((selectedNode.idx-Params.CELL_SIZE) >= 0 && checkForValidBlock(selectedNode.idx-Params.CELL_SIZE)&& cell.h[selectedNode.idx-Params.CELL_SIZE] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx-Params.CELL_SIZE] == -1 && cell.harvest[selectedNode.idx-Params.CELL_SIZE] == -1) {
			nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
		}
		if (edit_id_nodes.Count == 0) {
			StartCoroutine(NoBuildCoroutine());
		}
	}

	/// <summary>
	/// Fences are built on the character's own tile. enableEditBlock shows the side pickers, whose
	/// EditSide names carry the side number.
	/// </summary>
	public void showFenceNodes () {
		if (checkForValidBlock(selectedNode.idx)) {
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEditBlock();
		} else {
			StartCoroutine(NoBuildCoroutine());
		}
	}

	/// <summary>
	/// Highlights the character's tile and same-height neighbours that can be tilled. Each must be
	/// valid ground with water next to it (checkWaterBlocks), no vegetation or decoration, and no
	/// structure other than a fence.
	/// </summary>
	public void showCultivateNodes () {
		clearEditNodes();
		if (checkForValidBlock(selectedNode.idx) && checkWaterBlocks(selectedNode.idx) && cell.vegetation[selectedNode.idx] == -1 && cell.decoration[selectedNode.idx] == -1) {
			if (cell.structure[selectedNode.idx] == -1 || cell.structure[selectedNode.idx] > 10000) {
				nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx);
			}
		}
		if ((selectedNode.idx+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx+1) && cell.h[selectedNode.idx+1] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx+1) && cell.vegetation[selectedNode.idx+1] == -1 && cell.decoration[selectedNode.idx+1] == -1) {
			if (cell.structure[selectedNode.idx+1] == -1 || cell.structure[selectedNode.idx+1] > 10000) {
				nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx+1);
			}
		}
		if ((selectedNode.idx-1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx-1) && cell.h[selectedNode.idx-1] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx-1) && cell.vegetation[selectedNode.idx-1] == -1 && cell.decoration[selectedNode.idx-1] == -1) {
			if (cell.structure[selectedNode.idx-1] == -1 || cell.structure[selectedNode.idx-1] > 10000) {
				nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx-1);
			}
		}
		if ((selectedNode.idx+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && checkForValidBlock(selectedNode.idx+Params.CELL_SIZE)&& cell.h[selectedNode.idx+Params.CELL_SIZE] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx+Params.CELL_SIZE) && cell.vegetation[selectedNode.idx+Params.CELL_SIZE] == -1 && cell.decoration[selectedNode.idx+Params.CELL_SIZE] == -1) {
			if (cell.structure[selectedNode.idx+Params.CELL_SIZE] == -1 || cell.structure[selectedNode.idx+Params.CELL_SIZE] > 10000) {
				nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
			}
		}
		if ((selectedNode.idx-Params.CELL_SIZE) >= 0 && checkForValidBlock(selectedNode.idx-Params.CELL_SIZE)&& cell.h[selectedNode.idx-Params.CELL_SIZE] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx-Params.CELL_SIZE) && cell.vegetation[selectedNode.idx-Params.CELL_SIZE] == -1 && cell.decoration[selectedNode.idx-Params.CELL_SIZE] == -1) {
			if (cell.structure[selectedNode.idx-Params.CELL_SIZE] == -1 || cell.structure[selectedNode.idx-Params.CELL_SIZE] > 10000) {
				nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
			}
		}
	}

	/// <summary>
	/// True when a tile has water next to it: a neighbouring water tile whose level equals this
	/// tile's height, a well (18) at the same height, or a neighbouring hole when this tile is at
	/// height 0. Example: a tile at h 1 next to water at level 1 qualifies; next to water at level
	/// 0 it does not.
	/// </summary>
	public bool checkWaterBlocks (int id_node) {
		if ((id_node+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (id_node+1) % Params.CELL_SIZE != 0) {
			if ((cell.isWaterBlock(id_node+1) && cell.h[id_node] == cell.water_level[id_node+1]) || (cell.structure[id_node+1] == 18 && cell.h[id_node] == cell.h[id_node+1])) {
				return true;
			}
		}
		if ((id_node+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (id_node+1) % Params.CELL_SIZE != 0 && cell.h[id_node] == 0 && cell.h[id_node+1] == -1) {
			return true;
		}
		if ((id_node-1) >= 0 && (id_node) % Params.CELL_SIZE != 0) {
			if ((cell.isWaterBlock(id_node-1) && cell.h[id_node] == cell.water_level[id_node-1]) || (cell.structure[id_node-1] == 18 && cell.h[id_node] == cell.h[id_node-1])) {
				return true;
			}
		}
		if ((id_node-1) >= 0 && (id_node) % Params.CELL_SIZE != 0 && cell.h[id_node] == 0 && cell.h[id_node-1] == -1) {
			return true;
		}
		if ((id_node+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) ) {
			if ((cell.isWaterBlock(id_node+Params.CELL_SIZE) && cell.h[id_node] == cell.water_level[id_node+Params.CELL_SIZE]) || (cell.structure[id_node+Params.CELL_SIZE] == 18 && cell.h[id_node] == cell.h[id_node+Params.CELL_SIZE])) {
				return true;
			}
		}
		if ((id_node+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.h[id_node] == 0 && cell.h[id_node+Params.CELL_SIZE] == -1) {
			return true;
		}
		if ((id_node-Params.CELL_SIZE) >= 0 ) {
			if ((cell.isWaterBlock(id_node-Params.CELL_SIZE) && cell.h[id_node] == cell.water_level[id_node-Params.CELL_SIZE]) || (cell.structure[id_node-Params.CELL_SIZE] == 18 && cell.h[id_node] == cell.h[id_node-Params.CELL_SIZE])) {
				return true;
			}
		}
		if ((id_node-Params.CELL_SIZE) >= 0 && cell.h[id_node] == 0 && cell.h[id_node-Params.CELL_SIZE] == -1) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Highlights the character's tile and same-height neighbours that hold vegetation, for the
	/// saw.
	/// </summary>
	public void showVegetationNodes () {
		clearEditNodes();
		if (cell.vegetation[selectedNode.idx] != -1) {
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx);
		}
		if ((selectedNode.idx+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx+1] != -1 && cell.h[selectedNode.idx+1] == cell.h[selectedNode.idx] ) {
			nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+1);
		}
		if ((selectedNode.idx-1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx-1] != -1 && cell.h[selectedNode.idx-1] == cell.h[selectedNode.idx] ) {
			nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-1);
		}
		if ((selectedNode.idx+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.vegetation[selectedNode.idx+Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx+Params.CELL_SIZE]  == cell.h[selectedNode.idx]) {
			nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
		}
		if ((selectedNode.idx-Params.CELL_SIZE) >= 0 && cell.vegetation[selectedNode.idx-Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx-Params.CELL_SIZE] == cell.h[selectedNode.idx]) {
			nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Highlights tilled empty fields (harvest 0) on the character's tile and on same-height
	/// neighbours, for planting.
	/// </summary>
	public void showHarvestNodes () {
		clearEditNodes();
		if (cell.harvest[selectedNode.idx] == 0) {
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx);
		}
		if ((selectedNode.idx+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && cell.harvest[selectedNode.idx+1] == 0 && cell.h[selectedNode.idx+1] == cell.h[selectedNode.idx] ) {
			nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+1);
		}
		if ((selectedNode.idx-1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && cell.harvest[selectedNode.idx-1] == 0 && cell.h[selectedNode.idx-1] == cell.h[selectedNode.idx] ) {
			nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-1);
		}
		if ((selectedNode.idx+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.harvest[selectedNode.idx+Params.CELL_SIZE] == 0 && cell.h[selectedNode.idx+Params.CELL_SIZE] == cell.h[selectedNode.idx]) {
			nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
		}
		if ((selectedNode.idx-Params.CELL_SIZE) >= 0 && cell.harvest[selectedNode.idx-Params.CELL_SIZE] == 0 && cell.h[selectedNode.idx-Params.CELL_SIZE] == cell.h[selectedNode.idx]) {
			nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Structures the hammer cannot remove: 21, 23 to 25, 98 and 99.
	/// </summary>
	bool checkProtectedStructures (int idx) {
		if ( cell.structure[idx] == 21 || cell.structure[idx] == 98 || cell.structure[idx] == 99 || (cell.structure[idx] >= 23 && cell.structure[idx] <= 25) ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Highlights removable structures on the character's tile and on neighbours that are at most
	/// one level lower, or at any greater height.
	/// </summary>
	public void showStructureNodes () {
		clearEditNodes();
		if (cell.structure[selectedNode.idx] != -1 && !checkProtectedStructures(selectedNode.idx)) {
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx);
		}
		if ((selectedNode.idx+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && (selectedNode.idx+1) % Params.CELL_SIZE != 0 && cell.structure[selectedNode.idx+1] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx+1] <= 1 && !checkProtectedStructures(selectedNode.idx+1)) {
			nodes[selectedNode.idx+1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+1);
		}
		if ((selectedNode.idx-1) >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && cell.structure[selectedNode.idx-1] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx-1] <= 1 && !checkProtectedStructures(selectedNode.idx-1)) {
			nodes[selectedNode.idx-1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-1);
		}
		if ((selectedNode.idx+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.structure[selectedNode.idx+Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx]  - cell.h[selectedNode.idx+Params.CELL_SIZE] <= 1 && !checkProtectedStructures(selectedNode.idx+Params.CELL_SIZE)) {
			nodes[selectedNode.idx+Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx+Params.CELL_SIZE);
		}
		if ((selectedNode.idx-Params.CELL_SIZE) >= 0 && cell.structure[selectedNode.idx-Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx-Params.CELL_SIZE] <= 1 && !checkProtectedStructures(selectedNode.idx-Params.CELL_SIZE)) {
			nodes[selectedNode.idx-Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx-Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// True when id_node has no structure and no neighbouring bridge runs toward it; the shovel is
	/// offered only on such tiles. A link from this tile with data 0 also makes it false.
	/// </summary>
	bool checkNodeStructures (int id_node) {
		if (cell.structure[id_node] != -1) {
			return false;
		}
		if (id_node+1 < (Params.CELL_SIZE*Params.CELL_SIZE) && (id_node+1) % Params.CELL_SIZE != 0 && cell.structure[id_node+1] != -1) {
			// Neighbours at i±1 block on bridge codes 9, 10, 13 and 14, and neighbours at
			// i±CELL_SIZE on 11, 12, 15 and 16, matching the axis each code runs along in
			// WaitEndBuild.
			if (cell.structure[id_node+1] == 9 || cell.structure[id_node+1] == 10 || cell.structure[id_node+1] == 13 || cell.structure[id_node+1] == 14 || (grid[id_node].GetLinkData(id_node+1) != null && grid[id_node].GetLinkData(id_node+1).data == 0)) {
				return false;
			} 
		}
		if (id_node-1 >= 0 && id_node % Params.CELL_SIZE != 0 && cell.structure[id_node-1] != -1) {
			if (cell.structure[id_node-1] == 9 || cell.structure[id_node-1] == 10 || cell.structure[id_node-1] == 13 || cell.structure[id_node-1] == 14 || (grid[id_node].GetLinkData(id_node-1) != null && grid[id_node].GetLinkData(id_node-1).data == 0)) {
				return false;
			} 
		}
		if (id_node+Params.CELL_SIZE < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.structure[id_node+Params.CELL_SIZE] != -1) {
			if (cell.structure[id_node+Params.CELL_SIZE] == 11 || cell.structure[id_node+Params.CELL_SIZE] == 12 || cell.structure[id_node+Params.CELL_SIZE] == 15 || cell.structure[id_node+Params.CELL_SIZE] == 16 || (grid[id_node].GetLinkData(id_node+Params.CELL_SIZE) != null && grid[id_node].GetLinkData(id_node+Params.CELL_SIZE).data == 0)) {
				return false;
			} 
		}
		if (id_node-Params.CELL_SIZE >= 0 && cell.structure[id_node-Params.CELL_SIZE] != -1) {
			if (cell.structure[id_node-Params.CELL_SIZE] == 11 || cell.structure[id_node-Params.CELL_SIZE] == 12 || cell.structure[id_node-Params.CELL_SIZE] == 15 || cell.structure[id_node-Params.CELL_SIZE] == 16 || (grid[id_node].GetLinkData(id_node-Params.CELL_SIZE) != null && grid[id_node].GetLinkData(id_node-Params.CELL_SIZE).data == 0)) {
				return false;
			} 
		}
		return true;
	}

	/// <summary>
	/// Highlights neighbours exactly one level away that are neither water nor holes. Stairs go on
	/// the lower tile, so a higher neighbour needs the character's tile to be free, and a lower
	/// neighbour must itself be free of structure, vegetation and field.
	/// </summary>
	void showStairsNodes () {
		clearEditNodes();
		int current_height = cell.h[selectedNode.idx];
		bool b_current_free = cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 && cell.harvest[selectedNode.idx] == -1;
		// East
		int next_id = selectedNode.idx+1;
		if (next_id < (Params.CELL_SIZE*Params.CELL_SIZE) && next_id % Params.CELL_SIZE != 0 && cell.h[next_id] != -1 && Mathf.Abs(cell.h[next_id]-current_height) == 1 && !cell.isWaterBlock(next_id)) {
			if (cell.h[next_id] - current_height == 1) {
				if (b_current_free) {
					nodes[next_id].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(next_id);
				}
			} else if (cell.structure[next_id] == -1 && cell.vegetation[next_id] == -1 && cell.harvest[next_id] == -1) {
				nodes[next_id].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(next_id);
			}
		}
		// West
		next_id = selectedNode.idx-1;
		if (next_id >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.h[next_id] != -1 && Mathf.Abs(cell.h[next_id]-current_height) == 1 && !cell.isWaterBlock(next_id)) {
			if (cell.h[next_id] - current_height == 1) {
				if (b_current_free) {
					nodes[next_id].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(next_id);
				}
			} else if (cell.structure[next_id] == -1 && cell.vegetation[next_id] == -1 && cell.harvest[next_id] == -1) {
				nodes[next_id].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(next_id);
			}
		}
		// North
		next_id = selectedNode.idx+Params.CELL_SIZE;
		if (next_id < (Params.CELL_SIZE*Params.CELL_SIZE) && cell.h[next_id] != -1 && Mathf.Abs(cell.h[next_id]-current_height) == 1 && !cell.isWaterBlock(next_id)) {
			if (cell.h[next_id] - current_height == 1) {
				if (b_current_free) {
					nodes[next_id].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(next_id);
				}
			} else if (cell.structure[next_id] == -1 && cell.vegetation[next_id] == -1 && cell.harvest[next_id] == -1) {
				nodes[next_id].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(next_id);
			}
		}
		// South
		next_id = selectedNode.idx-Params.CELL_SIZE;
		if (next_id >= 0 && cell.h[next_id] != -1 && Mathf.Abs(cell.h[next_id]-current_height) == 1 && !cell.isWaterBlock(next_id)) {
			if (cell.h[next_id] - current_height == 1) {
				if (b_current_free) {
					nodes[next_id].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(next_id);
				}
			} else if (cell.structure[next_id] == -1 && cell.vegetation[next_id] == -1 && cell.harvest[next_id] == -1) {
				nodes[next_id].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(next_id);
			}
		}
		if (edit_id_nodes.Count == 0) {
			StartCoroutine(NoBuildCoroutine());
		}
	}

	/// <summary>
	/// Waits one frame, then reports that nothing can be built, plays an alert, resets the scale of
	/// the first ability icon and leaves the build mode.
	/// </summary>
	IEnumerator NoBuildCoroutine () {
		yield return new WaitForEndOfFrame();
		MainActivity.getInstance().TypeTextMessage(Language.Get("no_build","Actions"),5,0);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert_bad,0f,false,0.3f);
		Main_GUI.hability1_GO.transform.localScale = new Vector3(0.85f,0.85f,1f);
		disableModes();
	}

	/// <summary>
	/// Picks one random direction and returns that neighbour if it is not an exit, is valid ground
	/// at the same height and has no link with non-zero data; otherwise returns -1. Only one
	/// direction is tried per call.
	/// </summary>
	public int EnemyCheckForFreeBlock (int id_block) {
		int direction = UnityEngine.Random.Range(0,4);
		int next_id;
		if (direction == 0) {
			next_id = id_block+1;
			if (!cell.checkOutput(next_id) && next_id < (Params.CELL_SIZE*Params.CELL_SIZE) && next_id % Params.CELL_SIZE != 0 && checkForValidBlock(next_id) && cell.h[id_block] == cell.h[next_id]) {
				if (grid[id_block].GetLinkData(next_id) == null || grid[id_block].GetLinkData(next_id).data == 0) {
					return next_id;
				}
			}
		} else if (direction == 1) {
			next_id = id_block-1;
			if (!cell.checkOutput(next_id) && next_id > 0 && id_block % Params.CELL_SIZE != 0 && checkForValidBlock(next_id) && cell.h[id_block] == cell.h[next_id]) {
				if (grid[id_block].GetLinkData(next_id) == null || grid[id_block].GetLinkData(next_id).data == 0) {
					return next_id;
				}
			}
		} else if (direction == 2) {
			next_id = id_block+Params.CELL_SIZE;
			if (!cell.checkOutput(next_id) && next_id < (Params.CELL_SIZE*Params.CELL_SIZE) && checkForValidBlock(next_id) && cell.h[id_block] == cell.h[next_id]) {
				if (grid[id_block].GetLinkData(next_id) == null || grid[id_block].GetLinkData(next_id).data == 0) {
					return next_id;
				}
			}
		} else if (direction == 3) {
			next_id = id_block-Params.CELL_SIZE;
			if (!cell.checkOutput(next_id) && next_id > 0 && checkForValidBlock(next_id) && cell.h[id_block] == cell.h[next_id]) {
				if (grid[id_block].GetLinkData(next_id) == null || grid[id_block].GetLinkData(next_id).data == 0) {
					return next_id;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Ground that can be stood on: it exists, has no water and no rock, and holds either no
	/// structure, a bridge (9 to 16) or a fence (above 10000).
	/// </summary>
	bool checkForValidBlock (int id_block) {
		if (cell.h[id_block] != -1 && cell.water_level[id_block] == -1 && cell.rocks[id_block] == -1) {
			if (cell.structure[id_block] == -1 || (cell.structure[id_block] > 8 && cell.structure[id_block] < 17) || cell.structure[id_block] > 10000) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Highlights places for a bridge. The neighbour must have no structure and be a hole or water
	/// no higher than the character's tile, and the tile two steps away must be dry ground at the
	/// character's height. Example: the character at height 2 on tile 20, a hole on 21 and dry
	/// ground at 2 on 22 makes 21 a candidate.
	/// </summary>
	void showBridgeNodes () {
		clearEditNodes();
		int current_id = selectedNode.idx;
		// East
		int next_id = current_id+1;
		if (current_id+2 < (Params.CELL_SIZE*Params.CELL_SIZE) && !cell.isWaterBlock(current_id+2) && (current_id+2) % Params.CELL_SIZE != 0 && next_id % Params.CELL_SIZE != 0 && cell.structure[next_id] == -1) {
			if (cell.h[next_id] == -1 || (cell.isWaterBlock(next_id) && cell.h[next_id] <= cell.h[current_id])) {
				if (cell.h[current_id] == cell.h[current_id+2]) {
					// A hole tile's empty block is lifted to the character's height so its
					// highlight shows at deck level; over water, enableEdit is given the height
					// difference instead.
					if (!cell.isWaterBlock(next_id)) {
						nodes[next_id].transform.position = new Vector3(nodes[next_id].transform.position.x,nodes[current_id].transform.position.y,nodes[next_id].transform.position.z);
						nodes[next_id].GetComponent<BlockController>().enableEdit();
					} else {
						nodes[next_id].GetComponent<BlockController>().enableEdit(cell.h[current_id]-cell.h[next_id]);
					}
					edit_id_nodes.Add(next_id);
				}
			}
		}
		// West
		next_id = current_id-1;
		if (current_id-2 >= 0 && !cell.isWaterBlock(current_id-2) && next_id % Params.CELL_SIZE != 0 && current_id % Params.CELL_SIZE != 0 && cell.structure[next_id] == -1) {
			if (cell.h[next_id] == -1 || (cell.isWaterBlock(next_id) && cell.h[next_id] <= cell.h[current_id])) {
				if (cell.h[current_id] == cell.h[current_id-2]) {
					if (!cell.isWaterBlock(next_id)) {
						nodes[next_id].transform.position = new Vector3(nodes[next_id].transform.position.x,nodes[current_id].transform.position.y,nodes[next_id].transform.position.z);
						nodes[next_id].GetComponent<BlockController>().enableEdit();
					} else {
						nodes[next_id].GetComponent<BlockController>().enableEdit(cell.h[current_id]-cell.h[next_id]);
					}
					edit_id_nodes.Add(next_id);
				}
			}
		}
		// North
		next_id = current_id+Params.CELL_SIZE;
		if (current_id+Params.CELL_SIZE*2 < (Params.CELL_SIZE*Params.CELL_SIZE) && !cell.isWaterBlock(current_id+Params.CELL_SIZE*2) && cell.structure[next_id] == -1) {
			if (cell.h[next_id] == -1 || (cell.isWaterBlock(next_id) && cell.h[next_id] <= cell.h[current_id])) {
				if (cell.h[current_id] == cell.h[current_id+Params.CELL_SIZE*2]) {
					if (!cell.isWaterBlock(next_id)) {
						nodes[next_id].transform.position = new Vector3(nodes[next_id].transform.position.x,nodes[current_id].transform.position.y,nodes[next_id].transform.position.z);
						nodes[next_id].GetComponent<BlockController>().enableEdit();
					} else {
						nodes[next_id].GetComponent<BlockController>().enableEdit(cell.h[current_id]-cell.h[next_id]);
					}
					edit_id_nodes.Add(next_id);
				}
			}
		}
		// South
		next_id = current_id-Params.CELL_SIZE;
		if (current_id-Params.CELL_SIZE*2 >= 0 && !cell.isWaterBlock(current_id-Params.CELL_SIZE*2) && cell.structure[next_id] == -1) {
			if (cell.h[next_id] == -1 || (cell.isWaterBlock(next_id) && cell.h[next_id] <= cell.h[current_id])) {
				if (cell.h[current_id] == cell.h[current_id-Params.CELL_SIZE*2]) {
					if (!cell.isWaterBlock(next_id)) {
						nodes[next_id].transform.position = new Vector3(nodes[next_id].transform.position.x,nodes[current_id].transform.position.y,nodes[next_id].transform.position.z);
						nodes[next_id].GetComponent<BlockController>().enableEdit();
					} else {
						nodes[next_id].GetComponent<BlockController>().enableEdit(cell.h[current_id]-cell.h[next_id]);
					}
					edit_id_nodes.Add(next_id);
				}
			}
		}
		if (edit_id_nodes.Count == 0) {
			StartCoroutine(NoBuildCoroutine());
		}
	}

	/// <summary>
	/// Enters shovel mode: b_up chooses raise or lower, the highlights are shown and the camera
	/// zooms to distance 20.
	/// </summary>
	public void enableEditMode (bool _b_up = true) {
		disableModes();
		b_up = _b_up;
		ShowEditNodes();
		b_edit_mode = true;
		Visor3DActivity.getInstance().desiredDistance = 20f;
	}

	/// <summary>
	/// Maps the structure to a placement rule and shows the candidate tiles; wells and tables use
	/// the campfire rule. WaitEndBuild reads structure_type later.
	/// </summary>
	public void enableStructureMode (Params.Structure structure) {
		disableModes();
		string type_temp = string.Empty;
		if (structure == Params.Structure.WOOD_BRIDGE || structure == Params.Structure.STONE_BRIDGE ) {
			type_temp = "bridge";
		} else if (structure == Params.Structure.WOOD_STAIRS || structure == Params.Structure.STONE_STAIRS) {
			type_temp = "stairs";
		} else if (structure == Params.Structure.CAMPFIRE) {
			type_temp = "campfire";
		} else if (structure == Params.Structure.WELL) {
			type_temp = "well";
		} else if (structure == Params.Structure.TABLE) {
			type_temp = "table";
		} else if (structure == Params.Structure.FENCE) {
			type_temp = "fence";
		}
		structure_type = type_temp;
		if (type_temp == "stairs") {
			showStairsNodes();
		} else if (type_temp == "bridge") {
			showBridgeNodes();
		} else if (type_temp == "campfire") {
			showCampfireNodes();
		} else if (type_temp == "well") {
			showCampfireNodes();
		} else if (type_temp == "table") {
			showCampfireNodes();
		} else if (type_temp == "fence") {
			showFenceNodes();
		}
		b_structure_mode = true;
		Visor3DActivity.getInstance().desiredDistance = 20f;
	}

	/// <summary>
	/// Leaves both edit modes: stops the character, restores zoom distance 40 when zoom is enabled,
	/// clears highlights and hides the fence side picker on the character's tile.
	/// </summary>
	public void disableModes () {
		stopCharacter();
		b_edit_mode = false ;
		b_structure_mode = false;
		if (Visor3DActivity.getInstance().b_zoom_enable) {
			Visor3DActivity.getInstance().desiredDistance = 40f;
		}
		clearEditNodes();
		if (nodes[selectedNode.idx].GetComponent<BlockController>().editBlock_GO != null) {
			nodes[selectedNode.idx].GetComponent<BlockController>().editBlock_GO.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the fence picker on the character's tile and the highlight on the listed tiles that
	/// have a BlockController, then empties the list.
	/// </summary>
	void clearEditNodes () {
		nodes[selectedNode.idx].GetComponent<BlockController>().disableEditBlock();
		for (int i=0; i < edit_id_nodes.Count; i++) {
			if (nodes[edit_id_nodes[i]].GetComponent<BlockController>()) {
				nodes[edit_id_nodes[i]].GetComponent<BlockController>().disableEdit();
			}
		}
		edit_id_nodes.Clear();
	}

	/// <summary>
	/// Halts walking. If the character is physically closer to a remaining marker than to
	/// selectedNode's tile, the logical node moves to that marker, so stopping mid-step keeps
	/// selectedNode next to the character. Markers and the destination signal are then cleared, and
	/// the idle animation plays unless the character is blocked.
	/// </summary>
	public void stopCharacter () {
		if (markers.Count >= 1) {
			float dist_temp = Vector3.Distance(character.transform.position,nodes[selectedNode.idx].transform.position);
			for (int i=0; i < markers.Count; i++) {
				if (Vector3.Distance(character.transform.position,markers[i].transform.position) < dist_temp) {
					Debug.Log("Position correction!");
					string temp_id = markers[i].name.Replace("Marker ",string.Empty);
					selectedNode = grid[int.Parse(temp_id)];
					current_node = selectedNode.idx;
					dist_temp = Vector3.Distance(character.transform.position,nodes[selectedNode.idx].transform.position);
				}
			}
		}
		// The list is cleared, but the marker objects stay under PathMarkers until the next
		// GeneratePath destroys them.
		markers.Clear();
		dest_point_signal.SetActive(false);
		if (!character.IsBlocked()) {
			character.anim.CrossFade("Idle4");
		}
		character.dest_point = null;
	}

	/// <summary>
	/// Collects the tile objects of the current and target nodes into markedObjects by their "Tile
	/// n" names.
	/// </summary>
	void UpdateMarked() {
		ClearMarkedNodes();
		if (selectedNode != null) {
			GameObject selected = this.transform.Find("Tile " + selectedNode.idx).gameObject;
			markedObjects.Add(selected);
		}

		if (altSelectedNode != null) {
			GameObject altSelected = this.transform.Find("Tile " + altSelectedNode.idx).gameObject;
			markedObjects.Add(altSelected);
		}
	}

	public void UpdateNeighbours () {
		UpdateMarked();
	}

	/// <summary>
	/// Override of the MapNavSquare grid hook. On creation, selections, blocked nodes and marks are
	/// reset and the path regenerated; otherwise each valid tile object is moved to its grid node's
	/// position. Both cases end by rebuilding blocked nodes and links.
	/// </summary>
	public override void OnGridChanged(bool created)
	{
		Transform tiles_root = gameObject.transform;

		if (created)
		{
			selectedNode = null;
			altSelectedNode = null;
			invalidNodes.Clear();
			ClearMarkedNodes();
			GeneratePath();
		}
		else
		{
			for (int i = 0; i < grid.Length; i++)
			{
				if (!grid[i].isValid)
				{
					continue;
				}

				GameObject node = tiles_root.Find("Tile " + i.ToString()).gameObject;
				node.transform.position = grid[i].position;
			}
		}

		UpdateInvalidNodes();
	}

	/// <summary>
	/// Rebuilds navigation from the cell data: clears all link data, lists the blocked nodes, then
	/// adds link data tile by tile. Link data 1 makes OnNodeCostCallback return 0 for that step,
	/// the same as an invalid target; data 0 marks a stairs climb and leaves the step at cost 1
	/// when the target is valid.
	/// </summary>
	void UpdateInvalidNodes() {
		for (int i = 0; i < grid.Length; i++) {
			grid[i].linkData = null;
		}
		invalidNodes.Clear();
		for (int i = 0; i < nodes.Length; i++)
		{
			// Blocked: missing tile objects, rocks, water without a bridge, and structures 17 to
			// 22 and 99.
			if (nodes[i] == null || cell.rocks[i] != -1 || (cell.water_level[i] != -1 && cell.structure[i] == -1) || cell.structure[i] == 17 || cell.structure[i] == 18 || cell.structure[i] == 19 || cell.structure[i] == 20 || cell.structure[i] == 21 || cell.structure[i] == 22 || cell.structure[i] == 99)
			{
				invalidNodes.Add(grid[i]);
			}
			// Each fence side digit set to 1 blocks the step from this tile to that neighbour.
			if (cell.structure[i] > 10000) {
				string temp = cell.structure[i].ToString();
				if (temp[1] == '1') {
					grid[i].UpdateOrCreateLinkData(i+1,1,this);
				}
				if (temp[2] == '1') {
					grid[i].UpdateOrCreateLinkData(i-1,1,this);
				}
				if (temp[3] == '1') {
					grid[i].UpdateOrCreateLinkData(i+Params.CELL_SIZE,1,this);
				}
				if (temp[4] == '1') {
					grid[i].UpdateOrCreateLinkData(i-Params.CELL_SIZE,1,this);
				}
			}
			int current_height = cell.h[i];
			// East Tile
			if ((i+1) < (Params.CELL_SIZE*Params.CELL_SIZE) && Mathf.Abs(cell.h[i+1] - current_height) > 0) {
				// A height change toward i+1 stays passable only from stairs 1 or 5 climbing
				// exactly one level; any other difference gets a blocking link.
				if ((cell.structure[i] == 1 || cell.structure[i] == 5) && cell.h[i+1] - current_height == 1) {
					grid[i].UpdateOrCreateLinkData(i+1,0,this);
				} else {
					grid[i].UpdateOrCreateLinkData(i+1,1,this);
				}
			}
			// West Tile
			if ((i-1) > 0 && Mathf.Abs(cell.h[i-1] - current_height) > 0) {
				if ((cell.structure[i] == 2 || cell.structure[i] == 6) && cell.h[i-1] - current_height == 1) {
					grid[i].UpdateOrCreateLinkData(i-1,0,this);
				} else {
					// i-1 was processed before i, and its step toward i+1 was linked because the
					// heights differ, so GetLinkData(i) is not null here. Data 0 on that link
					// means i-1 has stairs up to i, and the way back stays open. Example: tile 10
					// at h 1 with stairs 1 and tile 11 at h 2 give 10 to 11 data 0 and no link
					// from 11 back, so both directions cost 1.
					if (grid[i-1].GetLinkData(i).data != 0) {
						grid[i].UpdateOrCreateLinkData(i-1,1,this);
					}
				}
			}
			// North Tile
			if ((i+Params.CELL_SIZE) < (Params.CELL_SIZE*Params.CELL_SIZE) && Mathf.Abs(cell.h[i+Params.CELL_SIZE] - current_height) > 0) {
				// Toward i+CELL_SIZE the open climb is stairs 4 or 8; the i-CELL_SIZE direction
				// below uses 3 or 7.
				if ((cell.structure[i] == 4 || cell.structure[i] == 8) && cell.h[i+Params.CELL_SIZE] - current_height == 1) {
					grid[i].UpdateOrCreateLinkData(i+Params.CELL_SIZE,0,this);
				} else {
					grid[i].UpdateOrCreateLinkData(i+Params.CELL_SIZE,1,this);
				}
			}
			// South Tile
			if ((i-Params.CELL_SIZE) > 0 && Mathf.Abs(cell.h[i-Params.CELL_SIZE] - current_height) > 0) {
				if ((cell.structure[i] == 3 || cell.structure[i] == 7) && cell.h[i-Params.CELL_SIZE] - current_height == 1) {
					grid[i].UpdateOrCreateLinkData(i-Params.CELL_SIZE,0,this);
				} else {
					// Same reverse check as for i-1, using the link that i-CELL_SIZE made toward i
					// when it was processed.
					if (grid[i-Params.CELL_SIZE].GetLinkData(i).data != 0) {
						grid[i].UpdateOrCreateLinkData(i-Params.CELL_SIZE,1,this);
					}
				}
			}
			// Diagonales
			if ((i+7) < (Params.CELL_SIZE*Params.CELL_SIZE) && Mathf.Abs(cell.h[i+7] - current_height) > 0) {
				// Steps to the tiles at fixed offsets of 7 and 9 are blocked when the heights
				// differ.
				grid[i].UpdateOrCreateLinkData(i+7,1,this);
			}
			if ((i+9) < (Params.CELL_SIZE*Params.CELL_SIZE) && Mathf.Abs(cell.h[i+9] - current_height) > 0) {
				grid[i].UpdateOrCreateLinkData(i+9,1,this);
			}
			if ((i-7) > 0 && Mathf.Abs(cell.h[i-7] - current_height) > 0) {
				grid[i].UpdateOrCreateLinkData(i-7,1,this);
			}
			if ((i-9) > 0 && Mathf.Abs(cell.h[i-9] - current_height) > 0) {
				grid[i].UpdateOrCreateLinkData(i-9,1,this);
			}
		}
	}

	private void ClearMarkedNodes()
	{
		markedObjects.Clear();
	}

	/// <summary>
	/// Advances the walk by one marker: the first marker becomes the logical node, is stored and is
	/// removed. With one marker left, a ripe crop is harvested or an interactable structure used
	/// instead of stepping onto it; at night without a lantern, a walk with more than two steps
	/// left is stopped. Tool highlights are then rebuilt around the new tile.
	/// </summary>
	public void NextNode() {
		// A marker must exist when this runs, because markers[0] is read before the count test.
		string temp_id = markers[0].name.Replace("Marker ",string.Empty);
		selectedNode = grid[int.Parse(temp_id)];
		current_node = selectedNode.idx;
		AppPlayerPrefs.recordValue("current_node",current_node.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
		if (markers.Count > 0) {
			markers.RemoveAt(0);
		}

		if (markers.Count > 0) {
			if (markers.Count == 1 && checkHarvest(int.Parse(markers[0].name.Replace("Marker ",string.Empty))) ) {
				return;
			} else if (markers.Count == 1 && dest_interactable) {
				dest_interactable = false;
				character.transform.LookAt(markers[0].transform);
				character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
				characterInteraction(int.Parse(markers[0].name.Replace("Marker ",string.Empty)));
				markers.RemoveAt(0);
				stopCharacter();
				return;
			} else if (MainActivity.getInstance().b_night_afraid && markers.Count > 2 && !MainActivity.getInstance().Main_GUI.b_lantern) {
				stopCharacter();
				markers.Clear();
				MainActivity.getInstance().TypeTextMessage(Language.Get("night_afraid","Mun_dialog"),10,0);
				return;
			} else {
				// character.dest_point is the next marker the character walks toward.
				character.dest_point = markers[0].transform;
			}
		}
		// The highlights follow the selected tool and ability, so the player can act from the new
		// tile without choosing the tool again.
		if (Main_GUI.selected_tool == Params.Tool.PICKAXE) {
			showRocksNodes();
		} else if (Main_GUI.selected_tool == Params.Tool.SAW) {
			showVegetationNodes();
		} else if (Main_GUI.selected_tool == Params.Tool.HOE) {
			if (Main_GUI.selected_hability == "till") {
				showCultivateNodes();
			} else if (Main_GUI.selected_hability == "harvest") {
				showHarvestNodes();
			}
		} else if (Main_GUI.selected_tool == Params.Tool.HAMMER) {
			if (Main_GUI.selected_hability == "destroy") {
				showStructureNodes(); 
			}
		}
	}

	/// <summary>
	/// Handles taps: a press records its time, and a release within 0.2 s casts a ray against the
	/// Tiles layer. The object hit decides between combat, animals, landmarks, fishing, path
	/// selection, or a tool action on a highlighted EditTile or fence EditSide. At the end of every
	/// frame with markers left, the character is pointed at the first marker.
	/// </summary>
	protected void Update() {
		if (Input.GetMouseButtonDown (0)) {
			// Presses over UI elements do not start a tap; the first touch's finger id is passed
			// to the UI check.
			if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
				ini_time = Time.time;
			}
		} else if (Input.GetMouseButtonUp (0) && (Time.time - ini_time) < 0.2f) {
			if (!ItemsActivity.getInstance().CanMove()) {
				MainActivity.getInstance().TypeTextMessage(Language.Get("cant_move","Mun_dialog"),6,0);
				return;
			}
			dest_interactable = false;
			RaycastHit hit;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			location_target = null;
			// The ray is 100 units long and tests the Tiles layer. Tile colliders are named "Tile
			// n", so temp_id becomes n for a tile and stays a name that will not parse for other
			// objects until it is replaced below.
			if (Physics.Raycast(ray, out hit ,100f,1 <<LayerMask.NameToLayer("Tiles"))) {
				string temp_id = hit.collider.name.Replace("Tile ",string.Empty);
				int idx_temp = -1;
				GameObject temp_GO = hit.collider.gameObject;
				// Outside combat and action locks, the tapped object may change the target. A
				// living monster is shot with the bow or walked to, and a non-following animal or
				// a landmark turns temp_id into the tile to walk to.
				if (!character.combat_enabled && !character.b_action_locked) {
					if (temp_GO.transform.parent.GetComponent<MonsterController>() && temp_GO.transform.parent.GetComponent<MonsterController>().monster_action != MonsterController.action.DEATH ) {
						enemy_target = temp_GO.transform.parent.GetComponent<MonsterController>();
						if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.BOW) {
							character.PrepareCombat(enemy_target);
							character.ChangeActionTo(Character.action.ATTACK);
						} else {
							// Without the bow the character walks to the monster's tile, and the
							// monster is told to wait.
							temp_id = enemy_target.current_block_id.ToString();
							enemy_target.WaitForCharacter();
						}
					} else {
						character.ChangeActionTo(Character.action.FREE);
						enemy_target = null;
					}
					if (temp_GO.transform.GetComponent<AnimalController>() && temp_GO.transform.GetComponent<AnimalController>().animal_action != AnimalController.action.FOLLOW) {
						animal_target = temp_GO.transform.GetComponent<AnimalController>();
						temp_id = animal_target.current_block_id.ToString(); 
					}
					if (temp_GO.transform.GetComponent<LocationController>()) {
						location_target = temp_GO.transform.GetComponent<LocationController>();
						temp_id = location_target.enter_block_id.ToString();
						// A landmark is used at once when the character already stands on its
						// entry tile.
						if (location_target.enter_block_id == selectedNode.idx) {
							interactLocation();
						}
					}
					// Fishing needs the signal within 2.1 units and a vertical gap between 0.5 and
					// 0.6, plus a rod and shrimp or larva as bait. The signal is hidden once
					// fishing starts.
					if (temp_GO.transform.name == "Fish_signal" && Vector3.Distance(character.transform.position,temp_GO.transform.position) < 2.1f) {
						
						if (Mathf.Abs((character.transform.position.y - temp_GO.transform.position.y)) > 0.5f) {
							if (Mathf.Abs((character.transform.position.y - temp_GO.transform.position.y)) < 0.6f) {
								character.transform.LookAt(temp_GO.transform);
								character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
								SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bubbles,0f,false,0.3f);
								if (ItemsActivity.getInstance().getInventoryNumObject("FISHINGROD") == 0) {
									MainActivity.getInstance().TypeTextMessage(Language.Get("no_fishing_rod","Mun_dialog"),6,0);
								} else if ( ItemsActivity.getInstance().getInventoryNumObject("SHRIMP") == 0 && ItemsActivity.getInstance().getInventoryNumObject("LARVA") == 0) {
									MainActivity.getInstance().TypeTextMessage(Language.Get("no_bait","Mun_dialog"),6,0);
								} else {
									MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.FISHING);
									temp_GO.SetActive(false);
								}
							}
						}
					}
				} else {
					// During combat or an action lock, tapping a tile ends combat and nothing else
					// happens.
					if (int.TryParse(temp_id,out idx_temp)) {
						enemy_target = null;
						character.EndCombat();
					}
					return;
				}


				// Select node to pick
				if (!b_edit_mode && !b_structure_mode && int.TryParse(temp_id,out idx_temp)) {
					ClearMarkedNodes();
					// Create a rock
					if (b_add_rock) {
						// The b_add flags write a value into the tapped tile and save without
						// rebuilding the scene, so the new object appears on the next load. Rock
						// and tree values fall between 1 and 11 because Range excludes its upper
						// bound, and the decoration value is 1.
						cell.rocks[idx_temp] = UnityEngine.Random.Range(1,12);
						SaveCellData();
						Debug.Log("ROCK ADD");
					}
					// Create a tree
					if (b_add_tree) {
						cell.vegetation[idx_temp] = UnityEngine.Random.Range(1,12);
						SaveCellData();
						Debug.Log("TREE ADD");
					}
					// Create a deco
					if (b_add_decoration) {
						cell.decoration[idx_temp] = UnityEngine.Random.Range(1,2);
						SaveCellData();
						Debug.Log("deco ADD");
					}
					// Create a structure
					if (b_add_structure) {
						cell.structure[idx_temp] = 98;
						SaveCellData();
						Debug.Log("struct ADD");
					}
					// Create a water
					if (b_add_water) {
						cell.water_level[idx_temp] = 4;
						SaveCellData();
						Debug.Log("water ADD");
					}
					// Tapping the tile the character stands on switches its collider off and on,
					// so the physics system reports the contact with that tile again.
					if (idx_temp == current_node) {
						character.GetComponent<Collider>().enabled = false;
						character.GetComponent<Collider>().enabled = true;
					}
					// El nuevo es valido y no estamos ya en el nodo
					if (!invalidNodes.Contains(grid[idx_temp]) || checkInteractable(idx_temp)) {
						// A new target replaces altSelectedNode. An adjacent interactable is used
						// at once and the target cleared; a distant one is taken out of
						// invalidNodes so the path can end on it.
						if (grid[idx_temp] != altSelectedNode) {
							altSelectedNode = grid[idx_temp];
							if (checkInteractable(idx_temp)) {
								if (Distance(selectedNode.idx,idx_temp) == 1) {
									character.transform.LookAt(nodes[idx_temp].transform);
									character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
									characterInteraction(idx_temp);
									altSelectedNode = null;
								} else {
									invalidNodes.Remove(grid[idx_temp]);
								}
							}
							// Ya estabamos en un bloqueo de salida de la celda
							if ( (altSelectedNode == selectedNode) && cell.checkOutput(selectedNode.idx)) {
								// Tapping the exit the character already stands on switches the
								// collider off and on again unless a cell is loading, and no path
								// is built.
								if (!b_cell_loading) {
									character.GetComponent<BoxCollider>().enabled = false;
									character.GetComponent<BoxCollider>().enabled = true;
								}
								return;
							}
						} else if (checkInteractable(idx_temp)) {
							// Tapping the same interactable again behaves like the first tap.
							if (Distance(selectedNode.idx,idx_temp) == 1) {
								character.transform.LookAt(nodes[idx_temp].transform);
								character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
								characterInteraction(idx_temp);
								altSelectedNode = null;
							} else {
								invalidNodes.Remove(grid[idx_temp]);
								altSelectedNode = grid[idx_temp];
							}
						}
					} 

					// GeneratePath also runs when the target did not change, so the markers
					// restart from the current node.
					UpdateMarked();
					GeneratePath();

					// The interactable target goes back into invalidNodes once the path exists,
					// and dest_interactable makes NextNode use it when one marker is left.
					if (checkInteractable(idx_temp)) {
						if (!invalidNodes.Contains(grid[idx_temp])) {
							invalidNodes.Add(grid[idx_temp]);
						}
						dest_interactable = true;
					}


					// The destination signal sits 0.1 above the tapped object, or 1.3 below a
					// landmark's icon. A one-step path, or no path at all, checks the target for a
					// ripe crop.
					if (markers.Count > 0) {
						dest_point_signal.SetActive(true);
						dest_point_signal.transform.position = temp_GO.transform.position+new Vector3(0f,0.1f,0f);
						if (temp_GO.GetComponent<LocationController>()) {	
							dest_point_signal.transform.position = temp_GO.GetComponent<LocationController>().icon_position.position-new Vector3(0f,1.3f,0f);
						}
						if(markers.Count == 1) {
							checkHarvest(idx_temp);
						}
					} else {
						dest_point_signal.SetActive(false);
						stopCharacter();
						checkHarvest(idx_temp);
					}
					// Combat is prepared when the enemy's tile is one step away.
					if (enemy_target != null && markers.Count == 1) {
						character.PrepareCombat(enemy_target);
					}
				}
				// A highlighted edit tile is a child of its tile object, so the tile index comes
				// from the parent's name. With zero energy (PE) only a message is shown; otherwise
				// the selected tool starts its animation and the matching WaitEnd coroutine.
				if (temp_GO.name == "EditTile") {
					temp_id = temp_GO.transform.parent.name.Replace("Tile ",string.Empty);
					idx_temp = -1;
					if (int.TryParse(temp_id,out idx_temp)) {
						// Verificamos energia
						if (ItemsActivity.getInstance().getStatusParam("PE") == 0) {
							MainActivity.getInstance().TypeTextMessage(Language.Get("no_energy","Mun_dialog"),6,0);
						} else if (Main_GUI.selected_tool == Params.Tool.SHOVEL) {
							// Raising ground needs at least one soil; lowering does not.
							if (b_up && ItemsActivity.getInstance().getInventoryNumObject("SOIL") == 0) {
								MainActivity.getInstance().TypeTextMessage(Language.Get("no_soil","Mun_dialog"),5,0);
							} else {
								character.transform.LookAt(nodes[idx_temp].transform);
								character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
								character.ChangeActionTo(Character.action.DIG);
								StartCoroutine(WaitEndDig(idx_temp));
							}
						} else if (Main_GUI.selected_tool == Params.Tool.HAMMER) {
							character.transform.LookAt(nodes[idx_temp].transform);
							character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
							character.ChangeActionTo(Character.action.BUILD);
							StartCoroutine(WaitEndBuild(idx_temp));
						} else if (Main_GUI.selected_tool == Params.Tool.PICKAXE) {
							character.transform.LookAt(nodes[idx_temp].transform);
							character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
							character.ChangeActionTo(Character.action.CHOP);
							StartCoroutine(WaitEndChop(idx_temp));
						} else if (Main_GUI.selected_tool == Params.Tool.HOE) {
							if (Main_GUI.selected_hability == "till") {
								character.transform.LookAt(nodes[idx_temp].transform);
								character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
								character.ChangeActionTo(Character.action.CULTIVATE);
								StartCoroutine(WaitEndCultivate(idx_temp));
							} else if (Main_GUI.selected_hability == "harvest") {
								character.transform.LookAt(nodes[idx_temp].transform);
								character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
								character.ChangeActionTo(Character.action.PLANT);
								StartCoroutine(WaitEndHarvest(idx_temp));
							}
						} else if (Main_GUI.selected_tool == Params.Tool.SAW) {
							character.transform.LookAt(nodes[idx_temp].transform);
							character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
							character.ChangeActionTo(Character.action.CUT);
							StartCoroutine(WaitEndCut(idx_temp));
						}
					}
				}
				// Fence side pickers sit two levels below the tile object; the digit after
				// EditSide is the fence side passed to WaitEndBuild.
				if (temp_GO.name.Contains("EditSide")) {
					Debug.Log("Edit");
					temp_id = temp_GO.transform.parent.parent.name.Replace("Tile ",string.Empty);
					idx_temp = -1;
					idx_temp = int.Parse(temp_id);
					temp_id = temp_GO.transform.name.Replace("EditSide",string.Empty);
					int side_temp = -1;
					side_temp = int.Parse(temp_id);
					if (Main_GUI.selected_tool == Params.Tool.HAMMER) {
						character.transform.LookAt(temp_GO.transform);
						character.transform.localEulerAngles = new Vector3(0f,character.transform.localEulerAngles.y,0f);
						character.ChangeActionTo(Character.action.BUILD);
						StartCoroutine(WaitEndBuild(idx_temp,side_temp));
					}
				}
			}
		}
		if (markers.Count > 0) {
			character.dest_point = markers[0].transform;
		}
	}

	/// <summary>
	/// Treats a node as walkable unless it is in invalidNodes.
	/// </summary>
	bool OnValidateNode(MapNavNode node) {
		return !(invalidNodes.Contains(node));
	}

	/// <summary>
	/// Rebuilds the route from selectedNode to altSelectedNode. The PathMarkers parent is found or
	/// created, its old children are destroyed in reverse index order, and one marker named "Marker
	/// n" is created per path node.
	/// </summary>
	void GeneratePath()
	{
		markers.Clear();
		GameObject markersParent = GameObject.Find("PathMarkers");

		if (markersParent == null)
		{
			markersParent = new GameObject("PathMarkers");
		}

		for (int i = markersParent.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(markersParent.transform.GetChild(i).gameObject);
		}

		path = Path(selectedNode, altSelectedNode, OnNodeCostCallback);
		for (int i = 0; i < path.Count; i++)
		{
			GameObject marker = (GameObject)Instantiate(pathMarkerFab, path[i].position, Quaternion.identity);
			marker.transform.parent = markersParent.transform;
			marker.name = "Marker " + path[i].idx;
			markers.Add(marker);
		}
	}

	/// <summary>
	/// Cost of stepping from fromNode to toNode: 0 for a link with non-zero data or a target in
	/// invalidNodes, otherwise 1.
	/// </summary>
	float OnNodeCostCallback(MapNavNode fromNode, MapNavNode toNode) {
		MapNavNodeLink data = fromNode.GetLinkData(toNode.idx);
		if (data != null && data.data != 0) {
			return 0;
		}
		return (invalidNodes.Contains(toNode)) ? 0 : 1;
	}
}
