// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: a part of a GameObject; the script
// messages (Awake, OnEnable, Start, Update, ...) are found by name on the script's class, as in Unity,
// and called by the PlayerLoop.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		internal override bool IsAlive { get { return !m_destroyed && !m_gameObject.m_destroyed; } }

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
					return;
				m_enabled = value;
				if (m_awoken && m_gameObject.activeInHierarchy)
					PlayerLoop.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		// Runs the routine up to its first yield now; the PlayerLoop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			routine.done = true;
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this);
		}
	}
}
