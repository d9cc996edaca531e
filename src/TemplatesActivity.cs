using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeControl;

// This class keeps the scene's template objects and hands them out by name
public class TemplatesActivity : Activity 
{
	protected static TemplatesActivity _instance;

	Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
	
	public TemplatesActivity()
	{
		
	}
	
	public static TemplatesActivity getInstance(){
		if(_instance==null) {
			
			GameObject go = new GameObject("TemplatesActivity");
			_instance = go.AddComponent<TemplatesActivity>();
			
			ActivityManager.getInstance().register(_instance);

			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		
		return _instance;
	}
	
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
	/// The template is switched on for the rest of this frame and switched off again at frame end;
	/// an unknown name throws KeyNotFoundException.
	/// </summary>
	public GameObject getTemplateGObyName(string GO_name){
		templates [GO_name].SetActive (true);
		StartCoroutine (disableGO (templates [GO_name]));
		return templates [GO_name];
	}

	IEnumerator disableGO(GameObject _GO){
		yield return new WaitForEndOfFrame ();
		// The null check covers a template destroyed before the frame ends.
		if(_GO!=null){
			_GO.SetActive(false);
		}
	}

	void Awake () {
		// Requires a root object named "Templates"; without it Find returns null and reading
		// transform throws.
		Transform TemplatesParent = GameObject.Find ("/Templates").transform;

		// Set every child as inactive to avoid OnEnable calls. Necesary to avoid instantiate same object Twice because InEnable
		// To get Gameobject, set temporaly the object active and after the sawp call set inactive
		foreach (Transform child in TemplatesParent) {
			// Keyed by child name, so two children with the same name make Add throw.
			templates.Add(child.name,child.gameObject);
			child.gameObject.SetActive (false);
		}
	}
}
