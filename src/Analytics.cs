using UnityEngine;

/// <summary>
/// Tracking of events and screens. No analytics service is reachable here, so each call is
/// only logged.
/// </summary>
public class Analytics
{
	static Analytics _instance;

	public static Analytics GetInstance()
	{
		if (_instance == null)
			_instance = new Analytics();

		return _instance;
	}

	public void SendEvent(string event_name, string value)
	{
		Debug.Log("Analytics event " + event_name + ": " + value);
	}

	public void SendScreen(string screen)
	{
		Debug.Log("Analytics screen " + screen);
	}
}
