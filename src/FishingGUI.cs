/*
 * Runs one fishing attempt. show consumes one bait (LARVA when id_bait is 1, otherwise SHRIMP),
 * plays the fishing sounds and opens the fishing scene. CheckCaught reads fish.b_caught and shows
 * either a random fish from the sprite array matching the bait or a "nothing" result, then starts
 * waitForEndFish. After 3.5 s that coroutine sets end_fishing, and 0.4 s later it grants the fish
 * or may break the rod.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FishingGUI : Gui {

	public FishController fish;
	public bool end_fishing;
	public GameObject Mun_happy;
	public GameObject Mun_angry;
	public GameObject result_Panel;
	public GameObject fish_scene;
	public Text info_text;
	public Image fish_icon;
	public Text fish_name;
	public Sprite[] fishes_bait1;
	public Sprite[] fishes_bait2;
	public Sprite nothing_sprite;
	public int id_bait = 1;

	private string fish_key = string.Empty;

	public void show () {
		end_fishing = false;
		fish_scene.SetActive(true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.fishing, 0f, false, 1f);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.fish_reel, 1f, false, 1f);
		//Decrement bait quantity
		if (id_bait == 1)
        {
			ItemsActivity.getInstance().removeInventoryNumObject("LARVA", 1, true);
		}
		else
		{
			ItemsActivity.getInstance().removeInventoryNumObject("SHRIMP", 1, true);
		}
		base.show();
		result_Panel.SetActive(false);
	}

	public void hide()
	{
		end_fishing = false;
		base.hide();
	}

	void Awake()
	{
		// Awake uses this class's hide, which also clears end_fishing.
		hide();
	}

	void Start () {
	
	}


	public void CheckCaught()
	{
		result_Panel.SetActive(true);
		fish_scene.SetActive(false);
		// Cleared first so that a miss leaves fish_key empty for waitForEndFish.
		fish_key = string.Empty;
		if(fish.b_caught)
		{
			Mun_angry.SetActive(false);
			Mun_happy.SetActive(true);

			if (id_bait == 1)
				fish_icon.sprite = fishes_bait1[UnityEngine.Random.Range(0,fishes_bait1.Length)];
			else
				fish_icon.sprite = fishes_bait2[UnityEngine.Random.Range(0,fishes_bait2.Length)];

			fish_name.text = Language.Get(fish_icon.sprite.name.ToLower(), "Items");
			info_text.text = Language.Get("fish_caught","Mun_dialog");
			// The sprite's name doubles as the inventory key, and its lowercase form is the
			// localization key.
			fish_key = fish_icon.sprite.name;
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0f, false, 1f);
		}
		else
		{
			Mun_angry.SetActive(true);
			Mun_happy.SetActive(false);
			fish_icon.sprite = nothing_sprite;
			fish_name.text = Language.Get("nothing", "Items");
			info_text.text = Language.Get("fish_no_caught","Mun_dialog");
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert_bad, 0f, false, 1f);
		}
		StartCoroutine(waitForEndFish());
	}

	IEnumerator waitForEndFish()
	{
		yield return new UnityEngine.WaitForSeconds(3.5f);
		end_fishing = true;
		yield return new UnityEngine.WaitForSeconds(0.4f);
		if (fish_key != string.Empty)
		{
			ItemsActivity.getInstance().addInventoryNumObject(fish_key, 1, true);
			// A catch also calls enableCraftRecipe for FISHINGROD.
			MainActivity.getInstance().enableCraftRecipe("FISHINGROD", true);
		}
		else
		{
			// Range(0,3) returns 0, 1 or 2, so a miss destroys one fishing rod one time in three.
			if (UnityEngine.Random.Range(0,3) == 0)
            {
				ItemsActivity.getInstance().removeInventoryNumObject("FISHINGROD", 1, true);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.box_break, 0f, false, 1f);
			}

		}
	}
}
