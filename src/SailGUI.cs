using UnityEngine;

/// <summary>
/// The harbour screen on /Canvas/SailGUI. Sailing goes through the world map, which opens in
/// harbour mode in a harbour cell (MapGUI.ShowMap).
/// </summary>
public class SailGUI : Gui {

}
