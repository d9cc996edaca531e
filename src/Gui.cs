using UnityEngine;

/// <summary>
/// Base of the screens under /Canvas. Showing and hiding switch the screen's direct children
/// on and off; the screen's own object stays active, so it can still run coroutines and be
/// found by path while hidden.
/// </summary>
public class Gui : MonoBehaviour
{
	public void show()
	{
		foreach (Transform child in transform)
			child.gameObject.SetActive(true);
	}

	public void hide()
	{
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
	}
}
