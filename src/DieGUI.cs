using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Death screen, opened by Character when its health runs out. The game is paused until the player
/// wakes up again at the spaceship.
/// </summary>
public class DieGUI : Gui {

	public Text title_text;
	public Text respawn_text;

	public void show()
	{
		base.show();
		Time.timeScale = 0;
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.death, 0f, false, 1f);

		title_text.text = Language.Get("die_title", "General").ToUpper();
		respawn_text.text = Language.Get("respawn", "General").ToUpper();
	}

	public void hide()
	{
		base.hide();
		Time.timeScale = 1;
	}

	void Awake()
	{
		// Calls base.hide directly so loading the screen never changes Time.timeScale.
		base.hide();
	}

	public void respawn()
	{
		hide();
		// Character has already ended the fight; health and energy are filled up, and the death
		// teleport skips the glow.
		MainActivity.getInstance().character.cureCharacter(10000);
		MainActivity.getInstance().character.updateEnergy(10000);
		MainActivity.getInstance().scenario_manager.Teleport(56, true);
	}
}
