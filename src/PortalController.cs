/*
 * On start, hides the orb and points a tutorial arrow 3 units above the portal if the first portal
 * is off, or if this is cell 11 and the north portal is off; otherwise it shows the orb.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
	public GameObject orbe;
	void Start()
	{
		if (AppPlayerPrefs.getValue("first_portal_enabled",AppPlayerPrefs.PARAM_TYPE.INT) == "0" || 
			( MainActivity.getInstance().scenario_manager.current_cell==11  && AppPlayerPrefs.getValue("north_portal_enabled",AppPlayerPrefs.PARAM_TYPE.INT) == "0"))
		{
			orbe.SetActive(false);
			MainActivity.getInstance().ShowTutoArrow(transform.position+ new Vector3(0, 3));
		}

		else
			orbe.SetActive(true);
	}
}
