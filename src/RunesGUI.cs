/*
 * Shows the rune place of the current cell: which structures must be built there and whether the
 * player already has enough of each. Awake fills runes with seven fixed entries keyed by cell id,
 * each naming a character portrait and a list of structure keys with required counts. show looks
 * up the current cell and ticks each requirement the scenario manager's counts meet. Once all are
 * met, show reveals the portrait in colour, shows the claim button and sets b_ready. hide posts a
 * dialogue chosen from the first-visit flag and b_ready, and ClaimAction records the claim and
 * grants experience.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RunesGUI : Gui {

	public Text title;
	public Text claim_text;
	/// <summary>
	/// Rune places by cell id; show throws KeyNotFoundException if the current cell has no entry.
	/// </summary>
	public Dictionary<int, Runes> runes = new Dictionary<int, Runes>();

	public Image character_icon;
	/// <summary>
	/// Three fixed display rows; show hides the rows an entry does not use.
	/// </summary>
	public Image [] structures_icon = new Image[3];
	public Text [] structures_descrip = new Text[3];
	public GameObject [] structures_slots = new GameObject[3];
	public GameObject claim_btn;
	public GameObject [] checks = new GameObject[3];

	/// <summary>
	/// Set by show when every requirement is met; hide uses it to pick the dialogue.
	/// </summary>
	public bool b_ready;

	public void show()
	{
		base.show ();
		b_ready = false;
		title.text = Language.Get ("runes_place", "General").ToUpper ();
		claim_text.text = Language.Get ("claim", "General").ToUpper ();
		claim_btn.SetActive (false);
		// The portrait starts as a black silhouette with its first child overlay shown, and is
		// revealed only once all requirements pass.
		character_icon.color = new Color (0,0,0,1);
		character_icon.transform.GetChild (0).gameObject.SetActive (true);

		Runes current_runes = runes [MainActivity.getInstance ().scenario_manager.current_cell];
		character_icon.sprite = MainActivity.getInstance ().Main_GUI.completeANK_sprites [current_runes.ANK_id];

		int num_good_structures = 0;
		// Set structures
		for (int i = 0; i < 3; i++) {
			if (i < current_runes.structures.Count)
			{
				structures_icon[i].sprite = MainActivity.getInstance ().Main_GUI.getStructureIcon (current_runes.structures[i].key);
				structures_descrip[i].text = Language.Get("build_"+current_runes.structures[i].key.ToLower(), "Actions");
				structures_slots [i].SetActive (true);
				// FIELD is counted by getNumFields; any other key is parsed into Params.Structure,
				// so keys must match that enum's names exactly or Enum.Parse throws.
				if (current_runes.structures[i].key == "FIELD")
				{
					if (MainActivity.getInstance().scenario_manager.getNumFields() >= current_runes.structures[i].number)
					{
						checks[i].SetActive(true);
						num_good_structures++;
					}
					else
					{
						checks[i].SetActive(false);
					}
				}
				else
				{
					if (MainActivity.getInstance().scenario_manager.getNumStructures((Params.Structure)System.Enum.Parse(typeof(Params.Structure),current_runes.structures[i].key)) >= current_runes.structures[i].number)
					{
						checks[i].SetActive(true);
						num_good_structures++;
					}
					else
					{
						checks[i].SetActive(false);
					}
				}
			}
			else
			{
				structures_slots[i].SetActive(false);
			}
			// Checked after each row, so the reveal happens as soon as the number of met rows
			// reaches the entry's requirement count; cell 42, with three requirements, needs all
			// three to pass.
			if (num_good_structures >= current_runes.structures.Count)
			{
				character_icon.color = new Color (1,1,1,1);
				character_icon.transform.GetChild (0).gameObject.SetActive (false);
				claim_btn.SetActive(true);
				b_ready = true;
			}
		}
	}

	public void hide()
	{
		base.hide();
		// On the first visit the four introductory lines are queued and the flag is set to "1";
		// later closes post either the claim hint or the description.
		if (AppPlayerPrefs.getValue ("first_runes_found", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {

			MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes1", "Mun_dialog"), 6, 0);
			MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes2", "Mun_dialog"), 5, 0);
			MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes3", "Mun_dialog"), 5, 0);
			MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes4", "Mun_dialog"), 1, 0);
			AppPlayerPrefs.recordValue ("first_runes_found", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		} else if (b_ready) {
			MainActivity.getInstance().TypeTextMessage(Language.Get("runes_claim", "Mun_dialog"), 5, 0);
		} else {
			MainActivity.getInstance().TypeTextMessage(Language.Get("runes_descrip", "Mun_dialog"), 5, 0);
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Cell 42, for example, needs one WELL, one CAMPFIRE and four FIELDs, with portrait 10.
		List<Mat> mats = new List<Mat>();
		mats.Add (new Mat ("CAMPFIRE", 1));
		mats.Add (new Mat ("WELL", 1));
		//id_cell, id_ANK, mats
		Runes runes1 = new Runes (1, 3, mats);
		runes.Add(1, runes1);

		mats = new List<Mat>();
		mats.Add (new Mat ("TABLE", 1));
		mats.Add (new Mat ("CAMPFIRE", 1));
		Runes runes19 = new Runes (19, 4, mats);
		runes.Add(19, runes19);
		
		mats = new List<Mat>();
		mats.Add (new Mat ("WELL", 1));
		mats.Add (new Mat ("CAMPFIRE", 1));
		mats.Add (new Mat ("FIELD", 4));
		Runes runes42 = new Runes (42, 10, mats);
		runes.Add(42, runes42);
		
		mats = new List<Mat>();
		mats.Add (new Mat ("KITCHEN", 1));
		mats.Add (new Mat ("WOOD_STAIRS", 1));
		mats.Add (new Mat ("WOOD_BRIDGE", 1));
		Runes runes64 = new Runes (64, 2, mats);
		runes.Add(64, runes64);

		mats = new List<Mat>();
		mats.Add (new Mat ("WELL", 1));
		mats.Add (new Mat ("FENCE", 5));
		mats.Add (new Mat ("FIELD", 4));
		Runes runes84 = new Runes (84, 11, mats);
		runes.Add(84, runes84);

		mats = new List<Mat>();
		mats.Add (new Mat ("WELL", 1));
		mats.Add (new Mat ("KITCHEN", 1));
		mats.Add (new Mat ("WOOD_STAIRS", 1));
		Runes runes105 = new Runes (105, 5, mats);
		runes.Add(105, runes105);

		mats = new List<Mat>();
		mats.Add (new Mat ("CAMPFIRE", 1));
		mats.Add (new Mat ("STONE_BRIDGE", 1));
		mats.Add (new Mat ("STONE_STAIRS", 1));
		Runes runes121 = new Runes (121, 8, mats);
		runes.Add(121, runes121);


		base.hide();
	}
	
	void Start () 
	{
	}

	public void ClaimAction()
	{
		// The stored claim count is a string preference, parsed as an integer and written back one
		// higher.
		int n_claimed_runes = int.Parse (AppPlayerPrefs.getValue ("n_claimed_runes", AppPlayerPrefs.PARAM_TYPE.INT));
		AppPlayerPrefs.recordValue ("n_claimed_runes", (n_claimed_runes + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

		// Marks this cell's runes with type "1" before MainActivity.ClaimRunes runs.
		AppPlayerPrefs.recordValue ("runes_" + MainActivity.getInstance().scenario_manager.current_cell + "_type", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		MainActivity.getInstance().ClaimRunes ();
		
		Params.increaseExpPercent (0.3f);
		// Closes through base.hide, so none of this class's closing dialogue is posted after a
		// claim.
		base.hide ();
	}
}
