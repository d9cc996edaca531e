// Stand-in for Unity's player loop (the engine's main loop): the host (example/ and tests) calls it to
// run frames: Time, pending Starts, trigger contacts, Updates, coroutines, LeanTween (onFrame),
// LateUpdate, then the end of the frame (WaitForEndOfFrame, deferred destroys). It also keeps the
// scene's lists.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> destroy_queue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static bool quit;

		// raised once per frame after the coroutines (LeanTween advances its tweens here)
		public static event Action onFrame;

		// raised by Reset (LeanTween drops its tweens here)
		internal static event Action onReset;

		public static void RunFrame(float seconds)
		{
			Time.Advance(seconds);
			Input.NextFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.m_started && mb.m_awoken && Runs(mb))
				{
					mb.m_started = true;
					Send(mb, "Start");
				}
			Physics.Step();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_started && Runs(mb))
					Send(mb, "Update");
			ResumeCoroutines(false);
			if (onFrame != null)
				onFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_started && Runs(mb))
					Send(mb, "LateUpdate");
			ResumeCoroutines(true);
			DestroyQueued();
		}

		// Frames of `frame` seconds until `seconds` have passed or the application quit.
		public static void Run(float seconds, float frame = 0.05f)
		{
			float done = 0f;
			while (done < seconds - 1e-5f && !quit)
			{
				float f = Math.Min(frame, seconds - done);
				RunFrame(f);
				done += f;
			}
		}

		// The next frame reports a press on target, the frame after it the release.
		public static void Tap(GameObject target)
		{
			Input.tap_pending = target;
		}

		// A finger pressed (one frame), moved dx pixels to the right over `seconds`, lifted (one frame).
		public static void Drag(float dx, float seconds)
		{
			Gesture(1, dx, seconds);
		}

		// Two fingers pressed, their spacing grown by d pixels (shrunk if d < 0) over `seconds`, lifted.
		public static void Pinch(float d, float seconds)
		{
			Gesture(2, d, seconds);
		}

		static void Gesture(int fingers, float d, float seconds)
		{
			Input.fingers = fingers;
			Input.spacing = Math.Max(0f, -d) + 100f;
			Input.pressed = true;
			RunFrame(0.05f);
			Input.pressed = false;
			for (float done = 0f; done < seconds - 1e-5f && !quit; done += 0.05f)
			{
				float f = Math.Min(0.05f, seconds - done);
				Input.move = d * f / seconds;
				Input.spacing += Input.move;
				RunFrame(f);
			}
			// the release frame: NextFrame turns a press into its release
			Input.fingers = 0;
			Input.move = 0f;
			Input.pressed = true;
			RunFrame(0.05f);
		}

		// True when go or one of its parents goes at the end of this frame.
		public static bool Destroying(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (destroy_queue.Contains(t.gameObject))
					return true;
			return false;
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_awoken && !mb.m_destroyed)
					Send(mb, "OnApplicationPause", typeof(bool), paused);
		}

		public static void Quit()
		{
			if (quit)
				return;
			quit = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_awoken && !mb.m_destroyed)
					Send(mb, "OnApplicationQuit");
		}

		// Everything goes at once (no messages): objects, coroutines, queued destroys, Time, Input, tweens.
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				MarkDestroyed(root);
			roots.Clear();
			behaviours.Clear();
			Physics.colliders.Clear();
			Physics.contacts.Clear();
			coroutines.Clear();
			destroy_queue.Clear();
			quit = false;
			Time.Reset();
			Input.Reset();
			if (onReset != null)
				onReset();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && !mb.m_gameObject.m_destroyed && mb.m_gameObject.activeInHierarchy;
		}

		// Calls a script message (private or public, declared on the class or a base class), as Unity
		// does; an exception is printed and the loop goes on.
		internal static object Send(Component c, string message)
		{
			return Send(c, message, null, null);
		}

		internal static object Send(Component c, string message, Type argType, object arg)
		{
			if (!(c is MonoBehaviour))
				return null;
			Type type = c.GetType();
			(Type, string) key = (type, message);
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				Type[] types = argType == null ? Type.EmptyTypes : new Type[] { argType };
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				messages[key] = m;
			}
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, argType == null ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// Awake once, then OnEnable when enabled (c's object is active).
		internal static void Wake(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Send(c, "Awake");
			}
			if (c is Behaviour && !((Behaviour)c).m_enabled)
				return;
			if (!c.m_destroyed && c.m_gameObject.activeInHierarchy)
				Send(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was)
				return;
			if (now)
				Activate(go);
			else
				Deactivate(go);
		}

		// go has just become active in the hierarchy: wakes its components and its active children.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				Wake(c);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.m_parent == go.transform && child.gameObject.m_active && go.activeInHierarchy)
					Activate(child.gameObject);
		}

		// go has just stopped being active in the hierarchy: OnDisable, and its coroutines end.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				StopCoroutines(mb);
				if (mb.m_awoken && mb.m_enabled)
					Send(mb, "OnDisable");
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.m_active)
					Deactivate(child.gameObject);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == owner)
					c.done = true;
		}

		// endOfFrame: the routines waiting for WaitForEndOfFrame; else the others whose wait is over.
		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.m_destroyed || c.owner.m_gameObject.m_destroyed || !c.owner.m_gameObject.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				if ((c.wait is WaitForEndOfFrame) != endOfFrame)
					continue;
				if (!endOfFrame && (c.yield_frame == Time.frameCount || (c.wait is WaitForSeconds && Time.time < c.resume_time)))
					continue;
				c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void DestroyQueued()
		{
			while (destroy_queue.Count > 0)
			{
				Object[] queue = destroy_queue.ToArray();
				destroy_queue.Clear();
				foreach (Object o in queue)
				{
					if (o.m_destroyed)
						continue;
					GameObject go = o as GameObject;
					if (go != null)
					{
						if (go.activeInHierarchy)
							Deactivate(go);
						SendDestroy(go);
						if (go.transform.m_parent != null)
							go.transform.m_parent.m_children.Remove(go.transform);
						else
							roots.Remove(go);
						MarkDestroyed(go);
					}
					else
					{
						Component c = (Component)o;
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null)
						{
							StopCoroutines(mb);
							if (mb.m_awoken && mb.m_enabled && mb.m_gameObject.activeInHierarchy)
								Send(mb, "OnDisable");
							if (mb.m_awoken)
								Send(mb, "OnDestroy");
						}
						c.m_destroyed = true;
						c.m_gameObject.components.Remove(c);
					}
				}
			}
			behaviours.RemoveAll(mb => mb.m_destroyed || mb.m_gameObject.m_destroyed);
			Physics.colliders.RemoveAll(c => c.m_destroyed || c.m_gameObject.m_destroyed);
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.m_awoken)
					Send(c, "OnDestroy");
			foreach (Transform child in go.transform.m_children.ToArray())
				SendDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.components)
				c.m_destroyed = true;
			foreach (Transform child in go.transform.m_children)
				MarkDestroyed(child.gameObject);
		}
	}
}
