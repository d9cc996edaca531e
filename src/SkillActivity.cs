/*
 * Keeps one lazily created component that holds the game's skill list and takes part in the
 * activity lifecycle. getInstance builds a GameObject for it, and Unity runs Awake while the
 * component is being added, so the list is filled before the instance is registered with
 * ActivityManager. init and finish only switch the state between OPENED and CLOSED.
 */
using UnityEngine;
using System.Collections.Generic;
using XmlUtilities;
using System.Xml.Serialization;

public class SkillActivity:Activity 
{	
	/// <summary>
	/// Set by the first getInstance call; later calls return this same component.
	/// </summary>
	protected static SkillActivity _instance;
	
	public List<Skill> skills = new List<Skill>();

	public SkillActivity()
	{
		
	}
	
	/// <summary>
	/// Only the call that finds _instance null creates the object, registers it, moves it to the
	/// activities group and adds it to the exception list.
	/// </summary>
	public static SkillActivity getInstance(){
		if(_instance==null) {
			
			GameObject go = new GameObject("SkillActivity");
			_instance = go.AddComponent<SkillActivity>();
			
			ActivityManager.getInstance().register(_instance);

			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		
		return _instance;
	}
		
	/// <summary>
	/// Calling it again while opened or opening leaves the state alone and still reports success.
	/// </summary>
	public override bool init()
	{
		if(_state == State.OPENED || _state == State.OPENING)
			return true;
		
		setState = State.OPENED;
		return true;
	}
	
	public override bool finish()
	{
		if(_state == State.CLOSED || _state == State.CLOSING)
			return true;
		
		setState = State.CLOSED;
		return true;
	}
	
	/// <summary>
	/// Fills the list with sixteen skills, each with element NONE; calling it a second time would
	/// append them again.
	/// </summary>
	private void DefineSkills(){
		// Skill(name, mana cost, duration, ally target, element)
		skills.Add (new Skill("Confussion", 10, 10, false, Params.element.NONE));
		skills.Add (new Skill("Courage", 10, 1, true, Params.element.NONE));
		skills.Add (new Skill("Cure", 10, 5, true, Params.element.NONE));
		skills.Add (new Skill("Fire", 5, 5, false, Params.element.NONE));
		skills.Add (new Skill("Ice", 5, 5, false, Params.element.NONE));
		skills.Add (new Skill("Immolate", 15, 20, true, Params.element.NONE));
		skills.Add (new Skill("Intimidate", 10, 10, false, Params.element.NONE));
		skills.Add (new Skill("Poison", 10, 5, false, Params.element.NONE));
		skills.Add (new Skill("Rock", 5, 5, false, Params.element.NONE));
		
		skills.Add (new Skill("Shell", 5, 10, true, Params.element.NONE));
		skills.Add (new Skill("Speed_up", 10, 10, true, Params.element.NONE));
		skills.Add (new Skill("Steal_soul", 5, 10, false, Params.element.NONE));
		skills.Add (new Skill("Suction", 5, 10, false, Params.element.NONE));
		skills.Add (new Skill("Thunder", 5, 5, false, Params.element.NONE));
		skills.Add (new Skill("Water", 5, 5, false, Params.element.NONE));
		skills.Add (new Skill("Wind", 5, 5, false, Params.element.NONE));
	}

	void Awake () {
		DefineSkills ();
	}
}
