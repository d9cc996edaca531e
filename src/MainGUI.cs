/*
 * Runs the main in-game HUD: the current tool and its two action buttons, the typed dialogue box
 * with its message queue, the health, energy and experience displays, the altered-state slots, and
 * which menu buttons are shown. selectTool sets selected_tool and fills in the action buttons.
 * selectHability then reads selected_tool and selected_hability to switch scenario_manager modes.
 * The 1 or 0.85 scale of hability1_GO and hability2_GO also records which action is active.
 * Dialogue enters through TypeTextMessage, which either starts TypeText or parks the message in
 * WaitForTypingText until b_typing_text clears, and NextMessage drives each line forward through
 * b_next_click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

using UnityEngine.SocialPlatforms;
using System.Linq;
using UnityEngine.EventSystems;

public class MainGUI : Gui {

	/// <summary>
	/// Flipped by toogleLantern and copied onto the character's lantern object; show does not reset
	/// it.
	/// </summary>
	public bool b_lantern;
	/// <summary>
	/// This class only assigns "", "up", "down", "build", "destroy", "plant", "till" or "harvest";
	/// selectTool clears it on every call.
	/// </summary>
	public string selected_hability = "";

	public Image tool_icon;

	public Image hability1_icon;
	public Image hability2_icon;
	public GameObject hability1_GO;
	public GameObject hability2_GO;

	public GameObject tools_group;
	public GameObject map_GO;
	public GameObject quest_GO;
	public GameObject bag_GO;
	public GameObject shop_GO;

	public GameObject action_time_GO;
	public GameObject alterateState_slot_ref;
	public GameObject ad_slot; 
	public GameObject intro_scene_GO;
	public GameObject end_scene_GO;
	public GameObject tuto_arrow;
	public GameObject confirmation_panel;

	public Sprite[] tool_icons;
	public Sprite[] hability_icons;
	public Sprite[] structure_icons;
	public Sprite[] harvest_icons;
	public Sprite[] product_icons;
	public Sprite[] states_icons;
	/// <summary>
	/// Assigned only at the end of selectTool, after fallbacks, so it can differ from the tool that
	/// was requested.
	/// </summary>
	public Params.Tool selected_tool;
	public Params.Structure selected_structure;
	public Params.Harvest selected_harvest;

	public ScenarioManager scenario_manager;
	public StructuresGUI Structures_GUI;
	public PlantGUI Plant_GUI;

	public RectTransform health_bar;
	public RectTransform energy_bar;
	public Text level_count;
	public Text action_time_count;
	public Text ad_text;
	public Text ad_free;
	public Text hability1_name;
	public Text hability2_name;
	public Text shop_text;
	public Text confirmation_text;
	public Text confirmation_yes;
	public Text confirmation_no;
	public Text inventory_text;
	public Text map_text;
	public Text quest_text;
	public ElementCounterAnim element_counter;

	public RectTransform status_group;
	public Image experience_wheel;
	public Image ad_icon;
	public Transform alterate_states_parent;
	public Animation spaceship_anim;
	public Image bag_icon;
	public Sprite big_bag_sprite;

	// -------- DIALOG ------------
	public CanvasGroup box_dialog;
	public Image character_icon;
	public Image dialog_background;
	public Sprite[] MUN_sprites;
	public Sprite[] ANK_sprites;
	public Sprite[] completeANK_sprites;
	/// <summary>
	/// Holds the message being typed; a message equal to it is dropped rather than queued.
	/// </summary>
	private string text_for_type = "";
	public GameObject Character_dialog;

	public GameObject continue_icon;
	public GameObject character_base;
	public Text Dialog_text;
	/// <summary>
	/// Counts WaitForTypingText coroutines that are still pending; TypeText closes the box only
	/// when this is zero after a line is dismissed.
	/// </summary>
	public int queue_cnt = 0;
	private int current_character = 0;
	private int current_emotion = 0;
	/// <summary>
	/// True from the start of TypeText until the line is dismissed and any exit slide has finished;
	/// while it is true, new messages are queued instead of typed.
	/// </summary>
	public bool b_typing_text = false;
	public bool b_next_click = false;

	/// <summary>
	/// Each waiting message appends its speaker, and every waiter removes index 0 when done;
	/// TypeText reads index 0 to decide whether the portrait slides out between lines.
	/// </summary>
	private List<int> talking_characters_id = new List<int>();
	/// <summary>
	/// Holds one slot per shown state key and is searched linearly by getStateSlot.
	/// </summary>
	private List<StateSlot> state_slots = new List<StateSlot>();

	public void show() {
		base.show ();

		// ini config
		confirmation_panel.SetActive (false);
		// Clears the selected action, hides both action buttons and shows the empty-hand icon.
		selectTool (Params.Tool.EMPTY);
		// A dialogue that is still typing keeps its box visible across show calls.
		if (!b_typing_text)
			Character_dialog.SetActive (false);
		action_time_GO.SetActive (false);
		alterateState_slot_ref.SetActive (false);
		ad_slot.SetActive (false);
		intro_scene_GO.SetActive (false);
		tuto_arrow.SetActive (false);

		shop_text.text = Language.Get ("shop", "General").ToUpper();
		inventory_text.text = Language.Get ("bag", "Items").ToUpper();
		map_text.text = Language.Get ("map", "General").ToUpper();
		quest_text.text = Language.Get ("quest", "General").ToUpper();

		MainActivity.getInstance ().character.UpdateSurvivalStates ();

		// changes at scene intro
		if (!MainActivity.getInstance ().b_intro_end) {
			// Until the intro ends, every menu button, the tool bar and the status group stay
			// hidden, and only the intro overlay is shown.
			map_GO.SetActive (false);
			bag_GO.SetActive (false);
			quest_GO.SetActive (false);
			shop_GO.SetActive (false);
			tools_group.SetActive (false);
			status_group.gameObject.SetActive (false);
			intro_scene_GO.SetActive (true);
		}

		// tutorial lock
		if (AppPlayerPrefs.getValue("quest_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
			quest_GO.SetActive (false);
		// The prefs return strings, so "0" is compared as text; the bag, map and shop stay hidden
		// until this tutorial flag changes, as the quest button does for its own flag.
		if (AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			bag_GO.SetActive (false);
			map_GO.SetActive (false);
			shop_GO.SetActive (false);
		}
	}

	public void hide() {
		base.hide ();
	}

	void Awake() {		
		// The HUD starts hidden; show must be called to reveal and configure it.
		hide ();
	}

	void Start() {
		selectTool (Params.Tool.EMPTY);
	}

	/// <summary>
	/// Matches by substring, not by equality, so the first sprite in array order whose name
	/// contains the key wins; for example, "SHOVEL-2" would also match a sprite named "SHOVEL-20"
	/// placed earlier.
	/// </summary>
	public Sprite getToolIcon (string key) {
		for (int i = 0; i < tool_icons.Length; i++) {
			if (tool_icons [i].name.Contains(key))
				return tool_icons [i];
		}
		return null;
	}

	/// <summary>
	/// Uses the same substring rule as getToolIcon; it returns null when nothing matches.
	/// </summary>
	public Sprite getStateIcon (string key) {
		for (int i = 0; i < states_icons.Length; i++) {
			if (states_icons [i].name.Contains(key))
				return states_icons [i];
		}
		return null;
	}

	/// <summary>
	/// Needs an exact name match, and returns null when no sprite matches.
	/// </summary>
	public Sprite getHabilityIcon (string key) {
		for (int i = 0; i < hability_icons.Length; i++) {
			if (hability_icons [i].name == key)
				return hability_icons [i];
		}
		return null;
	}

	public Sprite getStructureIcon (string key) {
		for (int i = 0; i < structure_icons.Length; i++) {
			if (structure_icons [i].name == key)
				return structure_icons [i];
		}
		return null;
	}

	public Sprite getHarvestIcon (string key) {
		for (int i = 0; i < harvest_icons.Length; i++) {
			if (harvest_icons [i].name == key)
				return harvest_icons [i];
		}
		return null;
	}

	/// <summary>
	/// Searches harvest, then structure, then tool (by substring), then product icons, and the
	/// first hit wins, so a name present in two sets resolves to the earlier set; it returns null
	/// if none match.
	/// </summary>
	public Sprite getItemIcon (string key) {
		Sprite sp = null;
		sp = getHarvestIcon (key);
		if (sp != null) return sp;

		sp = getStructureIcon (key);
		if (sp != null) return sp;

		sp = getToolIcon (key);
		if (sp != null) return sp;

		for (int i = 0; i < product_icons.Length; i++) {
			if (product_icons [i].name == key)
				return product_icons [i];
		}
		return null;
	}

	public void selectTool(Params.Tool tool) {
		selected_hability = "";
		hability1_GO.SetActive (false);
		hability2_GO.SetActive (false);
		// Every tool starts from a neutral icon position and both buttons at the inactive 0.85
		// scale; some branches then nudge the icon down by 3.85.
		tool_icon.rectTransform.anchoredPosition = new Vector2 (0f, 0f);
		hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
		hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);

		if (tool == Params.Tool.EMPTY) {
			tool_icon.sprite = getToolIcon (tool.ToString ());
			tool_icon.rectTransform.anchoredPosition = new Vector2 (0f, -3.85f);
		}
		// ------------ SHOVEL ------------------
		else if (tool == Params.Tool.SHOVEL) {
			// The icon key is the tool name, a dash and the stored level pref; for example, SHOVEL
			// with SHOVEL_LV "2" looks up "SHOVEL-2".
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
			hability1_icon.sprite = getHabilityIcon ("Shovel_up");
			hability2_icon.sprite = getHabilityIcon ("Shovel_down");
			hability1_name.text = Language.Get ("raise", "General").ToUpper();
			hability2_name.text = Language.Get ("dig", "General").ToUpper();
			hability1_GO.SetActive (true);
			hability2_GO.SetActive (true);
			tool_icon.rectTransform.anchoredPosition = new Vector2 (0f, -3.85f);
		}
		// ------------ HAMMER ------------------
		else if (tool == Params.Tool.HAMMER) {
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
			hability1_icon.sprite = getHabilityIcon ("Build");
			hability2_icon.sprite = getHabilityIcon ("Destroy");
			hability1_name.text = Language.Get ("build", "General").ToUpper();
			hability2_name.text = Language.Get ("destroy", "General").ToUpper();
			hability1_GO.SetActive (true);
			hability2_GO.SetActive (true);
			tool_icon.rectTransform.anchoredPosition = new Vector2 (0f, -3.85f);
		}
		// ------------ PICKAXE ------------------
		else if (tool == Params.Tool.PICKAXE) {
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
			// The pickaxe has no action buttons; outside combat, selecting it highlights rock
			// nodes directly.
			if (!scenario_manager.character.combat_enabled)
				scenario_manager.showRocksNodes ();
		}
		// ------------ SICKLE ------------------
		else if (tool == Params.Tool.SICKLE) {
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
		}
		// ------------ SAW ------------------
		else if (tool == Params.Tool.SAW) {
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
			// The saw behaves like the pickaxe, but highlights vegetation nodes instead of rock
			// nodes.
			if (!scenario_manager.character.combat_enabled)
				scenario_manager.showVegetationNodes ();
		}
		// ------------ HOE ------------------
		else if (tool == Params.Tool.HOE) {
			// The flag is recorded before the two dialogue lines are queued, so they play only on
			// the first hoe selection.
			if (AppPlayerPrefs.getValue("hoe_first_time", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
				AppPlayerPrefs.recordValue("hoe_first_time", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				MainActivity.getInstance().TypeTextMessage(Language.Get("hoe_first_time1", "Mun_dialog"), 0);
				MainActivity.getInstance().TypeTextMessage(Language.Get("hoe_first_time2", "Mun_dialog"), 0);
			}
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
			hability1_icon.sprite = getHabilityIcon ("Plant");
			hability2_icon.sprite = getHabilityIcon ("Till");
			hability1_name.text = Language.Get ("seed", "General").ToUpper();
			hability2_name.text = Language.Get ("plow", "General").ToUpper();
			hability1_GO.SetActive (true);
			hability2_GO.SetActive (true);
		}
		// ------------ BOW ------------------
		else if (tool == Params.Tool.BOW) {
			// The bow is kept only while at least one ARROW is in the inventory.
			if (ItemsActivity.getInstance ().getInventoryNumObject ("ARROW") > 0) {
				tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
			} else {
				MainActivity.getInstance ().TypeTextMessage(Language.Get("no_arrow", "Mun_dialog"), 6);
				// Without arrows the bow falls back to EMPTY, with its icon, so selected_tool is never
				// BOW with zero arrows.
				tool = Params.Tool.EMPTY;
				tool_icon.sprite = getToolIcon (tool.ToString ());
				tool_icon.rectTransform.anchoredPosition = new Vector2 (0f, -3.85f);
			}
		}
		// ------------ SPEAR ------------------
		else if (tool == Params.Tool.SPEAR) {
			tool_icon.sprite = getToolIcon (tool.ToString () + "-" + AppPlayerPrefs.getValue (tool.ToString () + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
		}
		// ------------ MAGIC_STAFF ------------------
		else if (tool == Params.Tool.MAGIC_STAFF) {
			// The staff icon always uses level 1 and ignores any level pref.
			tool_icon.sprite = getToolIcon (tool.ToString () + "-1");
		}

		selected_tool = tool;
		// Runs after selected_tool is assigned, so selected_tool already holds the final tool,
		// including the bow-to-empty fallback.
		scenario_manager.character.updateTool ();

		// In combat, both action buttons stay hidden whatever tool was chosen.
		if (scenario_manager.character.combat_enabled) {
			hability1_GO.SetActive (false);
			hability2_GO.SetActive (false);
		}
	}

	/// <summary>
	/// id 1 is the first action button and id 2 is the second; a button at scale 1 is the active
	/// one.
	/// </summary>
	public void selectHability(int id) {
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click);
		// ------------ SHOVEL ------------------
		if (selected_tool == Params.Tool.SHOVEL) {
			// up
			if (id == 1) {
				// Enters raise mode when no edit mode is on, or when digging is active, which
				// switches modes; pressing it again while raise is active turns edit mode off.
				if (!scenario_manager.b_edit_mode || hability2_GO.transform.localScale.x == 1f) {
					selected_hability = "up";
					scenario_manager.enableEditMode (true);
					hability1_GO.transform.localScale = new Vector3 (1f, 1f, 1f);
					hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				} else {
					hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
					scenario_manager.disableModes ();
				}
			}
			// down
			else if (id == 2) {
				// Mirrors the raise branch: dig is entered fresh or switched to from raise, and a
				// second press turns edit mode off.
				if (!scenario_manager.b_edit_mode || hability1_GO.transform.localScale.x == 1f) {
					selected_hability = "down";
					scenario_manager.enableEditMode (false);
					hability2_GO.transform.localScale = new Vector3 (1f, 1f, 1f);
					hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				} else {
					hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
					scenario_manager.disableModes ();
				}
			}
		}
		// ------------ HAMMER ------------------
		else if (selected_tool == Params.Tool.HAMMER) {
			if (id == 1) {
				// Build only opens the structure panel; selectStructure finishes it by setting the
				// icon and the active scale. A second press restores the Build icon, clears the
				// selection and reopens the panel.
				if (selected_hability != "build") {
					Structures_GUI.show ();
					selected_hability = "build";
					hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				} else {
					disableActiveHabilities ();
					hability1_icon.sprite = getHabilityIcon ("Build");
					selected_hability = "";
					Structures_GUI.show ();

				} 
			} 
			// destroy
			else if (id == 2) {
				// Destroy toggles: the first press highlights structure nodes, and the next press
				// clears all modes and scales.
				if (selected_hability != "destroy") {
					hability1_icon.sprite = getHabilityIcon ("Build");
					selected_hability = "destroy";
					scenario_manager.showStructureNodes ();
					hability2_GO.transform.localScale = new Vector3 (1f, 1f, 1f);
					hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				} else {
					disableActiveHabilities ();
					selected_hability = "";
					hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
					hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				}

			}
		}
		// ------------ HOE ------------------
		else if (selected_tool == Params.Tool.HOE) {
			// plant
			if (id == 1) {
				// Opens the seed panel only when no action is selected; any selection, including
				// till, is cancelled first and the panel is then reopened. selectHarvest completes
				// the choice.
				if (selected_hability == "") {
					Plant_GUI.show ();
					selected_hability = "plant";
				} else {
					disableActiveHabilities ();
					hability1_icon.sprite = getHabilityIcon ("Plant");
					selected_hability = "";
					Plant_GUI.show ();
				}
			} else if (id == 2) {
				hability1_icon.sprite = getHabilityIcon ("Plant");
				// Enters till unless till is already on and plant is not highlighted; in that
				// case, the press turns till off.
				if (selected_hability != "till" || hability1_GO.transform.localScale.x == 1f) {
					selected_hability = "till";
					scenario_manager.showCultivateNodes ();
					hability2_GO.transform.localScale = new Vector3 (1f, 1f, 1f);
					hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
				} else {
					selected_hability = "";
					hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
					scenario_manager.disableModes ();
				}
			}
		}

	}

	/// <summary>
	/// Completes the hammer's build action: the structure's icon replaces the Build icon, and the
	/// first button is scaled up to mark it active.
	/// </summary>
	public void selectStructure(Params.Structure structure) {
		selected_structure = structure;
		hability1_icon.sprite = getStructureIcon (structure.ToString ());
		hability1_GO.transform.localScale = new Vector3 (1f, 1f, 1f);
		selected_hability = "build";
	}

	/// <summary>
	/// Completes the hoe's plant action in the same way, using the harvest icon.
	/// </summary>
	public void selectHarvest(Params.Harvest harvest) {
		selected_harvest = harvest;
		hability1_icon.sprite = getHarvestIcon (harvest.ToString ());
		hability1_GO.transform.localScale = new Vector3 (1f, 1f, 1f);
		selected_hability = "harvest";
	}

	/// <summary>
	/// Leaves selected_hability unchanged; callers clear or reset it themselves.
	/// </summary>
	public void disableActiveHabilities() {
		hability1_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
		hability2_GO.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
		scenario_manager.disableModes ();
	}

	// -------- BAG

	public void setBigBag() {
		bag_icon.sprite = big_bag_sprite;
	}

	// -------- MAP
	public void showMap() {
		MainActivity.getInstance ().Map_GUI.ShowMap (MapGUI.Mode.NORMAL);
	}

	// -------- SHOP
	public void showShop() {
		MainActivity.getInstance ().Inapp_GUI.show ();
	}

	// ------- TUTO

	public void showTutoArrow (Vector3 pos, bool b_right = true) {
		// A scale of -1 on x mirrors the arrow so it points the other way; pos is a world
		// position, not an anchored one.
		if (b_right)
			tuto_arrow.transform.localScale = new Vector3 (1f, 1f, 1f);
		else
			tuto_arrow.transform.localScale = new Vector3 (-1f, 1f, 1f);
		tuto_arrow.SetActive (true);
		tuto_arrow.transform.position = pos;
	}

	public void hideTutoArrow () {
		tuto_arrow.SetActive (false);
	}

	// -------- DIALOG

	public void TypeTextMessage(string message, int emotion = 0, int character = 0) {
		// first message of queue is writed
		if (!b_typing_text) {
			// Starts with Mun's portrait for the emotion; for any other character the portrait is
			// replaced by ANK_sprites[character - 1], so emotion does not pick their sprite.
			character_icon.sprite = MUN_sprites [emotion];
			text_for_type = message;
			// The dialogue background is transparent during the intro and dark at 170/255 alpha
			// afterwards.
			if (!MainActivity.getInstance ().b_intro_end)
				dialog_background.color = new Color (0f, 0f, 0f, 0f);
			else
				dialog_background.color = new Color32 (0, 0, 0, 170);
			// reset position beggining and animation of entrance
			if (!Character_dialog.activeSelf || current_character != character || current_emotion != emotion) {
				// The portrait re-enters from y -300 to -6 over 0.6 s when the box was hidden or
				// the speaker or emotion changed; otherwise it stays in place.
				character_base.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-30f, -300f);
				LeanTween.move (character_base.GetComponent<RectTransform> (), new Vector2 (-30f, -6f), 0.6f).setEase (LeanTweenType.easeInOutSine);
			}
			// fades in when the box is not shown: a new dialogue, or a line queued while the last one left
			if (!Character_dialog.activeSelf)
				LeanTween.value (gameObject, setAlpha, 0f, 1f, 0.6f);

			Character_dialog.SetActive (true);
			Dialog_text.text = "";
			if (character != 0)
				character_icon.sprite = ANK_sprites [character - 1];
			current_character = character;
			current_emotion = emotion;
			continue_icon.SetActive (false);
			// TypeText sets b_typing_text before its first yield, so a message arriving even in
			// the same frame is queued.
			StartCoroutine (TypeText (message));

		}
		// is not the first in the queue
		else if (message != text_for_type) {
			// Only a message different from the one being typed is queued; an exact repeat is
			// dropped.
			StartCoroutine (WaitForTypingText (message, emotion, character));
		}
	}

	IEnumerator WaitForTypingText(string message, int emotion = 0, int character = 0) {
		// Counting happens before waiting, so the running TypeText sees a pending message and
		// keeps the box open.
		queue_cnt++;
		talking_characters_id.Add (character);

		// All waiters wake on the same frame; the first to call TypeTextMessage restarts typing,
		// and later ones fall into the queue branch again and start a fresh waiter before this one
		// ends.
		while (b_typing_text)
			yield return new WaitForEndOfFrame ();

		// Checked again because the current message may now equal this one, and a repeat is
		// skipped.
		if (message != text_for_type) {  // case of repited message
			TypeTextMessage (message, emotion, character);
		} 
		talking_characters_id.RemoveAt (0);
		queue_cnt--;
	}

	IEnumerator TypeText (string message) {
		b_next_click = false;
		b_typing_text = true;
		int count = 0;

		// The delay matches the 0.6 s entrance slide and fade, so letters start once the portrait
		// is in place.
		yield return new WaitForSeconds (0.6f);
		// writes the letters one at the time
		foreach (char letter in message.ToCharArray()) {
			Dialog_text.text += letter;
			float ini_time = Time.time;
			// Each letter waits about 0.02 s, so a 50-letter line takes about 1 s after the
			// initial delay.
			while (Time.time - ini_time < 0.02f)
				yield return new WaitForEndOfFrame ();
		
			count++;
			// ends this sentence
			if (b_next_click) {
				Dialog_text.text = message;
				break;
			}
		}
		// Reset so that the click which skipped the typing does not also dismiss the line.
		b_next_click = false;
		continue_icon.SetActive (true);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click);

		// Waits for a further NextMessage before the line is dismissed.
		while (!b_next_click) {
			yield return new WaitForEndOfFrame ();
		}

		continue_icon.SetActive (false);

		// last message in queue, fade out and reset
		if (queue_cnt == 0) {
			// The slide out takes 0.5 s and the fade 0.3 s; b_typing_text stays true until both
			// finish, so messages arriving meanwhile are queued and then fade the box back in.
			LeanTween.move (character_base.GetComponent<RectTransform> (), new Vector2 (-30f, -300f), 0.5f).setEase (LeanTweenType.easeOutSine);
			LeanTween.value (gameObject, setAlpha, 1f, 0f, 0.3f);
			yield return new WaitForSeconds (0.5f);
			b_typing_text = false;
			Character_dialog.SetActive (false);			
		}
		// not last message in queue, dialogue continue
		else {
			// Between queued lines, the portrait slides out only when the next speaker differs.
			if (talking_characters_id[0] != current_character) {
				LeanTween.move (character_base.GetComponent<RectTransform> (), new Vector2 (-30f, -300f), 0.5f).setEase (LeanTweenType.easeOutSine);
				yield return new WaitForSeconds (0.5f);
			}
			b_typing_text = false;			
		}
	}
		
	/// <summary>
	/// Acts both as skip-typing and as continue, depending on which TypeText loop is running.
	/// </summary>
	public void NextMessage () {
		b_next_click = true;
	}

	/// <summary>
	/// Serves as the LeanTween value callback that fades the dialogue box.
	/// </summary>
	void setAlpha(float val) {
		box_dialog.alpha = val;
	}

	// -------- LEVEL & STATUS

	public void updateCharacterStatus() {
		// Bars are 110 units wide when full; for example, PV 50 of MAX_PV 100 gives a width of 55.
		// The 110f factor keeps the division in floating point.
		float health_width = 110f * ItemsActivity.getInstance ().getStatusParam ("PV") / MainActivity.getInstance ().character.MAX_PV;
		float energy_width = 110f * ItemsActivity.getInstance ().getStatusParam ("PE") / MainActivity.getInstance ().character.MAX_PE;
		health_bar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (health_width, 6f);
		energy_bar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (energy_width, 6f);
		updateExp ();
		level_count.text = ItemsActivity.getInstance().getStatusParam("LEVEL").ToString ();
	}

	public void updateExp () {
		// Progress is measured within the current level: with thresholds of 100 for this level and
		// 200 for the next, and 150 EXP, the percentage is 0.5.
		int exp_level = Params.calculateExp (ItemsActivity.getInstance ().getStatusParam ("LEVEL"));
		int local_exp = ItemsActivity.getInstance ().getStatusParam ("EXP_POINTS") - exp_level;
		int next_exp_level = Params.calculateExp (ItemsActivity.getInstance ().getStatusParam ("LEVEL") + 1) - exp_level;

		float percentaje = (float)local_exp / (float)next_exp_level;
		// The fill is mapped into 0.05 to 0.95, so the wheel never looks empty or full; 0.5
		// progress gives 0.5.
		experience_wheel.GetComponent<Image> ().fillAmount = 0.05f + 0.9f * percentaje;
		level_count.text = ItemsActivity.getInstance().getStatusParam("LEVEL").ToString ();
	}

	public void showCounter(string key, int quantity, int quantity_to_add) {
		StartCoroutine (showCounterWait (key, quantity, quantity_to_add));
	}
		
	IEnumerator showCounterWait(string key, int quantity, int quantity_to_add) {
		// Waits for any counter animation in progress, so counters show one after another rather
		// than replacing each other.
		while (element_counter.b_showing)
			yield return new WaitForEndOfFrame ();
		element_counter.showCounter (key, quantity, quantity_to_add, getItemIcon(key));
	}

	public void toogleLantern() {
		b_lantern = !b_lantern;
		scenario_manager.character.lantern.SetActive (b_lantern);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.lantern, 0, false, 0.3f);
	}

	// ------- ACTION TIME

	public void hideLockOptions () {
		// The tool bar is moved off-screen by 1000 units rather than deactivated, and the menus
		// give way to the action-time panel.
		tools_group.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (1000f, 0f);
		map_GO.SetActive (false);
		quest_GO.SetActive (false);
		bag_GO.SetActive (false);
		shop_GO.SetActive (false);
		action_time_GO.SetActive (true);
	}

	public void showLockOptions () {
		tools_group.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
		map_GO.SetActive (true);
		shop_GO.SetActive (true);
		// The quest button returns only once its tutorial flag is "1".
		if (AppPlayerPrefs.getValue ("quest_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
			quest_GO.SetActive (true);
		bag_GO.SetActive (true);
		action_time_GO.SetActive (false);
	}

	// --------- ALTERATE STATE ------------

	public void ShowAlterateState(string key) {
		// Each key gets at most one slot, so repeated calls for an active state do nothing.
		if (getStateSlot (key) == null) {
			GameObject new_slot = Instantiate (alterateState_slot_ref);
			new_slot.SetActive (true);
			new_slot.transform.SetParent (alterate_states_parent);
			new_slot.GetComponent<StateSlot> ().key = key;
			// The label is looked up by the lowercased key, while the icon matches the key by
			// substring.
			new_slot.GetComponent<StateSlot> ().state_name.text = Language.Get (key.ToLower(), "General");
			new_slot.GetComponent<StateSlot> ().icon.sprite = getStateIcon (key);
			state_slots.Add (new_slot.GetComponent<StateSlot> ());
		}
	}

	public void HideAlterateState(string key) {
		// An unknown key is ignored; a known one is destroyed and removed from the list, so the
		// state can be shown again later.
		StateSlot ss = getStateSlot (key);
		if (ss == null)
			return;
		Destroy (ss.gameObject);
		state_slots.Remove (ss);
	}

	StateSlot getStateSlot(string key) {
		for (int i = 0; i < state_slots.Count; i++) {
			if (state_slots [i].key == key)
				return state_slots [i];
		}
		return null;
	}

	// --------- AD -----------
	public void showAd() {
		MainActivity.getInstance ().ShowRewardedAd ();
	}

	// --------- CONFIRM -----------
	public void ShowConfirmation() {
		confirmation_panel.SetActive (true);
		confirmation_text.text = Language.Get ("confirmation", "General");
		confirmation_yes.text = Language.Get ("yes", "General").ToUpper();
		confirmation_no.text = Language.Get ("no", "General").ToUpper();
	}

	public void HideConfirmation() {
		confirmation_panel.SetActive (false);
	}

	/// <summary>
	/// Plays the device sound, queues a dialogue line, teleports the scenario without the second
	/// option, and closes the panel.
	/// </summary>
	public void ConfirmTeleport() {
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.explorer_device, 0, false, 0.4f);
		MainActivity.getInstance ().TypeTextMessage (Language.Get ("teleport", "Mun_dialog"));
		MainActivity.getInstance ().scenario_manager.Teleport (56, false);
		HideConfirmation ();
	}
}
