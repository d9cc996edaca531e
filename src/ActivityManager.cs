using System.Collections.Generic;

/// <summary>
/// Keeps the activities. Registering one opens it, so every activity is OPENED once its
/// getInstance returns.
/// </summary>
public class ActivityManager
{
	static ActivityManager _instance;

	List<Activity> activities = new List<Activity>();
	// Activities left out of any closing of all activities; nothing in the game closes them.
	List<Activity> exception_list = new List<Activity>();

	public static ActivityManager getInstance()
	{
		if (_instance == null)
			_instance = new ActivityManager();

		return _instance;
	}

	public void register(Activity activity)
	{
		activities.Add(activity);
		activity.init();
	}

	public void addActivityToExceptionList(Activity activity)
	{
		exception_list.Add(activity);
	}
}
