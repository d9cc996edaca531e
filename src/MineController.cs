using UnityEngine;

/// <summary>
/// Digs one slot of the mine screen. The dig is done at once and gives what the slot shows, 1 + its row of the
/// first four materials and 1 of the others (which show no count).
/// </summary>
public class MineController : MonoBehaviour {

	public void StartExtraction (int id_slot)
	{
		MineGUI mine_gui = MainActivity.getInstance().Mine_GUI;
		int material = mine_gui.current_materials[id_slot];
		int quantity = 1;
		if (material <= 3)
			quantity = 1 + id_slot / 5;
		ItemsActivity.getInstance().addInventoryNumObject(mine_gui.material_keys[material], quantity, true);
		mine_gui.EndExtraction(id_slot);
	}
}
