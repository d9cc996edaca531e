/*
 * Holds the data for a single quest. Each constructor overload calls defineBasicQuest for the
 * shared ids and rewards, sets quest_type, and fills only the fields that its type uses. Fields
 * that an overload does not set keep their defaults.
 */
using System.Collections.Generic;

public class Quest 
{
	public int id_quest, id_character;
	/// <summary>
	/// These stay -1 unless a cell is passed in.
	/// </summary>
	public int id_cell_orig= -1, id_cell_dest= -1;

	public Monster.type Enemy_type;

	public List<Mat> pre_objects = new List<Mat>();
	public List<Mat> quest_objects = new List<Mat>();
	public List<Mat> reward_objects = new List<Mat>();


	public Params.Structure structure;
	public Params.Tool tool;

	public Quest.Type quest_type;
	public bool auto_launch;
	public bool auto_next;
	public bool auto_end;

	/// <summary>
	/// Stays -1 for TALK and GET_OBJECT quests; the OTHER overload sets it to 0 by default.
	/// </summary>
	public int condition_cnt = - 1;
	public bool b_details= true;
	public string pre_condition = string.Empty;
	public Params.Harvest harvest_type;
	public Animal.Type animal_type;
	public string aux_icon = string.Empty;

	/// <summary>
	/// Builds a TALK quest; it needs only the ids and the optional rewards and destination.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig ,
	             List<Mat> _reward_objects = null,  int _id_cell_dest = -1)
	{

		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);

		quest_type = Quest.Type.TALK;
	} 

	/// <summary>
	/// Builds an OTHER quest from a list of objects and a count.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig ,
		List<Mat> _reward_objects, List<Mat> _objects,  int _id_cell_dest, int _count = 0)
	{

		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		
		quest_type = Quest.Type.OTHER;
		// The caller's list is stored by reference, not copied, so later changes to it show up
		// here.
		pre_objects = _objects;
		condition_cnt = _count;
	} 

	/// <summary>
	/// Builds a KILL_ENEMY quest; condition_cnt is the number of kills, and the enemy type defaults
	/// to AMPH_EYE.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig , List<Mat> _reward_objects, 
		int _id_cell_dest, int _condition_cnt, Monster.type _Enemy_type = Monster.type.AMPH_EYE)
	{

		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		Enemy_type = _Enemy_type;
		condition_cnt = _condition_cnt;
		quest_type = Quest.Type.KILL_ENEMY;
	} 


	/// <summary>
	/// Builds a quest of any type that is passed in. Only GET_OBJECT stores the list in
	/// quest_objects; every other type stores it in pre_objects.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig , List<Mat> _reward_objects, 
	             int _id_cell_dest, List<Mat> objects, Quest.Type _quest_type)
	{
		

		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		quest_type = _quest_type;

		if(quest_type == Quest.Type.GET_OBJECT)
			quest_objects = objects;
		else
			pre_objects = objects;
	}
	/// <summary>
	/// Builds a PLANT quest: condition_cnt with the harvest type, plus any required objects.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig , List<Mat> _reward_objects, 
	             int _id_cell_dest, List<Mat> _pre_objects, int _condition_cnt, Params.Harvest _harvest_type)
	{

		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		harvest_type = _harvest_type;
		pre_objects = _pre_objects;
		condition_cnt = _condition_cnt;
		quest_type = Quest.Type.PLANT;
	}

	/// <summary>
	/// The BUILD and MAKE overloads differ only in the type of the optional seventh argument. A call
	/// that passes neither that argument nor the pre-objects matches both overloads and will not
	/// compile.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig , List<Mat> _reward_objects, 
	             int _id_cell_dest, int _condition_cnt, 
	             Params.Structure _structure= Params.Structure.CAMPFIRE, List<Mat> _pre_objects= null)
	{

		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		structure = _structure;
		condition_cnt = _condition_cnt;
		// A null argument keeps the empty default list, so pre_objects is not null after this
		// overload.
		if(_pre_objects != null)
		{
			pre_objects = _pre_objects;
		}
		quest_type = Quest.Type.BUILD;
	} 

	public Quest(int _id_quest, int _id_character,int  _id_cell_orig , List<Mat> _reward_objects, 
	             int _id_cell_dest, int _condition_cnt, 
		Params.Tool _tool= Params.Tool.HAMMER, List<Mat> _pre_objects= null)
	{
		
		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		tool = _tool;
		condition_cnt = _condition_cnt;
		if(_pre_objects != null)
		{
			pre_objects = _pre_objects;
		}
		quest_type = Quest.Type.MAKE;
	}

	/// <summary>
	/// Builds an ANIMAL quest; unlike BUILD and MAKE, it has no default for the pre-objects
	/// argument.
	/// </summary>
	public Quest(int _id_quest, int _id_character,int  _id_cell_orig , List<Mat> _reward_objects, 
	             int _id_cell_dest, int _condition_cnt, 
	             List<Mat> _pre_objects , Animal.Type _animal_type)
	{
		
		defineBasicQuest(_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		animal_type = _animal_type;
		condition_cnt = _condition_cnt;
		if(_pre_objects != null)
		{
			pre_objects = _pre_objects;
		}
		quest_type = Quest.Type.ANIMAL;
	}

	
	void defineBasicQuest(int _id_quest, int _id_character,int  _id_cell_orig ,
	                      List<Mat> _reward_objects= null, int _id_cell_dest= -1)
	{
		id_quest = _id_quest;
		id_character = _id_character;
		id_cell_orig = _id_cell_orig;
		// Replaces the default empty list even when null is passed, so reward_objects can be null
		// after construction.
		reward_objects = _reward_objects;
		id_cell_dest = _id_cell_dest;
	}


	/// <summary>
	/// LOCATION and GIVE_OBJECT have no overload of their own in this class; they are reachable
	/// only through the overload that takes a Quest.Type.
	/// </summary>
	public enum Type {TALK, KILL_ENEMY , GIVE_OBJECT , GET_OBJECT, BUILD, MAKE, LOCATION, PLANT, ANIMAL, OTHER};
}
