/*
 * Fills a status panel with the character's health, energy, level, attributes and needs, and
 * pauses game time while the panel is open. show sets the localized titles, picks the day or night
 * wait option, and writes counts and bar sizes from Character and ItemsActivity. It also shows a
 * tutorial text the first time the panel opens. wait hands off to ToolsGUI and closes the panel,
 * and hide restores normal time.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusGUI : Gui
{

	public Character character;
	public Text health_title;
	public Text energy_title;
	public Text exp_title;
	public Text strength_title;
	public Text intelligence_title;
	public Text stamina_title;
	public Text agility_title;
	public Text hungry_title;
	public Text thirsty_title;
	public Text cold_title;
	public Text tiredness_title;
	public Text tuto_text;
	public Text health_count;
	public Text energy_count;
	public Text strength_count;
	public Text intelligence_count;
	public Text stamina_count;
	public Text agility_count;
	public Text hungry_count;
	public Text thirsty_count;
	public Text cold_count;
	public Text tiredness_cound;
	public Text level_count;
	public Text next_level_count;
	public Text wait_text;
	public RectTransform health_bar;
	public RectTransform energy_bar;
	public RectTransform exp_bar;
	public Image hungry_bar;
	public Image thirsty_bar;
	public Image cold_bar;
	public Image tiredness_bar;
	public Image wait_icon;
	public Image exp_wheel;
	public GameObject tuto;
	public GameObject max;
	public GameObject wait_arrow;
	public ToolsGUI Tools_GUI;

	public void show ()
	{
		base.show ();
		// A time scale of 0 freezes time-based updates until hide sets it back to 1.
		Time.timeScale = 0;
		Analytics.GetInstance ().SendScreen ("STATUS");

		health_title.text = Language.Get ("health_pt", "General").ToUpper ();
		energy_title.text = Language.Get ("energy_pt", "General").ToUpper ();
		exp_title.text = Language.Get ("experience", "General").ToUpper ();
		strength_title.text = Language.Get ("strength", "General").ToUpper ();
		intelligence_title.text = Language.Get ("intelligence", "General").ToUpper ();
		stamina_title.text = Language.Get ("stamina", "General").ToUpper ();
		agility_title.text = Language.Get ("agility", "General").ToUpper ();
		hungry_title.text = Language.Get ("hungry", "General").ToUpper ();
		thirsty_title.text = Language.Get ("thirsty", "General").ToUpper ();
		cold_title.text = Language.Get ("cold", "General").ToUpper ();
		tiredness_title.text = Language.Get ("tiredness", "General").ToUpper ();

		// During the day the panel offers waiting for night; at night it offers waiting for day.
		if (MainActivity.getInstance ().climate.b_day) {
			wait_icon.sprite = Tools_GUI.night;
			wait_text.text = Language.Get ("wait_for_night", "General");
		} else {	
			wait_icon.sprite = Tools_GUI.day;
			wait_text.text = Language.Get ("wait_for_day", "General");
		}

		if (MainActivity.getInstance ().b_night_afraid) {
			wait_arrow.SetActive (true);
		} else {	
			wait_arrow.SetActive (false);
		}

		// Actualizar datos
		health_count.text = character.current_PV + " / " + character.MAX_PV;
		energy_count.text = character.current_PE + " / " + character.MAX_PE;
		level_count.text = ItemsActivity.getInstance ().getStatusParam ("LEVEL").ToString ();

		// Below the maximum level the next level is shown. At the maximum, the parents of the
		// next-level label and the experience bar are hidden and the max marker is shown; this
		// class never turns them back on.
		if (ItemsActivity.getInstance ().getStatusParam ("LEVEL") < Params.MAX_LEVEL) {
			next_level_count.text = (ItemsActivity.getInstance ().getStatusParam ("LEVEL") + 1).ToString ();
			max.SetActive (false);
		} else {
			next_level_count.transform.parent.gameObject.SetActive (false);
			exp_bar.transform.parent.gameObject.SetActive (false);
			max.SetActive (true);
		}
		strength_count.text = ItemsActivity.getInstance ().getStatusParam ("STRENGTH").ToString ();
		intelligence_count.text = ItemsActivity.getInstance ().getStatusParam ("INTELLIGENCE").ToString ();
		stamina_count.text = ItemsActivity.getInstance ().getStatusParam ("STAMINA").ToString ();
		agility_count.text = ItemsActivity.getInstance ().getStatusParam ("AGILITY").ToString ();
		// Needs are shown as what remains: a current_HUNGRY of 30 shows 70%.
		hungry_count.text = (100 - character.current_HUNGRY).ToString () + "%";
		// Thirst is clamped to 0–50 and doubled, so 25 shows 50% and any value of 50 or more shows
		// 0%.
		thirsty_count.text = (100 - Mathf.Clamp (character.current_THIRST, 0, 50) * 2) + "%";
		cold_count.text = (100 - character.current_COLD).ToString () + "%";
		tiredness_cound.text = (100 - character.current_TIREDNESS).ToString () + "%";

		// 296 is the full bar width, and the float literal keeps the division fractional: 40 of 80
		// PV gives a width of 148.
		health_bar.sizeDelta = new Vector2 (296f * character.current_PV / character.MAX_PV, 9);
		energy_bar.sizeDelta = new Vector2 (296f * character.current_PE / character.MAX_PE, 9);
		// The experience bar copies the fill of exp_wheel instead of reading experience values.
		exp_bar.sizeDelta = new Vector2 (296 * exp_wheel.fillAmount, 9);
		// Dividing by 100f turns the remaining percentage into a fill amount from 0 to 1.
		hungry_bar.fillAmount = ((100 - character.current_HUNGRY) / 100f);
		thirsty_bar.fillAmount = ((100 - Mathf.Clamp (character.current_THIRST, 0, 50) * 2) / 100f);
		cold_bar.fillAmount = ((100 - character.current_COLD) / 100f);
		tiredness_bar.fillAmount = ((100 - character.current_TIREDNESS) / 100f);

		// The stored flag reads "0" until it is recorded as "1" here, so the tutorial text appears
		// only on the first opening; later openings hide it.
		if (AppPlayerPrefs.getValue ("first_hungry", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			AppPlayerPrefs.recordValue ("first_hungry", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			MainActivity.getInstance ().Main_GUI.hideTutoArrow ();
			tuto_text.text = Language.Get ("status_tuto", "Actions");
		} else {
			tuto.SetActive (false);
		}
	}

	public void wait ()
	{
		// Calling hide after ToolsGUI.wait also sets the time scale back to 1.
		Tools_GUI.wait ();
		hide ();
	}

	public void hide ()
	{
		base.hide ();
		Time.timeScale = 1;
	}

	private void Awake ()
	{
		// Calling base.hide starts the panel hidden without touching Time.timeScale.
		base.hide ();
	}
}
