using UnityEngine;

/// <summary>
/// Base of the lazily created singleton activities. An activity starts CLOSED and idle;
/// ActivityManager.register opens it through init().
/// </summary>
public abstract class Activity : MonoBehaviour
{
	public enum State { CLOSED, OPENING, OPENED, CLOSING, MUSTOPEN };

	public enum logic { idle };

	protected State _state = State.CLOSED;

	// The activity's state of play; while idle, the camera of Visor3DActivity may rotate and zoom.
	protected logic condition = logic.idle;

	// The object every activity is put under, made on first use.
	static GameObject activities_group;

	protected State setState {
		set { _state = value; }
	}

	public State state {
		get { return _state; }
	}

	/// <summary>
	/// True when the activity may open, that is when it is not already opened or opening.
	/// </summary>
	public virtual bool init()
	{
		return _state != State.OPENED && _state != State.OPENING;
	}

	/// <summary>
	/// True when the activity may close, that is when it is not already closed or closing.
	/// </summary>
	public virtual bool finish()
	{
		return _state != State.CLOSED && _state != State.CLOSING;
	}

	public static void moveToActivitiesGroup(Activity activity)
	{
		if (activities_group == null)
			activities_group = new GameObject("Activities");

		activity.transform.SetParent(activities_group.transform);
	}
}
