using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Rate the game" dialog, shown on every start once five starts are counted. Closing it asks again
/// next time; rating stops the count.
/// </summary>
public class RateGUI : Gui {

	public Text rate_text;
	public Text rate_btn_text;
	public Text close_text;

	public void show()
	{
		base.show();

		rate_text.text = Language.Get("rate_text", "General");
		rate_btn_text.text = Language.Get("rate", "General").ToUpper();
		close_text.text = Language.Get("close", "General").ToUpper();
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		// Hidden in Awake, since MainActivity.Start may show it before this screen's Start.
		hide();
	}

	public void rate()
	{
		// -1 stops the launch count in MainActivity.Start, so the dialog does not show again.
		AppPlayerPrefs.recordValue("Num_inits", "-1", AppPlayerPrefs.PARAM_TYPE.INT);
		hide();
	}
}
