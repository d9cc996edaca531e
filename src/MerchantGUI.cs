/*
 * Runs the merchant menu. show greets with a sound, sets the localized labels, picks the vendor
 * icon for the current cell, and enables resting only when the player has at least 50 COIN. Buy
 * and Sell pass control to the shop panel in the matching mode, Rest spends the coins and sleeps,
 * and each one closes this menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MerchantGUI : Gui {

	public Text buy_text;
	public Text sell_text;
	public Text sleep_text;
	public Text sleep_coin_text;

	public ShopGUI Shop_GUI;
	public Button sleep_btn;
	public Image Ank_icon1;
	public Image Ank_icon2;

	public void show()
	{
		base.show();

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.hello, 0f, false, 0.3f);

		//TRAD
		buy_text.text = Language.Get("buy", "General").ToUpper();
		sell_text.text = Language.Get("sell", "General").ToUpper();
		sleep_text.text = Language.Get("rest", "General").ToUpper();

		//necesario cambio de vendedor
		Ank_icon1.sprite = Shop_GUI.vendors_icon[MainActivity.getInstance().scenario_manager.current_cell];
		Ank_icon2.sprite = Ank_icon1.sprite;
		//comprobar si tiene coins para el descanso
		if (ItemsActivity.getInstance().getInventoryNumObject("COIN") < 50)
		{
			sleep_coin_text.color = Params.color_disable;
			sleep_btn.interactable = false;
		} 
		else
		{
			sleep_coin_text.color = Params.color_enable;
			sleep_btn.interactable = true;
		}
	}

	public void hide()
	{
		base.hide();
	}

	void Awake () {
		hide();
	}

	void Start () {
	
	}

	public void Sell()
	{
		Shop_GUI.showMode("seller");
		hide();
	}

	public void Buy()
	{
		Shop_GUI.showMode("buyer");
		hide();
	}

	public void Rest()
	{
		// Rest does not check the coin count itself; it relies on show having disabled the button
		// below 50.
		ItemsActivity.getInstance().removeInventoryNumObject("COIN", 50, true);
		MainActivity.getInstance().character.sleep(true);
		hide();
	}

}
