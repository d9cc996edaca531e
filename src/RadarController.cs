/*
 * Shows up to three radar stages based on the stored "radar_fase" value. It runs each time the
 * object is enabled, and again half a second after updateRadar is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RadarController : MonoBehaviour
{
	public GameObject fase1;
	public GameObject fase2;
	public GameObject fase3;

	public void updateRadar()
	{
		// Reads the stored phase after a 0.5 s wait instead of right away.
		StartCoroutine(setStateWait());
	}

	public void OnEnable()
	{
		setState();
	}

	IEnumerator setStateWait()
	{
		yield return new WaitForSeconds(0.5f);
		setState();
	}

	void setState()
	{
		string fase = AppPlayerPrefs.getValue("radar_fase",AppPlayerPrefs.PARAM_TYPE.INT);
		// The stages add up: phase n turns on the first n objects. A value other than "0" to "3"
		// leaves all three unchanged.
		if(fase == "0" )
		{
			fase1.SetActive(false);
			fase2.SetActive(false);
			fase3.SetActive(false);
		}
		else if(fase == "1" )
		{
			fase1.SetActive(true);
			fase2.SetActive(false);
			fase3.SetActive(false);
		}
		else if(fase == "2" )
		{
			fase1.SetActive(true);
			fase2.SetActive(true);
			fase3.SetActive(false);
		}
		else if(fase == "3" )
		{
			fase1.SetActive(true);
			fase2.SetActive(true);
			fase3.SetActive(true);
			// Runs every time phase 3 is applied, including on each OnEnable.
			QuestActivity.getInstance().CheckQuest(56,false,false);
		}

	}
}
