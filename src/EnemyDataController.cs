using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows over a monster the damage a magic hit did to it.
/// </summary>
public class EnemyDataController : MonoBehaviour {

	public Text damage_text;

	public void showDamage (int damage)
	{
		damage_text.text = "-" + damage.ToString();
	}
}
