using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tool picker, opened from the tool icon: each slot matches one Params.Tool by index, and a tool's
/// slot is shown only once it is made (its level above 0); slot 0 puts the tool away. It also holds
/// the teleporter's button, the day and night icons StatusGUI shows, and the wait that skips time
/// to the other half of the day.
/// </summary>
public class ToolsGUI : Gui {

	public Sprite night;
	public Sprite day;
	public MainGUI Main_GUI;
	public GameObject [] tool_slots;
	public Image [] tool_icons;
	public Text [] tool_names;
	public GameObject teleporter_btn;
	public Text teleporter_text;

	public void show()
	{
		base.show ();
		tool_names[0].text = Language.Get ("empty", "Items");
		tool_icons[0].sprite = Main_GUI.getToolIcon (Params.Tool.EMPTY.ToString ());
		for (int i = 1; i < tool_slots.Length; i++)
		{
			string key = ((Params.Tool)i).ToString ();
			string level = AppPlayerPrefs.getValue (key + "_LV", AppPlayerPrefs.PARAM_TYPE.INT);
			tool_slots[i].SetActive (level != "0");
			tool_names[i].text = Language.Get (key.ToLower (), "Items");
			tool_icons[i].sprite = Main_GUI.getToolIcon (key + "-" + level);
		}

		// The teleporter is a bag item: its button shows while the bag holds one.
		teleporter_btn.SetActive (ItemsActivity.getInstance ().getInventoryNumObject ("TELEPORTER") > 0);
		teleporter_text.text = Language.Get ("teleporter", "Items");
	}

	void Awake ()
	{
		base.hide ();
	}

	/// <summary>
	/// id_tool is cast directly to Params.Tool, so slot ids follow that enum's order.
	/// </summary>
	public void selectTool(int id_tool)
	{
		Main_GUI.selectTool ((Params.Tool)id_tool);
		hide ();
	}

	/// <summary>
	/// The teleporter asks first; its Yes takes the player back to the spaceship.
	/// </summary>
	public void teleport()
	{
		Main_GUI.ShowConfirmation ();
		hide ();
	}

	public void wait()
	{
		// By day the wait ends at night and by night at day. The climate starts the new half on
		// its next Update (weather, sky, night fear); the fade covers the change.
		Visor3DActivity.getInstance().Fade();
		MainActivity.getInstance().climate.b_day = !MainActivity.getInstance().climate.b_day;
	}
}
