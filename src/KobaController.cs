using UnityEngine;

/// <summary>
/// On the ANK village of cell 71. The Koba stays over the village until the ghosts of quest 71/2
/// are beaten; it is gone for good once that quest is over (current_quest_71 above 2).
/// </summary>
public class KobaController : MonoBehaviour {

	public GameObject koba_GO;

	void Start ()
	{
		if (int.Parse(AppPlayerPrefs.getValue("current_quest_71", AppPlayerPrefs.PARAM_TYPE.INT)) > 2)
			disableKoba();
	}

	public void disableKoba ()
	{
		koba_GO.SetActive(false);
	}
}
