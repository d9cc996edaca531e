using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Daily reward, offered on the first start of a new day. MainActivity calls show() on every
/// start, so show() decides whether the reward is due.
/// </summary>
public class DailyRewardGUI : Gui {

	public Text title_text;
	public Text reward_text;
	public Text claim_text;
	public Image reward_icon;

	private int reward_coins = 100;

	public void show()
	{
		// last_ini_time holds when the last session ended (Unix seconds, UTC); a first run has
		// just written the present time. The reward is due only when that was on an earlier day.
		int last_time = int.Parse(AppPlayerPrefs.getValue("last_ini_time", AppPlayerPrefs.PARAM_TYPE.INT));
		if (new DateTime(1970, 1, 1).AddSeconds(last_time).Date == DateTime.UtcNow.Date)
		{
			return;
		}
		base.show();

		title_text.text = Language.Get("daily_reward", "General").ToUpper();
		claim_text.text = Language.Get("claim", "General").ToUpper();
		reward_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("COIN");
		reward_text.text = "+" + reward_coins;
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

	public void claim()
	{
		ItemsActivity.getInstance().addInventoryNumObject("COIN", reward_coins, true);
		hide();
	}
}
