using UnityEngine;

/// <summary>
/// The harbour screen on /Canvas/SailGUI. Sailing goes through the world map, which opens in
/// harbour mode in a harbour cell (MapGUI.ShowMap); no member of this screen is used.
/// </summary>
public class SailGUI : Gui {

}
