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
		// By day the wait ends at night and by night at day; the fade covers the change.
		DayNightCycleManager climate = MainActivity.getInstance().climate;
		Visor3DActivity.getInstance().Fade();
		climate.b_day = !climate.b_day;
		climate.UpdateClimate();
		MainActivity.getInstance().UpdateNightAfraid();
	}
}
