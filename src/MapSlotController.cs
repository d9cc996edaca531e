using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the world map. Its location button is enabled by MapGUI only for portals (PORTAL and
/// TELEPORT modes) and harbours (HARVOUR and TELEPORT modes); a tap on it travels there: sailing in
/// HARVOUR mode, teleporting otherwise.
/// </summary>
public class MapSlotController : MonoBehaviour {

	public int id;
	public Image background_icon;
	public Image deco_icon;
	public Image location_icon;
	public GameObject location_background;
	public GameObject fog;

	/// <summary>
	/// A new slot shows no place and cannot be tapped until MapGUI sets it up.
	/// </summary>
	public void SetEntries ()
	{
		location_icon.gameObject.SetActive(false);
		location_background.GetComponent<Button>().enabled = false;
	}

	/// <summary>
	/// Each slot shows one of the four decorations, chosen by the slot's position.
	/// </summary>
	public void setDeco (Sprite deco1, Sprite deco2, Sprite deco3, Sprite deco4, int row, int column)
	{
		deco_icon.sprite = new Sprite[] {deco1, deco2, deco3, deco4}[(row + column) % 4];
	}

	public void ShowCell ()
	{
		fog.SetActive(false);
	}

	public void HideCell ()
	{
		fog.SetActive(true);
	}

	public void setIcon (Sprite icon)
	{
		location_icon.sprite = icon;
		location_icon.gameObject.SetActive(true);
	}

	public void Click ()
	{
		MapGUI map_gui = MainActivity.getInstance().Map_GUI;
		map_gui.hide();
		if (map_gui.map_mode == MapGUI.Mode.HARVOUR)
			MainActivity.getInstance().scenario_manager.Sail(id);
		else
			MainActivity.getInstance().scenario_manager.Teleport(id);
	}
}
