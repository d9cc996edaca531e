/*
 * One mine slot. hideSlot turns off all of a mined slot's visuals, and Click ignores presses
 * within a second of show, then starts extraction and closes the mine panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineSlot : MonoBehaviour {

	public Image content_icon;
	public Image ground;
	public GameObject hide;
	public GameObject border;
	public Text count;
	public MineGUI Mine_GUI;
	public int id;

	public void hideSlot()
	{
		ground.gameObject.SetActive(false);
		hide.SetActive(false);
		content_icon.transform.parent.gameObject.SetActive(false);//contenedor icono
		border.SetActive(false);
	}

	public void Click()
	{
		if (Time.time - Mine_GUI.show_time < 1) 
			return;

		Mine_GUI.IniExtraction(id);
		Mine_GUI.hide();
	}
}
