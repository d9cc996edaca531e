using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Help pop-up with a picture of the way, shown when the player heads east from cell 57 on quest
/// 58/2.
/// </summary>
public class ScreenshotHelpGUI : Gui {

	public Text help_text;
	public Text close_text;

	public void show()
	{
		base.show();

		help_text.text = Language.Get("screenshot_help", "General");
		close_text.text = Language.Get("close", "General").ToUpper();
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		hide();
	}
}
