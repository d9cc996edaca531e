using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that holds every animal of the world. Each Animal keeps its own cell
/// and block, so the list handed out for a cell holds the same live objects the spawned animals
/// point at. A saved position is one preference per animal id, "animal_&lt;id&gt;" = "cell-block", and
/// an animal with none stays where the world data puts it.
/// </summary>
public class AnimalActivity : Activity 
{
	protected static AnimalActivity _instance;

	private List<Animal> animals = new List<Animal>();

	/// <summary>
	/// The first call builds a host GameObject, registers it with ActivityManager and adds it to
	/// the exception list. AddComponent runs Awake at once, so the animals are loaded before it
	/// returns.
	/// </summary>
	public static AnimalActivity getInstance(){
		if(_instance==null) {
			_instance = new GameObject("AnimalActivity").AddComponent<AnimalActivity>();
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
	/// All cells are loaded at once, because an animal led away from its first cell must not come
	/// back there when that cell is visited later.
	/// </summary>
	void Awake()
	{
		foreach(Animal animal in DataActivity.getIniAnimals())
		{
			string saved = AppPlayerPrefs.getValue("animal_" + animal.id, AppPlayerPrefs.PARAM_TYPE.STRING);
			if(saved != string.Empty)
			{
				animal.cell = int.Parse(saved.Split('-')[0]);
				animal.last_block = int.Parse(saved.Split('-')[1]);
			}
			animals.Add(animal);
		}
	}

	/// <summary>
	/// A new list every call, never null, holding the live animals now in the cell.
	/// </summary>
	public List<Animal> getAnimals(int id_cell)
	{
		return animals.FindAll(x => x.cell == id_cell);
	}

	/// <summary>
	/// Moves the animal to that cell and block and saves it; a following animal saved with the
	/// next cell is listed there from then on.
	/// </summary>
	public void SavePosition(Animal animal, int id_cell, int block)
	{
		animal.cell = id_cell;
		animal.last_block = block;
		AppPlayerPrefs.recordValue("animal_" + animal.id, id_cell + "-" + block, AppPlayerPrefs.PARAM_TYPE.STRING);
	}
}
