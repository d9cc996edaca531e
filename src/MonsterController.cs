/*
 * Runs one enemy as a per-frame state machine over the action enum. Update reads monster_action
 * and the time since ini_action_time to choose between waiting, walking block to block, attacking,
 * using a skill, reacting to a hit or dying. ChangeActionTo is the one switch between states and
 * starts their animations and coroutines. defineMonster must run before combat to build the
 * level-scaled stats from MonsterActivity data. Attacks and skills wait on the shared
 * combat_manager.locked_action flag, hold it while acting and release it a second later. Damage
 * comes in through hitMonster and magicHitMonster, and zero HP leads to Destruct, which grants
 * drops, records and experience and then destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterController : MonoBehaviour {

	/// <summary>
	/// Replaced in defineMonster by a value derived from the monster's speed; the Inspector value
	/// only holds until then.
	/// </summary>
	public float waiting_time = 5;
	/// <summary>
	/// Start time of the current action. Update measures both the waiting window and the 80% attack
	/// and skill timers from it.
	/// </summary>
	public float ini_action_time;
	/// <summary>
	/// Fraction of the waiting time that has passed, clamped to 0..1 each frame.
	/// </summary>
	public float waiting_p;
	/// <summary>
	/// Kept apart from ini_action_time so that a hit reaction does not restart the waiting window.
	/// </summary>
	private float ini_hit_time;
	/// <summary>
	/// current_hp / MAX_HP. It sets the life bar width (health_p*110) and triggers death when it is
	/// exactly 0.
	/// </summary>
	public float health_p = 1;
	public float energy_p = 1;
	public Animation anim;
	public Collider collider;

	public enum action {
		WAITING,
		MOVE,
		ATTACK,
		HIT,
		SKILL,
		DEATH
	}
	public float move_speed = 2;
	
	public int MAX_HP = 100;
	public int MAX_EP = 100;
	/// <summary>
	/// This and the two defence values are overwritten in defineMonster with base plus level times
	/// increment.
	/// </summary>
	private int ATTACK_DAMAGE = 10;
	private int PHYSIC_DEF_VALUE = 10;
	private int MAGIC_DEF_VALUE = 10;
	private int DEFENSE_TIME = 8;
	public int DROP_ELEMENT_PROBABILITY = 2;
	public int DROP_ELEMENT_QUANTITY = 1;
	public int experience = 5;

	public CombatManager combat_manager;

	public AudioClip attack_sound;

	public int current_hp;
	public int current_ep;
	public EnemyDataController monster_data_controller;
	public Vector2 data_offset = new Vector2(-75, 0);
	public Vector3 particles_offset = new Vector3(0, 0, 0);

	/// <summary>
	/// Filled by defineEnemySkills, which appends and never clears. It must not be empty when a
	/// SKILL is chosen, because WaitForAttackSkill indexes it at random.
	/// </summary>
	public List<int> available_skills = new List<int>();

	/// <summary>
	/// Gives physical hits from any tool other than the bow a 1-in-5 chance of doing no damage.
	/// </summary>
	private bool is_flying;

	public float player_scale = 1;

	//Height offset that says in which height the monster will attack the player
	public float player_height_offset = 0;

	//Says id the monster has detected the character to be ready to attack it.
	private bool b_combat;

	public ScenarioManager scenario_manager;
	public int current_block_id;
	/// <summary>
	/// -1 means no destination. ChangeActionTo resets it on every call, so any state change drops
	/// the current walking target.
	/// </summary>
	private int dest_block_id = -1;
	public float attack_min_distance = 2.5f;

	/// <summary>
	/// Status UI instance parented to combat_GUI, not to the monster. It is created lazily and
	/// removed when the player leaves range, on death and in OnDestroy.
	/// </summary>
	private GameObject enemy_status;
	public CombatGUI combat_GUI;

	public int level = 1;

	public Params.Tool critical_tool;

	public string[] key_drop_items;

	/// <summary>
	/// For models that face backwards: they turn to the negated direction everywhere they rotate.
	/// </summary>
	private bool b_need_rotation_correction;

	//Monoster's texture changes depending of the level
	public Texture[] level_textures;
	public Material mat;

	/// <summary>
	/// b_courage raises melee damage by 1.2x, b_shell raises physical defence by 1.5x, and
	/// b_speed_up halves the waiting window. Each is set for Params.COURAGE_TIME by its state
	/// coroutine.
	/// </summary>
	public bool b_courage;
	public bool b_shell;
	public bool b_speed_up;
	public bool b_boss;
	
	public MonsterController.action monster_action;
	public Monster.type monster_type;

	/// <summary>
	/// True while a WaitForAttackSkill is pending or acting. It blocks a second one, and Update
	/// does not end ATTACK or SKILL while it is set.
	/// </summary>
	private bool b_action_waiting;

	
	/// <summary>
	/// Single effect slot shared by all self skills. skillParticles ignores new requests while it
	/// is occupied.
	/// </summary>
	private GameObject skill_particles;

	void Awake () {
		combat_manager = GameObject.Find("/Main").GetComponent<CombatManager>();

		if (anim == null) {
			anim = GetComponent<Animation>();
		}
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Each stat is base + level * increment; for example, HP 50 with i_HP 10 at level 3 gives
	/// MAX_HP 80. HP and EP are refilled to full.
	/// </summary>
	public void defineMonster(int _level = 1) {
		level = _level;

		is_flying = MonsterActivity.getInstance().isFlying(monster_type);

		ChangeActionTo(action.WAITING);
		defineEnemySkills();

		MAX_HP = MonsterActivity.getInstance().getMonster(monster_type).HP+(level*MonsterActivity.getInstance().getMonster(monster_type).i_HP);
		MAX_EP = MonsterActivity.getInstance().getMonster(monster_type).EP+(level*MonsterActivity.getInstance().getMonster(monster_type).i_EP);
		current_hp = MAX_HP;
		current_ep = MAX_EP;
		health_p = (float)current_hp / (float)MAX_HP;
		energy_p = (float)current_ep / (float)MAX_EP;
		ATTACK_DAMAGE = MonsterActivity.getInstance().getMonster(monster_type).attack+(level*MonsterActivity.getInstance().getMonster(monster_type).i_attack);
		PHYSIC_DEF_VALUE = MonsterActivity.getInstance().getMonster(monster_type).physic_def+(level*MonsterActivity.getInstance().getMonster(monster_type).i_physic_def);
		MAGIC_DEF_VALUE = MonsterActivity.getInstance().getMonster(monster_type).magic_def+(level*MonsterActivity.getInstance().getMonster(monster_type).i_magic_def);

		// Linear in speed from MAX_WAITING_TIME at speed 0 down to MIN_WAITING_TIME at
		// Params.MAX_SPEED. A speed ratio of 0.25 gives MIN + 0.75*(MAX-MIN). There is no clamp,
		// so speed above MAX_SPEED goes below the minimum.
		waiting_time = Params.MIN_WAITING_TIME + (Params.MAX_WAITING_TIME-Params.MIN_WAITING_TIME) * (1f-((float)(MonsterActivity.getInstance().getMonster(monster_type).speed+(level*MonsterActivity.getInstance().getMonster(monster_type).i_speed))/(float)Params.MAX_SPEED));

		if (monster_type == Monster.type.BOSS1 || monster_type == Monster.type.BOSS2 || monster_type == Monster.type.BOSS3 || monster_type == Monster.type.BOSS4 || monster_type == Monster.type.KANGE) {
			b_boss = true;
		} else {
			b_boss = false;
		}
		
		// Only ever set to true here, never reset to false.
		if (monster_type == Monster.type.WOOD_SOUL || monster_type == Monster.type.BLACK_SOUL || monster_type == Monster.type.BONE_SOUL || monster_type == Monster.type.RATON || monster_type == Monster.type.AMPH_EYE || (b_boss && monster_type != Monster.type.KANGE)) {
			b_need_rotation_correction = true;
		}

		//Scale monster
		float scale_percentage = ((float)level/3f - 1f) / 10f;
		// (level/3 - 1)/10 clamped to 0..1, and half of it is added to the scale. Level 3 or lower
		// gives 1x, level 9 gives 0.2 and so 1.1x, and level 33 and up gives 1.5x. It multiplies
		// the current localScale, so repeated calls compound.
		scale_percentage = Mathf.Clamp(scale_percentage, 0f, 1f);
		transform.localScale = transform.localScale * (1f + (scale_percentage*0.5f));

		//Set texture:
		if (level < 15) {
			// Level below 15 uses texture 0, 15 to 24 uses texture 1, and 25 and up uses texture 2
			// when it exists, else texture 1. With fewer than two textures the material is left
			// unchanged.
			if (level_textures.Length > 1) {
				mat.mainTexture = level_textures[0];
			}
		}
		
		if (level >= 15 && level < 25) {
			if (level_textures.Length > 1) {
				mat.mainTexture = level_textures[1];
			}
		} else if (level >= 25) {
			if (level_textures.Length > 2) {
				mat.mainTexture = level_textures[2];
			} else if (level_textures.Length > 1) {
				mat.mainTexture = level_textures[1];
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		//Correct monster height
		transform.position = new Vector3(transform.position.x, scenario_manager.nodes[current_block_id].transform.position.y + 0.1f, transform.position.z);

		waiting_p = (Time.time - ini_action_time)/waiting_time;
		waiting_p = Mathf.Clamp(waiting_p, 0, 1);

		// During the window only b_combat is updated. After it, a combat-ready monster in range
		// rolls 0..10: 0-6 attacks (7 in 11) and 7-9 uses a skill (3 in 11). A roll of 10 does
		// nothing, so it rolls again next frame. Not combat-ready means MOVE.
		if (monster_action == action.WAITING) {
			bool is_inside_time = false;
			if (b_speed_up) {
				if (Time.time - ini_action_time < (waiting_time/2)) {
					is_inside_time = true;
				}
			} else {
				if (Time.time - ini_action_time < waiting_time) {
					is_inside_time = true;
				}
			}

			if (is_inside_time) {
				if (Vector3.Distance(transform.position, scenario_manager.character.transform.position) < attack_min_distance) {
					// No combat while the start menu is up, or when the character is an angel,
					// unless the monster is a boss.
					if (MainActivity.getInstance().b_ini_menu || (scenario_manager.character.b_angel && !b_boss)) {
						b_combat = false;
					} else {
						b_combat = true;
					}
				} else {
					b_combat = false;
					if (enemy_status != null) {
						Destroy(enemy_status);
					}
				}
			} else {
				//Check for close player
				if (b_combat) {
					if (Vector3.Distance(transform.position, scenario_manager.character.transform.position) < attack_min_distance) {
						int rand_action = Random.Range(0,11);
						if (rand_action < 7) {
							ChangeActionTo(action.ATTACK);
						} else if (rand_action < 10) {
							ChangeActionTo(action.SKILL);
						}
					}
				} else {
					ChangeActionTo(action.MOVE);
				}
			}
		} else if (monster_action == action.ATTACK) {
			// Flattened to the ground plane so the monster only turns about its vertical axis.
			Vector3 dest_mov = scenario_manager.character.transform.position - transform.position;
			dest_mov = new Vector3(dest_mov.x, 0f, dest_mov.z);

			if (dest_mov.magnitude > 0.1f) {
				Quaternion rot_ini = transform.localRotation;
				transform.forward = dest_mov;
				if (b_need_rotation_correction) {
					transform.forward = -dest_mov;
				}
				// Sets forward instantly, then lerps from the previous rotation with t =
				// deltaTime*10 (about 0.17 at 60 fps), so the turn is smoothed over several
				// frames.
				transform.localRotation = Quaternion.Lerp(rot_ini, transform.localRotation, Time.deltaTime*10f);
			}
			// While waiting for the combat lock, the monster stays in ATTACK and keeps facing the
			// character.
			if (b_action_waiting) {
				return;
			}
			// Ends at 80% of the Attack clip, counted from the moment WaitForAttackSkill took the
			// lock.
			if (Time.time - ini_action_time < anim["Attack"].length*0.8f) {
				return;
			} else {
				ChangeActionTo(action.WAITING);
			}
		} else if (monster_action == action.SKILL) {
			Vector3 dest_mov = scenario_manager.character.transform.position - transform.position;
			dest_mov = new Vector3(dest_mov.x, 0f, dest_mov.z);
			
			if (dest_mov != Vector3.zero) {
				Quaternion rot_ini = transform.localRotation;
				transform.forward = dest_mov;
				if (b_need_rotation_correction) {
					transform.forward = -dest_mov;
				}
				transform.localRotation = Quaternion.Lerp(rot_ini, transform.localRotation, Time.deltaTime*10f);
			}

			if (b_action_waiting) {
				return;
			}

			if (Time.time - ini_action_time < anim["Hability"].length*0.8f) {
				return;
			} else {
				ChangeActionTo(action.WAITING);
			}
		} else if (monster_action == action.HIT) {
			// BOSS3 and BOSS4 never stay in HIT, because ChangeActionTo sends them straight back
			// to WAITING.
			if (Time.time - ini_hit_time < anim["Hit"].length*0.8f) {
				return;
			} else {
				ChangeActionTo(action.WAITING);
			}
		} else if (monster_action == action.MOVE) {
			//If it's not following a block, calculate next block.
			if (dest_block_id == -1) {
				if (enemy_status != null) {
					Destroy(enemy_status);
				}
				// Returns -1 when no free neighbouring block exists; the monster then returns to
				// WAITING below.
				dest_block_id = scenario_manager.EnemyCheckForFreeBlock(current_block_id);
				if (dest_block_id != -1) {
					anim.CrossFade("Walk");
				}
			}

			if (dest_block_id != -1) {
				//Look to destiny block
				Vector3 dest_mov = scenario_manager.nodes[dest_block_id].transform.position - transform.position;
				dest_mov = new Vector3(dest_mov.x, 0f, dest_mov.z);

				//Check if next block is not occupied by another monster.
				RaycastHit hit;
                // Cast from half a unit up along the current facing, before this frame's turn, for
                // 1.5 units. Hitting a collider whose parent carries a MonsterController stops the
                // move.
                Ray ray = new Ray(transform.position+new Vector3(0f, 0.5f, 0f), transform.forward);

                Debug.DrawRay(transform.position+new Vector3(0f, 0.5f, 0f), transform.forward*1.5f, Color.green);

                if (Physics.Raycast(ray, out hit, 1.5f)) {
                    if (hit.collider.transform.parent != null && hit.collider.transform.parent.GetComponent<MonsterController>()) {
                    	ChangeActionTo(MonsterController.action.WAITING);
                    	return;
                    }
                }

				//Move to block
				if (dest_mov != Vector3.zero) {
					Quaternion rot_ini = transform.localRotation;
					transform.forward = dest_mov;
					if (b_need_rotation_correction) {
						transform.forward = -dest_mov;
					}
					transform.localRotation = Quaternion.Lerp(rot_ini, transform.localRotation, Time.deltaTime*10f);
					// The target is the full remaining flat offset, and MoveTowards lands exactly
					// on it once the remaining distance is below deltaTime*move_speed. The next
					// frame then sees a zero vector and counts the node as reached.
					transform.position = Vector3.MoveTowards(transform.position, transform.position + dest_mov, Time.deltaTime*move_speed);
				} else {
					//Monster has reached the node
					current_block_id = dest_block_id;
					dest_block_id = -1;
					ChangeActionTo(action.WAITING);
				}
			} else {
				ChangeActionTo(action.WAITING);
			}
		}
	}

	/// <summary>
	/// DEATH is terminal: every later request is ignored.
	/// </summary>
	public void ChangeActionTo(action Action) {
		if (monster_action == action.DEATH) {
			return;
		}
		dest_block_id = -1;

		if (Action == action.WAITING) {
			// Coming back from HIT, the old start time is kept, so the wait resumes instead of
			// starting over.
			if (monster_action != action.HIT) {
				ini_action_time = Time.time;
			}
		}
		
		monster_action = Action;
		if (monster_action == action.WAITING) {
			anim.CrossFade("Idle");
		} else if (monster_action == action.ATTACK) {
			// The Attack animation starts only once WaitForAttackSkill gets the lock, not here.
			StartCoroutine(WaitForAttackSkill(true));
		} else if (monster_action == action.SKILL) {
			StartCoroutine(WaitForAttackSkill(false));
		} else if (monster_action == action.HIT) {
			if (enemy_status == null) {
				showEnemyStatus();
			}
			ini_hit_time = Time.time;
			if (monster_type != Monster.type.BOSS3 && monster_type != Monster.type.BOSS4) {
				anim.CrossFade("Hit");
			} else {
				ChangeActionTo(action.WAITING);
			}
		} else if (monster_action == action.MOVE) {
			ini_action_time = Time.time;
			collider.enabled = false;
			collider.enabled = true;
		} else if (monster_action == action.DEATH) {
			if (enemy_status != null) {
				Destroy(enemy_status);
			}
			anim.CrossFade("Die");
			StartCoroutine(Destruct());
		}
	}
	
	/// <summary>
	/// A call made while another is pending does nothing. After acting it holds locked_action for
	/// one second.
	/// </summary>
	IEnumerator WaitForAttackSkill(bool b_attack = true) {
		if (!b_action_waiting) {
			b_action_waiting = true;
			while(combat_manager.locked_action){
				yield return new WaitForEndOfFrame();
			}
			// A monster that died while waiting does not act, but it still waits the second and
			// clears the flags.
			if (monster_action != action.DEATH) {
				// Restarts the action timer so that Update's 80% check runs from the real start
				// and not from the request.
				ini_action_time = Time.time;
		
				combat_manager.locked_action = true;
				if (attack_sound != null) {
					// Random.Range with int arguments excludes the maximum, so this is 0 or 1.
					if (Random.Range(0,2) == 0) { //Only play sound in 50% of the occasions
						SoundManagerActivity.getInstance().PlaySound(attack_sound, 0f, false, 0.3f);
					}
				}
				if (b_attack) {
					// Set again because the state may have changed (a hit, say) while waiting for the
					// lock.
					monster_action = action.ATTACK;
					anim.CrossFade("Attack");
					
					if (enemy_status == null) {
						showEnemyStatus();
					}
					// Soul types get an extra EndAttack that forces them back to waiting about two
					// Attack clips later.
					if (monster_type == Monster.type.BLACK_SOUL || monster_type == Monster.type.WOOD_SOUL || monster_type == Monster.type.BONE_SOUL) {
						StartCoroutine(EndAttack());
					}
					StartCoroutine( HitCoroutine() );
				} else { //Do skill
					//Check if it has enough energy, otherwise do an attack.
					if (enemy_status == null) {
						showEnemyStatus();
					}

					// Picks a skill uniformly from available_skills; duplicates raise that skill's
					// chance.
					int skill_id = available_skills[Random.Range(0, available_skills.Count)];
					if (current_ep >= SkillActivity.getInstance().skills[skill_id].energy_pt) {
						monster_action = action.SKILL;
						useSkill(skill_id);
						anim.CrossFade("Hability");
						if (monster_type == Monster.type.BLACK_SOUL || monster_type == Monster.type.WOOD_SOUL || monster_type == Monster.type.BONE_SOUL) {
							StartCoroutine(EndAttack());
						}
					} else {
						// Not enough energy: falls back to a plain attack. The turn's lock is
						// handed to the new WaitForAttackSkill, which attacks at once.
						combat_manager.locked_action = false;
						b_action_waiting = false;
						ChangeActionTo(action.ATTACK);
						yield break;
					}
				}
			}
			// The lock is released after one second regardless of animation length.
			yield return new WaitForSeconds(1f);
			combat_manager.locked_action = false;
			b_action_waiting = false;
		}
	}

	private void showEnemyStatus() {
		//Create new status
		if (enemy_status == null && transform.parent.name != "Templates") {
			enemy_status = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("EnemyStatus"));
			enemy_status.transform.SetParent(combat_GUI.transform);
			enemy_status.GetComponent<EnemyStatusController>().enemy_controller = this;
			enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2(health_p*110f, 5f);
			enemy_status.GetComponent<EnemyStatusController>().level.text = level.ToString();
		}
	}

	public void WaitForCharacter() {
		b_combat = true;
		ChangeActionTo(action.WAITING);
	}	

	/// <summary>
	/// Order matters: the critical tool doubles first, then defence is subtracted, then the flying
	/// roll applies. For example, 30 doubled to 60, minus 15 with shell (10*1.5) gives 45. Before
	/// the flying roll the result is at least 1, so weak hits still deal 1.
	/// </summary>
	public void hitMonster(int damage) {
		//Check critic
		if (critical_tool != Params.Tool.EMPTY) {
			if (MainActivity.getInstance().Main_GUI.selected_tool == critical_tool) {
				damage *= 2;
			}
		}

		//Depending on physic_def, make less damage.
		if (b_shell) {
			damage = Mathf.Clamp(damage - (int)((float)PHYSIC_DEF_VALUE*1.50f), 1, 10000);
		} else {
			damage = Mathf.Clamp(damage - PHYSIC_DEF_VALUE, 1, 10000);
		}
		//Check flying monster has more difficult to reach
		if (is_flying && MainActivity.getInstance().Main_GUI.selected_tool != Params.Tool.BOW) {
			if (Random.Range(0, 5) == 0) { //Only flying monsters has this probability of not take damage from swords.
				damage = 0;
			}
		}
		current_hp = current_hp - damage;
		current_hp = Mathf.Clamp(current_hp, 0, MAX_HP);
		
		health_p = (float)current_hp / (float)MAX_HP;

		if (enemy_status == null) {
			showEnemyStatus();
		}
		if (enemy_status != null) {
			enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2(health_p*110f, 5f);
			enemy_status.GetComponent<EnemyStatusController>().Damage(damage);
		}
		// HIT is entered only if Idle is playing, so hits during attack or skill animations do not
		// interrupt them.
		if (health_p == 0f) {
			ChangeActionTo(action.DEATH);
		} else {
			if (damage != 0) {
				if (anim.IsPlaying("Idle")) {
					ChangeActionTo(action.HIT);	
				}
			}
		}
	}

	/// <summary>
	/// Unlike physical hits the floor is 0, so magic defence can cancel a hit fully. Damage is
	/// shown through monster_data_controller and the status life bar is not updated.
	/// </summary>
	public void magicHitMonster(int damage) {
		//Depending on magic_def, make less damage.
		damage = Mathf.Clamp(damage - MAGIC_DEF_VALUE, 0, 10000);
		current_hp = current_hp - damage;
		current_hp = Mathf.Clamp(current_hp, 0, MAX_HP);
		
		health_p = (float)current_hp / (float)MAX_HP;

		monster_data_controller.showDamage(damage);
		if (health_p == 0f) {
			ChangeActionTo(action.DEATH);
		} else {
			if (damage != 0) {
				if (anim.IsPlaying("Idle")) {
					ChangeActionTo(action.HIT);	
				}
			}
		}
	}

	/// <summary>
	/// Energy is spent at once; the effect lands after half of the Hability clip in ParticleSkill.
	/// </summary>
	public void useSkill(int skill_id) {
		useEnergy(SkillActivity.getInstance().skills[skill_id].energy_pt);
		string skill_key = SkillActivity.getInstance().skills[skill_id].key;
		StartCoroutine(ParticleSkill(skill_id, skill_key));
	}

	/// <summary>
	/// Self skills dispatch on the key, and Cure heals MAX_HP/4 with integer division (150 gives
	/// 37). Elemental keys deal double ATTACK_DAMAGE to the character; other keys pass 0 damage
	/// together with the key.
	/// </summary>
	IEnumerator ParticleSkill(int skill_id, string skill_key) {
		yield return new WaitForSeconds(anim["Hability"].length/2f);
		string key = SkillActivity.getInstance().skills[skill_id].key;
		if (SkillActivity.getInstance().skills[skill_id].b_affect_me) {
			if (key == "Courage") {
				StartCoroutine(CourageState());
			} else if (key == "Cure") {
				cureMonster(MAX_HP/4);
			} else if (key == "Immolate") {
				StartCoroutine(Immolate());
			} else if (key == "Shell") {
				StartCoroutine(ShellState());
			} else if (key == "Speed_up") {
				StartCoroutine(Speed_upState());
			} else {
				skillParticles(key);
			}
		} else {
			//Create hit action monster
			if (skill_key == "Ice" || skill_key == "Fire" || skill_key == "Thunder" || skill_key == "Water" || skill_key == "Wind" || skill_key == "Rock") {
				MainActivity.getInstance().character.hitCharacter(ATTACK_DAMAGE*2, key);
			} else {
				MainActivity.getInstance().character.hitCharacter(0, key);
			}
		}
	}

	private void defineEnemySkills() {
		for (int i = 0; i < MonsterActivity.getInstance().getMonster(monster_type).Skills_id.Length; i++) {
			int skill_id = MonsterActivity.getInstance().getMonster(monster_type).Skills_id[i];
			available_skills.Add(skill_id);
		}
	}

	/// <summary>
	/// The template's own position is used as a local offset. Bosses other than KANGE put the
	/// effect 2 units above the monster in world space.
	/// </summary>
	public void skillParticles(string key) {
		if (skill_particles == null) {
			skill_particles = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(key));
			Vector3 offset = skill_particles.transform.position;
			skill_particles.transform.SetParent(transform);
			if (!b_boss || monster_type == Monster.type.KANGE) {
				skill_particles.transform.localPosition = particles_offset + offset;
			} else {
				skill_particles.transform.position = transform.position + new Vector3(0f, 2f, 0f);
			}
		}
	}

	/// <summary>
	/// Clamped to 0..MAX_EP, so spending more than is left sets energy to 0.
	/// </summary>
	public void useEnergy(int energy_pt) {
		current_ep = current_ep - energy_pt;
		current_ep = Mathf.Clamp(current_ep, 0, MAX_EP);
		
		energy_p = (float)current_ep / (float)MAX_EP;
	}

	/// <summary>
	/// Re-entry is ignored while active. After COURAGE_TIME the shared effect is stopped and then
	/// destroyed a second later, so its particles can fade.
	/// </summary>
	IEnumerator CourageState() {
		if (!b_courage) {
			b_courage = true;
			skillParticles("Courage");
			yield return new WaitForSeconds(Params.COURAGE_TIME);
			b_courage = false;
			if (skill_particles != null) {
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1f);
				Destroy(skill_particles);
			}
		}
	}

	/// <summary>
	/// Uses COURAGE_TIME for its duration as well, and shares the single skill_particles slot.
	/// </summary>
	IEnumerator ShellState() {
		if (!b_shell) {
			b_shell = true;
			skillParticles("Shell");
			yield return new WaitForSeconds(Params.COURAGE_TIME);
			b_shell = false;
			if (skill_particles != null) {
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1f);
				Destroy(skill_particles);
			}
		}
	}

	/// <summary>
	/// While active, Update halves the waiting window.
	/// </summary>
	IEnumerator Speed_upState() {
		if (!b_speed_up) {
			b_speed_up = true;
			skillParticles("Speed_up");
			yield return new WaitForSeconds(Params.COURAGE_TIME);
			b_speed_up = false;
			if (skill_particles != null) {
				skill_particles.GetComponent<ParticleSystem>().Stop();
				yield return new WaitForSeconds(1f);
				Destroy(skill_particles);
			}
		}
	}

	public void cureMonster(int cure_pv) {
		skillParticles("Cure");

		current_hp = Mathf.Clamp(current_hp + cure_pv, 0, MAX_HP);
		
		health_p = (float)current_hp / (float)MAX_HP;

		if (enemy_status != null) {
			enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2(health_p*110f, 5f);
			enemy_status.GetComponent<EnemyStatusController>().Cure(cure_pv);
		}
	}

	/// <summary>
	/// The monster is switched to DEATH before the character takes triple ATTACK_DAMAGE; nothing
	/// can undo that.
	/// </summary>
	IEnumerator Immolate() {
		//Immolate him effect
		skillParticles("Immolate");

		//Character will get a hit
		ChangeActionTo(action.DEATH);

		MainActivity.getInstance().character.hitCharacter(ATTACK_DAMAGE*3);

		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Damage lands at half the Attack clip. Courage takes precedence over the bosses' elemental
	/// hits.
	/// </summary>
	IEnumerator HitCoroutine() {
		yield return new WaitForSeconds(anim["Attack"].length/2f);
		//Create hit action monster
		if (b_courage) {
			scenario_manager.character.hitCharacter((int)((float)ATTACK_DAMAGE*1.2f));
		} else if (monster_type == Monster.type.BOSS1) {
			scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Rock");
		} else if (monster_type == Monster.type.BOSS2) {
			scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Fire");
		} else if (monster_type == Monster.type.BOSS3) {
			scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Water");
		} else if (monster_type == Monster.type.BOSS4) {
			scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Thunder");
		} else if (monster_type == Monster.type.KANGE) {
			scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Thunder");
		} else {
			scenario_manager.character.hitCharacter(ATTACK_DAMAGE);
		}
	}

	IEnumerator EndAttack() {
		// Twice the Attack clip length minus 0.1 s.
		yield return new WaitForSeconds((anim["Attack"].length*2f) - 0.1f);
		anim.Stop();
		anim.CrossFade("Idle");
		ChangeActionTo(action.WAITING);
	}

	IEnumerator Destruct() {
		//Destroy MOB!
		while (anim.isPlaying) {
			yield return new WaitForEndOfFrame();
		}

		// Fewer than two children means this monster is the last one under its parent, so the
		// fight music stops.
		if (transform.parent.childCount < 2) {
			//Stop fight music
			if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme)) {
				SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme);
			}
		}

		//Explosion
		string explosion_name = "Death_explosion";
		if (b_boss) {
			explosion_name = "Boss_explosion"; 
			//Check Quest
			if (monster_type == Monster.type.BOSS1) {
				QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
				AppPlayerPrefs.recordValue("boss1_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				Analytics.GetInstance().SendEvent("boss_defeat", "1");
			} else if (monster_type == Monster.type.BOSS2) {
				//Drop crystal!
				ItemsActivity.getInstance().addInventoryNumObject("CRYSTAL", 1, true);
				AppPlayerPrefs.recordValue("boss2_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				Analytics.GetInstance().SendEvent("boss_defeat", "2");
			} else if (monster_type == Monster.type.BOSS3) {
				//Drop crystal!
				ItemsActivity.getInstance().addInventoryNumObject("CRYSTAL", 1, true);
				AppPlayerPrefs.recordValue("boss3_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				Analytics.GetInstance().SendEvent("boss_defeat", "3");
			} else if (monster_type == Monster.type.BOSS4) {
				//Drop crystal!
				ItemsActivity.getInstance().addInventoryNumObject("CRYSTAL", 1, true);
				AppPlayerPrefs.recordValue("boss4_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
				Analytics.GetInstance().SendEvent("boss_defeat", "4");
			} else if (monster_type == Monster.type.KANGE) {
				AppPlayerPrefs.recordValue("kange_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
				Analytics.GetInstance().SendEvent("boss_defeat", "kange");
			}
		}
		GameObject new_explosion = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(explosion_name));
		if (explosion_name == "Death_explosion") {
			new_explosion.transform.SetParent(transform);
			new_explosion.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			// Placed half a unit above the monster, then moved to the grandparent so that
			// destroying the monster does not take the explosion with it.
			new_explosion.transform.SetParent(this.transform.parent.parent);
		} else {
			new_explosion.transform.position = this.transform.position + new Vector3(0f, 1f, 0f);
		}
		//Drop item
		if (key_drop_items.Length > 0) {
			GameObject new_drop_object = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Enemy_drop"));
			new_drop_object.transform.parent = transform;
			new_drop_object.transform.localPosition = new Vector3(0f, 0.1f, 0f);
			new_drop_object.transform.localRotation = Quaternion.identity;
			// Reparented to the monster's parent for the same reason: it outlives the monster.
			new_drop_object.transform.SetParent(transform.parent);
			new_drop_object.GetComponent<PickableData>().key = key_drop_items[Random.Range(0, key_drop_items.Length)];
			if (new_drop_object.GetComponent<PickableData>().key == "CHEESE") {
				// CHEESE always drops one unit; other items use DROP_ELEMENT_QUANTITY.
				new_drop_object.GetComponent<PickableData>().quantity = 1;
			} else {
				new_drop_object.GetComponent<PickableData>().quantity = DROP_ELEMENT_QUANTITY;
			}
		}

		//Count monster killed!

		int num_monster_killed = int.Parse(AppPlayerPrefs.getValue("n_monsters", AppPlayerPrefs.PARAM_TYPE.INT));
		// The kill counter is stored as text and parsed, then experience of level*experience*3 is
		// granted; level 4 with experience 5 gives 60.
		AppPlayerPrefs.recordValue("n_monsters", (num_monster_killed+1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

		//Get experience
		Params.increaseExp(level*experience*3);

		//Check quest
		QuestActivity.getInstance().CheckCondition(monster_type);
		
		Destroy(this.gameObject);
	}

	void OnDestroy() {
		// The status UI sits under combat_GUI, so it is not destroyed along with the monster and
		// must be removed here.
		if (enemy_status != null) {
			Destroy(enemy_status);
		}
	}
}
