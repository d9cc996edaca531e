using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Harbour prompt: sails to one of the other three harbours.
/// </summary>
public class SailGUI : Gui {

	public Text title_text;
	public Text close_text;
	public Text north_text;
	public Text east_text;
	public Text south_text;
	public Text west_text;
	public GameObject north_btn;
	public GameObject east_btn;
	public GameObject south_btn;
	public GameObject west_btn;

	/// <summary>
	/// Harbour cells in the order of their names in MainActivity.getANKName(15..18): north, east,
	/// south, west.
	/// </summary>
	private int[] harbours = {5, 119, 134, 36};

	public void show()
	{
		base.show();

		title_text.text = Language.Get("sail", "General").ToUpper();
		close_text.text = Language.Get("close", "General").ToUpper();
		north_text.text = MainActivity.getInstance().getANKName(15);
		east_text.text = MainActivity.getInstance().getANKName(16);
		south_text.text = MainActivity.getInstance().getANKName(17);
		west_text.text = MainActivity.getInstance().getANKName(18);

		// The harbour the player stands in is not offered.
		int cell = MainActivity.getInstance().scenario_manager.current_cell;
		north_btn.SetActive(cell != harbours[0]);
		east_btn.SetActive(cell != harbours[1]);
		south_btn.SetActive(cell != harbours[2]);
		west_btn.SetActive(cell != harbours[3]);
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		hide();
	}

	/// <summary>
	/// id is 0 north, 1 east, 2 south, 3 west.
	/// </summary>
	public void sail(int id)
	{
		hide();
		// Sail does not save the cell it leaves, so it is saved here as the cell moves do.
		MainActivity.getInstance().scenario_manager.SaveCellData();
		MainActivity.getInstance().scenario_manager.Sail(harbours[id]);
	}
}
