/*
 * Plays a short counter popup. showCounter sets the current quantity, the signed change and the
 * icon, then starts a coroutine. The coroutine fades in, slides the change text, adds the change
 * into the shown value, pulses it and fades out. b_showing stays true from showCounter until the
 * coroutine's last step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ElementCounterAnim : MonoBehaviour {

	public Text value;
	public Text change_value;
	public Image icon;
	public GameObject icon_background;
	CanvasGroup canvas_group;
	public bool b_showing;

	/// <summary>
	/// Requires a CanvasGroup on the same object; the texts and background stay hidden until a
	/// counter plays.
	/// </summary>
	void Awake () {
		canvas_group = GetComponent<CanvasGroup>();
		value.gameObject.SetActive(false);
		change_value.gameObject.SetActive(false);
		icon_background.SetActive(false);
	}

	public void showCounter(string key, int quantity, int quantity_to_add, Sprite sprite)
	{
		b_showing = true;
		value.text = quantity.ToString();
		change_value.text = quantity_to_add.ToString();
		icon.sprite = sprite;
		// A positive change gets a "+" sign, e.g. "+3". Negative numbers already carry "-" and
		// zero stays "0".
		if (quantity_to_add > 0)
		{
			change_value.text = "+"+quantity_to_add.ToString();
		}
		StartCoroutine(showCounterAnimation());
	}

	IEnumerator showCounterAnimation()
	{
		canvas_group.alpha = 0;
		LeanTween.value( this.gameObject, setAlpha, 0f, 1f, 0.3f);
		value.gameObject.SetActive(true);
		icon_background.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		change_value.gameObject.SetActive(true);
		// The displayed change text is parsed back; int.Parse accepts "+3". A gain rises from y
		// -100 to -65, while zero or a loss falls from -65 to -100.
		if (int.Parse(change_value.text) > 0)
		{
			change_value.GetComponent<RectTransform>().localPosition = new Vector2(20, -100);
			LeanTween.move(change_value.GetComponent<RectTransform>(), new Vector2(20, -65), 0.5f).setEase(LeanTweenType.easeInSine);

		}
		else
		{
			change_value.GetComponent<RectTransform>().localPosition = new Vector2(20, -65);
			LeanTween.move(change_value.GetComponent<RectTransform>(), new Vector2(20, -100), 0.5f).setEase(LeanTweenType.easeInSine);
		}

		yield return new WaitForSeconds(0.5f);
		// Folds the change into the total, e.g. "10" and "+3" give "13".
		value.text = (int.Parse(value.text) + int.Parse(change_value.text)).ToString();
		change_value.gameObject.SetActive(false);
		LeanTween.scale(value.gameObject,new Vector3(1.1f,1.1f,1.1f),0.2f).setLoopPingPong().setLoopCount(2);
		yield return new WaitForSeconds(1f);
		LeanTween.value(this.gameObject, setAlpha, 1f, 0f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		value.gameObject.SetActive(false);
		icon_background.SetActive(false);
		b_showing = false;
	}

	void setAlpha(float val)
	{
		canvas_group.alpha = val;
	}
}
