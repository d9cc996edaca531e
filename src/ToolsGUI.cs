using UnityEngine;

/// <summary>
/// Tool screen: holds the day and night icons StatusGUI shows, and the wait that skips time to the
/// other half of the day.
/// </summary>
public class ToolsGUI : Gui {

	public Sprite night;
	public Sprite day;

	public void wait()
	{
		// By day the wait ends at night and by night at day. The climate starts the new half on
		// its next Update (weather, sky, night fear); the fade covers the change.
		Visor3DActivity.getInstance().Fade();
		MainActivity.getInstance().climate.b_day = !MainActivity.getInstance().climate.b_day;
	}
}
