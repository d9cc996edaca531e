/// <summary>
/// Registering an activity opens it, so every activity is OPENED once its getInstance returns.
/// </summary>
public class ActivityManager
{
	static ActivityManager _instance;

	public static ActivityManager getInstance()
	{
		if (_instance == null)
			_instance = new ActivityManager();

		return _instance;
	}

	public void register(Activity activity)
	{
		activity.init();
	}

	// Would leave the activity out of a closing of all activities; nothing in the game closes them.
	public void addActivityToExceptionList(Activity activity)
	{
	}
}
