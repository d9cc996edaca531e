using UnityEngine;
using System.Collections;

/// <summary>
/// The fishing minigame, on FishingGUI's fish scene: a round starts each time the scene is shown.
/// A round lasts FISHING_TIME seconds and catches a fish one time in two. It then hands the result to FishingGUI, which hides
/// the scene.
/// </summary>
public class FishController : MonoBehaviour {

	public bool b_caught;
	public float FISHING_TIME = 3f;

	void OnEnable ()
	{
		b_caught = false;
		StartCoroutine(Fishing());
	}

	IEnumerator Fishing ()
	{
		yield return new WaitForSeconds(FISHING_TIME);
		b_caught = Random.Range(0, 2) == 0;
		MainActivity.getInstance().Fishing_GUI.CheckCaught();
	}
}
