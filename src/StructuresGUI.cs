/*
 * Drives the structure build menu: show lists the eight structure types, shows only those whose
 * craft recipe passes checkCraftRecipe, and greys out any whose materials the inventory cannot
 * cover. Choosing one hands it to MainGUI and the scenario manager for placement and closes the
 * menu. The background is resized to fit how many structures are shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StructuresGUI : Gui
{
	public MainGUI Main_GUI;
	public ScenarioManager scenario_manager;
	public Text[] structures_names;
	public Text title;
	public Text wood_cnt;
	public Text stone_cnt;
	public Text shop;
	public Text[] materials1;
	public Text[] materials2;
	public Button[] struct_buttons;
	public RectTransform background;
	public GameObject tuto_arrow;

	private Color32 enabled_color = new Color32 (255, 255, 255, 255);
	private Color32 disabled_color = new Color32 (255, 100, 100, 255);
	
	public void show()
	{
		base.show();
		// When the stairs tutorial is marked done, this panel's arrow is hidden; otherwise
		// MainGUI's arrow is hidden instead.
		if(AppPlayerPrefs.getValue("stairs_tuto",AppPlayerPrefs.PARAM_TYPE.INT)=="1")
		{
			tuto_arrow.SetActive(false);
		} else {
			Main_GUI.hideTutoArrow();
		}
		 LocalizateTexts ();
		this.wood_cnt.text = ItemsActivity.getInstance().getInventoryNumObject("WOOD").ToString();
		this.stone_cnt.text = ItemsActivity.getInstance().getInventoryNumObject("STONE").ToString();
		int num_buildable_structures = 0;
		// Index i is used both as the Params.Structure value and as the index into struct_buttons,
		// materials1, materials2 and builds_manager.builds, so all of these need at least 8
		// entries in the same order.
		for (int i = 0; i<8; i ++)
		{
			if(MainActivity.getInstance().checkCraftRecipe(((Params.Structure)i).ToString()))
			{
				struct_buttons[i].gameObject.SetActive(true);
				num_buildable_structures++;
				Build build = MainActivity.getInstance().builds_manager.builds[i];
				// Every build is expected to have at least one material, since index 0 is read
				// without a check.
				materials1[i].text = build.materials[0].number.ToString();
				materials1[i].transform.parent.GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(build.materials[0].key);
				// The button starts interactable and is switched off if either material is short.
				struct_buttons[i].interactable = true;
				if(build.materials[0].number > ItemsActivity.getInstance().getInventoryNumObject(build.materials[0].key))
				{
					materials1[i].color = disabled_color;
					struct_buttons[i].interactable = false;
				} else {
					materials1[i].color = enabled_color;
				}
				// A build with one material hides the second material box.
				if(build.materials.Count > 1)
				{
					materials2[i].text = build.materials[1].number.ToString();
					materials2[i].transform.parent.GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(build.materials[1].key);
					materials2[i].transform.parent.gameObject.SetActive(true);
					if(build.materials[1].number > ItemsActivity.getInstance().getInventoryNumObject(build.materials[1].key))
					{
						materials2[i].color = disabled_color;
						struct_buttons[i].interactable = false;
					} else{
						materials2[i].color = enabled_color;
					}
				}else{
					materials2[i].transform.parent.gameObject.SetActive(false);
				}

			} else {
				struct_buttons[i].gameObject.SetActive(false);
			}
		}
		int max_width = 650;
		int max_height = 440+5;
		// Five or more structures use 650x445; four or fewer use height 270 and drop 120 width per
		// missing structure, so 2 shown gives 650 - 2*120 = 410.
		if(num_buildable_structures <= 4)
		{
			max_height = 270;
			max_width -= (4-num_buildable_structures)*120;
		}
		background.sizeDelta = new Vector2(max_width,max_height);
	}
	
	
	
	public void hide()
	{
		
		base.hide();
	}
	
	void Awake()
	{	
		hide ();
	}
	
	void Start () 
	{
	}	
	
	/// <summary>
	/// The int comes from the button and is cast to Params.Structure; the menu closes once
	/// placement mode is on.
	/// </summary>
	public void selectStructure(int id_structure)
	{
		Main_GUI.selectStructure (((Params.Structure)id_structure));
		scenario_manager.enableStructureMode (((Params.Structure)id_structure));
		hide ();
	}
	
	public void LocalizateTexts()
	{
		// The label order here matches the struct_buttons indices used in show.
		this.title.text = Language.Get ("structures","Items").ToUpper();
		this.structures_names [0].text = Language.Get ("wood_bridge", "Items");
		this.structures_names [1].text = Language.Get ("wood_stairs", "Items");
		this.structures_names [2].text = Language.Get ("stone_bridge", "Items");
		this.structures_names [3].text = Language.Get ("stone_stairs", "Items");
		this.structures_names [4].text = Language.Get ("campfire", "Items");
		this.structures_names [5].text = Language.Get ("well", "Items");
		this.structures_names [6].text = Language.Get ("table", "Items");
		this.structures_names [7].text = Language.Get ("fence", "Items");
		this.shop.text = Language.Get ("shop","General").ToUpper();
	}
}
