using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The status panel of a monster in a fight: its level, its life bar and the last amount it lost
/// or got back. MonsterController creates, fills and destroys it.
/// </summary>
public class EnemyStatusController : MonoBehaviour {

	public MonsterController enemy_controller;
	public RectTransform lifeBar;
	public Text level;
	public Text points;

	public void Damage (int damage)
	{
		points.text = "-" + damage.ToString();
	}

	public void Cure (int cure)
	{
		points.text = "+" + cure.ToString();
	}
}
