/*
 * Runs the merchant trade window in two modes: in "buyer" mode the stock list (seller_content)
 * shows the merchant's goods for the player's current cell, and in "seller" mode it shows the
 * player's sellable inventory. Clicking a stock slot calls AddItem to move one unit into the cart
 * list (buyer_content, tracked in items_buyer), and clicking a cart slot calls RemoveItem to move
 * it back. Both end in UpdateCoins, which totals the cart and shows the transaction button only
 * when the deal can go through. pressButton then applies the cart to the inventory through Buy or
 * Sell and closes the window. Start must have filled the per-cell lookup tables before showMode
 * runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopGUI : Gui
{
	public GameObject seller_slot_ref;
	public GameObject buyer_slot_ref;
	public Transform seller_content;
	public Transform buyer_content;
	public Image seller_icon;
	public Image buyer_icon;
	public Text seller_title;
	public Text buyer_title;
	public Text coins;
	public Button transaction_btn;
	public Text transaction_btn_text;
	public Text mun_coins;
	public Text mun_coins_b;
	public Sprite vendor;
	public Sprite fisher_5;
	public Sprite fisher_36;
	public Sprite fisher_119;
	public Sprite fisher_134;
	public Sprite mun_icon;
	/// <summary>
	/// Cart rows, at most 12, each with its own count and per-unit price; Buy, Sell and UpdateCoins
	/// read only this list.
	/// </summary>
	public List<ShopSlotItem> items_buyer = new List<ShopSlotItem>();
	/// <summary>
	/// Stock rows whose counts go down as units enter the cart; only the seller branch of showMode
	/// fills it, so stock counts are tracked only when selling.
	/// </summary>
	public List<ShopSlotItem> items_seller = new List<ShopSlotItem>();
	/// <summary>
	/// Either "buyer" (player buys from the merchant) or "seller" (player sells to the merchant);
	/// any value other than "buyer" takes the selling paths.
	/// </summary>
	private string mode = "seller";
	/// <summary>
	/// Merchant stock per map cell; Start registers each array in items under the number in its
	/// name.
	/// </summary>
	private string[] items_vendor_15 = new string[15]{"CARROT","RICE","MILK","STONE","METAL","GOLD_STONE","FEATHER","ICE","LINEN","BREAD","ARROW","COAT","THREAD","CHOCOLATE","MEAT"};
	private string[] items_vendor_32 = new string[13]{"RADISH","STRAWBERRY","WOOD","DIAMOND","PEEL","SALVIA","FABRIC","THREAD","TENT","PAINT","RING","EGGS","BOTTLE"};
	private string[] items_vendor_58 = new string[9]{"BREAD","GRAPE","STONE","METAL","BANDAGE","VIOLET","CAULDRON","ROPE","FRAGANCE"};
	private string[] items_vendor_61 = new string[11]{"EGG","WHEAT","WOOD","METAL","LINEN","CAULDRON","BANDAGE","FABRIC","RICE","PIE","CHOCOLATE"};
	private string[] items_vendor_95 = new string[12]{"TOMATO","RICE","STONE","FEATHER","HIBISCUS","TENT","BANDAGE","FISHINGROD","WINE","MILK","BOTTLE","BROCOLLI"};
	private string[] items_vendor_139 = new string[11]{"GREEN_PEPPER","PINEAPPLE","BANDAGE","WOOD","SILVER_STONE","VOLCANIC_STONE","ARROW","CAULDRON","FABRIC","ROPE","SALAD"};

	/// <summary>
	/// Stock for cells 5, 36, 119 and 134, which Start pairs with the fisher portraits instead of
	/// the generic vendor one.
	/// </summary>
	private string[] items_vendor_5 = new string[12]{"FISH1","FISH3","SHRIMP","FISHINGROD","THREAD","WOOD","RICE","GOLD","TENT","LAVENDER","EGGS","ICECREAM"};
	private string[] items_vendor_36 = new string[14]{"FISH2","FISH4","LARVA","FISHINGROD","METAL","PAINT","WHEAT","MILK","THREAD","FISH_SKEWER","DIAMOND","BOTTLE","FISH_SOUP","FERN"};
	private string[] items_vendor_119 = new string[13]{"FISH1","FISH3","SHRIMP","FISHINGROD","WOOD","THREAD","RICE","MILK","TENT","WINE","EGGS","ARROW","SUSHI"};
	private string[] items_vendor_134 = new string[13]{"FISH2","FISH4","LARVA","FISHINGROD","METAL","CHOCOLATE","SILVER","PAINT","TENT","BOTTLE","MILK","GOLDEN_FEATHER","CHEESE"};

	
	
	
	/// <summary>
	/// Cell id to stock list and cell id to portrait; showMode indexes both with the current cell,
	/// so a cell missing from Start throws KeyNotFoundException.
	/// </summary>
	public Dictionary<int,string[]> items = new Dictionary<int, string[]>();
	public Dictionary<int,Sprite> vendors_icon = new Dictionary<int, Sprite>();

	/// <summary>
	/// Extra sell-price factor from the INTELLIGENCE stat, kept in 0 to 0.4 and added to a base of
	/// 0.6.
	/// </summary>
	private float intelligence_improvement = 1f;

	/// <summary>
	/// Copied from the character in showMode; when true, buying prices are halved and truncated.
	/// </summary>
	public bool b_loved;
	public void show()
	{
		base.show ();

		Analytics.GetInstance ().SendScreen ("merchant");
	}
	
	/// <summary>
	/// Rebuilds the whole window for a trade: clears both lists and old slots, fills the stock list
	/// for the mode, sets portraits, titles and coin labels, then lets UpdateCoins hide the button
	/// for the empty cart.
	/// </summary>
	public void showMode(string _mode)
	{
		show ();

		b_loved = MainActivity.getInstance ().character.b_love;
		
		buyer_slot_ref.SetActive (false);
		// Example: INTELLIGENCE 10 gives 0.2 and a sell factor of 0.8; INTELLIGENCE 25 gives 0.5,
		// clamped to 0.4, so items sell at full price.
		intelligence_improvement = Mathf.Clamp (ItemsActivity.getInstance ().getStatusParam ("INTELLIGENCE") / 50f,0f,0.4f);

		int current_cell = MainActivity.getInstance ().scenario_manager.current_cell;
		mode = _mode;
		items_seller.Clear ();
		items_buyer.Clear ();
		// Only instantiated slots carry Unity's "(Clone)" suffix, so the template slots stay and
		// can be copied again.
		foreach(Transform tran in buyer_content)
		{
			if(tran.gameObject.name.Contains("Clone"))
			{
				Destroy (tran.gameObject);
			}
		}
		foreach(Transform tran in seller_content)
		{
			if(tran.gameObject.name.Contains("Clone"))
			{
				Destroy (tran.gameObject);
			}
		}
		if (mode == "buyer") {
			// Buyer branch: stock rows are not added to items_seller, so buying never lowers a
			// stock count.
			string[] store_items = items [current_cell];
			for (int i = 0; i < store_items.Length; i++) {
				GameObject new_obj = Instantiate(seller_slot_ref);
				new_obj.transform.SetParent(seller_content); 
				new_obj.transform.localScale = new Vector3(1,1,1);
				new_obj.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (store_items[i]);
				new_obj.GetComponent<ShopSlotItem>().item_name.text = Language.Get (store_items[i].ToLower(),"Items");
				new_obj.GetComponent<ShopSlotItem>().key = store_items[i];
				// Merchant stock rows show no count badge.
				new_obj.GetComponent<ShopSlotItem>().item_count.transform.parent.gameObject.SetActive(false);

				if(b_loved){
					// Example: a base price of 15 becomes (int)7.5 = 7 coins when loved.
					new_obj.GetComponent<ShopSlotItem>().price_unit = (int)((float)ItemsActivity.getInstance().prices[store_items[i]]*0.5f);	
				}else {
					new_obj.GetComponent<ShopSlotItem>().price_unit = ItemsActivity.getInstance().prices[store_items[i]];
				}

				new_obj.GetComponent<ShopSlotItem>().price.text = new_obj.GetComponent<ShopSlotItem>().price_unit.ToString()+"c";
			}
			this.seller_icon.sprite = vendors_icon[current_cell];
			this.buyer_icon.sprite = mun_icon;
			this.seller_title.text = Language.Get ("merchant","General").ToUpper();
			this.buyer_title.text = "MÛN";
			this.transaction_btn_text.text = Language.Get ("buy","General").ToUpper();
			this.mun_coins.transform.parent.gameObject.SetActive (true);
			this.mun_coins_b.transform.parent.gameObject.SetActive (false);
			// Buyer mode uses a fixed content size, unlike the seller branch, which grows with the
			// item count.
			this.seller_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (524,530);
		} else {
			int num_items = 0;
			for(int i = 0; i < ItemsActivity.getInstance().inventory_items.Count; i++){
				// SPECIAL items and the coins themselves are never offered for sale.
				if(ItemsActivity.getInstance().inventory_items[i].type != Item.Type.SPECIAL && ItemsActivity.getInstance ().inventory_items [i].key != "COIN"){
					GameObject new_obj = Instantiate(seller_slot_ref);
					new_obj.transform.SetParent(seller_content); 
					new_obj.transform.localScale = new Vector3(1,1,1);
					new_obj.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (ItemsActivity.getInstance().inventory_items[i].key);
					new_obj.GetComponent<ShopSlotItem>().item_name.text = Language.Get (ItemsActivity.getInstance().inventory_items[i].key.ToLower(),"Items");
					new_obj.GetComponent<ShopSlotItem>().key = ItemsActivity.getInstance().inventory_items[i].key;
					new_obj.GetComponent<ShopSlotItem>().item_count.transform.parent.gameObject.SetActive(true);
					new_obj.GetComponent<ShopSlotItem>().item_count.text = ItemsActivity.getInstance ().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key).ToString();
					// Example: base price 50 with intelligence_improvement 0.4 sells at (int)(50 *
					// 1.0) = 50; with 0 it sells at 30.
					new_obj.GetComponent<ShopSlotItem>().price_unit = (int)((float)ItemsActivity.getInstance().prices[ItemsActivity.getInstance().inventory_items[i].key] * (0.6f+intelligence_improvement));
					new_obj.GetComponent<ShopSlotItem>().price.text = new_obj.GetComponent<ShopSlotItem>().price_unit.ToString()+"c";
					items_seller.Add (new_obj.GetComponent<ShopSlotItem>());
					num_items++;
				};
			}
			this.buyer_icon.sprite = vendors_icon[current_cell];
			this.seller_icon.sprite = mun_icon;
			this.buyer_title.text = Language.Get ("merchant","General").ToUpper();
			this.seller_title.text = "MÛN";
			this.transaction_btn_text.text = Language.Get ("sell","General").ToUpper();
			this.mun_coins.transform.parent.gameObject.SetActive (false);
			this.mun_coins_b.transform.parent.gameObject.SetActive (true);
			// Height grows by 120 per started group of 5 items: 7 items give (7/5+1)*120 = 240.
			this.seller_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (524,(num_items/5+1)*120);

		}
		// The cart is empty after the clears above, so the total starts at 0 until UpdateCoins
		// recomputes it.
		coins.text = "0";
		this.transaction_btn.gameObject.SetActive (false);
		this.mun_coins.text = ItemsActivity.getInstance ().getInventoryNumObject ("COIN").ToString ();
		this.mun_coins_b.text = ItemsActivity.getInstance ().getInventoryNumObject ("COIN").ToString ();
		this.seller_slot_ref.SetActive (false);
		// Scrolls the stock list back to the top for the new trade.
		this.seller_content.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0,0);
		UpdateCoins ();
	}
	
	
	public void hide()
	{
		base.hide();
	}
	

	/// <summary>
	/// Starts hidden; the window opens only through showMode.
	/// </summary>
	void Awake()
	{
		hide();	
	}
	// Use this for initialization
	void Start () 
	{
		// Cell ids double as keys for the stock lists; Dictionary.Add throws if a key is added
		// twice, so Start must run only once.
		items.Add (5, items_vendor_5);
		items.Add (15, items_vendor_15);
		items.Add (32, items_vendor_32);
		items.Add (36, items_vendor_36);
		items.Add (58, items_vendor_58);
		items.Add (61, items_vendor_61);
		items.Add (95, items_vendor_95);
		items.Add (119, items_vendor_119);
		items.Add (134, items_vendor_134);
		items.Add (139,items_vendor_139);
		
		// Each cell with stock needs a portrait here too, or showMode throws on the icon lookup.
		vendors_icon.Add (5, fisher_5);
		vendors_icon.Add (15, vendor);
		vendors_icon.Add (32, vendor);
		vendors_icon.Add (36, fisher_36);
		vendors_icon.Add (58, vendor);
		vendors_icon.Add (61, vendor);
		vendors_icon.Add (95, vendor);
		vendors_icon.Add (119, fisher_119);
		vendors_icon.Add (134, fisher_134);
		vendors_icon.Add (139, vendor);
	}
	
	/// <summary>
	/// Moves one unit of key from the stock list into the cart: bumps an existing cart row or makes
	/// a new one, and in seller mode lowers the matching stock count.
	/// </summary>
	public void AddItem(string key)
	{
		bool b_find = false;
		for (int i = 0; i < items_buyer.Count; i++) {
			if(items_buyer[i].key == key){
				// Both count and row price live only in the Text fields and are parsed back as
				// integers on each change.
				items_buyer[i].item_count.text = (int.Parse(items_buyer[i].item_count.text)+1).ToString();
				items_buyer[i].price.text = (int.Parse(items_buyer[i].item_count.text)*items_buyer[i].price_unit).ToString()+"c";
				b_find = true;
				// Setting i to Count ends the loop after the first match.
				i = items_buyer.Count;
			}
		}
		// With 12 rows already in the cart, a new key is ignored and stays in the stock list.
		if (b_find == false && items_buyer.Count < 12) {
			GameObject new_obj = Instantiate(buyer_slot_ref);
			new_obj.transform.SetParent(buyer_content); 
			new_obj.transform.localScale = new Vector3(1,1,1);
			new_obj.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon (key);
			new_obj.GetComponent<ShopSlotItem>().item_name.text = Language.Get (key.ToLower(),"Items");
			new_obj.GetComponent<ShopSlotItem>().key = key;
			new_obj.GetComponent<ShopSlotItem>().item_count.text = "1";
			// The unit price follows the same rules as the stock list, so the cart row matches
			// what the player clicked.
			if(mode == "seller")
			{
				new_obj.GetComponent<ShopSlotItem>().price_unit = (int)((float)ItemsActivity.getInstance().prices[key] * (0.6f+intelligence_improvement));
			}else if(b_loved){
				new_obj.GetComponent<ShopSlotItem>().price_unit = (int)((float)ItemsActivity.getInstance().prices[key]*0.5f);
			} else {
				new_obj.GetComponent<ShopSlotItem>().price_unit = ItemsActivity.getInstance().prices[key];
			}
			new_obj.GetComponent<ShopSlotItem>().price.text = new_obj.GetComponent<ShopSlotItem>().price_unit.ToString()+"c";
			items_buyer.Add (new_obj.GetComponent<ShopSlotItem>());
			// showMode deactivates the cart template, so each clone starts inactive and must be
			// switched on here.
			new_obj.SetActive(true);
		}
		else if (b_find == false)
			return;
		if (mode == "seller") {
			for (int i = 0; i < items_seller.Count; i++) {
				if(items_seller[i].key == key){
					// The stock row hides at zero, so it can no longer be clicked into the cart.
					items_seller[i].item_count.text = (int.Parse(items_seller[i].item_count.text)-1).ToString();
					if(int.Parse(items_seller[i].item_count.text) <= 0)
					{
						items_seller[i].gameObject.SetActive(false);
					}
				}
			}
		}
		UpdateCoins ();
		
	}
	/// <summary>
	/// Moves one unit of key back out of the cart; a row that reaches zero is removed from
	/// items_buyer and destroyed.
	/// </summary>
	public void RemoveItem (string key)
	{
		for (int i = 0; i < items_buyer.Count; i++) {
			if(items_buyer[i].key == key){
				items_buyer[i].item_count.text = (int.Parse(items_buyer[i].item_count.text)-1).ToString();
				items_buyer[i].price.text = (int.Parse(items_buyer[i].item_count.text)*items_buyer[i].price_unit).ToString()+"c";
				if(int.Parse(items_buyer[i].item_count.text) <= 0)
				{
					GameObject go = items_buyer[i].gameObject;
					items_buyer.Remove(items_buyer[i]);
					Destroy(go);
				}
			}
		}
		// In seller mode the unit goes back to the stock row, which is shown again in case it had
		// hit zero.
		if (mode == "seller") {
			for (int i = 0; i < items_seller.Count; i++) {
				if(items_seller[i].key == key){
					items_seller[i].item_count.text = (int.Parse(items_seller[i].item_count.text)+1).ToString();
					items_seller[i].gameObject.SetActive(true);
				}
			}
		}
		UpdateCoins ();
	}
	/// <summary>
	/// Total is the sum of count times unit price over the cart rows, written to coins.text, which
	/// Buy and Sell later read as the coin amount.
	/// </summary>
	public void UpdateCoins ()
	{
		int total_coins = 0;
		for (int i = 0; i < items_buyer.Count; i++) {
			total_coins +=int.Parse(items_buyer[i].item_count.text)*items_buyer[i].price_unit;
		}
		coins.text = total_coins.ToString ();
		// Because && binds tighter than ||, the button hides whenever the total is 0, and in buyer
		// mode also when the player has fewer coins than the total.
		if (this.mode == "buyer" && ItemsActivity.getInstance ().getInventoryNumObject ("COIN") < total_coins || total_coins == 0) {
			coins.color = new Color32 (250, 72, 72, 255);
			this.transaction_btn.gameObject.SetActive(false);
		} else {
			coins.color = new Color (1, 1, 1, 1);
			this.transaction_btn.gameObject.SetActive(true);			
		}

	}
	
	/// <summary>
	/// Wired to transaction_btn; UpdateCoins leaves that button shown only when the cart total is
	/// above zero.
	/// </summary>
	public void pressButton ()
	{
		if (this.mode == "buyer") {
			Buy();
		} else {
			Sell ();
		}
	}
	
	/// <summary>
	/// Adds every cart row's count to the inventory, then takes the displayed total in coins and
	/// closes the window.
	/// </summary>
	public void Buy ()
	{
		for (int i = 0; i < items_buyer.Count; i++) {
			ItemsActivity.getInstance().addInventoryNumObject(items_buyer[i].key,int.Parse(items_buyer[i].item_count.text));
		}
		ItemsActivity.getInstance ().removeInventoryNumObject ("COIN", int.Parse(coins.text), true);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.coin_remove,0,false,0.3f);
		hide ();
	}
	
	/// <summary>
	/// Takes every cart row's count out of the inventory, then pays the displayed total in coins
	/// and closes the window.
	/// </summary>
	public void Sell ()
	{
		for (int i = 0; i < items_buyer.Count; i++) {
			ItemsActivity.getInstance().removeInventoryNumObject(items_buyer[i].key,int.Parse(items_buyer[i].item_count.text));
		}
		ItemsActivity.getInstance ().addInventoryNumObject ("COIN", int.Parse(coins.text), true);
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.coin_increase,0,false,0.3f);
		hide ();
	}
	
}
