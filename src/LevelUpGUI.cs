/*
 * Shows a level-up panel offering two different stats to raise by one. show reads STRENGTH,
 * INTELLIGENCE, STAMINA and AGILITY and picks two distinct indices into keys. It fills in their
 * icons, names and current values, pauses time and reports the screen to analytics. upgradeFeature
 * adds 1 to the chosen stat, updates extras and the character's speed and attack wait, and hides
 * the panel, which restores time. random_feature1 and random_feature2 carry the picks from show to
 * upgradeFeature and showDescrip.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class LevelUpGUI : Gui {

	public Text level_text;
	public Text feature1_text;
	public Text feature2_text;
	public Text upgrade_text;
	public Text feature1_value_text;
	public Text feature2_value_text;
	public Text characteristic_descrip;
	public Image feature1_icon;
	public Image feature2_icon;
	public Sprite[] feature_sprites;

	private int random_feature1;
	private int random_feature2;
	public string[] keys = new string[]{"STRENGTH", "INTELLIGENCE", "STAMINA", "AGILITY"};

	public void show () {
		base.show();

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0f, false, 0.5f);

		int _strenght = ItemsActivity.getInstance().getStatusParam("STRENGTH");
		int _intelligence = ItemsActivity.getInstance().getStatusParam("INTELLIGENCE");
		int _stamina = ItemsActivity.getInstance().getStatusParam("STAMINA");
		int _agility = ItemsActivity.getInstance().getStatusParam("AGILITY");

		// The order matches keys and feature_sprites, so one index selects the value, name and
		// icon.
		int[] _all_feautures = new int[]{_strenght,_intelligence,_stamina,_agility};
		int _max_feature = _all_feautures.Max();
		int _min_feature = _all_feautures.Min();

		random_feature1 = UnityEngine.Random.Range(0,4);
		int _iterations = 0;
		// Rerolls, up to five times, while the pick is a highest stat and the spread exceeds 4.
		// With stats 10, 3, 4, 5 the spread is 7, so picking index 0 rerolls; after five rerolls
		// the last pick stands.
		while(_all_feautures[random_feature1] == _max_feature && _max_feature - _min_feature > 4 && _iterations < 5)
		{
			random_feature1 = UnityEngine.Random.Range(0,4);
			_iterations++;
		}

		_iterations = 0;
		random_feature2 = UnityEngine.Random.Range(0,4);
		// The second pick loops until it differs from the first without limit, while the
		// avoid-the-highest rule again stops after five rerolls.
		while(random_feature1 == random_feature2 || (_all_feautures[random_feature2] == _max_feature && _max_feature - _min_feature > 4 && _iterations < 5))
		{
			random_feature2 = UnityEngine.Random.Range(0,4);
			_iterations++;
		}
			

		feature1_icon.sprite = feature_sprites[random_feature1];
		feature2_icon.sprite = feature_sprites[random_feature2];
		feature1_text.text = Language.Get(keys[random_feature1].ToLower(), "General").ToUpper();
		feature2_text.text = Language.Get(keys[random_feature2].ToLower(), "General").ToUpper();
		level_text.text = Language.Get("level", "General").ToUpper() + " " + ItemsActivity.getInstance().getStatusParam("LEVEL");
		upgrade_text.text = Language.Get("upgrade_feature", "General");
		feature1_value_text.text = _all_feautures[random_feature1].ToString();
		feature2_value_text.text = _all_feautures[random_feature2].ToString();
		characteristic_descrip.text = string.Empty;
		// Game time stays stopped until hide sets timeScale back to 1.
		Time.timeScale = 0;

		Analytics.GetInstance().SendScreen("LEVEL UP "+ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}
	
	public void hide()
	{
		base.hide();
		Time.timeScale = 1;
	}

	void Awake()
	{
		base.hide();
	}

	public void upgradeFeature(int id)
	{
		// id 0 raises the first offered stat; any other id raises the second.
		if (id == 0)
		{
			ItemsActivity.getInstance().addStatusParam(keys[random_feature1], 1);
			Analytics.GetInstance().SendEvent("UPGRADE", keys[random_feature1]);
		}
		else
		{
			ItemsActivity.getInstance().addStatusParam(keys[random_feature2], 1);
			Analytics.GetInstance().SendEvent("UPGRADE", keys[random_feature2]);
		}
		Params.updateExtra(false);
		MainActivity.getInstance().scenario_manager.character.UpdateCurrentSpeed();
		MainActivity.getInstance().scenario_manager.character.UpdateAttackWaitTime();

		hide();
	}

	public void showDescrip(int id)
	{
		// Uses the same id mapping as upgradeFeature; the lookup key is the stat name in lowercase
		// plus "_descrip".
		if (id == 0)
			characteristic_descrip.text = Language.Get(keys[random_feature1].ToLower()+"_descrip", "General");
		else
			characteristic_descrip.text = Language.Get(keys[random_feature2].ToLower()+"_descrip", "General");
	}
}
