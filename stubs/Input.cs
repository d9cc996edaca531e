// Stand-in for Unity's input, physics (ray casts and trigger contacts), colliders, cameras and the
// UI event system. The host's PlayerLoop.Tap(target) makes Input report a press on the next frame
// and the release on the frame after, and a Physics.Raycast along the camera's ray for the tapped
// point hits target's collider (its own or a child's). Every other ray hits nothing. PlayerLoop.Drag
// and Pinch hold one or two fingers down (a press frame, moving frames, a release frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		internal static GameObject tap_pending;
		internal static GameObject tap_target;
		internal static bool pressed;   // the press frame of the tap
		internal static bool released;  // the release frame of the tap
		internal static int fingers;    // the fingers of a drag or pinch under way (PlayerLoop sets the state)
		internal static float move;     // this frame's move: finger 0's (drag) or the spacing's (pinch)
		internal static float spacing;  // the pinch's fingers' spacing

		internal static void NextFrame()
		{
			if (fingers > 0)
			{
				released = false;   // a gesture's fingers are down: no release of a gesture before
				return;
			}
			if (pressed)
			{
				pressed = false;
				released = true;
			}
			else
			{
				released = false;
				tap_target = null;
				Physics.tap_ray = null;
				if (tap_pending != null)
				{
					tap_target = tap_pending;
					tap_pending = null;
					pressed = true;
				}
			}
		}

		internal static void Reset()
		{
			tap_pending = null;
			tap_target = null;
			pressed = false;
			released = false;
			fingers = 0;
			Physics.tap_ray = null;
		}

		// the middle of the screen
		public static Vector3 mousePosition
		{
			get { return new Vector3(Screen.width / 2, Screen.height / 2, 0); }
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		public static bool GetMouseButton(int button) { return button == 0 && (pressed || fingers > 0); }

		public static int touchCount { get { return fingers > 0 ? fingers : pressed || released ? 1 : 0; } }

		// never throws: with no finger down it is a touch of finger 0 at the mouse position
		public static Touch GetTouch(int index)
		{
			Touch t = new Touch();
			t.position = mousePosition;
			if (fingers == 1)
				t.deltaPosition = new Vector2(move, 0);
			if (fingers == 2)
				t.position += new Vector2(index == 0 ? -spacing / 2 : spacing / 2, 0);
			return t;
		}
	}

	// A box (BoxCollider: center and size in local space; other colliders: a unit box).
	public class Collider : Component
	{
		internal bool m_enabled = true;
		public bool isTrigger;

		// switching it off ends its contacts, so switching it on again reports them anew (as in Unity)
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				if (!value)
					Physics.contacts.RemoveWhere(p => p.Item1 == this || p.Item2 == this);
			}
		}

		internal virtual Vector3 boxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 boxSize { get { return Vector3.one; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 boxCenter { get { return center; } }
		internal override Vector3 boxSize { get { return size; } }
	}

	public struct LayerMask
	{
		// the project's layers: Unity's built-in ones and "Tiles"
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Tiles": return 8;
				default: return -1;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// the ray through a screen point; during a tap, the one Physics.Raycast knows
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Ray ray = new Ray(transform.position, transform.forward);
			if (Input.tap_target != null && pos == Input.mousePosition)
				Physics.tap_ray = ray;
			return ray;
		}
	}

	public static class Physics
	{
		internal static Ray? tap_ray;
		internal static List<Collider> colliders = new List<Collider>();
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		// Trigger contacts: two enabled colliders of active objects, one a trigger, whose boxes (as
		// world-axis boxes) overlap. A contact that was not there at the last step sends
		// OnTriggerEnter(other) to the scripts of both objects (enabled or not, as in Unity).
		internal static void Step()
		{
			List<Collider> live = new List<Collider>();
			List<Vector3> mins = new List<Vector3>();
			List<Vector3> maxs = new List<Vector3>();
			foreach (Collider c in colliders)
			{
				if (c.m_destroyed || c.m_gameObject.m_destroyed || !c.m_enabled || !c.m_gameObject.activeInHierarchy)
					continue;
				Transform t = c.transform;
				Vector3 mid = t.TransformPoint(c.boxCenter);
				Vector3 h = Vector3.Scale(t.lossyScale, c.boxSize) * 0.5f;
				Vector3 ax = t.rotation * new Vector3(h.x, 0, 0), ay = t.rotation * new Vector3(0, h.y, 0), az = t.rotation * new Vector3(0, 0, h.z);
				Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				live.Add(c);
				mins.Add(mid - e);
				maxs.Add(mid + e);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!(a.isTrigger || b.isTrigger) || a.m_gameObject == b.m_gameObject)
						continue;
					if (mins[i].x >= maxs[j].x || mins[j].x >= maxs[i].x || mins[i].y >= maxs[j].y || mins[j].y >= maxs[i].y || mins[i].z >= maxs[j].z || mins[j].z >= maxs[i].z)
						continue;
					now.Add((a, b));
					if (!contacts.Contains((a, b)))
						entered.Add((a, b));
				}
			contacts = now;
			foreach ((Collider a, Collider b) in entered)
			{
				SendTrigger(a, b);
				SendTrigger(b, a);
			}
		}

		static void SendTrigger(Collider to, Collider other)
		{
			foreach (Component c in to.m_gameObject.components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed && c.m_gameObject.activeInHierarchy)
					PlayerLoop.Send(c, "OnTriggerEnter", typeof(Collider), other);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			GameObject target = Input.tap_target;
			if (target == null || !target.activeInHierarchy || tap_ray == null || tap_ray.Value.origin != ray.origin || tap_ray.Value.direction != ray.direction)
				return false;
			hitInfo.collider = FindCollider(target.transform);
			return hitInfo.collider != null;
		}

		static Collider FindCollider(Transform t)
		{
			if (!t.gameObject.activeInHierarchy)
				return null;
			Collider c = t.GetComponent<Collider>();
			if (c != null && c.enabled)
				return c;
			foreach (Transform child in t.m_children)
			{
				c = FindCollider(child);
				if (c != null)
					return c;
			}
			return null;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class EventSystem
	{
		static EventSystem m_current = new EventSystem();

		public static EventSystem current { get { return m_current; } }

		// the host's taps never land on the UI
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}
