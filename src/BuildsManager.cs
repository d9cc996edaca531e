/*
 * Declares small data holders for game content, plus one component that fills a fixed table of
 * build costs. Mat pairs an item key with a count, and Build, Runes, Recipe and Wish group lists
 * of Mat under ids or names. BuildsManager.Awake fills all eleven builds entries, so that each
 * entry's array index equals its Build id.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Mat
{
	public string key;
	public int number ;

	public Mat(string _key, int _number){
		key = _key;
		number = _number;
	}
}

public class Build
{
	public int id ;
	public List<Mat> materials;

	public Build(int _id,List<Mat> _materials){
		id = _id;
		materials = _materials;
	}
}

public class Runes
{
	public int id_cell;
	public int ANK_id;
	public List<Mat> structures;

	public Runes(int _id_cell, int _ANK_id, List<Mat> _structures){
		id_cell = _id_cell;
		ANK_id = _ANK_id;
		structures = _structures;
	}
}



public class Recipe
{
	public string name ;
	public int n_levels ;
	public List<Mat>[] materials;


	/// <summary>
	/// Each array element is one level's material list, so the level count is the array length. The
	/// array passed in is kept by reference, not copied.
	/// </summary>
	public Recipe(string _name,List<Mat>[] _materials){
		name = _name;
		n_levels = _materials.Length;
		materials = new List<Mat> [n_levels];
		materials=_materials;
	}
}

public class Wish
{
	public int id_wish ;
	public string key;
	public string reward_key;
	public int reward_count;
	public int n_objective;

	public Wish(int _id_wish, string _key, int _n_objective = 1, string _reward_key ="Crystal"){
		id_wish = _id_wish;
		key = _key;
		n_objective = _n_objective;
		reward_key = _reward_key;
		// The reward count grows with the wish id: wish 0 gives 1 of reward_key, and wish 4 gives
		// 5.
		reward_count = id_wish+1;

	}
}

public class BuildsManager : MonoBehaviour
{
	/// <summary>
	/// NonSerialized keeps Unity from saving or showing this array in the Inspector, so its
	/// contents come from code, not from scene data.
	/// </summary>
	[System.NonSerialized]
	public Build[] builds = new Build[11];

	void Awake ()
	{
		// Materiales de estructuras
		List <Mat> mats = new List<Mat> ();

		mats.Add (new Mat ("WOOD", 5));
		mats.Add (new Mat ("ROPE", 1));
		builds [0] = new Build (0, mats);

		// A new list is needed for each build; reusing one list would make every Build share the
		// same materials.
		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 3));
		builds [1] = new Build (1, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("STONE", 5));
		builds [2] = new Build (2, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("STONE", 3));
		builds [3] = new Build (3, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 2));
		mats.Add (new Mat ("STONE", 4));
		builds [4] = new Build (4, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("STONE", 15));
		mats.Add (new Mat ("METAL", 1));
		builds [5] = new Build (5, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 3));
		builds [6] = new Build (6, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 2));
		builds [7] = new Build (7, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 5));
		mats.Add (new Mat ("STONE", 5));
		mats.Add (new Mat ("CAULDRON", 2));
		builds [8] = new Build (8, mats);


		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 8));
		mats.Add (new Mat ("STONE", 10));
		mats.Add (new Mat ("METAL", 8));
		builds [9] = new Build (9, mats);

		mats = new List<Mat> ();
		mats.Add (new Mat ("WOOD", 10));
		builds [10] = new Build (10, mats);


	}

	void Start ()
	{
		
	}

}
