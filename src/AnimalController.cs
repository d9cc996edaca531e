/*
 * Runs one animal's behaviour each frame as a three-state machine. WAITING keeps it idle on its
 * node. MOVE walks it to a free block chosen by scenario_manager.EnemyCheckForFreeBlock and saves
 * each arrival through AnimalActivity. FOLLOW trails the character for Params.ANIMAL_FOLLOW_TIME
 * seconds. ChangeActionTo resets the shared timer, animation and particles, and entering FOLLOW
 * spawns a drop for pigs, ducks and rabbits. OnTriggerEnter decides, when the character runs into
 * this animal, whether it starts following or the feed action is offered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimalController : MonoBehaviour
{
	public enum action
    {
		WAITING,
		MOVE,
		FOLLOW
	};
	
	/// <summary>
	/// Start time of the current WAITING or FOLLOW phase; Update measures both durations from it,
	/// and entering MOVE leaves it unchanged.
	/// </summary>
	public float ini_action_time;
	
	public Animation anim;

	/// <summary>
	/// Fraction of the wait elapsed, clamped to 0..1, and recomputed every frame in any state; for
	/// example, 2.5 s into a 5 s wait gives 0.5.
	/// </summary>
	public float waiting_p;
	public float waiting_time = 5;

	public float move_speed = 2;

	public ScenarioManager scenario_manager;

	public int current_block_id;

	public Animal animal_ref;

	public ParticleSystem love_particles;

	public action animal_action;
	
	/// <summary>
	/// -1 means no destination is chosen; MOVE sets it from the scenario and puts it back to -1 on
	/// arrival.
	/// </summary>
	int dest_block_id = -1;

	void Start(){

        scenario_manager = MainActivity.getInstance().scenario_manager;

        // With no animal_ref, current_block_id keeps the value set on the component.
        if(animal_ref != null) {

            current_block_id = animal_ref.last_block;

            // An animal restored onto an output block is moved to a random node, and that block is
            // written back to animal_ref.
            if(MainActivity.getInstance().scenario_manager.isOutput(current_block_id)) {

                current_block_id = MainActivity.getInstance().scenario_manager.getRandomNodeId();

                animal_ref.last_block = current_block_id;
            }
        }
		
		ChangeActionTo(action.WAITING);
	}

	void Update(){

		waiting_p = (Time.time - ini_action_time) / waiting_time;
		waiting_p = Mathf.Clamp(waiting_p, 0, 1);

		if(animal_action == action.WAITING) {

			// Each wait lasts waiting_time seconds, and an output node moves at once; after the wait
			// there is a 1 in 2 chance to move, otherwise the wait restarts with a 1 in 4 chance of the Idle2
			// animation.
			if(Time.time - ini_action_time < waiting_time && !scenario_manager.cell.checkOutput(current_block_id)) {

				// Pins height to the node's y plus 0.1 while x and z stay put.
				transform.position = new Vector3(transform.position.x, scenario_manager.nodes[current_block_id].transform.position.y + 0.1f, transform.position.z);

			} else if(UnityEngine.Random.Range(0, 2) == 0 || scenario_manager.cell.checkOutput(current_block_id)){

				ChangeActionTo(action.MOVE);

			} else {

				ini_action_time = Time.time;

				if(UnityEngine.Random.Range(0, 4) == 0) {

				 	anim.CrossFade("Idle2");

				} else {

					anim.CrossFade("Idle");
				}
				
			}

		} else if(animal_action == action.MOVE){

			// A destination is requested only when none is pending; if none is free it stays -1
			// and the else branch returns to WAITING in the same frame.
			if(dest_block_id == -1){

				dest_block_id = scenario_manager.EnemyCheckForFreeBlock(current_block_id);

				if(dest_block_id != -1){

					anim.CrossFade("Walk");
				}
			}

			if(dest_block_id != -1){

				Vector3 dir = scenario_manager.nodes[dest_block_id].transform.position - transform.position;
				// Flattened to the horizontal plane, because height is set separately from the
				// current node below.
				dir = new Vector3(dir.x, 0, dir.z);

				// Within 0.1 units counts as arrived.
				if(dir.magnitude > 0.1f) {
				
					// Snaps forward to the direction, then blends back from the saved rotation by
					// deltaTime*10, so the turn is smoothed over several frames.
					Quaternion referencia_rot = transform.localRotation;

					transform.forward = dir;
					
					transform.localRotation = Quaternion.Lerp(referencia_rot, transform.localRotation, Time.deltaTime * 10f);
					// Moves at most move_speed units per second; at 2 units/s and 60 fps that is
					// about 0.033 units per frame.
					transform.position = Vector3.MoveTowards(transform.position, transform.position + dir, Time.deltaTime * move_speed);
						
				} else {
					
					current_block_id = dest_block_id;
					dest_block_id = -1;
					
					// Every arrival stores the new block for this animal's cell.
					AnimalActivity.getInstance().SavePosition(animal_ref, animal_ref.cell, current_block_id);

					// 1 in 3 chance to stop and wait; otherwise the next frame asks for a new
					// destination.
					if(UnityEngine.Random.Range(0, 3) == 0) {
						ChangeActionTo(action.WAITING);
					}
				}
			} else {

                ChangeActionTo(action.WAITING);
			}

            // Height follows the current block's node, which stays the departure node until
            // arrival.
            transform.position = new Vector3(transform.position.x, scenario_manager.nodes[current_block_id].transform.position.y + 0.1f, transform.position.z);
			
		} else if(animal_action == action.FOLLOW){

			// Following lasts ANIMAL_FOLLOW_TIME seconds from when FOLLOW was entered.
			if(Time.time - ini_action_time < Params.ANIMAL_FOLLOW_TIME) {

				// The animal stops within 1.2 units of the character, walks at the character's
				// current speed and takes its height.
				if(Vector3.Distance(transform.position, scenario_manager.character.transform.position) > 1.2f) {

					anim.CrossFade("Walk");

					Vector3 dir = scenario_manager.character.transform.position - transform.position;
					dir = new Vector3(dir.x, 0, dir.z);

					transform.position = Vector3.MoveTowards(transform.position, transform.position + dir, Time.deltaTime * MainActivity.getInstance().character.current_speed);

					transform.position = new Vector3(transform.position.x, scenario_manager.character.transform.position.y + 0.1f, transform.position.z);

					Quaternion referencia_rot = transform.localRotation;

					transform.forward = dir;
					
					transform.localRotation = Quaternion.Lerp(referencia_rot, transform.localRotation, Time.deltaTime * 10f);

					current_block_id = scenario_manager.current_node;

				} else {

					anim.CrossFade("Idle");
				}

			} else {

				// If time runs out while the animal is on an output block, the follow timer
				// restarts, so it keeps following; otherwise it adopts the character's block and
				// waits.
				if(scenario_manager.cell.checkOutput(current_block_id)){

					ini_action_time = Time.time;

				} else {

                    current_block_id = scenario_manager.character.current_block_id;

                    ChangeActionTo(action.WAITING);
				}
			}
		}
	}

	/// <summary>
	/// MOVE does not reset ini_action_time. WAITING plays Idle and stops the particles; FOLLOW
	/// starts the particles and may spawn a drop.
	/// </summary>
	public void ChangeActionTo(action Action){

		if(Action == action.WAITING || Action == action.FOLLOW){

			ini_action_time = Time.time;
		} 

		animal_action = Action;
		
		if(animal_action == action.WAITING) {

			anim.CrossFade("Idle");

			if(love_particles != null) {

				love_particles.Stop();
			}
		}

		if(animal_action == action.FOLLOW) {

			if(love_particles != null) {

				love_particles.Play();
			}

            // Mice leave the name empty, so no drop is created.
            string item_name = string.Empty;

            if(animal_ref.type == Animal.Type.PIG) {
                
                item_name = "MEAT";

            } else if(animal_ref.type == Animal.Type.DUCK) {  
                
                item_name = "EGGS";

            } else if(animal_ref.type == Animal.Type.RABBIT) {
                
                item_name = "HAIR";
            }

            if(item_name != string.Empty) {

                var obj_prefab = TemplatesActivity.getInstance().getTemplateGObyName("Enemy_drop");

                GameObject drop = Instantiate(obj_prefab);

                // Parenting first places the drop at local (0, 0.1, 0) on the animal; reparenting
                // to the animal's parent keeps that world position and detaches it from the
                // animal's movement.
                drop.transform.SetParent(transform);

                drop.transform.localPosition =  new Vector3(0, 0.1f, 0);
                drop.transform.localRotation = Quaternion.identity;

                drop.transform.SetParent(transform.parent);

                drop.GetComponent<PickableData>().key = item_name;
                drop.GetComponent<PickableData>().quantity = 1;
            }
		}
	}

	/// <summary>
	/// The save runs two end-of-frame waits later; it then reads selectedNode, clears any
	/// destination and puts the animal at the character's position.
	/// </summary>
	public void SavePosition(int next_id_cell){

		StartCoroutine(waitForSavePosition(next_id_cell));
	}

	IEnumerator waitForSavePosition(int next_id_cell) {
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		AnimalActivity.getInstance().SavePosition(animal_ref, next_id_cell, scenario_manager.selectedNode.idx);

		current_block_id = scenario_manager.selectedNode.idx;

		dest_block_id = -1;

		transform.localPosition = scenario_manager.character.transform.position;
	}

	void OnTriggerEnter(Collider col) {

		if(col.name == "Character") {

			// Only the animal set as the scenario's animal_target reacts.
			if(scenario_manager.animal_target != null && scenario_manager.animal_target == this) {

				// Requires that the animal is not already following, is not on an output block,
				// has at most one marker, and that the character is running.
				if(animal_action != action.FOLLOW && !scenario_manager.cell.checkOutput(current_block_id) && scenario_manager.markers.Count <= 1 && scenario_manager.character.anim.IsPlaying("Run")) {

					scenario_manager.stopCharacter();

                  	if(animal_ref.type == Animal.Type.MOUSE) {
						SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.mouse, 0, false, 0.4f);
					} else if(animal_ref.type == Animal.Type.PIG) {
						SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.pig, 0, false, 0.4f);
					} else if(animal_ref.type == Animal.Type.DUCK) {
						SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.duck, 0, false, 0.4f);
					} else if(animal_ref.type == Animal.Type.RABBIT) {
						SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rabbit, 0, false, 0.4f);
					}

					if(MainActivity.getInstance().scenario_manager.character.b_love) {

						ChangeActionTo(action.FOLLOW);

						// The target is cleared so the animal does not trigger again while
						// following.
						MainActivity.getInstance().scenario_manager.animal_target = null;

					} else {

						// Without love, the feed action is offered only if the animal's food is in
						// the inventory; otherwise a message is shown.
						if(ItemsActivity.getInstance().getInventoryNumObject(animal_ref.food) > 0) {
							
							MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.FEED_ANIMAL);

						} else {

							MainActivity.getInstance().TypeTextMessage(Language.Get("no_food_animal", "Mun_dialog"), 6, 0);
						}
					}
				}
			}
		}
	}
}
