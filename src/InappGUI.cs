using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-app shop. No store can be reached, so buying only tells the player so: nothing is granted
/// and no purchase flag is written.
/// </summary>
public class InappGUI : Gui {

	public Text title_text;
	public Text close_text;
	public Text info_text;
	public Text bag_text;
	public Text bow_text;
	public Text periapt_text;
	public Text battery_text;
	public Text teleporter_text;

	public void show()
	{
		base.show();

		title_text.text = Language.Get("shop", "General").ToUpper();
		close_text.text = Language.Get("close", "General").ToUpper();
		bag_text.text = Language.Get("bag", "Items").ToUpper();
		bow_text.text = Language.Get("bow", "Items").ToUpper();
		periapt_text.text = Language.Get("periapt", "Items").ToUpper();
		battery_text.text = Language.Get("battery", "Items").ToUpper();
		teleporter_text.text = Language.Get("teleporter", "Items").ToUpper();
		info_text.text = string.Empty;
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		hide();
	}

	public void buy()
	{
		info_text.text = Language.Get("store_unavailable", "General");
	}
}
