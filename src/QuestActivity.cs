using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestActivity : Activity
{
    protected static QuestActivity _instance;

    public bool quest_lock = false;
    public Dictionary<int, List<Quest>> quests = new Dictionary<int, List<Quest>>();
    public List<Quest> accepted_quests = new List<Quest>();

    /// <summary>
    /// Lazily creates the singleton on a new GameObject. AddComponent runs Awake at once, so the
    /// quest table and saved accepted list are loaded before the instance is registered.
    /// </summary>
    public static QuestActivity getInstance()
    {
        if (_instance == null)
        {
            _instance = new GameObject("QuestActivity").AddComponent<QuestActivity>();
			ActivityManager.getInstance().register(_instance);
            moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		return _instance;
    }

	/// <summary>
	/// Calling it again is harmless: an open or opening activity stays as it is.
	/// </summary>
	public override bool init()
	{
		if (_state == State.OPENED || _state == State.OPENING)
		{
			return true;
		}
		else
		{
			setState = State.OPENED;
			return true;
		}
	}

	/// <summary>
	/// Calling it again is harmless: a closed or closing activity stays as it is.
	/// </summary>
	public override bool finish()
	{
		if (_state == State.CLOSED || _state == State.CLOSING)
		{
			return true;
		}
		else
		{
			setState = State.CLOSED;
			return true;
		}
	}

    //Init quests
    void Awake()
    {
        // Builds every quest chain, keyed by the cell where the chain starts. In each list, the
        // first constructor argument matches the quest's position. Saved progress stores that
        // position, so inserting or reordering quests shifts existing saves.
        List<Quest> list_quest;
        List<Mat> list_aux; //aux list
        Quest quest_aux; //aux quest

        #region TUTORIAL
        list_quest = new List<Quest>();

        #region 0 -> WAKE UP
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 0, 0, list_aux,0);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> OPEN INVENTORY
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 0, 0, list_aux, 0);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        // Dictionary.Add throws on a repeated key, so each cell id may appear only once.
        quests.Add(0, list_quest);

        #endregion

        #region LUCY
        list_quest = new List<Quest>();

        #region 0 -> I'M HUNGRY
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TABLE", 1));
        //rewards list
        List<Mat> list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("VEGETABLES_SOUP", 1));
        quest_aux = new Quest(0, 4, 1, list_aux2, 1, 1, Params.Structure.TABLE, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> GIVE PEACH COATS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PEEL", 4));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COAT", 2));
        quest_aux = new Quest(1, 4, 1, list_aux2, 19, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

		#region 2 -> FIND SILVER COAT
		list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("COAT", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SILVER", 1));
        quest_aux = new Quest(2, 4, 1, list_aux2, 1, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> HUNT WOLFIES
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SPEAR", 1));
        quest_aux = new Quest(3, 4, 1, list_aux2, 2, 2, Monster.type.SNOW_WOLFIE);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(1, list_quest);

		#endregion

		#region GRAMBY
		list_quest = new List<Quest>();

		#region 0 -> ICE_CREAM_FIND
		list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>();
        list_aux2.Add(new Mat("ICECREAM", 1));
        quest_aux = new Quest(0, 16, 5, list_aux2, 5);
        quest_aux.b_details = false;
        quest_aux.auto_launch = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(5, list_quest);
		#endregion

		#region DAVE

		list_quest = new List<Quest>();

        #region 0 -> COLECT_WOOD_FIND
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SHOVEL", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 5, 19, list_aux2, 19, 1, Params.Tool.SHOVEL, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> LUMBERJACK_FIND
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SAW", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 5, 19, list_aux2, 19, 1, Params.Tool.SAW, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> MAKE_CAULDRON
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("METAL", 5));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(2, 5, 19, list_aux2, 19, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> MAKE_FLAN
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("BREAD", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 100));
        quest_aux = new Quest(3, 5, 19, list_aux2, 19, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> MAKE_DIAMONDS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PEEL", 8));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 400));
        quest_aux = new Quest(4, 5, 19, list_aux2, 19, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> FIND_SILVER_COAT
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("COAT", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SILVER", 1));
        quest_aux = new Quest(5, 5, 19, list_aux2, 22, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> EXCHANGE_PAINT
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("COAT", 2));
        //quest_rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SHRIMP", 5));
        quest_aux = new Quest(6, 5, 19, list_aux2, 5, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> DIG_GOLD_OF_STONE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("HAMMER", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD_STONE", 10));
        quest_aux = new Quest(7, 5, 19, list_aux2, 19, 1, Params.Tool.HAMMER, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> FROM_GOLD_TO_TIARA
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GOLD", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 200));
        quest_aux = new Quest(8, 5, 19, list_aux2, 19, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> DIG_FOR_KINGS_LIST
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TIARA", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 500));
        list_aux2.Add(new Mat("SAW", 1));
        quest_aux = new Quest(9, 5, 19, list_aux2, 19, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(19, list_quest);
        #endregion

        #region ALICE

        list_quest = new List<Quest>();

        #region 0 -> FIND_TEMPLE
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 8, 22, list_aux, 22, list_aux, Quest.Type.LOCATION);
        quest_aux.aux_icon = "TEMPLE";
        quest_aux.pre_condition = "71-2";
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> RETURN_SILVER_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("DIAMOND", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 13, 22, list_aux2, 22, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> GET_WHITE_PAINT
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PAINT", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("METAL", 5));
        quest_aux = new Quest(2, 13, 22, list_aux2, 1, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> GET_ANGEL_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("ICE", 3));
        list_aux.Add(new Mat("TAIL", 2));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("ANGEL_POTION", 1));
        quest_aux = new Quest(3, 13, 22, list_aux2, 22, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> GET_FISH_SOUP
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("FISH1", 1));
        list_aux.Add(new Mat("FISH2", 1));
        list_aux.Add(new Mat("FISH3", 1));
        list_aux.Add(new Mat("FISH4", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 2));
        list_aux2.Add(new Mat("SILVER", 2));
        quest_aux = new Quest(4, 13, 22, list_aux2, 22, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> GET_ICE_CREAM
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("BREAD", 1));
        list_aux.Add(new Mat("MILK", 1));
        list_aux.Add(new Mat("CHEESE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 250));
        quest_aux = new Quest(5, 13, 22, list_aux2, 22, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> WHICH_RABBIT
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GEM", 1));
        quest_aux = new Quest(6, 13, 22, list_aux2, 22, 1, list_aux, Animal.Type.RABBIT);
        quest_aux.aux_icon = "CARROT";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> MAKE_A_LUCK_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("FINGER", 2));
        list_aux.Add(new Mat("EYE", 2));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("LUCK_POTION", 1));
        quest_aux = new Quest(7, 13, 22, list_aux2, 22, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> RETURN_ANGEL_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CRYSTAL", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("ANGEL_POTION", 2));
        quest_aux = new Quest(8, 13, 22, list_aux2, 22, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> ICE_STAFF
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("ICE_STAFF", 1));
        quest_aux = new Quest(9, 13, 22, list_aux2, 22);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(22, list_quest);
        #endregion

        #region BOB

		list_quest = new List<Quest>();

        #region 0 -> FIND_TEMPLE
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 8, 27, list_aux, 27, list_aux, Quest.Type.LOCATION);
        quest_aux.aux_icon = "TEMPLE";
        quest_aux.pre_condition = "71-2";
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> RETURN_GREEN_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MAGIC_SEED", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 15, 27, list_aux2, 27, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> MOUSE_CHEESE		
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux2 = new List<Mat>();
        list_aux2.Add(new Mat("SILVER", 2));
        quest_aux = new Quest(2, 15, 27, list_aux2, 27, 1, list_aux, Animal.Type.MOUSE);
        quest_aux.aux_icon = "CHEESE";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> HEALTH_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("BLOOD", 2));
        list_aux.Add(new Mat("MUSHROOM_RED", 2));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("HEALTH_POTION", 1));
        quest_aux = new Quest(3, 15, 27, list_aux2, 27, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> PLANT_GRASS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MAGIC_SEED", 5));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("WOOD", 20));
        list_aux2.Add(new Mat("LINEN", 10));
        quest_aux = new Quest(4, 15, 27, list_aux2, list_aux, 27, 5);
        quest_aux.aux_icon = "MAGIC_SEED";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> LEAFS_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SALVIA", 1));
        list_aux.Add(new Mat("FERN", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("LEAFS_POTION", 1));
        quest_aux = new Quest(5, 15, 27, list_aux2, 27, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> EGGY_FLAN		
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("EGGS", 1));
        list_aux2 = new List<Mat>();
        list_aux2.Add(new Mat("FLAN", 1));
        quest_aux = new Quest(6, 15, 27, list_aux2, 27, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> SOUP_OF_MAGIC
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GREEN_PEPPER", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("TOMATO", 5));
        list_aux2.Add(new Mat("CARROT", 5));
        quest_aux = new Quest(7, 15, 27, list_aux2, 114, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> LOVE_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CANDY", 1));
        list_aux.Add(new Mat("HIBISCUS", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("LOVE_POTION", 1));
        quest_aux = new Quest(8, 15, 27, list_aux2, 27, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> GREEN_PAINT
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("GREEN_LAYER", 1));
        quest_aux = new Quest(9, 15, 27, list_aux2, 27);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(27, list_quest);

		#endregion

		#region EVE

		list_quest = new List<Quest>();

        #region 0 -> WAKE_UP
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>();
        list_aux2.Add(new Mat("FISH_SOUP", 1));
        quest_aux = new Quest(0, 19, 36, list_aux2, 36);
        quest_aux.b_details = false;
        quest_aux.auto_launch = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(36, list_quest);

		#endregion

		#region CLETI

		list_quest = new List<Quest>();

        #region 0 -> MEET_CLETI
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 0, 37, list_aux, 37, list_aux, Quest.Type.LOCATION);
        quest_aux.aux_icon = "SPACESHIP";
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> CLETI_ANALYZIS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("RADAR1", 1));
        list_aux.Add(new Mat("SNACK", 3));
        list_aux.Add(new Mat("WATER_BOTTLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 0, 37, list_aux2, 56, list_aux,Quest.Type.OTHER);
        quest_aux.aux_icon = "RADAR1";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(37, list_quest);
		#endregion

		#region COLE

		list_quest = new List<Quest>();

        #region 0 -> HAIRY_FENCE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("WOOD", 12));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 200));
        quest_aux = new Quest(0, 11, 42, list_aux2, 42, 6, Params.Structure.FENCE, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> WHEAT_HARVEST_FIND
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SICKLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 11, 42, list_aux2, 42, 1, Params.Tool.SICKLE, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> MAKE_SALVIA
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SALVIA", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 100));
        quest_aux = new Quest(2, 11, 42, list_aux2, 42, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> WHEAT_HARVEST
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("WHEAT", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(3, 11, 42, list_aux2, 42, list_aux, 3, Params.Harvest.WHEAT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> BUNNY_CARROTS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CARROT", 8));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 250));
        quest_aux = new Quest(4, 11, 42, list_aux2, 42, 1, list_aux, Animal.Type.RABBIT);
        quest_aux.aux_icon = "CARROT";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> PIG_RADICH
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("RADISH", 6));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 300));
        quest_aux = new Quest(5, 11, 42, list_aux2, 42, 1, list_aux, Animal.Type.PIG);
        quest_aux.aux_icon = "RADISH";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> STRAW_HOUSE
        list_aux = new List<Mat>(); //aux list
									//pre objects list
        list_aux.Add(new Mat("STRAW", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("SILVER", 1));
        quest_aux = new Quest(6, 11, 42, list_aux2, 42, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> THREAD_FOR_HER
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("LINEN", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("THREAD", 2));
        quest_aux = new Quest(7, 11, 42, list_aux2, 42, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> DUCK_FIND
        list_aux = new List<Mat>(); //aux list
									//rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("EGGS", 4));
        quest_aux = new Quest(8, 11, 42, list_aux2, 42, 1, list_aux, Animal.Type.DUCK);
        quest_aux.aux_icon = "FISH4";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> RETURN_EGGS
        list_aux = new List<Mat>(); //aux list
									//pre objects list
        list_aux.Add(new Mat("EGGS", 5));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 1));
        quest_aux = new Quest(9, 11, 42, list_aux2, 27, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 10 -> EDDIE_FLOWERS
        list_aux = new List<Mat>(); //aux list
									//pre objects list
        list_aux.Add(new Mat("HIBISCUS", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SHOVEL", 1));
        quest_aux = new Quest(10, 11, 42, list_aux2, 42, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(42, list_quest);

		#endregion

		#region MAURICIO

		list_quest = new List<Quest>();

        #region 0 -> FIND_WHISKAS
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 0, 53, list_aux, 53, list_aux, Quest.Type.LOCATION);
        quest_aux.b_details = false;
        quest_aux.aux_icon = "SPACESHIP";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> FIND_KATAGE
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 20, 53, list_aux, 53, 1, Monster.type.KANGE);
        quest_aux.b_details = false;
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> SAVE_WHISKAS
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(2, 20, 53,list_aux , 53);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(53, list_quest);

		#endregion

		#region WHISKAS

		list_quest = new List<Quest>();

        #region 0 -> FIND_WHISKAS
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 0, 56, list_aux, 56);
        quest_aux.auto_next = true;
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> FIND_CLETI
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 0, 56, list_aux, 56);
        quest_aux.pre_condition = "87-9";
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> MEOW
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(2, 0, 56, list_aux, 56);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(56, list_quest);

		#endregion

		#region CODE

		list_quest = new List<Quest>();

        #region 0 -> LANTERN
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("WOOD", 10));
        list_aux.Add(new Mat("TABLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 1, 58, list_aux2, 58, 1, Params.Structure.TABLE, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> CODE_SAW
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SAW", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SHOVEL", 1));
        quest_aux = new Quest(1, 1, 58, list_aux2, 58, 1, Params.Tool.SAW, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> RETURN_CRYSTAL
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CRYSTAL", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(2, 1, 58, list_aux2, 71, list_aux, Quest.Type.GIVE_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> BLESSING
        //rewards list
        list_aux2 = new List<Mat>();
        quest_aux = new Quest(3, 1, 58, list_aux2, -1);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(58, list_quest);

		#endregion

		#region LAURA

		list_quest = new List<Quest>();

        #region 0 -> WOXES_FENCE
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 3, 64, list_aux2, 64, 6, Params.Structure.FENCE, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> MAKE_A_FABRIC
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("THREAD", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 3, 64, list_aux2, 64, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> MAKE_HONEY_COOKIES
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MILK", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("BISCUIT", 1));
        quest_aux = new Quest(2, 3, 64, list_aux2, 64, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> GET_LOVE_LETTER
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("LOVE_LETTER", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(3, 3, 64, list_aux2, 1, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> KNIT_TIE_FOR_CLETI
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TIE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(4, 3, 64, list_aux2, 64, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> GET_BUNS
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("FABRIC", 3));
        list_aux2.Add(new Mat("GOLD", 1));
        quest_aux = new Quest(5, 3, 64, list_aux2, 64, 3,Monster.type.BUN);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> FRAGANCIA_FLOREAL
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("VIOLET", 5));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(6, 3, 64, list_aux2, 27, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> WELL_BUILDING_01
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SILVER", 1));
        quest_aux = new Quest(7, 3, 64, list_aux2, 64, 1, Params.Structure.WELL, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> SWEET_PIE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PINEAPPLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("PIE", 1));
        quest_aux = new Quest(8, 3, 64, list_aux2, 64, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> ring
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("RING", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(9, 3, 64, list_aux2, 1, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 10 -> LAST_QUEST
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("DIAMOND", 1));
        quest_aux = new Quest(10, 3, 64, list_aux2, 64);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(64, list_quest);

		#endregion

		#region RINGO

		list_quest = new List<Quest>();

        #region 0 -> GET_METAL_PARTS
        list_aux = new List<Mat>(); //aux list
        list_aux.Add(new Mat("BANDAGE", 3));
        list_aux.Add(new Mat("TENT", 1));
        list_aux2 = new List<Mat>(); //aux list						
        quest_aux = new Quest(0, 8, 71, list_aux2, 89, list_aux, Quest.Type.LOCATION);
        quest_aux.aux_icon = "SPHERE";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> COMPUTER_DOWN
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("HAMMER", 1));
        list_aux.Add(new Mat("METAL", 4));
        list_aux2 = new List<Mat>(); //aux list						
        quest_aux = new Quest(1, 8, 71, list_aux2, 82, list_aux, Quest.Type.LOCATION);
        quest_aux.pre_condition = "89-0";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> GET_THE_MACHINE
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list						
        quest_aux = new Quest(2, 8, 71, list_aux2, 71, 3,Monster.type.GHOST); //3 FANTASMAS
        quest_aux.pre_condition = "82-1";
        quest_aux.auto_next = true;
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> FIX_THE_FOUNTAIN
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list						
        quest_aux = new Quest(3, 10, 71, list_aux2, 87, list_aux, Quest.Type.LOCATION);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(71, list_quest);

		#endregion

		#region LAYNE

		list_quest = new List<Quest>();

        #region 0 -> PICKAXE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PICKAXE", 1));
        list_aux.Add(new Mat("METAL", 2));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD_STONE", 10));
        list_aux2.Add(new Mat("SILVER_STONE", 10));
        quest_aux = new Quest(0, 7, 82, list_aux2, 82, list_aux, Quest.Type.OTHER);
        quest_aux.aux_icon = "PICKAXE-1";
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> LOCATION_COMPUTER
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 8, 82, list_aux, 71, list_aux, Quest.Type.LOCATION);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(82, list_quest);

		#endregion

		#region RENA

		list_quest = new List<Quest>();

        #region 0 -> GRAPE_HARVEST
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GRAPE", 4));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 12, 84, list_aux2, 84, list_aux, 4, Params.Harvest.GRAPE);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> FIND_RATON
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 100));
        quest_aux = new Quest(1, 12, 84, list_aux2, 84, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> PIE_CAKE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("FLOUR", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("CAKE", 1));
        list_aux2.Add(new Mat("PIE", 1));
        quest_aux = new Quest(2, 12, 84, list_aux2, 84, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> RETURN_GREEN_PEPPERS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GREEN_PEPPER", 5));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(3, 12, 84, list_aux2, 84, list_aux, 4, Params.Harvest.GREEN_PEPPER);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> RETURN_WINE
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("WINE", 1));
        quest_aux = new Quest(4, 12, 84, list_aux2, 85,4, Monster.type.RATON); //4 ratones
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> RETURN_MOUSE_WINE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("WINE", 1));
        list_aux.Add(new Mat("CHEESE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 1));
        quest_aux = new Quest(5, 12, 84, list_aux2, 123, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> RETURN_MOUSE_CHEESE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CHEESE", 5));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 300));
        quest_aux = new Quest(6, 12, 84, list_aux2, 84, 1, list_aux, Animal.Type.MOUSE);
        quest_aux.aux_icon = "CHEESE";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> RETURN_TROPICAL_JUICE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GRAPE", 2));
        list_aux.Add(new Mat("PINEAPPLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("JUICE", 1));
        quest_aux = new Quest(7, 12, 84, list_aux2, 84, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> RETURN_CUPCAKE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PIE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("HOE", 1));
        quest_aux = new Quest(8, 12, 84, list_aux2, 84, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(84, list_quest);

		#endregion

		#region CLETI

		list_quest = new List<Quest>();

        #region 0 -> KILL_ANTZEE
        list_aux = new List<Mat>(); //aux list
									//rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 10, 87, list_aux2, 87, 3, Monster.type.ANT); //3 antzees
        quest_aux.auto_launch = true;
        quest_aux.auto_next = true;
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> SPEAR_MAKE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SPEAR", 1));
        list_aux.Add(new Mat("WOOD", 5));
        list_aux.Add(new Mat("STONE", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("CAMPFIRE", 1));
        quest_aux = new Quest(1, 10, 87, list_aux2, 87, 1, Params.Tool.SPEAR, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> KILL_EYE
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("TENT", 2));
        quest_aux = new Quest(2, 10, 87, list_aux2, 77, 3, Monster.type.AMPH_EYE); //3 monstruos de ojos
        quest_aux.pre_condition = "71-2";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> BATTLE_FEATHERS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("FEATHER", 1));
        list_aux.Add(new Mat("BLOOD", 1));
        list_aux2 = new List<Mat>(); //aux list			
        list_aux2.Add(new Mat("BATTLE_FEATHER", 1));
        quest_aux = new Quest(3, 10, 87, list_aux2, 87, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> GIVE_SPHERE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("SPHERE", 1));
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(4, 10, 87, list_aux2, 11, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> COLLECT_RINGU
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 400));
        quest_aux = new Quest(5, 10, 87, list_aux2, 97, 4, Monster.type.DEMON); //4 RINGUS
        quest_aux.aux_icon = "ALTAR";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> KOBALD_CLOUDS
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GEM", 1));
        quest_aux = new Quest(6, 10, 87, list_aux2, 1, 2, Monster.type.SNOW_CHAMAL); //2 SNOWCHAMAL
        quest_aux.auto_end = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> KOBALD_GHOST
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SILVER", 2));
        quest_aux = new Quest(7, 10, 87, list_aux2, 27, 4, Monster.type.GHOST); //4 FANTASMAS
        quest_aux.auto_end = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> STAFF_MAKE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("ICE_STAFF", 1));
        list_aux.Add(new Mat("GREEN_LAYER", 1));
        list_aux.Add(new Mat("FLAME", 1));
        list_aux2 = new List<Mat>(); //aux list
									//rewards list
        quest_aux = new Quest(8, 10, 87, list_aux2, 87, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_end = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> LAST_RADAR
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux = new List<Mat>(); //aux list
        list_aux.Add(new Mat("RADAR3", 1));
        list_aux2 = new List<Mat>(); //aux list
									//rewards list
        quest_aux = new Quest(9, 0, 87, list_aux2, 56, list_aux, Quest.Type.OTHER);
        quest_aux.pre_condition = "53-2";
        quest_aux.aux_icon = "RADAR3";
        quest_aux.auto_launch = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(87, list_quest);
		#endregion

		#region CLETI2

		list_quest = new List<Quest>();

        #region 0 -> GET_CRYSTAL
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CRYSTAL", 1));
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 8, 89, list_aux2, 71, list_aux, Quest.Type.GIVE_OBJECT);
        quest_aux.auto_next = true;
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(89, list_quest);

        #endregion

        #region BIG BOBAJINSKY

        list_quest = new List<Quest>();

        #region 0 -> RETURN_SALAD
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 6, 105, list_aux2, 64, list_aux, Quest.Type.GIVE_OBJECT);
        quest_aux.aux_icon = "SALAD";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> RETURN_PIZZA_CHEESE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TOMATO", 1));
        list_aux.Add(new Mat("CHEESE", 1));
        list_aux2 = new List<Mat>(); //aux list	
        quest_aux = new Quest(1, 6, 105, list_aux2,105, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> RETURN_CAKE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("EGGS", 6));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(2, 6, 105, list_aux2, 105, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> BEES_HONEY
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("HONEY", 5));
        quest_aux = new Quest(3, 6, 105, list_aux2, 93, 3, Monster.type.GIANT_BEE);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> HARVEST_PEPPERS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GREEN_PEPPER", 4));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 100));
        quest_aux = new Quest(4, 6, 105, list_aux2, 105, list_aux, 2, Params.Harvest.GREEN_PEPPER);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> RETURN_PIZZA
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PIZZA", 2));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 400));
        quest_aux = new Quest(5, 6, 105, list_aux2, 119, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> DUCK_EGGS
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("EGGS", 3));
        quest_aux = new Quest(6, 6, 105, list_aux2, 105, 1, list_aux, Animal.Type.DUCK);
        quest_aux.aux_icon = "FISH4";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> HARVEST_PINEAPPLES
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PINEAPPLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("FRUIT_COMBO", 1));
        quest_aux = new Quest(7, 6, 105, list_aux2, 105, list_aux, 3, Params.Harvest.PINEAPPLE);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> RETURN_FRUIT_COMBO_GEM
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("FRUIT_COMBO", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 1));
        list_aux2.Add(new Mat("GEM", 1));
        quest_aux = new Quest(8, 6, 105, list_aux2, 123, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> MEAT_STEW
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MEAT", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("MEAT_STEW", 1));
        quest_aux = new Quest(9, 6, 105, list_aux2, 105, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(105, list_quest);

        #endregion

        #region BIG HENRY

        list_quest = new List<Quest>();

        #region 0 -> BIG_HENRY_HOE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("HOE", 1));
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 2, 114, list_aux2, 114, 1, Params.Tool.HOE, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> HARVEST_TOMATO
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TOMATO", 10));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("BROCOLLI", 3));
        list_aux2.Add(new Mat("CARROT", 3));
        quest_aux = new Quest(1, 2, 114, list_aux2, 114, list_aux, 6, Params.Harvest.TOMATO); //6 tomates
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> WELL_01
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("FENCE", 1));
        quest_aux = new Quest(2, 2, 114, list_aux2, 114, 1, Params.Structure.WELL, list_aux);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> RETURN_WINE_GRAPE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("GRAPE", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("WINE", 3));
        quest_aux = new Quest(3, 2, 114, list_aux2, 42, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> EGG_VEGETABLES_FOODS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("EGG", 6));
        list_aux.Add(new Mat("HOE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("ROASTED_VEGETABLES", 1));
        quest_aux = new Quest(4, 2, 114, list_aux2, 114, list_aux, 4, Params.Harvest.EGG);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> RETURN_CANDY_HIBISCUS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("STRAWBERRY", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("CANDY", 1));
        quest_aux = new Quest(5, 2, 114, list_aux2, 114, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> FENCE_02
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("RADISH", 5));
        quest_aux = new Quest(6, 2, 114, list_aux2, 114, 6, Params.Structure.FENCE, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> STRAWBERRY_TOMATO_SOUP
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("STRAWBERRY", 3));
        list_aux.Add(new Mat("EGG", 3));
        list_aux.Add(new Mat("CARROT", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(7, 2, 114, list_aux2, 27, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> RETURN_TOMATO_SOUP
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("VEGETABLES_SOUP", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 200));
        quest_aux = new Quest(8, 2, 114, list_aux2, 114, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> KILL_BUGS
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 100));
        quest_aux = new Quest(9, 2, 114, list_aux2, 114, 3, Monster.type.BUG);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(114, list_quest);

        #endregion

        #region JUNGAR

        list_quest = new List<Quest>();

        #region 0 -> CAT_SUSHI
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SUSHI", 1));
        quest_aux = new Quest(0, 17, 119, list_aux2, 119);
        quest_aux.auto_launch = true;
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(119, list_quest);

        #endregion

        #region TITA
        list_quest = new List<Quest>();

        #region 0 -> PORTMAN
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("PEACE_LETTER", 1));
        quest_aux = new Quest(0, 9, 121, list_aux2, 87, list_aux, Quest.Type.LOCATION);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> BOAT_PAINT
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PEACE_LETTER", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 9, 121, list_aux2, 121, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> RETURN_PAINT_BUCKET
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("PAINT", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(2, 9, 121, list_aux2, 121, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> BIG_BANDAGES
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 1));
        quest_aux = new Quest(3, 9, 121, list_aux2, 121, 3,Monster.type.MUMMY);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> RETURN_NECKLACE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux = new List<Mat>(); //aux list
        list_aux.Add(new Mat("NECKLACE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 1));
        quest_aux = new Quest(4, 9, 121, list_aux2, 87, list_aux, Quest.Type.GIVE_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> ELEPHANT_TUSKS
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TUSK", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SILVER", 2));
        quest_aux = new Quest(5, 9, 121, list_aux2, 121, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> RETURN_CLAMP
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("CLAMP", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("FISH_SKEWER", 1));
        quest_aux = new Quest(6, 9, 121, list_aux2, 121, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> RETURN_BEE_STING
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("STING", 1));
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(7, 9, 121, list_aux2, 121, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> RETURN_FISH_SOUP
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("FISH_SOUP", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 300));
        quest_aux = new Quest(8, 9, 121, list_aux2, 121, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> BIG_BIG_BANDAGE
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(9, 9, 121, list_aux2, 123, 1,Monster.type.BIG_MUMMY); //metes una camilla entera
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(121, list_quest);
        #endregion

        #region GOCHI
        list_quest = new List<Quest>();

        #region 0 -> TEMPLE
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 8, 123, list_aux, 123, list_aux, Quest.Type.LOCATION);
        quest_aux.aux_icon = "TEMPLE";
        quest_aux.pre_condition = "71-2";
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> STONE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("VOLCANIC_STONE", 1));
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 2 -> KOBALD_POTION
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MUSHROOM_BLUE", 2));
        list_aux.Add(new Mat("FROG", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("ADVENTURE_POTION", 1));
        quest_aux = new Quest(2, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 3 -> RETURN_IVORY
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("TUSK", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLD", 1));
        quest_aux = new Quest(3, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 4 -> WELL_GOCHI
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("COIN", 250));
        quest_aux = new Quest(4, 14, 123, list_aux2, 134, 1, Params.Structure.WELL, list_aux);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 5 -> MUSHROOM_SOUP
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MUSHROOM_YELLOW", 4));
        list_aux.Add(new Mat("FISH3", 2));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("LEVEL_POTION", 1));
        quest_aux = new Quest(5, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 6 -> ADVENTURE_USE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("BOTTLE", 3));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("ADVENTURE_POTION", 1));
        quest_aux = new Quest(6, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 7 -> RETURN_RUBY
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("MEAT_STEW", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("SAPPHIRE", 1));
        quest_aux = new Quest(7, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 8 -> RETURN_DIAMOND
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("DONUT", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("DIAMOND", 1));
        quest_aux = new Quest(8, 14, 123, list_aux2, 123, list_aux, Quest.Type.GET_OBJECT);
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 9 -> GOCHI_LAST
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("ENERGY_POTION", 1));
        quest_aux = new Quest(9, 14, 123, list_aux2, 123, 3,Monster.type.GHOST); //3 fantasmas
        quest_aux.auto_next = true;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion


        #region 10 -> GOCHI_FLAME
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("FLAME", 1));
        quest_aux = new Quest(10, 14, 123, list_aux2, 123);
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(123, list_quest);
        #endregion

        #region WHISKAS2
        list_quest = new List<Quest>();

        #region 0 -> FIND_SPACESHIP
        list_aux = new List<Mat>(); //aux list
        list_aux = new List<Mat>(); //aux list
        quest_aux = new Quest(0, 0, 130, list_aux, 130, list_aux, Quest.Type.LOCATION);
        quest_aux.aux_icon = "SPACESHIP";
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        #region 1 -> WATCH_CRASH_SITE
        list_aux = new List<Mat>(); //aux list
        //pre objects list
        list_aux.Add(new Mat("RADAR2", 1));
        list_aux.Add(new Mat("SNACK", 3));
        list_aux.Add(new Mat("WATER_BOTTLE", 1));
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        quest_aux = new Quest(1, 0, 130, list_aux2, 56, list_aux, Quest.Type.OTHER);
        quest_aux.aux_icon = "RADAR2";
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(130, list_quest);

        #endregion

        #region THE_SECRET_ROOM

        list_quest = new List<Quest>();

        #region 0 -> ACHIEVEMENT
        list_aux = new List<Mat>(); //aux list
        //rewards list
        list_aux2 = new List<Mat>(); //aux list
        list_aux2.Add(new Mat("GOLDEN_FEATHER", 1));
        quest_aux = new Quest(0, 18, 134, list_aux2, 134);
        quest_aux.auto_launch = true;
        quest_aux.b_details = false;
        //add quest to list
        list_quest.Add(quest_aux);
        #endregion

        quests.Add(134, list_quest);

        #endregion


        //load accepted quests
        LoadAcceptedQuest();

        //bug fix. por si se bloquea esta query y el level de martillo es 3 pero el id_phase sigue en 1
        if (AppPlayerPrefs.getValue("current_quest_19", AppPlayerPrefs.PARAM_TYPE.INT) == "7" && AppPlayerPrefs.getValue("current_quest_19_phase", AppPlayerPrefs.PARAM_TYPE.INT) == "1" && AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "3")
        {
            // Lets an existing save move on when quest 7 of cell 19 is still at phase 1 although
            // HAMMER_LV is already 3.
            AppPlayerPrefs.recordValue("current_quest_19_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
        }
    }
        
    /// <summary>
    /// Drives one cell's quest chain using three saved keys: "current_quest_&lt;cell&gt;" holds the
    /// index of the current quest in that cell's list, "_phase" holds 0 (not accepted), 1 (in
    /// progress) or 2 (ready to hand in), and "_count" holds the kills, harvests or builds still
    /// needed. With b_check_auto_launch set, only quests marked auto_launch are started. With
    /// b_interaction set, the character is told there is nothing left once the list is used up.
    /// </summary>
    public void CheckQuest(int id_cell, bool b_check_auto_launch = false, bool b_interaction = false)
    {
        //show next message
        int id_quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
        // The saved index is read before the cell is checked; a cell with no quest list simply
        // returns, and a cell past its last quest falls through to the "no more quests" branch
        // below.
        if (!quests.ContainsKey(id_cell)) return;
        // The index grows by one each time a quest ends, so an index equal to Count means this
        // cell's chain is finished.
        if (quests[id_cell].Count > id_quest) //If there's a quest
        {
            //if this method was called by the automatic launch, check if it automatic launch
            if (b_check_auto_launch == true && quests[id_cell][id_quest].auto_launch == false)
            {
                // An automatic check must not open dialogue for a quest that waits for the player
                // to talk to the character.
                return;
            }

            //if have precondition, check phase of quest
            if (quests[id_cell][id_quest].pre_condition != "" &&
                int.Parse(AppPlayerPrefs.getValue("current_quest_" + quests[id_cell][id_quest].pre_condition.Split('-')[0], AppPlayerPrefs.PARAM_TYPE.INT)) <= int.Parse(quests[id_cell][id_quest].pre_condition.Split('-')[1]))
            {
                // A pre_condition "C-N" blocks this quest until the saved index of cell C is
                // greater than N. For example, "71-2" keeps the quest closed while
                // current_quest_71 is 0, 1 or 2, and opens it from 3.
                if (id_cell == 87 && id_quest == 9)
                {
                    // Only quest 9 of cell 87 explains why it is blocked; every other blocked
                    // quest stays silent.
                    MainActivity.getInstance().TypeTextMessage(Language.Get("Harvir_last_quest", "Actions"), 0, 10);
                }
                return;
            }

            int id_phase = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell + "_phase", AppPlayerPrefs.PARAM_TYPE.INT));
            //if quest type is make and level tool is 3 or more, not necessary do quest
            if (quests[id_cell][id_quest].quest_type == Quest.Type.MAKE)
            {
                // The level key is built from the tool's enum name, for example "SAW_LV".
                int tool_lv = int.Parse(AppPlayerPrefs.getValue(quests[id_cell][id_quest].tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
                // At level 3 or above, or for SICKLE and MAGIC_STAFF at any level other than 0, an
                // accepted make-tool quest counts as done. The change lives only in this local
                // variable and is not saved; QuestEndPhase writes the next phase itself.
                if ((tool_lv >= 3 || quests[id_cell][id_quest].tool.ToString() == "SICKLE" || quests[id_cell][id_quest].tool.ToString() == "MAGIC_STAFF") && tool_lv != 0
                    && id_phase == 1)
                {
                    id_phase = 2;
                }
            }

            // Phase 0 plays the opening dialogue and accepts the quest.
            if (id_phase == 0) //Start quest - Accept phase
            {
                StartCoroutine(QuestIniPhase(id_cell, id_quest));
            }
            else if (id_phase == 1) //Second phase - Options
            {
                //check if the quest is animal, if is animal, check if you have this animal
                if (quests[id_cell][id_quest].quest_type == Quest.Type.ANIMAL)
                {
                    // Animal quests are checked on every talk while in progress, so owning the
                    // animal is enough to finish them.
                    CheckConditionAnimal(id_cell, id_quest);
                }
                else if (UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>() && quests[id_cell][id_quest].b_details)
                {
                    // Other quests in progress only get a reminder line, and only when the quest
                    // shows details.
                    MainActivity.getInstance().TypeTextMessage(Language.Get("end_quest", "Actions"), 0, UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>().id_character);
                }
            }
            else if (id_phase == 2) //Third phase - End of quest
            {
                // Phase 2 plays the closing dialogue, takes the items and gives the reward.
                StartCoroutine(QuestEndPhase(id_cell, id_quest));
            }
        }
        else if (b_interaction && UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>())
        {
            UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>().NoMoreQuest();
        }
    }
    
    /// <summary>
    /// Plays the opening dialogue and records acceptance. quest_lock stays true while the
    /// dialogue runs, so other code can tell a quest dialogue is running.
    /// </summary>
    private IEnumerator QuestIniPhase(int id_cell, int id_quest)
    {
        quest_lock = true;
        // Kill quests are recorded as accepted and get their count before the dialogue.
        // SpecialInis may call checkQuestEnemies, which only spawns enemies for quests already in
        // accepted_quests and reads the "_count" key.
        if (quests[id_cell][id_quest].quest_type == Quest.Type.KILL_ENEMY)
        {
            //Accepted quest
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            //adding quest to accepted quest
            accepted_quests.Add(quests[id_cell][id_quest]);
            // Save right after each change so the accepted list survives a restart taken
            // mid-dialogue.
            SaveAcceptedQuest();
            //when the player has pick the quest, set the actual quest conditions 
            if (quests[id_cell][id_quest].condition_cnt > 0)
            {
                AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_count", quests[id_cell][id_quest].condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }
            
        /********************************INITIAL CONVERSATION********************************/
        //Cabeceros
        int id_msg = 1;

        // Lines are read as keys "quest<cell>_<quest>_<n>" from n = 1 until the text returned
        // contains "#", which ends the dialogue. A quest with no lines must still have a key for n
        // = 1 that contains "#", or this loop never stops.
        while (!Language.Get("quest" + id_cell + "_" + id_quest + "_" + id_msg, "Quest").Contains("#"))
        {
            //Data collection
            string msg = Language.Get("quest" + id_cell + "_" + id_quest + "_" + id_msg, "Quest");
            // The "_c" key holds "character-emotion". For example "4-2" gives character 4 with
            // emotion 2. A value without "-" throws here.
            int emotion = int.Parse(Language.Get("quest" + id_cell + "_" + id_quest + "_" + id_msg + "_c", "Quest").Split('-')[1]);
            int character = int.Parse(Language.Get("quest" + id_cell + "_" + id_quest + "_" + id_msg + "_c", "Quest").Split('-')[0]);

            //Show comic
            MainActivity.getInstance().TypeTextMessage(msg, emotion, character);
            // One line is queued per frame. The two waits below then hold the coroutine until the
            // dialogue queue is empty and the text has finished typing.
            yield return new WaitForEndOfFrame();

            id_msg++;
        }

        while (MainActivity.getInstance().Main_GUI.queue_cnt > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        while (MainActivity.getInstance().Main_GUI.b_typing_text)
        {
            yield return new WaitForEndOfFrame();
        }
        // The dialogue is over: a quest this one starts next takes the lock on.
        quest_lock = false;

        // SpecialInis runs only after the player has read the whole dialogue, so arrows, spawns
        // and recipes appear after it.
        SpecialInis(id_cell, id_quest);

        // getPreObjets reads the quest index from saved data, so it must run before anything
        // advances "current_quest_<cell>".
        getPreObjets(id_cell);

        // A TALK quest has nothing to do. It is moved straight to phase 2 and ended, and is
        // never added to accepted_quests.
        if (quests[id_cell][id_quest].quest_type == Quest.Type.TALK)
        {
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
            CheckQuest(id_cell);
        }
        else if(quests[id_cell][id_quest].quest_type != Quest.Type.KILL_ENEMY)
        {
            // A count of 0 or less leaves "_count" as it was; only positive targets are written.
            if (quests[id_cell][id_quest].condition_cnt > 0)
            {
                AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_count", quests[id_cell][id_quest].condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            }
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            //adding quest to accepted quest
            accepted_quests.Add(quests[id_cell][id_quest]);
            SaveAcceptedQuest();
        }

        //update iconos en localizacion
        if (UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>())
        {
            UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>().updateIcons();
        }

        // Quests with b_details set open the detail panel once they are accepted.
        if (quests[id_cell][id_quest].b_details)
        {
            MainActivity.getInstance().QuestDetail_GUI.showQuest(quests[id_cell][id_quest],true);
        }
    }

    /// <summary>
    /// Ends the quest: plays the closing dialogue, takes the items, gives the reward and advances
    /// the cell to its next quest. Reached from CheckQuest in phase 2 and from ForceEndQuest.
    /// </summary>
    private IEnumerator QuestEndPhase(int id_cell, int id_quest)
    {
        quest_lock = true;
        /********************************CONVERSATION (PHRASES)********************************/
        //Cabeceros
        int id_msg = 1;

        // Same dialogue scheme as the opening, with keys that start with "endquest". Each needs a
        // "_c" companion, and the list must end with a "#" line.
        while (!Language.Get("endquest" + id_cell + "_" + id_quest + "_" + id_msg, "Quest").Contains("#"))
        {
            //Collection data
            string msg = Language.Get("endquest" + id_cell + "_" + id_quest + "_" + id_msg, "Quest");
            int emotion = int.Parse(Language.Get("endquest" + id_cell + "_" + id_quest + "_" + id_msg + "_c", "Quest").Split('-')[1]);
            int character = int.Parse(Language.Get("endquest" + id_cell + "_" + id_quest + "_" + id_msg + "_c", "Quest").Split('-')[0]);

            //Comic
            MainActivity.getInstance().TypeTextMessage(msg, emotion, character);
            yield return new WaitForEndOfFrame();

            id_msg++;
        }

        //while there's messages, wait
        while (MainActivity.getInstance().Main_GUI.queue_cnt > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        
        while (MainActivity.getInstance().Main_GUI.b_typing_text)
        {
            yield return new WaitForEndOfFrame();
        }
        // The dialogue is over: a quest this one starts next takes the lock on.
        quest_lock = false;
        
        /*************SACAS OS OBJETOS DO INVENTARIO******************/
        if (quests[id_cell][id_quest].quest_type == Quest.Type.GIVE_OBJECT)
        {
            // A GIVE quest takes its pre_objects. An item the player has none of is skipped rather
            // than removed.
            for (int i = 0; i < quests[id_cell][id_quest].pre_objects.Count; i++)
            {
                if (ItemsActivity.getInstance().getInventoryNumObject(quests[id_cell][id_quest].pre_objects[i].key) > 0)
                {
                    ItemsActivity.getInstance().removeInventoryNumObject(quests[id_cell][id_quest].pre_objects[i].key, quests[id_cell][id_quest].pre_objects[i].number);
                }
            }
        }
        else if (quests[id_cell][id_quest].quest_type == Quest.Type.GET_OBJECT)
        {
            //Bug fix esceptional no woxe quitable no inicio da nave
            if (id_cell != 87 || id_quest != 8)
            {
                // A GET quest takes its quest_objects whatever the current stock. Quest 8 of cell
                // 87 is left out, so its items stay in the inventory.
                for (int i = 0; i < quests[id_cell][id_quest].quest_objects.Count; i++)
                {
                    ItemsActivity.getInstance().removeInventoryNumObject(quests[id_cell][id_quest].quest_objects[i].key, quests[id_cell][id_quest].quest_objects[i].number);
                }
            }
        }
        /*************ENTREGAS AS RECOMPENSAS******************/
        getReward(id_cell);

        //toca botonciño de da sinos
        if (quests[id_cell][id_quest].b_details)
        {
            SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bell);
        }

        // The phase goes back to 0 and the index moves one forward. The next quest in the list
        // then starts at its accept phase on the next CheckQuest.
        AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "0", AppPlayerPrefs.PARAM_TYPE.INT);
        AppPlayerPrefs.recordValue("current_quest_" + id_cell, (id_quest+1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

        // Removal goes by reference to the shared Quest object in the quests dictionary. A quest
        // that was never in the list is ignored.
        accepted_quests.Remove(quests[id_cell][id_quest]);
        SaveAcceptedQuest();

        if (quests[id_cell][id_quest].auto_next)
        {
            // This follows the cell the player is standing in, not id_cell. Quests handed in at
            // another cell continue there.
            CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
        }

        // SpecialEnds runs after the index is advanced. Calls it makes to CheckQuest therefore see
        // the next quest.
        SpecialEnds(id_cell, id_quest);

        Analytics.GetInstance().SendEvent("end_quest", id_cell + "-" + id_quest);

        //add exp points
        Params.increaseExp(100* ItemsActivity.getInstance().getStatusParam("LEVEL"));

        //update iconos en localizacion
        if (UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>())
        {
            UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>().updateIcons();
        }
    }

    /// <summary>
    /// One-off actions after a quest's opening dialogue, keyed by cell and quest index. If the
    /// quests in a cell's list are reordered, these indices must be updated to match.
    /// </summary>
    public void SpecialInis(int id_cell, int id_quest)
    {
        // Kill quests that start in the cell where their enemies live spawn them at once.
        // Otherwise the enemies only appear through checkQuestEnemies being called elsewhere.
        if (id_cell == 53)
        {
            if (id_quest == 1)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 58)
        {
            if (id_quest == 0)
            {
                AppPlayerPrefs.recordValue("quest_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                MainActivity.getInstance().Main_GUI.quest_GO.SetActive(true);
                MainActivity.getInstance().Main_GUI.showTutoArrow(MainActivity.getInstance().Main_GUI.quest_GO.transform.position + new Vector3(20, 0, 0));
            }
            else if (id_quest == 1)
            {
                // The second arrow is shown only when the player has no METAL.
                if (ItemsActivity.getInstance().getInventoryNumObject("METAL") == 0)
                {
                    MainActivity.getInstance().Main_GUI.hideTutoArrow();
                    MainActivity.getInstance().ShowTutoArrow(new Vector3(2.2f, 3.2f, -2f));
                }
            }
            else if (id_quest == 2)
            {
                MainActivity.getInstance().ShowTutoArrow(new Vector3(6.24f, 3.6f, -4f));
                MainActivity.getInstance().Main_GUI.showTutoArrow(MainActivity.getInstance().Main_GUI.quest_GO.transform.position + new Vector3(20, 0, 0));
            }
        }
        else if (id_cell == 64)
        {
            if (id_quest == 5)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 114)
        {
            if (id_quest == 9)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 121)
        {
            if (id_quest == 3)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 123)
        {
            if (id_quest == 8)
            {
                MainActivity.getInstance().enableCraftRecipe("DONUT", true);
            }
            else if (id_quest == 9)
            {
                checkQuestEnemies();
            }
        }
    }

    /// <summary>
    /// One-off actions after a quest ends: recipe unlocks, scene changes and extra accepted quests.
    /// It runs after the cell's index has moved on.
    /// </summary>
    public void SpecialEnds(int id_cell, int id_quest)
    {
        //id_cell 0 - Intro do xogo
        if (id_cell == 0)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().EndIntro();
            }
        }
        //1er_cell_Lucy
        else if (id_cell == 1)
        {
            if (id_quest == 1)
            {
                MainActivity.getInstance().enableCraftRecipe("COAT", true);
                // Rechecks cell 1 straight away, so its next quest starts without another talk.
                CheckQuest(1);
            }
        }
        //2o_cell_Grambyh
        else if (id_cell == 5)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("ICECREAM", true);
            }
        }

        //3o_cell_Dave     Rhum, Alice, Bob, 
        else if (id_cell == 19)
        {
            if (id_quest == 2)
            {
                MainActivity.getInstance().enableCraftRecipe("CAULDRON", true);
            }
            else if (id_quest == 7)
            {
                MainActivity.getInstance().enableCraftRecipe("GOLD", true);
            }
            else if (id_quest == 8)
            {
                MainActivity.getInstance().enableCraftRecipe("TIARA", true);
            }
        }
        //4o_cell_Alice
        else if (id_cell == 22)
        {
            if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("ANGEL_POTION", true);
            }
            else if (id_quest == 4)
            {
                MainActivity.getInstance().enableCraftRecipe("FISH_SOUP", true);
            }
            else if (id_quest == 7)
            {
                MainActivity.getInstance().enableCraftRecipe("LUCK_POTION", true);
            }
        }
        //4o_cell_Bob
        else if (id_cell == 27)
        {
            if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("HEALTH_POTION", true);
            }
            else if (id_quest == 5)
            {
                MainActivity.getInstance().enableCraftRecipe("LEAFS_POTION", true);
            }
            else if (id_quest == 6)
            {
                MainActivity.getInstance().enableCraftRecipe("FLAN", true);
            }
            else if (id_quest == 8)
            {
                MainActivity.getInstance().enableCraftRecipe("LOVE_POTION", true);
            }
        }
        else if (id_cell == 36)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("FISH_SOUP", true);
            }
        }
        //cene_cleti_encontro
        else if (id_cell == 37)
        {
            if (id_quest == 1)
            {
                // Ending this quest marks a spaceship empty and moves radar_fase to 1.
                // CheckCondition("RADAR") and the radar view depend on that value.
                AppPlayerPrefs.recordValue("Spaceship2_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);

                AppPlayerPrefs.recordValue("radar_fase", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                Visor3DActivity.getInstance().Fade();
                MainActivity.getInstance().scenario_manager.transform.GetChild(3).GetComponent<RadarController>().updateRadar();
                ItemsActivity.getInstance().removeInventoryNumObject("RADAR1", 1);

            }
        }
        //6o_cell_granxa
        else if (id_cell == 42)
        {
            if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("STRAW", true);
            }
            else if (id_quest == 7)
            {
                MainActivity.getInstance().enableCraftRecipe("THREAD", true);
            }
        }
        //7o_cell_mauricio
        else if (id_cell == 53)
        {
            if (id_quest == 2)
            {
                AppPlayerPrefs.recordValue("Spaceship4_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                // Ends the chain by teleporting the player to cell 87.
                MainActivity.getInstance().scenario_manager.Teleport(87, false);
            }
        }
        //7o_cell_Whiskas
        else if (id_cell == 56)
        {
            //cell_07
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("LANTERN", true);
                //insertar quest de cleti
                accepted_quests.Add(quests[37][0]);

                // Location quests listed here complete through CheckLocationCondition once the
                // player reaches their destination.
                accepted_quests.Add(quests[53][0]);
                accepted_quests.Add(quests[130][0]);

                AppPlayerPrefs.recordValue("Spaceship1_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                SaveAcceptedQuest();
            }
            else if (id_quest == 1) //Acaba o xogo
            {
                MainActivity.getInstance().EndScene();
            }
        }
        else if (id_cell == 58)
        {
            if (id_quest == 3)
            {
                AppPlayerPrefs.recordValue("first_merchant", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                MainActivity.getInstance().HideTutoArrow();
                MainActivity.getInstance().Merchant_GUI.show();

            }
        }
        //6o_cell_Laura
        else if (id_cell == 64)
        {
            if (id_quest == 1)
            {
                MainActivity.getInstance().enableCraftRecipe("FABRIC", true);
            }
            else if (id_quest == 2)
            {
                MainActivity.getInstance().enableCraftRecipe("BISCUIT", true);
            }
            else if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("TIE", true);
            }
            else if (id_quest == 6)
            {
                MainActivity.getInstance().enableCraftRecipe("FRAGANCE", true);
            }
            else if (id_quest == 8)
            {
                MainActivity.getInstance().enableCraftRecipe("PIE", true);
            }
            else if (id_quest == 9)
            {
                MainActivity.getInstance().enableCraftRecipe("RING", true);
            }
        }
        //8o_cell_cleti2
        else if (id_cell == 71)
        {
            if (id_quest == 2)
            {
                // Adds the first quest of cells 22, 27 and 123 to the accepted list. Each of these
                // is a location quest to the temple, and each is gated by "71-2", which this quest
                // completes.
                MainActivity.getInstance().scenario_manager.transform.GetChild(1).GetComponent<KobaController>().disableKoba();
                Visor3DActivity.getInstance().Fade();
                accepted_quests.Add(quests[22][0]);
                accepted_quests.Add(quests[27][0]);
                accepted_quests.Add(quests[123][0]);
                SaveAcceptedQuest();
            }
        }
        //8o_cell_Rena
        else if (id_cell == 84)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("CHEESE", true);
            }
            else if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("VEGETABLES_SOUP", true);
            }
            else if (id_quest == 4)
            {
                MainActivity.getInstance().enableCraftRecipe("WINE", true);
            }
            else if (id_quest == 7)
            {
                MainActivity.getInstance().enableCraftRecipe("JUICE", true);
            }
        }
        //cell_09_cleti_2
        else if (id_cell == 87)
        {
            if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("BATTLE_FEATHER", true);
            }
            else if (id_quest == 7)
            {
                // Quest 7 of cell 87 restores the character's health instead of unlocking a
                // recipe.
                MainActivity.getInstance().character.cureCharacter(10000);
            }
            else if (id_quest == 8)
            {
                MainActivity.getInstance().enableCraftRecipe("MAGIC_STAFF", true);
            }else if (id_quest == 9)
            {
                // radar_fase 3 follows the 1 set at cell 37 and the 2 set at cell 130. The radar
                // item is taken and the radar view refreshed.
                AppPlayerPrefs.recordValue("radar_fase", "3", AppPlayerPrefs.PARAM_TYPE.INT);
                Visor3DActivity.getInstance().Fade();
                ItemsActivity.getInstance().removeInventoryNumObject("RADAR3", 1);
                MainActivity.getInstance().scenario_manager.transform.GetChild(3).GetComponent<RadarController>().updateRadar();
            }
        }
        //9o_cell_Bigbobajinsky
        else if (id_cell == 105)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("SALAD", true);
            }
            else if (id_quest == 1)
            {
                MainActivity.getInstance().enableCraftRecipe("PIZZA", true);
            }
            else if (id_quest == 2)
            {
                MainActivity.getInstance().enableCraftRecipe("CAKE",true);
            }
            else if (id_quest == 7)
            {
                MainActivity.getInstance().enableCraftRecipe("FRUIT_COMBO", true);
            }
            else if (id_quest == 9)
            {
                MainActivity.getInstance().enableCraftRecipe("MEAT_STEW", true);
            }
        }
        //9o_cell_BigHenry
        else if (id_cell == 114)
        {
            if (id_quest == 4)
            {
                MainActivity.getInstance().enableCraftRecipe("ROASTED_VEGETABLES", true);
            }
            else if (id_quest == 5)
            {
                MainActivity.getInstance().enableCraftRecipe("CANDY", true);
            }
        }
        //9o_cell_Jungar
        else if (id_cell == 119)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("SUSHI",true);
            }
        }
        //9o_cell_Tita
        else if (id_cell == 121)
        {
            if (id_quest == 0)
            {
                //enable quest Tita(1,2)
                accepted_quests.Add(quests[121][1]);
            }
            else if (id_quest == 1)
            {
                MainActivity.getInstance().enableCraftRecipe("PAINT", true);
            }
            else if (id_quest == 3)
            {
                MainActivity.getInstance().enableCraftRecipe("NECKLACE", true);
            }
            else if (id_quest == 6)
            {
                MainActivity.getInstance().enableCraftRecipe("FISH_SKEWER", true);
            }
            else if (id_quest == 9)
            {
                MainActivity.getInstance().enableCraftRecipe("SPEAR", true);
            }
        }
        //9o_cell_Gochi
        else if (id_cell == 123)
        {
            if (id_quest == 2)
            {
                MainActivity.getInstance().enableCraftRecipe("ADVENTURE_POTION", true);
            }
            else if (id_quest == 5)
            {
                MainActivity.getInstance().enableCraftRecipe("LEVEL_POTION", true);
            }
            else if (id_quest == 9)
            {
                MainActivity.getInstance().enableCraftRecipe("ENERGY_POTION", true);
            }
        }
        //cell_10_Whiskas_2
        else if (id_cell == 130)
        {
            if (id_quest == 1)
            {
                AppPlayerPrefs.recordValue("Spaceship3_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                AppPlayerPrefs.recordValue("radar_fase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                Visor3DActivity.getInstance().Fade();
                ItemsActivity.getInstance().removeInventoryNumObject("RADAR2", 1);
                MainActivity.getInstance().scenario_manager.transform.GetChild(3).GetComponent<RadarController>().updateRadar();
            }
        }
        //cell_11_Thesecretroom
        else if (id_cell == 134)
        {
            if (id_quest == 0)
            {
                MainActivity.getInstance().enableCraftRecipe("GOLDEN_FEATHER", true);
            }
        }
    }

    public void ForceEndQuest(int id_cell, int id_quest)
    {
        // Ends the quest whatever its saved phase. The reward still comes from the saved index of
        // id_cell, so id_quest should match it.
        StartCoroutine(QuestEndPhase(id_cell, id_quest));
    }

    /// <summary>
    /// Gives the rewards of the cell's current saved quest. Keys that name a Params.Tool or
    /// Params.Structure unlock that recipe instead of adding an item, and "EXP_POINTS" adds its
    /// number as experience.
    /// </summary>
    private void getReward(int id_cell)
    {
        int id_quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
        //if there's a quest
        if (id_quest < quests[id_cell].Count)
        {
            //Building de recipe si for a quest da recompensa
            List<Mat> all_rewards = quests[id_cell][id_quest].reward_objects;
            for (int i = 0; i < all_rewards.Count; i++)
            {
                if (System.Enum.IsDefined(typeof(Params.Tool), all_rewards[i].key) || System.Enum.IsDefined(typeof(Params.Structure), all_rewards[i].key))
                {
                    MainActivity.getInstance().enableCraftRecipe(all_rewards[i].key, true);
                }
                else if(all_rewards[i].key == "EXP_POINTS")
                {
                    Params.increaseExp(all_rewards[i].number);
                }
                else
                {
                    ItemsActivity.getInstance().addInventoryNumObject(all_rewards[i].key, all_rewards[i].number);
                }
            }
        }
    }

    /// <summary>
    /// At acceptance, hands the player the quest's pre_objects: tools and structures as unlocked
    /// recipes, anything else as inventory items. An index past the end of the list throws here.
    /// </summary>
    private void getPreObjets(int id_cell)
    {
        //get quest id
        int id_quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
        //pre_objects list
        List<Mat> all_pre_objects = quests[id_cell][id_quest].pre_objects;
        //iterate the list
        for (int i = 0; i < all_pre_objects.Count; i++)
        {
            //Building de recipe si for a quest da recompensa
            if (System.Enum.IsDefined(typeof(Params.Tool), all_pre_objects[i].key) || System.Enum.IsDefined(typeof(Params.Structure), all_pre_objects[i].key))
            {
                MainActivity.getInstance().enableCraftRecipe(all_pre_objects[i].key, true);
            }
            else
            {
                ItemsActivity.getInstance().addInventoryNumObject(all_pre_objects[i].key, all_pre_objects[i].number);
            }
        }
    }

    /// <summary>
    /// Counts one kill against every accepted kill quest for this enemy type. The new count is
    /// saved before the check, so partial progress survives a restart.
    /// </summary>
    public void CheckCondition(Monster.type enemy_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if the condition is equal to enemy type
            if (accepted_quests[i].quest_type == Quest.Type.KILL_ENEMY && accepted_quests[i].Enemy_type == enemy_type)
            {
                //take the value of the actual condition_cnt and decrement
                int condition_cnt = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                // The count can go to 0 or below when the "_count" key was never set. Such a quest
                // finishes on its first kill.
                condition_cnt--;
                //save actual value
                AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                //if the condition has reach the end, end the task
                if (condition_cnt <= 0)
                {
                    Debug.Log("Quest completada");
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                    condition_cnt = 0;

                    // Either condition starts the music, so every quest with index 2, in any cell,
                    // plays it.
                    if (accepted_quests[i].id_cell_dest == 71 || accepted_quests[i].id_quest == 2)
                    {
                        //Soa a musica de marnday theme
                        SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Rainy_day_theme);
                    }

                    if (accepted_quests[i].auto_next == true)
                    {
                        // The loop stops after handing off to CheckQuest, so a single kill
                        // finishes at most one auto quest. Quests after it in the list are not
                        // decremented for this kill.
                        CheckQuest(accepted_quests[i].id_cell_orig);
                        return;
                    }
                    else if (accepted_quests[i].auto_end == true)
                    {
                        CheckQuest(accepted_quests[i].id_cell_orig);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts one harvest of this crop against every accepted PLANT quest. Unlike kills, the count
    /// is clamped to 0 before it is saved.
    /// </summary>
    public void CheckCondition(Params.Harvest harvest_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if the condition is equal to harvest type
            if (accepted_quests[i].quest_type == Quest.Type.PLANT && accepted_quests[i].harvest_type == harvest_type)
            {
                //take the value of the actual condition_cnt and decrement
                int condition_cnt = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                condition_cnt--;

                //if the condition has reach the end, end the task
                if (condition_cnt <= 0)
                {
                    Debug.Log("Quest completada");
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                    condition_cnt = 0;

                    if (accepted_quests[i].auto_next == true)
                    {
                        // The loop goes on after this call, so one harvest can move several quests
                        // forward.
                        CheckQuest(accepted_quests[i].id_cell_orig);
                    }
                }

                //save actual value
                AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }
    }

    /// <summary>
    /// Finishes every accepted location quest whose destination is the current cell. Their own
    /// CheckQuest calls then play the closing dialogue.
    /// </summary>
    public void CheckLocationCondition()
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if the id_cell are the same as in the quest
            if (accepted_quests[i].quest_type == Quest.Type.LOCATION && accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
            {
                Debug.Log("Quest completada");
                AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                CheckQuest(accepted_quests[i].id_cell_orig);
            }
        }
    }

    /// <summary>
    /// Finishes a GET quest only when the player stands in its destination cell and holds at least
    /// the listed number of every item. An empty list counts as complete.
    /// </summary>
    public void CheckConditionGetObject(int id_cell, int id_quest)
    {
        //quest_objects list
        List<Mat> all_quest_objects = quests[id_cell][id_quest].quest_objects;

        if (quests[id_cell][id_quest].id_cell_dest != MainActivity.getInstance().scenario_manager.current_cell)
        {
            // Any other cell returns with no message.
            return;
        }

        bool b_quest_completed = true;
        for (int i = 0; i < all_quest_objects.Count; i++)
        {
            if (ItemsActivity.getInstance().getInventoryNumObject(all_quest_objects[i].key) < all_quest_objects[i].number)
            {
                b_quest_completed = false;
            }
        }

        if (b_quest_completed == true)
        {
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
            CheckQuest(id_cell);
        }
        else if (UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>())
        {
            // Items are missing: the character says so.
            MainActivity.getInstance().TypeTextMessage(Language.Get("quest_items", "Actions"), 0, UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>().id_character);
        }
    }

    /// <summary>
    /// Finishes an animal quest when any animal the player keeps in id_cell has the wanted type.
    /// Being in the destination cell is required.
    /// </summary>
    public void CheckConditionAnimal(int id_cell, int id_quest)
    {
        // lista de animais
        List<Animal> cell_animals = AnimalActivity.getInstance().getAnimals(id_cell);

        // licao de que nao fas falta comprobar a localizacion en cada mision, porque la comprobacion e propria de cada cell
        if (quests[id_cell][id_quest].id_cell_dest != MainActivity.getInstance().scenario_manager.current_cell)
        {
            return;
        }

        //comprobamos se algun dos animales e o corresponente
        for (int i = 0; i < cell_animals.Count; i++)
        {
            if (cell_animals[i].type == quests[id_cell][id_quest].animal_type)
            {
                AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                CheckQuest(id_cell);
                return;
            }
        }

        if (UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>())
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("quest_animal", "Actions"), 0, UnityEngine.GameObject.Find("/Scenario").transform.GetChild(1).GetComponent<LocationController>().id_character);
        }
    }
    
    /// <summary>
    /// Called when the player acts in a cell. It tries every GIVE and GET quest whose destination
    /// is here. It returns true if any of them was handled; a GET quest counts even when items are
    /// missing, because its own message was shown.
    /// </summary>
    public bool CheckGiveCondition()
    {
        bool b_condition = false;
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if the quest is give type and is in the same cell as the player
            if (accepted_quests[i].quest_type == Quest.Type.GIVE_OBJECT)
            {
                if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    bool b_enoughItems = true;
                    //check if the player has the necessary items
                    for (int j = 0; j < accepted_quests[i].pre_objects.Count; j++)
                    {
                        // Every pre_object must be held in the required number. A single shortfall
                        // blocks the hand-in.
                        if (ItemsActivity.getInstance().getInventoryNumObject(accepted_quests[i].pre_objects[j].key) < accepted_quests[i].pre_objects[j].number)
                        {
                            b_enoughItems = false;
                        }
                    }
                    if (b_enoughItems == true)
                    {
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                        CheckQuest(accepted_quests[i].id_cell_orig);
                        b_condition = true;
                    }
                }
            }
            else if (accepted_quests[i].quest_type == Quest.Type.GET_OBJECT)
            {
                if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    //aqui faise o check
                    CheckConditionGetObject(accepted_quests[i].id_cell_dest, accepted_quests[i].id_quest);
                    b_condition = true;
                }
            }
        }

        return b_condition;
    }

    /// <summary>
    /// Counts one built structure of this type, but only when it is built in the quest's
    /// destination cell. Reaching 0 only sets phase 2; the player still has to talk to the
    /// character to end the quest.
    /// </summary>
    public void CheckCondition(Params.Structure struct_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if the condition is equal to structure type and the id_cell are the same as in the quest
            if (accepted_quests[i].quest_type == Quest.Type.BUILD && accepted_quests[i].structure == struct_type && accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
            {
                //take the value of the actual condition_cnt and decrement
                int condition_cnt = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                condition_cnt--;
                //if the condition has reach the end, end the task
                if (condition_cnt <= 0)
                {
                    Debug.Log("Quest completada");
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                    condition_cnt = 0;
                }
                //save actual value
                AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }
    }

    /// <summary>
    /// Handles events keyed by a string, for OTHER quests only. "PLANT_MAGIC_SEED" counts down
    /// quest 4 of cell 27. "RADAR" finishes each radar quest once its item is held and radar_fase
    /// has reached the stage before it.
    /// </summary>
    public void CheckCondition(string key)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.OTHER)
            {
                if (key == "PLANT_MAGIC_SEED")
                {
                    if (accepted_quests[i].id_cell_orig == 27 && accepted_quests[i].id_quest == 4)
                    {
                        //take the value of the actual condition_cnt and decrement
                        int condition_cnt = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                        condition_cnt--;
                        //if the condition has reach the end, end the task
                        if (condition_cnt <= 0)
                        {
                            Debug.Log("Quest completada");
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            condition_cnt = 0;
                        }
                        //save actual value
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                    }
                }
                else if (key == "RADAR")
                {
                    if (accepted_quests[i].id_cell_orig == 37 && accepted_quests[i].id_quest == 1)
                    {
                        if (ItemsActivity.getInstance().getInventoryNumObject("RADAR1")>0)
                        {
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            CheckQuest(37);
                        }
                    }
                    else if (accepted_quests[i].id_cell_orig == 130 && accepted_quests[i].id_quest == 1)
                    {
                        // Radar 2 also needs radar_fase above 0, which is set when the cell 37
                        // radar quest ends.
                        if (ItemsActivity.getInstance().getInventoryNumObject("RADAR2") > 0 && int.Parse(AppPlayerPrefs.getValue("radar_fase", AppPlayerPrefs.PARAM_TYPE.INT))>0)
                        {
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            CheckQuest(130);
                        }
                    }
                    else if (accepted_quests[i].id_cell_orig == 87 && accepted_quests[i].id_quest == 9)
                    {
                        // Radar 3 needs radar_fase above 1, which is set when the cell 130 radar
                        // quest ends.
                        if (ItemsActivity.getInstance().getInventoryNumObject("RADAR3") > 0 && int.Parse(AppPlayerPrefs.getValue("radar_fase", AppPlayerPrefs.PARAM_TYPE.INT)) > 1)
                        {
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            CheckQuest(87);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Making the tool only marks matching quests ready. The closing dialogue waits for the next
    /// CheckQuest.
    /// </summary>
    public void CheckCondition(Params.Tool tool_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if the condition is equal to tool type
            if (accepted_quests[i].quest_type == Quest.Type.MAKE && accepted_quests[i].tool == tool_type)
            {
                AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }
    }

    /// <summary>
    /// Spawns the enemies of the first accepted kill quest whose destination is the current cell,
    /// one per remaining count. It returns true once it has handled a quest; enemies of any later
    /// matching quest are not spawned.
    /// </summary>
    public bool checkQuestEnemies()
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            //if we have a kill enemy quest in that cell
            if (accepted_quests[i].quest_type == Quest.Type.KILL_ENEMY && accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
            {
                //we create a loop, iterating as many times as how many enemies we have
                for (int j = 0; j < int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT)); j++)
                {
                    MapNavKit.MapNavNode node;
                    if (accepted_quests[i].id_cell_dest == 87)
                    {
                        // Fixed spawn nodes for this cell are picked by kill index j. The saved
                        // count must not be larger than the array, or the lookup throws. Cell 87
                        // takes up to 3.
                        int[] freeNodes = new int[] { 27, 28, 34 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 1)
                    {
                        int[] freeNodes = new int[] { 10, 32 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 27)
                    {
                        int[] freeNodes = new int[] { 21, 25, 43, 59 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 53)
                    {
                        int[] freeNodes = new int[] { 11 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 71)
                    {
                        int[] freeNodes = new int[] { 1, 35, 21 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 77)
                    {
                        int[] freeNodes = new int[] { 6, 43, 57 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 85)
                    {
                        int[] freeNodes = new int[] { 20, 21, 28, 29 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 97)
                    {
                        int[] freeNodes = new int[] { 4, 29, 31, 37 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 114)
                    {
                        int[] freeNodes = new int[] { 27, 29, 43 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 121)
                    {
                        int[] freeNodes = new int[] { 10, 25, 34 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else if (accepted_quests[i].id_cell_dest == 123)
                    {
                        int[] freeNodes = new int[] { 11, 43, 60 };
                        node = MainActivity.getInstance().scenario_manager.grid[freeNodes[j]];
                    }
                    else
                    {
                        // Cells without a fixed list use any valid node.
                        node = MainActivity.getInstance().scenario_manager.getValidNode();
                    }

                    // A missing node is retried up to 20 times. If all fail, that enemy is skipped
                    // and not spawned.
                    int maxTries = 20;
                    //we find a free node
                    while (node == null && maxTries > 0)
                    {
                        maxTries--;
                        node = MainActivity.getInstance().scenario_manager.getValidNode();
                    }

                    //if we find a valid node we will spawn an enemy in that node
                    if (node != null)
                    {
                        // The enemy is spawned 0.1 units above the node.
                        MainActivity.getInstance().scenario_manager.combat_manager.SpawnEnemy(accepted_quests[i].Enemy_type, node.position + new Vector3(0f, 0.1f, 0f), node.idx);
                    }
                }
                return true;
            }
        }
        return false;
    }

    //funciones para cargar y guardar las misiones activas
    public void LoadAcceptedQuest()
    {
        // The format is "cell-quest" entries joined by "|", as written by SaveAcceptedQuest. An
        // empty value splits into one empty entry, which the check below treats as "none saved".
        string[] sep_quest = AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING).Split('|');
        if (sep_quest[0] != string.Empty)
        {
            for (int i = 0; i < sep_quest.Length; i++)
            {
                int id_cell = int.Parse(sep_quest[i].Split('-')[0]);
                int id_quest = int.Parse(sep_quest[i].Split('-')[1]);
                // The saved pair is looked up again in quests, so the same Quest objects are
                // shared and Remove works by reference. A pair pointing past the current lists
                // throws.
                accepted_quests.Add(quests[id_cell][id_quest]);
            }
        }
    }
    /// <summary>
    /// Writes accepted_quests as "orig_cell-quest_index" joined by "|". For example, two quests
    /// become "19-3|87-0". An empty list writes an empty string.
    /// </summary>
    public void SaveAcceptedQuest()
    {
        string aux_quests = string.Empty;
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (i != 0)
                aux_quests += "|";

            aux_quests += accepted_quests[i].id_cell_orig.ToString() + "-" + accepted_quests[i].id_quest.ToString();
        }
        AppPlayerPrefs.recordValue("accepted_quest", aux_quests, AppPlayerPrefs.PARAM_TYPE.STRING);
    }
}
