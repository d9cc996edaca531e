/*
 * Holds one serializable map cell: its id, its terrain values and its per-tile arrays of CELL_SIZE
 * squared ints. Each tile's index selects its height, vegetation, structure, crop and other
 * entries. The four outputs slots are positions that getOutPutDirection returns as directions.
 */
using UnityEngine;

[System.Serializable]
public class Cell
{
	public int id;
	public bool b_enemy;
	public long last_time_visited;
	public float lushness;
	public float rockiness;
	public float water;
	public float altitude;

	public int SIZE = Params.CELL_SIZE;
	public int[] h = new int[Params.CELL_SIZE * Params.CELL_SIZE];
	public int[] vegetation = new int[Params.CELL_SIZE*Params.CELL_SIZE];
	public int[] structure = new int[Params.CELL_SIZE*Params.CELL_SIZE];
	public int[] decoration = new int[Params.CELL_SIZE*Params.CELL_SIZE];
	public int[] rocks = new int[Params.CELL_SIZE*Params.CELL_SIZE];
	public int[] water_level = new int[Params.CELL_SIZE*Params.CELL_SIZE];
	public int[] harvest  = new int[Params.CELL_SIZE*Params.CELL_SIZE];
	public int[] harvest_time  = new int[Params.CELL_SIZE*Params.CELL_SIZE];

	/// <summary>
	/// Each slot starts at -1, so checkOutput(-1) is true on a fresh cell.
	/// </summary>
	public int[] outputs = new int[]{-1,-1,-1,-1};

	public Cell(int _id)
	{
		id = _id;
		defineCell ();

	}

	public Cell()
	{
		this.id =0;
		defineCell ();

	}

	void defineCell()
	{
		
	}
		
	public     bool checkOutput(int id){

		for (int i=0; i< outputs.Length; i++) {
			if (id == outputs [i]) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns 0 both for a match in slot 0 and for no match, so only checkOutput can tell these
	/// two cases apart.
	/// </summary>
	public int getOutPutDirection(int id){

		for (int i=0; i< outputs.Length; i++) {
			if (id == outputs [i]) {
				return i;
			}
		}

		return 0;
	}

	public bool isWaterBlock(int idx)
	{
		// -1 marks a dry tile. Because new arrays are zero-filled, a tile counts as water until
		// its entry is set to -1.
		if(water_level[idx]!=-1){
			return true;
		}
		return false;
	}




}
