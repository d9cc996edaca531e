using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Lazily created singleton that keeps the cells as Cell&lt;id&gt;.xml files (indented XML of Cell) in
/// persistentDataPath. The initial cells and animals come from Resources/World.txt, whose header
/// describes its lines.
/// </summary>
public class DataActivity : Activity
{
	protected static DataActivity _instance;

	// Files still to write by copyIniFiles; copyOneCell keeps copying_file true while it writes.
	public int num_files = 0;
	public bool copying_file = false;

	XmlSerializer serializer = new XmlSerializer(typeof(Cell));

	public static DataActivity getInstance() {
		if (_instance == null) {
			_instance = new GameObject("DataActivity").AddComponent<DataActivity>();
			ActivityManager.getInstance().register(_instance);
			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		return _instance;
	}

	public override bool init()
	{
		if (_state == State.OPENED || _state == State.OPENING)
			return true;

		setState = State.OPENED;
		return true;
	}

	public override bool finish()
	{
		if (_state == State.CLOSED || _state == State.CLOSING)
			return true;

		setState = State.CLOSED;
		return true;
	}

	/// <summary>
	/// Writes every initial cell over the saved one. The copy is synchronous, so num_files is back
	/// at 0 when this returns.
	/// </summary>
	public void copyIniFiles() {
		Dictionary<int, Cell> cells = readWorld();
		num_files = cells.Count;
		foreach (Cell cell in cells.Values) {
			SaveCell(cell);
			num_files--;
		}
	}

	public void copyOneCell(int id_cell) {
		copying_file = true;
		SaveCell(readWorld()[id_cell]);
		copying_file = false;
	}

	/// <summary>
	/// A missing or unreadable file gives a new Cell, whose four outputs are -1, so the caller
	/// copies the initial cell again.
	/// </summary>
	public Cell LoadCell(int id_cell) {
		try {
			using (StreamReader reader = new StreamReader(cellPath(id_cell))) {
				return (Cell)serializer.Deserialize(reader);
			}
		} catch (Exception) {
			return new Cell(id_cell);
		}
	}

	/// <summary>
	/// Written at once, since it also runs on pause and quit. The file name comes from cell.id.
	/// </summary>
	public void SaveCell(Cell cell) {
		using (StreamWriter writer = new StreamWriter(cellPath(cell.id))) {
			serializer.Serialize(writer, cell);
		}
	}

	public void deleteFiles() {
		for (int i = 0; i < Params.WORLD_SIZE*Params.WORLD_SIZE; i++) {
			File.Delete(cellPath(i));
		}
	}

	/// <summary>
	/// The animals the world file places at the start, each in its cell. Their ids count the animal
	/// lines of the file, so no two animals share one.
	/// </summary>
	public static List<Animal> getIniAnimals() {
		List<Animal> animals = new List<Animal>();
		foreach (string[] t in worldLines()) {
			if (t[0] == "animal") {
				animals.Add(new Animal(animals.Count, (Animal.Type)Enum.Parse(typeof(Animal.Type), t[3]), int.Parse(t[1]), int.Parse(t[2])));
			}
		}
		return animals;
	}

	string cellPath(int id_cell) {
		return Application.persistentDataPath+"/Cell"+id_cell+".xml";
	}

	/// <summary>
	/// Builds the initial cells. A "cell" line starts a cell with every tile at the given height
	/// and every other tile value at -1 (harvest_time 0); the tile lines after it set single tiles
	/// or ranges of the array they name.
	/// </summary>
	Dictionary<int, Cell> readWorld() {
		Dictionary<int, Cell> cells = new Dictionary<int, Cell>();
		Cell cell = null;
		foreach (string[] t in worldLines()) {
			if (t[0] == "cell") {
				cell = new Cell(int.Parse(t[1]));
				for (int i = 0; i < cell.h.Length; i++) {
					cell.h[i] = int.Parse(t[2]);
					cell.vegetation[i] = -1;
					cell.structure[i] = -1;
					cell.decoration[i] = -1;
					cell.rocks[i] = -1;
					cell.water_level[i] = -1;
					cell.harvest[i] = -1;
				}
				for (int i = 0; i < 4; i++) {
					cell.outputs[i] = int.Parse(t[3+i]);
				}
				cell.b_enemy = t[7] == "1";
				cell.lushness = float.Parse(t[8], System.Globalization.CultureInfo.InvariantCulture);
				cell.water = float.Parse(t[9], System.Globalization.CultureInfo.InvariantCulture);
				cells[cell.id] = cell;
			} else if (t[0] != "animal") {
				int[] values = (int[])typeof(Cell).GetField(t[0]).GetValue(cell);
				for (int i = 1; i < t.Length; i++) {
					// TILE=VALUE or FIRST-LAST=VALUE
					string[] tiles = t[i].Split('=')[0].Split('-');
					for (int j = int.Parse(tiles[0]); j <= int.Parse(tiles[tiles.Length-1]); j++) {
						values[j] = int.Parse(t[i].Split('=')[1]);
					}
				}
			}
		}
		return cells;
	}

	/// <summary>
	/// The lines of Resources/World.txt split at spaces, without blank and "//" lines.
	/// </summary>
	static List<string[]> worldLines() {
		List<string[]> lines = new List<string[]>();
		foreach (string line in ((TextAsset)Resources.Load("World")).text.Split('\n')) {
			if (line.Trim() != "" && !line.StartsWith("//")) {
				lines.Add(line.Trim().Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries));
			}
		}
		return lines;
	}
}
