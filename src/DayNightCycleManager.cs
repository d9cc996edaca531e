using UnityEngine;

/// <summary>
/// Day, night and rain, on /Climate. The game starts by day, each half of the day lasts PHASE_TIME seconds of
/// play, and each new half rolls its weather (rain one time in four, half of the rains heavy).
/// Setting b_day from outside (waiting for the other half) starts that half at once.
/// </summary>
public class DayNightCycleManager : MonoBehaviour {

	public float PHASE_TIME = 300f;

	public bool b_day = true;
	public bool b_rain;
	/// <summary>
	/// Active while it rains heavily; readers only look at activeSelf.
	/// </summary>
	public GameObject rain_heavy;
	public GameObject sun_GO;
	public GameObject moon_GO;

	private bool b_heavy;
	private bool b_phase_day = true;
	private float phase_start;

	void Start ()
	{
		phase_start = Time.time;
		UpdateClimate();
	}

	void Update ()
	{
		if (b_day == b_phase_day && Time.time - phase_start < PHASE_TIME)
			return;

		if (b_day == b_phase_day)
			b_day = !b_day;
		b_phase_day = b_day;
		phase_start = Time.time;
		b_rain = Random.Range(0, 4) == 0;
		b_heavy = b_rain && Random.Range(0, 2) == 0;
		UpdateClimate();
		MainActivity.getInstance().UpdateNightAfraid();
	}

	/// <summary>
	/// Shows the current phase and weather in the cell just loaded.
	/// </summary>
	public void UpdateClimate ()
	{
		sun_GO.SetActive(b_day);
		moon_GO.SetActive(!b_day);
		rain_heavy.SetActive(b_heavy);
	}
}
