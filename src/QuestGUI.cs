/*
 * Lists the player's accepted quests as a scrolling column of slots. show plays the book sound,
 * handles the one-time tutorial flag and hides MainGUI's tutorial arrow. It then calls LoadQuests
 * and scrolls the list back to the top. LoadQuests destroys the slots it made last time and builds
 * one slot per entry in QuestActivity.accepted_quests, filling in its text, ids, character
 * portrait and an icon chosen by quest type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestGUI : Gui {

	public Text title;
	public Text tuto_text;
	public Transform quest_content;
	public GameObject slot_quest_ref;
	public GameObject tuto;

	/// <summary>
	/// Slots made by the last LoadQuests, kept so the next call can destroy them.
	/// </summary>
	public List<GameObject> quests_slots = new List<GameObject>();

	public void show()
	{
		base.show ();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.book, 0, false, 0.2f);

		// The stored flag reads "0" until the first show, which records "1"; later shows hide the
		// tutorial panel.
		if (AppPlayerPrefs.getValue ("quest_tuto2", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			AppPlayerPrefs.recordValue ("quest_tuto2", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			tuto_text.text = Language.Get ("quest_tuto", "Actions");
		} else {
			tuto.SetActive(false);
		}

		MainActivity.getInstance ().Main_GUI.hideTutoArrow ();

		title.text = Language.Get ("quest", "General").ToUpper ();

		LoadQuests ();
		quest_content.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
	}

	public void hide()
	{
		base.hide ();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1);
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
	/// Rebuilds the list from scratch on each call and sets the content height to 180 per quest, so
	/// three quests give 540.
	/// </summary>
	private void LoadQuests()
	{
		// Reset slots
		for (int i = 0; i < quests_slots.Count; i++) {
			Destroy(quests_slots[i]);
		}
		quests_slots.Clear ();

		// Create slots for accepted quests
		for (int i = 0; i < QuestActivity.getInstance ().accepted_quests.Count; i++) {
			GameObject quest_go = Instantiate (slot_quest_ref);
			quest_go.transform.SetParent (quest_content);
			quest_go.transform.localScale = new Vector3(1,1,1);
			quest_go.SetActive(true);
			Quest quest = QuestActivity.getInstance ().accepted_quests [i];
			// The description key is built from origin cell and quest id; origin 5 and quest 2
			// give "quest5_2_descrip" in the Quest table.
			quest_go.GetComponent<SlotQuest>().quest_description.text = Language.Get ("quest" + quest.id_cell_orig + "_" + quest.id_quest + "_descrip", "Quest");
			quest_go.GetComponent<SlotQuest>().id_cell_dest = quest.id_cell_dest;
			quest_go.GetComponent<SlotQuest>().id_cell = quest.id_cell_orig;
			quest_go.GetComponent<SlotQuest>().id_quest = quest.id_quest;

			// Character 0 uses the first MUN sprite; any other id n uses ANK_sprites[n - 1], so
			// ids must stay within that array.
			if (quest.id_character == 0) {
				quest_go.GetComponent<SlotQuest>().character_icon.sprite = MainActivity.getInstance().Main_GUI.MUN_sprites[0];
			} else {
				quest_go.GetComponent<SlotQuest>().character_icon.sprite = 
					MainActivity.getInstance().Main_GUI.ANK_sprites[quest.id_character - 1];
			}

			quest_go.GetComponent<SlotQuest>().map_btn_text.text = Language.Get ("map", "General").ToUpper();
			quest_go.GetComponent<SlotQuest>().detal_btn_text.text = Language.Get ("details", "General").ToUpper();

			// Assign icon
			if (quest.quest_type == Quest.Type.BUILD)
			{
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getStructureIcon(quest.structure.ToString());
			}
			else if (quest.quest_type == Quest.Type.MAKE)
			{
				// MAKE quests show the tool's next level: with a stored level of 2 it asks for
				// "<tool>-3", and if that sprite is null it falls back to "<tool>-2".
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = 
					MainActivity.getInstance().Main_GUI.getToolIcon(quest.tool.ToString()+"-"+(int.Parse(AppPlayerPrefs.getValue(quest.tool.ToString()+"_LV", 
					                                                                                                              AppPlayerPrefs.PARAM_TYPE.INT))+1).ToString());
				if (quest_go.GetComponent<SlotQuest>().item_icon.sprite == null) {
					quest_go.GetComponent<SlotQuest>().item_icon.sprite = 
						MainActivity.getInstance().Main_GUI.getToolIcon(quest.tool.ToString()+"-"+int.Parse(AppPlayerPrefs.getValue(quest.tool.ToString()+"_LV", 
						                                                                                                          AppPlayerPrefs.PARAM_TYPE.INT)).ToString());
				}
			}
			else if (quest.quest_objects.Count > 0)
			{
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.quest_objects[0].key);
			}
			else if (quest.quest_type == Quest.Type.GIVE_OBJECT && quest.pre_objects.Count > 0)
			{
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.pre_objects[0].key);
			}
			else if (quest.quest_type == Quest.Type.GET_OBJECT && quest.quest_objects.Count > 0)
			{
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.quest_objects[0].key);
			}
			else if (quest.quest_type == Quest.Type.PLANT)
			{
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getHarvestIcon(quest.harvest_type.ToString());
			}
			
			else if (quest.aux_icon != string.Empty)
			{
				quest_go.GetComponent<SlotQuest>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.aux_icon) ;
			}

			else
			{
				// With no icon, the icon panel two levels up is hidden and the description is
				// widened to 600x130 to fill the space.
				quest_go.GetComponent<SlotQuest>().item_icon.transform.parent.parent.gameObject.SetActive(false);
				quest_go.GetComponent<SlotQuest>().quest_description.GetComponent<RectTransform>().sizeDelta = 
						new Vector2(600,130);
			}


			quests_slots.Add (quest_go);
		}

		// Resize window
		quest_content.GetComponent<RectTransform> ().sizeDelta = 
				new Vector2 (800, 180 * QuestActivity.getInstance ().accepted_quests.Count);
	}
}
