/*
 * Backs one row of the accepted-quest list, storing the quest's origin cell, destination cell and
 * id so its buttons can open the map or the quest details.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotQuest : MonoBehaviour 
{
	public Text quest_description;
	public Text map_btn_text;
	public Text detal_btn_text;
	public Image item_icon;
	public Image character_icon;
	
	public int id_cell_dest;
	public int id_cell;

	public int id_quest; 
	
	public void showMap()
	{
		MainActivity.getInstance ().Map_GUI.ShowMap (MapGUI.Mode.QUEST, id_cell_dest);
	}

	public void showDetail ()
	{
		// Matches on both origin cell and quest id; each matching accepted quest opens the detail
		// view and plays a click.
		for(int i =0;i<QuestActivity.getInstance().accepted_quests.Count;i++)
		{
			if(QuestActivity.getInstance().accepted_quests[i].id_cell_orig == id_cell && QuestActivity.getInstance().accepted_quests[i].id_quest == id_quest)
			{
				MainActivity.getInstance().QuestDetail_GUI.showQuest(QuestActivity.getInstance().accepted_quests[i],false);
				SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click,0,false,1);
				
			}
		}
	}
}
