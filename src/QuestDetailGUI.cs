using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of one quest: giver, description, progress and rewards. Each call refills the panel.
/// </summary>
public class QuestDetailGUI : Gui {

	public Text title_text;
	public Text description_text;
	public Text progress_text;
	public Text reward_text;
	public Text close_text;
	public Image character_icon;

	/// <summary>
	/// b_new is true when the quest has just been accepted.
	/// </summary>
	public void showQuest(Quest quest, bool b_new)
	{
		base.show();

		if (b_new)
			title_text.text = Language.Get("new_quest", "General").ToUpper();
		else
			title_text.text = Language.Get("quest", "General").ToUpper();
		close_text.text = Language.Get("close", "General").ToUpper();
		description_text.text = Language.Get("quest" + quest.id_cell_orig + "_" + quest.id_quest + "_descrip", "Quest");

		// Character 0 uses the MUN sprite; others index ANK_sprites from zero, as in QuestGUI.
		if (quest.id_character == 0)
			character_icon.sprite = MainActivity.getInstance().Main_GUI.MUN_sprites[0];
		else
			character_icon.sprite = MainActivity.getInstance().Main_GUI.ANK_sprites[quest.id_character - 1];

		// "_count" holds what is still to do, so the done part is the target minus it.
		progress_text.text = string.Empty;
		if (quest.condition_cnt > 0)
		{
			int left = int.Parse(AppPlayerPrefs.getValue("current_quest_" + quest.id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
			progress_text.text = (quest.condition_cnt - left) + " / " + quest.condition_cnt;
		}

		// A reward is a recipe (a tool or structure name), experience, or items, as getReward
		// gives them. The list can be null.
		reward_text.text = string.Empty;
		for (int i = 0; quest.reward_objects != null && i < quest.reward_objects.Count; i++)
		{
			string key = quest.reward_objects[i].key;
			if (System.Enum.IsDefined(typeof(Params.Tool), key) || System.Enum.IsDefined(typeof(Params.Structure), key))
				reward_text.text += Language.Get("unlock_recipe", "General") + " " + Language.Get(key.ToLower(), "Items") + "\n";
			else if (key == "EXP_POINTS")
				reward_text.text += "+" + quest.reward_objects[i].number + " " + Language.Get("experience", "General") + "\n";
			else
				reward_text.text += "+" + quest.reward_objects[i].number + " " + Language.Get(key.ToLower(), "Items") + "\n";
		}
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		hide();
	}
}
