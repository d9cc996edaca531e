using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player, on the root object /Character. It walks the markers ScenarioManager lays, plays the
/// timed tool actions, fights the targeted monster and keeps health, energy and the four needs in
/// step with their saved values in ItemsActivity.
/// </summary>
public class Character : MonoBehaviour {

	// Health and energy: a base plus this much for each level and each STAMINA point. Level 1 with
	// STAMINA 1 gives 120.
	const int BASE_PV = 100;
	const int PV_PER_POINT = 10;
	const int BASE_PE = 100;
	const int PE_PER_POINT = 10;
	// Energy spent by each tool action (dig, build, pickaxe, saw, till, plant).
	const int ACTION_ENERGY = 2;

	// Walking speed in world units per second (tiles are 2 apart), plus this much per AGILITY point.
	const float BASE_SPEED = 4f;
	const float SPEED_PER_AGILITY = 0.1f;

	// Seconds between attacks, less this much per AGILITY point, never under the minimum.
	const float ATTACK_WAIT_TIME = 1.5f;
	const float ATTACK_WAIT_PER_AGILITY = 0.05f;
	const float MIN_ATTACK_WAIT_TIME = 0.5f;
	// A hit is this base, plus per STRENGTH point and per level of the held tool; magic uses
	// INTELLIGENCE instead.
	const int BASE_DAMAGE = 20;
	const int DAMAGE_PER_STRENGTH = 3;
	const int DAMAGE_PER_TOOL_LEVEL = 10;
	const int MAGIC_DAMAGE = 30;
	const int DAMAGE_PER_INTELLIGENCE = 3;
	// Farther than this from the enemy, a fight without the bow ends (a diagonal tile is 2.83).
	const float MELEE_DISTANCE = 3f;
	// Health or energy taken by the monster skills Suction and Steal_soul.
	const int SKILL_DRAIN = 10;

	// Every NEEDS_TIME seconds each need falls by 1. Warmth falls below COLD_TEMPERATURE and comes
	// back above it. A need at 0 costs NEED_DAMAGE health at each step.
	const float NEEDS_TIME = 30f;
	const int COLD_TEMPERATURE = 10;
	const int NEED_DAMAGE = 5;
	// A need at or below its limit shows its icon (MainActivity hides them above these).
	const int NEED_LIMIT = 10;
	const int THIRST_LIMIT = 5;
	const int MAX_NEED = 100;
	// Warmth from a soup.
	const int WARM_VALUE = 50;

	// Poison takes POISON_DAMAGE health each second for POISON_TIME seconds.
	const float POISON_TIME = 5f;
	const int POISON_DAMAGE = 2;
	// Seconds a potion, feather or paint lasts.
	const float POTION_TIME = 120f;
	const int BANDAGE_PV = 30;
	const int MUSHROOM_PE = 30;
	// Seconds of a rest.
	const int SLEEP_TIME = 5;

	public enum action {
		FREE,
		PICKUP,
		CHOP,
		CUT,
		DIG,
		BUILD,
		CULTIVATE,
		PLANT,
		ATTACK,
		TELEPORTING
	}

	public action character_action;
	public Animation anim;
	public Transform dest_point;
	public bool b_action_locked;
	public bool combat_enabled;
	public bool b_luck;
	public bool b_love;
	public bool b_angel;

	public int current_PV;
	public int current_PE;
	public int MAX_PV;
	public int MAX_PE;
	public int current_HUNGRY;
	public int current_THIRST;
	public int current_COLD;
	public int current_TIREDNESS;
	public float current_speed;

	public GameObject character_GO;
	public GameObject transporter_glow;
	public GameObject fishing_cam;
	public GameObject lantern;
	public GameObject hungry_st;
	public GameObject thirsty_st;
	public GameObject cold_st;
	public GameObject tiredness_st;

	private ScenarioManager scenario_manager;
	private MonsterController combat_target;
	private Params.Tool current_tool;
	private float attack_wait_time;
	private float last_attack_time;
	private float next_needs_time;
	private bool b_battle;
	private bool b_sleeping;
	// End time of each timed state (POISON, ANGEL, LOVE, LUCK, BATTLE) while it lasts.
	private Dictionary<string, float> states_end = new Dictionary<string, float>();

	// The tile the character stands on.
	public int current_block_id
	{
		get { return scenario_manager.current_node; }
	}

	void Start ()
	{
		scenario_manager = MainActivity.getInstance().scenario_manager;
		transporter_glow.SetActive(false);
		fishing_cam.SetActive(false);
		lantern.SetActive(false);

		current_HUNGRY = ItemsActivity.getInstance().getStatusParam("HUNGRY");
		current_THIRST = ItemsActivity.getInstance().getStatusParam("THIRST");
		current_COLD = ItemsActivity.getInstance().getStatusParam("COLD");
		current_TIREDNESS = ItemsActivity.getInstance().getStatusParam("TIREDNESS");
		calculateMaxPV();
		calculateMaxPE();
		current_PV = ItemsActivity.getInstance().getStatusParam("PV");
		current_PE = ItemsActivity.getInstance().getStatusParam("PE");
		// PV reads 0 only before the first game or when the game was left dead: both start full.
		if (current_PV == 0)
		{
			cureCharacter(10000);
			updateEnergy(10000);
		}
		else
		{
			MainActivity.getInstance().Main_GUI.updateCharacterStatus();
		}
		UpdateCurrentSpeed();
		UpdateAttackWaitTime();
		UpdateSurvivalStates();
		next_needs_time = Time.time + NEEDS_TIME;
	}

	void Update ()
	{
		// A timed action lasts as long as its clip, named after it. Teleporting lasts while the
		// glow is on.
		if (character_action == action.TELEPORTING)
		{
			if (!transporter_glow.activeSelf)
				EndAction();
		}
		else if (character_action != action.FREE && !anim.IsPlaying(character_action.ToString()))
		{
			EndAction();
		}

		if (combat_enabled)
		{
			if (combat_target == null || combat_target.monster_action == MonsterController.action.DEATH)
			{
				EndCombat();
			}
			else if (character_action == action.FREE && Time.time - last_attack_time >= attack_wait_time)
			{
				if (current_tool != Params.Tool.BOW && Vector3.Distance(transform.position, combat_target.transform.position) > MELEE_DISTANCE)
				{
					EndCombat();
				}
				else
				{
					transform.LookAt(combat_target.transform);
					transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
					ChangeActionTo(action.ATTACK);
				}
			}
		}

		if (dest_point != null && !IsBlocked())
		{
			transform.LookAt(dest_point);
			transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
			if (!anim.IsPlaying("Run"))
				anim.CrossFade("Run");
			transform.position = Vector3.MoveTowards(transform.position, dest_point.position, Time.deltaTime * current_speed);
			if (transform.position == dest_point.position)
				ReachMarker();
		}

		if (Time.time >= next_needs_time)
		{
			next_needs_time = Time.time + NEEDS_TIME;
			DecreaseNeeds();
		}
	}

	/// <summary>
	/// NextNode takes the marker just reached. After the last one the walk ends here, and with one
	/// marker left toward the targeted monster the fight starts from this tile.
	/// </summary>
	void ReachMarker()
	{
		if (scenario_manager.markers.Count > 0)
			scenario_manager.NextNode();

		if (scenario_manager.markers.Count == 0)
		{
			if (dest_point != null)
				scenario_manager.stopCharacter();
		}
		else if (scenario_manager.markers.Count == 1 && scenario_manager.enemy_target != null && !combat_enabled)
		{
			PrepareCombat(scenario_manager.enemy_target);
		}
	}

	// ------------ ACTIONS ------------

	/// <summary>
	/// A timed action stops the walk and locks the taps until its clip ends, so ScenarioManager's
	/// wait for it cannot be cut short. The tool actions cost energy.
	/// </summary>
	public void ChangeActionTo(action a)
	{
		character_action = a;
		if (a == action.FREE)
			return;

		if (dest_point != null)
			scenario_manager.stopCharacter();
		if (a != action.ATTACK)
			b_action_locked = true;
		if (a != action.TELEPORTING)
			anim.CrossFade(a.ToString());
		if (a != action.PICKUP && a != action.ATTACK && a != action.TELEPORTING)
			updateEnergy(-ACTION_ENERGY);
	}

	void EndAction()
	{
		if (character_action == action.ATTACK)
			attackTarget();
		else
			b_action_locked = false;
		character_action = action.FREE;
		anim.CrossFade("Idle4");
	}

	public bool IsBlocked()
	{
		return character_action != action.FREE || b_sleeping;
	}

	/// <summary>
	/// Remembers the held tool: the bow shoots from afar, the magic staff casts, anything else hits
	/// at close range.
	/// </summary>
	public void updateTool()
	{
		current_tool = MainActivity.getInstance().Main_GUI.selected_tool;
	}

	// ------------ COMBAT ------------

	public void PrepareCombat(MonsterController enemy)
	{
		combat_target = enemy;
		combat_enabled = true;
		// Clears the path too, whose last marker is the monster's own tile.
		scenario_manager.stopCharacter();
		transform.LookAt(enemy.transform);
		transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
	}

	public void EndCombat()
	{
		combat_enabled = false;
		combat_target = null;
		if (character_action == action.ATTACK)
		{
			character_action = action.FREE;
			anim.CrossFade("Idle4");
		}
	}

	/// <summary>
	/// The hit lands when the attack clip ends. Each arrow shot spends an ARROW; without arrows the
	/// bow is put away.
	/// </summary>
	void attackTarget()
	{
		last_attack_time = Time.time;
		if (combat_target == null || combat_target.monster_action == MonsterController.action.DEATH)
			return;

		if (current_tool == Params.Tool.MAGIC_STAFF)
		{
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.magic_spell, 0f, false, 0.3f);
			combat_target.magicHitMonster(MAGIC_DAMAGE + DAMAGE_PER_INTELLIGENCE * ItemsActivity.getInstance().getStatusParam("INTELLIGENCE"));
			return;
		}

		int damage = BASE_DAMAGE + DAMAGE_PER_STRENGTH * ItemsActivity.getInstance().getStatusParam("STRENGTH");
		damage += DAMAGE_PER_TOOL_LEVEL * int.Parse(AppPlayerPrefs.getValue(current_tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
		if (b_battle)
			damage *= 2;

		if (current_tool == Params.Tool.BOW)
		{
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.arrow_throw, 0f, false, 0.3f);
			if (ItemsActivity.getInstance().removeInventoryNumObject("ARROW", 1, true) == 0)
				MainActivity.getInstance().Main_GUI.selectTool(Params.Tool.EMPTY);
		}
		else
		{
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.attack, 0f, false, 0.3f);
		}
		combat_target.hitMonster(damage);
	}

	public void UpdateAttackWaitTime()
	{
		attack_wait_time = Mathf.Clamp(ATTACK_WAIT_TIME - ATTACK_WAIT_PER_AGILITY * ItemsActivity.getInstance().getStatusParam("AGILITY"), MIN_ATTACK_WAIT_TIME, ATTACK_WAIT_TIME);
	}

	public void UpdateCurrentSpeed()
	{
		current_speed = BASE_SPEED + SPEED_PER_AGILITY * ItemsActivity.getInstance().getStatusParam("AGILITY");
	}

	/// <summary>
	/// A monster's hit. The key names an element (damage only) or a skill: Poison poisons,
	/// Suction takes health, Steal_soul takes energy, Confussion and Intimidate delay the next
	/// attack.
	/// </summary>
	public void hitCharacter(int damage, string key = "")
	{
		if (current_PV == 0)
			return;

		if (key == "Poison")
			PoisonCharacter();
		else if (key == "Suction")
			damage += SKILL_DRAIN;
		else if (key == "Steal_soul")
			updateEnergy(-SKILL_DRAIN);
		else if (key == "Confussion" || key == "Intimidate")
			last_attack_time = Time.time + attack_wait_time;

		if (damage > 0)
		{
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.hit1, 0f, false, 0.3f);
			losePV(damage);
		}
	}

	// ------------ HEALTH AND ENERGY ------------

	public void calculateMaxPV()
	{
		MAX_PV = BASE_PV + PV_PER_POINT * (ItemsActivity.getInstance().getStatusParam("LEVEL") + ItemsActivity.getInstance().getStatusParam("STAMINA"));
	}

	public void calculateMaxPE()
	{
		MAX_PE = BASE_PE + PE_PER_POINT * (ItemsActivity.getInstance().getStatusParam("LEVEL") + ItemsActivity.getInstance().getStatusParam("STAMINA"));
	}

	// Adds health up to MAX_PV; 10000 fills it.
	public void cureCharacter(int amount)
	{
		current_PV = Mathf.Clamp(current_PV + amount, 0, MAX_PV);
		ItemsActivity.getInstance().setStatusParam("PV", current_PV);
		MainActivity.getInstance().Main_GUI.updateCharacterStatus();
	}

	// Adds energy up to MAX_PE (a negative amount spends it); 10000 fills it.
	public void updateEnergy(int amount)
	{
		current_PE = Mathf.Clamp(current_PE + amount, 0, MAX_PE);
		ItemsActivity.getInstance().setStatusParam("PE", current_PE);
		MainActivity.getInstance().Main_GUI.updateCharacterStatus();
	}

	/// <summary>
	/// At 0 health the fight and the walk end, the poison stops and the death screen opens; its
	/// respawn fills health and energy and teleports to the spaceship (Teleport with b_death).
	/// </summary>
	void losePV(int damage)
	{
		if (current_PV == 0)
			return;

		cureCharacter(-damage);
		if (current_PV == 0)
		{
			scenario_manager.enemy_target = null;
			EndCombat();
			scenario_manager.stopCharacter();
			curePoison();
			MainActivity.getInstance().Die_GUI.show();
		}
	}

	// ------------ NEEDS ------------

	/// <summary>
	/// Each icon is shown while its need is at or below its limit: 5 for thirst, 10 for the others.
	/// </summary>
	public void UpdateSurvivalStates()
	{
		hungry_st.SetActive(current_HUNGRY <= NEED_LIMIT);
		thirsty_st.SetActive(current_THIRST <= THIRST_LIMIT);
		cold_st.SetActive(current_COLD <= NEED_LIMIT);
		tiredness_st.SetActive(current_TIREDNESS <= NEED_LIMIT);
	}

	void DecreaseNeeds()
	{
		current_HUNGRY = setNeed("HUNGRY", current_HUNGRY - 1);
		current_THIRST = setNeed("THIRST", current_THIRST - 1);
		current_TIREDNESS = setNeed("TIREDNESS", current_TIREDNESS - 1);
		if (MainActivity.getInstance().temperature < COLD_TEMPERATURE)
			current_COLD = setNeed("COLD", current_COLD - 1);
		else
			current_COLD = setNeed("COLD", current_COLD + 1);
		UpdateSurvivalStates();

		if (current_HUNGRY == 0 || current_THIRST == 0 || current_COLD == 0 || current_TIREDNESS == 0)
			losePV(NEED_DAMAGE);
	}

	// Saves a need kept in 0..100 and returns it.
	int setNeed(string key, int value)
	{
		value = Mathf.Clamp(value, 0, MAX_NEED);
		ItemsActivity.getInstance().setStatusParam(key, value);
		return value;
	}

	public void eatSomething(int health, int food)
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.eat, 0f, false, 0.3f);
		cureCharacter(health);
		current_HUNGRY = setNeed("HUNGRY", current_HUNGRY + food);
		UpdateSurvivalStates();
	}

	/// <summary>
	/// b_source is water taken from the world (well, cactus), which plays its own sound; b_sound
	/// plays the drink sound otherwise.
	/// </summary>
	public void drinkSomething(int health, int thirst, bool b_source, bool b_sound)
	{
		if (b_sound && !b_source)
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.drink, 0f, false, 0.3f);
		cureCharacter(health);
		current_THIRST = setNeed("THIRST", current_THIRST + thirst);
		UpdateSurvivalStates();
	}

	public void warm()
	{
		current_COLD = setNeed("COLD", current_COLD + WARM_VALUE);
		UpdateSurvivalStates();
	}

	/// <summary>
	/// A rest of SLEEP_TIME seconds with the tools and menus put away and a countdown. It restores
	/// tiredness, and with b_full health and energy too.
	/// </summary>
	public void sleep(bool b_full)
	{
		StartCoroutine(SleepWait(b_full));
	}

	IEnumerator SleepWait(bool b_full)
	{
		b_sleeping = true;
		b_action_locked = true;
		scenario_manager.stopCharacter();
		MainActivity.getInstance().Main_GUI.hideLockOptions();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.sleep, 0f, false, 0.3f);
		for (int i = SLEEP_TIME; i > 0; i--)
		{
			MainActivity.getInstance().Main_GUI.action_time_count.text = Params.getTime(i);
			yield return new WaitForSeconds(1f);
		}
		current_TIREDNESS = setNeed("TIREDNESS", MAX_NEED);
		UpdateSurvivalStates();
		if (b_full)
		{
			cureCharacter(10000);
			updateEnergy(10000);
		}
		MainActivity.getInstance().Main_GUI.showLockOptions();
		b_action_locked = false;
		b_sleeping = false;
	}

	// ------------ ITEMS AND STATES ------------

	public void PoisonCharacter()
	{
		startState("POISON", POISON_TIME);
	}

	void curePoison()
	{
		if (states_end.ContainsKey("POISON"))
			states_end["POISON"] = 0f;
	}

	/// <summary>
	/// The item's effect only; DescriptionGUI removes the unit afterwards.
	/// </summary>
	public void useItem(string key)
	{
		if (key == "HEALTH_POTION")
		{
			cureCharacter(10000);
		}
		else if (key == "ENERGY_POTION")
		{
			updateEnergy(10000);
		}
		else if (key == "ADVENTURE_POTION")
		{
			current_HUNGRY = setNeed("HUNGRY", MAX_NEED);
			current_THIRST = setNeed("THIRST", MAX_NEED);
			current_COLD = setNeed("COLD", MAX_NEED);
			current_TIREDNESS = setNeed("TIREDNESS", MAX_NEED);
			UpdateSurvivalStates();
		}
		else if (key == "LEVEL_POTION")
		{
			// The experience of one whole level.
			Params.increaseExpPercent(1f);
		}
		else if (key == "ANGEL_POTION")
		{
			startState("ANGEL", POTION_TIME);
		}
		else if (key == "LOVE_POTION")
		{
			startState("LOVE", POTION_TIME);
		}
		else if (key == "LUCK_POTION")
		{
			startState("LUCK", POTION_TIME);
		}
		else if (key == "BATTLE_FEATHER" || key == "PAINT")
		{
			startState("BATTLE", POTION_TIME);
		}
		else if (key == "LEAFS_POTION")
		{
			scenario_manager.GrownVegetation();
		}
		else if (key == "MAGIC_SEED")
		{
			scenario_manager.GrownOneVegetation();
			QuestActivity.getInstance().CheckCondition("PLANT_MAGIC_SEED");
		}
		else if (key == "BANDAGE")
		{
			cureCharacter(BANDAGE_PV);
			curePoison();
		}
		else if (key == "SALVIA")
		{
			curePoison();
		}
		else if (key == "MUSHROOM_BLUE")
		{
			updateEnergy(MUSHROOM_PE);
		}
	}

	/// <summary>
	/// Starts a timed state, or makes one that is running last the full time again.
	/// </summary>
	void startState(string key, float time)
	{
		bool b_running = states_end.ContainsKey(key);
		states_end[key] = Time.time + time;
		if (!b_running)
			StartCoroutine(StateWait(key));
	}

	IEnumerator StateWait(string key)
	{
		setState(key, true);
		while (Time.time < states_end[key])
		{
			yield return new WaitForSeconds(1f);
			// Poison takes health every second until it ends or is cured (end time 0).
			if (key == "POISON" && states_end[key] > 0f)
				losePV(POISON_DAMAGE);
		}
		states_end.Remove(key);
		setState(key, false);
	}

	// The state's flag and its icon in the HUD.
	void setState(string key, bool b)
	{
		if (key == "ANGEL")
			b_angel = b;
		else if (key == "LOVE")
			b_love = b;
		else if (key == "LUCK")
			b_luck = b;
		else if (key == "BATTLE")
			b_battle = b;

		if (b)
			MainActivity.getInstance().Main_GUI.ShowAlterateState(key);
		else
			MainActivity.getInstance().Main_GUI.HideAlterateState(key);
	}
}
