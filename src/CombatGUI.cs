using UnityEngine;

/// <summary>
/// Canvas layer for the enemy status bars: MonsterController parents each bar under it.
/// </summary>
public class CombatGUI : Gui {
}
