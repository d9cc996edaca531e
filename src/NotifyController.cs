/*
 * Shows unlock notifications one at a time. showNotify starts a waiter that idles while b_notify
 * is set, then slideNotify chooses the text and icon by whether the key is a Params.Tool, a
 * Params.Structure or anything else. The panel slides in from x 350 to x 25, holds for two seconds
 * and slides back, and only then is the flag cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NotifyController : MonoBehaviour {

	public Image icon;
	public Text notify_text;
	public RectTransform notify_panel;

	private Vector2 orig_position;
	private Vector2 dest_position = new Vector2(25f, -100f);
	
	private bool b_notify = false;

	void Awake () {
		orig_position = new Vector2(350f, -100f);
		notify_panel.anchoredPosition = orig_position;
	}

	public void showNotify(string key) {
		StartCoroutine(waitForNotify(key));
	}

	IEnumerator waitForNotify(string key) {
		while (b_notify) {
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(slideNotify(key));
	}

	IEnumerator slideNotify (string key) {
		b_notify = true;

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.impact, 0f, false, 0.5f);

		//Define text and icon:
		if (System.Enum.IsDefined(typeof(Params.Tool), key)) {
			notify_text.text = Language.Get("unlock_tool", "General");
			// The icon shows the next level: a saved level of 2 gives key + "-3".
			int level = int.Parse(AppPlayerPrefs.getValue(key+"_LV", AppPlayerPrefs.PARAM_TYPE.INT))+1;
			icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon(key+"-"+level.ToString());
		} else if (System.Enum.IsDefined(typeof(Params.Structure), key)) {
			notify_text.text = Language.Get("unlock_structure", "General");
			icon.sprite = MainActivity.getInstance().Main_GUI.getStructureIcon(key);
		} else {
			if (key == "LANTERN") {
				notify_text.text = Language.Get("unlock_tool", "General");
			} else {
				notify_text.text = Language.Get("unlock_recipe", "General");
			}
			icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
		}
		
		notify_panel.anchoredPosition = orig_position;
		LeanTween.move(notify_panel, dest_position, 0.7f).setEase(LeanTweenType.easeInOutQuad);

		yield return new WaitForSeconds(2f);

		LeanTween.move(notify_panel, orig_position, 0.5f).setEase(LeanTweenType.easeInOutQuad);

		// Waits out the 0.5 s slide-out before allowing the next notification.
		yield return new WaitForSeconds(1f);

		b_notify = false;
	}
}
