using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place in a cell the player can walk up to and use: a camp, a mine, a shrine, a spaceship
/// part. Which place it is follows from the cell it stands in, as ScenarioManager places them.
/// Talking comes first: while the cell's quest giver has something to say, using the place plays
/// that quest; otherwise it opens the place's own screen: a mine cell opens the mine, a vendor cell the
/// merchant, the spaceship cell 56 the pantry, a windmill cell the flour recipe, and an unclaimed
/// shrine always opens the runes screen (its villagers come back only once it is claimed).
/// </summary>
public class LocationController : MonoBehaviour {

	/// <summary>
	/// The tile the player must stand on to use the place. Set by ScenarioManager right after the
	/// place is created.
	/// </summary>
	public int enter_block_id;
	public Transform icon_position;
	/// <summary>
	/// Shown over the place while its quest giver has something to say.
	/// </summary>
	public GameObject quest_icon;
	/// <summary>
	/// The restored ANK village of a shrine, shown once the shrine is claimed.
	/// </summary>
	public GameObject village_GO;

	private int[] windmill_id = {29, 85, 112};

	/// <summary>
	/// The character who speaks for the place: the giver of the cell's current quest (the last one
	/// once the chain is over), or Mun (0) in a cell with no quests.
	/// </summary>
	public int id_character
	{
		get
		{
			int id_cell = MainActivity.getInstance().scenario_manager.current_cell;
			if (!QuestActivity.getInstance().quests.ContainsKey(id_cell))
				return 0;
			List<Quest> chain = QuestActivity.getInstance().quests[id_cell];
			int id_quest = Mathf.Min(int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT)), chain.Count - 1);
			return chain[id_quest].id_character;
		}
	}

	void Start ()
	{
		updateIcons();
	}

	public void Interaction ()
	{
		MainActivity main = MainActivity.getInstance();
		int id_cell = main.scenario_manager.current_cell;

		// While a quest's dialogue runs, the place waits for it to end.
		if (QuestActivity.getInstance().quest_lock)
			return;

		if (main.Runes_GUI.runes.ContainsKey(id_cell) && AppPlayerPrefs.getValue("runes_" + id_cell + "_type", AppPlayerPrefs.PARAM_TYPE.INT) != "1")
		{
			// ClaimRunes later switches this shrine through runes_location_controller.
			main.runes_location_controller = this;
			main.Runes_GUI.show();
		}
		else if (QuestActivity.getInstance().CheckGiveCondition())
		{
			// A quest to hand in here has taken the turn.
		}
		else if (hasQuestToTalk(id_cell))
		{
			QuestActivity.getInstance().CheckQuest(id_cell, false, true);
		}
		else if (main.Mine_GUI.mines_materials.ContainsKey(id_cell))
		{
			main.Mine_GUI.UpdateMaterials();
			main.Mine_GUI.show();
		}
		else if (main.Merchant_GUI.Shop_GUI.vendors_icon.ContainsKey(id_cell))
		{
			main.Merchant_GUI.show();
		}
		else if (id_cell == 56)
		{
			main.Pantry_GUI.show();
		}
		else if (System.Array.IndexOf(windmill_id, id_cell) != -1)
		{
			main.Craft_GUI.showWindMillCraft();
		}
		else
		{
			// With nothing else here, the giver says the chain is over.
			QuestActivity.getInstance().CheckQuest(id_cell, false, true);
		}
	}

	public void NoMoreQuest ()
	{
		MainActivity.getInstance().TypeTextMessage(Language.Get("no_more_quest", "Actions"), 0, id_character);
	}

	public void updateIcons ()
	{
		quest_icon.SetActive(hasQuestToTalk(MainActivity.getInstance().scenario_manager.current_cell));
	}

	/// <summary>
	/// Runs right after the shrine is created when it was claimed before, and after a claim.
	/// </summary>
	public void UpdateRunes ()
	{
		village_GO.SetActive(true);
	}

	/// <summary>
	/// True when talking would start or end the cell's current quest: one is left, its
	/// pre_condition "C-N" is met (current_quest_C above N, as CheckQuest tests), and it is not
	/// merely accepted. An accepted animal quest counts, because talking is what checks it.
	/// </summary>
	bool hasQuestToTalk (int id_cell)
	{
		if (!QuestActivity.getInstance().quests.ContainsKey(id_cell))
			return false;
		int id_quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
		if (id_quest >= QuestActivity.getInstance().quests[id_cell].Count)
			return false;
		Quest quest = QuestActivity.getInstance().quests[id_cell][id_quest];
		if (quest.pre_condition != string.Empty && int.Parse(AppPlayerPrefs.getValue("current_quest_" + quest.pre_condition.Split('-')[0], AppPlayerPrefs.PARAM_TYPE.INT)) <= int.Parse(quest.pre_condition.Split('-')[1]))
			return false;
		return AppPlayerPrefs.getValue("current_quest_" + id_cell + "_phase", AppPlayerPrefs.PARAM_TYPE.INT) != "1" || quest.quest_type == Quest.Type.ANIMAL;
	}
}
