/*
 * Backs one slot of the shop or pantry lists: pressing and holding on the slot repeats action,
 * which routes to ShopGUI or PantryGUI depending on b_pantry and on whether the slot sits in the
 * cart (b_buyer_panel). The hold repeats faster over time and cancels when the pointer moves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopSlotItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Button button;
	public Image item_icon;
	public Text item_name;
	public Text item_count;
	public Text price;
	public string key;
	
	public ShopGUI Shop_GUI;
	
	public PantryGUI Pantry_GUI;
	private Vector3 prev_mouse_pos;
	
	public int price_unit;
	/// <summary>
	/// Set by OnDown and read by Update; released on pointer up, on disable, on a drag, or when the
	/// button is not interactable.
	/// </summary>
	private bool b_pressed;
	/// <summary>
	/// Delay before the next repeat: 0.5, 0.4, 0.3, 0.2, then 0.1 seconds for the rest of the hold.
	/// </summary>
	private float pause_time = 0.5f;
	private float last_time;
	
	public bool b_buyer_panel;
	public bool b_pantry;
	
	void Awake ()
	{
		this.button = this.gameObject.GetComponent<Button>();
	}
	
	
	public void OnDown ()
	{
		// Ignores repeat down events while already held, so the timer and start position are not
		// reset.
		if(!b_pressed)
		{
			b_pressed = true;
			pause_time = 0.5f;
			last_time = Time.time;
			prev_mouse_pos = Input.mousePosition;
		}
	}
	
	public void OnUp ()
	{
		b_pressed = false;
		pause_time = 0.5f;
		last_time = Time.time;
	}
	
	void OnDisable()
	{
		OnUp ();
	}
	
	public void action ()
	{
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click,0,false,1f);
		if(b_buyer_panel)
		{
			if(!b_pantry)
			{
				Shop_GUI.RemoveItem (key);
			} else {
				Pantry_GUI.AddItemtoInventory(key);
			}
		} else {
			if(!b_pantry)
			{
				Shop_GUI.AddItem (key);
			} else {
				Pantry_GUI.AddItemtoPantry(key);
			}
		}
	}
	
	void Update()
	{
		if(b_pressed && button.interactable)
		{
			if(Time.time-last_time > pause_time)
			{
				// Moving 5 pixels or more from where the press began ends the hold, so a scroll
				// drag does not trigger purchases.
				if(Vector2.Distance(Input.mousePosition,prev_mouse_pos) < 5)
				{
					action ();
					pause_time = Mathf.Clamp (pause_time-0.1f,0.1f,0.5f);
					last_time = Time.time;
				}else {
					b_pressed = false;
				}
			}
		} else {
			OnUp();
			
		}
	}
	
	#region IPointerDownHandler implementation
	
	public void OnPointerDown (PointerEventData eventData)
	{
		this.OnDown ();
	}
	
	#endregion
	#region IPointerUpHandler implementation
	
	public void OnPointerUp (PointerEventData eventData)
	{
		this.OnUp ();
	}


	#endregion
}
