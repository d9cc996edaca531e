/*
 * Shows a mine as 20 slots in four rows of five. Each mine, keyed by its cell number, has fixed
 * tables that give each slot a ground sprite and a material. Which slots are already mined is
 * saved in player prefs as twenty "0"/"1" values joined by '-'. Start creates the slots,
 * UpdateMaterials selects the tables for the current cell, and show then rebuilds the grid from
 * the saved string. A slot click calls IniExtraction, and EndExtraction marks that slot as mined.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MineGUI : Gui {

	public GameObject MineSlot_ref;
	public Transform mineSlot_parent;
	public Sprite[] ground_types;
	public MineController mine_controller;

	private List<MineSlot> mine_slots = new List<MineSlot> ();
	public Text mine_title;
	/// <summary>
	/// The material tables store indexes 0 to 7 into this array.
	/// </summary>
	public string[] material_keys = new string[]{"METAL","SILVER_STONE","GOLD_STONE","VOLCANIC_STONE","CRYSTAL","DIAMOND","GEM","SAPPHIRE"};
	/// <summary>
	/// current_materials and current_grounds point at one mine's tables in the dictionaries;
	/// UpdateMaterials sets them.
	/// </summary>
	public int[] current_materials;
	public int[] current_grounds;
	public int current_mine = 82;//id_mina donde nos encontramos
	/// <summary>
	/// MineSlot.Click ignores clicks that come less than a second after this time.
	/// </summary>
	public float show_time;

	/// <summary>
	/// Each table has 20 entries, one per slot, five per row: ground values index ground_types and
	/// material values index material_keys.
	/// </summary>
	private int[] ground_mine82 = new int[]{0,0,0,0,0, 0,1,1,0,1, 1,2,1,1,2, 2,0,2,2,2};
	private int[] material_mine82 = new int[]{0,0,1,2,1, 0,2,2,1,2, 1,0,2,5,0, 2,2,5,0,7,};

	private int[] ground_mine75 = new int[]{0,1,0,1,0, 1,1,0,1,1, 2,2,0,1,1, 2,0,2,1,2};
	private int[] material_mine75 = new int[]{1,0,0,0,1, 2,0,1,2,1, 0,0,1,6,1, 6,0,6,5,2};
	private int[] ground_mine26 = new int[]{1,0,0,0,2, 1,0,2,1,0, 2,2,2,2,1, 2,2,2,1,0};
	private int[] material_mine26 = new int[]{1,1,1,1,0, 1,0,1,1,0, 1,6,7,2,1, 5,2,2,7,2};
	private int[] ground_mine125 = new int[]{1,1,2,1,2, 1,2,2,1,1, 2,2,2,2,2, 2,2,2,2,2};
	private int[] material_mine125 = new int[]{3,0,3,3,0, 3,5,0,3,3, 3,5,3,5,5, 4,6,3,3,5};
	private int[] ground_mine10 = new int[]{2,0,2,1,2, 0,1,2,0,2, 2,1,2,1,2, 2,0,2,1,2};
	private int[] material_mine10 = new int[]{5,1,0,1,0, 0,0,1,0,5, 0,5,1,1,1, 1,1,5,0,1};

	private int[] extraction_mine10 = new int[20];
	private int[] extraction_mine26 = new int[20];
	private int[] extraction_mine75 = new int[20];
	private int[] extraction_mine82 = new int[20];
	private int[] extraction_mine125 = new int[20];

    /// <summary>
    /// Keyed by cell number. The dictionary indexer in UpdateMaterials throws KeyNotFoundException
    /// for any cell that is not added in Awake.
    /// </summary>
    private Dictionary<int, int[]> mines_grounds = new Dictionary<int, int[]>();
    public Dictionary<int, int[]> mines_materials = new Dictionary<int, int[]>();

    public void show()
	{
		show_time = Time.time;

		// When this stored value is "0", only a dialog message appears and the panel stays hidden.
		if (AppPlayerPrefs.getValue("current_quest_82", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_mine", "Mun_dialog"), 0, 0);
		}
		else
		{
			base.show ();

			// The key is "mine<cell>_extraction". Splitting gives one "0" or "1" per slot, and the
			// code below reads entries 0 to 19.
			string tmp_ext = AppPlayerPrefs.getValue("mine"+MainActivity.getInstance().scenario_manager.current_cell.ToString()+"_extraction", AppPlayerPrefs.PARAM_TYPE.STRING);
			string[] ext_split = tmp_ext.Split(new char[]{'-'});
			mine_title.text = Language.Get("mine", "General").ToUpper();

			// Collects the neighbours of mined slots. Duplicates can occur, but the list is only
			// checked with Contains.
			List<int> uncovered_Positions  = new List<int>();
			for (int i = 0; i < 20; i++)
			{
				mine_slots[i].ground.sprite = ground_types[current_grounds[i]];
				// The slots are shared by every mine: each starts covered and whole again.
				mine_slots[i].ground.gameObject.SetActive(true);
				mine_slots[i].hide.SetActive(true);
				mine_slots[i].content_icon.transform.parent.gameObject.SetActive(true);
				mine_slots[i].border.SetActive(true);

				if (ext_split[i] == "1")
				{
					mine_slots[i].hideSlot();

					// For example, mined slot 7 (row 1, column 2) adds 6, 8, 12 and 2.
					if (i%5 != 0)//colindante izqda
					{
						uncovered_Positions.Add(i-1);
					}
					if ((i+1)%5 != 0)//colindante dcha
					{
						uncovered_Positions.Add(i+1);
					}
					if (i < 15)//colindante atras
					{
						uncovered_Positions.Add(i+5);
					}
					if (i > 5)//colindante delante
					{
						uncovered_Positions.Add(i-5);
					}
				}
			}

			for (int i = 0; i < 20; i++)
			{
				if (ext_split[i] =="0")
				{
					// The first row, slots 0 to 4, can always be reached.
					if (  i < 5 || uncovered_Positions.Contains(i) )//solo permitimos activar las casillas al alcance del PJ
					{
						mine_slots[i].hide.SetActive(false);
						mine_slots[i].content_icon.gameObject.SetActive(true);
						mine_slots[i].content_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon( material_keys[current_materials[i]]);
						// The label shows the row number, 1+i/5, so slot 12 shows 3.
						if (current_materials[i]<= 3)//tmp fix hasta que todos los minerales tengan icono propio y no compartido
							mine_slots[i].count.text = (1+i/5).ToString();

						// Skipping the end of the loop keeps the icon visible.
						continue;
					}
				} 

				// Reached by mined slots and by unmined slots that cannot be reached yet.
				mine_slots[i].content_icon.gameObject.SetActive(false);	
			}
		}
	}

	public void hide()
	{
		base.hide();
	}

	void Awake () {
		hide();

		// These keys must match the current_cell values used by UpdateMaterials and in the
		// extraction pref keys.
		mines_grounds.Add(10, ground_mine10);
		mines_grounds.Add(26,ground_mine26);
		mines_grounds.Add(75,ground_mine75);
		mines_grounds.Add(82,ground_mine82);
		mines_grounds.Add(125,ground_mine125);

		mines_materials.Add(10, material_mine10);
		mines_materials.Add(26, material_mine26);
		mines_materials.Add(75, material_mine75);
		mines_materials.Add(82, material_mine82);
		mines_materials.Add(125, material_mine125);

		// The mine82 key decides whether all five mines start fresh. The string is "0" plus 19
		// "-0", which gives twenty unmined slots.
		if (AppPlayerPrefs.getValue("mine82_extraction", AppPlayerPrefs.PARAM_TYPE.STRING) == string.Empty) {
			string tmp = "0";
			for (int i = 0; i < 19; i++)
				tmp = tmp + "-0";
			AppPlayerPrefs.recordValue("mine10_extraction", tmp, AppPlayerPrefs.PARAM_TYPE.STRING);
			AppPlayerPrefs.recordValue("mine26_extraction", tmp, AppPlayerPrefs.PARAM_TYPE.STRING);
			AppPlayerPrefs.recordValue("mine82_extraction", tmp, AppPlayerPrefs.PARAM_TYPE.STRING);
			AppPlayerPrefs.recordValue("mine75_extraction", tmp, AppPlayerPrefs.PARAM_TYPE.STRING);
			AppPlayerPrefs.recordValue("mine125_extraction", tmp, AppPlayerPrefs.PARAM_TYPE.STRING);
		}
	}

	void Start () {
		// show indexes mine_slots 0 to 19, so calling it before Start fills the list throws
		// ArgumentOutOfRangeException.
		for (int i = 0 ; i < 20 ; i++)
		{
			GameObject slot = GameObject.Instantiate(MineSlot_ref);
			slot.transform.SetParent( mineSlot_parent );
			// SetParent keeps the world transform by default, so the local scale is reset to 1
			// here.
			slot.transform.localScale = new Vector3(1,1,1);
			slot.GetComponent<MineSlot>().id = i;
			mine_slots.Add(slot.GetComponent<MineSlot>());
		}

		// The template is destroyed once it has been cloned, so it cannot be instantiated again
		// later.
		Destroy(MineSlot_ref);
	}

	public void IniExtraction( int id_slot)
	{
		mine_controller.StartExtraction(id_slot);

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.forge, 0f, false, 0.4f);

		// tmp_mine is the count before this extraction. int.Parse throws if the stored value is
		// not a number.
		int tmp_mine = int.Parse( AppPlayerPrefs.getValue("n_mine", AppPlayerPrefs.PARAM_TYPE.INT));
		AppPlayerPrefs.recordValue("n_mine", (tmp_mine+1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);

		//desiguiente nivel de pico puede craftear con sus materiales nivel base (ej. player nivel 1 entiende que tiene un pico nivel basico +1 pq puede craftear el siguiente)
		if (tmp_mine > 10 && AppPlayerPrefs.getValue("PICKAXE_LV",AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			MainActivity.getInstance().enableCraftRecipe("PICKAXE",true);	
		}
		if (tmp_mine > 20 && AppPlayerPrefs.getValue("PICKAXE_LV",AppPlayerPrefs.PARAM_TYPE.INT) == "2")
		{
			MainActivity.getInstance().enableCraftRecipe("PICKAXE",true);	
		}
	}

	public void EndExtraction(int id_slot)
	{
		// Rebuilds the saved string with id_slot set to "1" and every other entry copied. Mining
		// slot 3 from all zeros gives "0-0-0-1-0-…".
		string tmp_ext = AppPlayerPrefs.getValue("mine"+MainActivity.getInstance().scenario_manager.current_cell.ToString()+"_extraction", AppPlayerPrefs.PARAM_TYPE.STRING);
		string[] ext_split = tmp_ext.Split(new char[]{'-'});
		tmp_ext = ext_split[0];

		// Slot 0 is handled here because the loop starts at 1.
		if (id_slot == 0)
			tmp_ext = "1";
		
		for (int i = 1 ; i < 20 ; i++)
		{
			if (i == id_slot)
			{
				tmp_ext = tmp_ext +"-1";
			}
			else
			{
				tmp_ext = tmp_ext +"-"+ext_split[i];
			}
		}
		AppPlayerPrefs.recordValue("mine"+MainActivity.getInstance().scenario_manager.current_cell.ToString()+"_extraction", tmp_ext, AppPlayerPrefs.PARAM_TYPE.STRING);
	}

	public void UpdateMaterials()
	{
		// This must run before show so that the sprites and materials belong to the current cell.
		current_grounds = mines_grounds [MainActivity.getInstance().scenario_manager.current_cell];
		current_materials = mines_materials [MainActivity.getInstance().scenario_manager.current_cell];
	}
}
