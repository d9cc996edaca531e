using UnityEngine;

/// <summary>
/// The marker on an exit tile. When the character reaches it, it leaves the cell that way.
/// </summary>
public class ExitController : MonoBehaviour {

	/// <summary>
	/// "left", "up", "right" or "down", the same as the object's name.
	/// </summary>
	public string direction;
	/// <summary>
	/// The index of the exit's tile in its cell (not a cell id).
	/// </summary>
	public int cell_id;

	/// <summary>
	/// Only the exit tile the player chose (walked to, or tapped while standing on it) leaves the
	/// cell. Walking across an exit on the way elsewhere does nothing, and neither does landing on
	/// the exit of the next cell, whose tap target was cleared with the new grid.
	/// </summary>
	void OnTriggerEnter (Collider col)
	{
		ScenarioManager scenario_manager = MainActivity.getInstance().scenario_manager;
		if (col.name != "Character" || scenario_manager.altSelectedNode == null || scenario_manager.altSelectedNode.idx != cell_id)
			return;

		if (direction == "left")
			scenario_manager.cellLeft();
		else if (direction == "up")
			scenario_manager.cellUp();
		else if (direction == "right")
			scenario_manager.cellRight();
		else if (direction == "down")
			scenario_manager.cellDown();
	}
}
