// Stand-in for UnityEngine.GameObject: a node of the scene holding a Transform and components;
// active state, GetComponent/AddComponent, and GameObject.Find by path or name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool m_active = true;
		Transform m_transform;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool root)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			if (root)
				PlayerLoop.roots.Add(this);
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == m_active)
				return;
			bool was = activeInHierarchy;
			m_active = value;
			PlayerLoop.ActiveChanged(this, was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		// Awake (and OnEnable) run at once when the object is active; otherwise when it first becomes active.
		public T AddComponent<T>() where T : Component
		{
			if (typeof(Transform).IsAssignableFrom(typeof(T)))
				return (T)(object)(m_transform is T ? m_transform : ReplaceTransform(typeof(T)));
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (activeInHierarchy)
				PlayerLoop.Wake(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour)
				PlayerLoop.behaviours.Add((MonoBehaviour)c);
			if (c is Collider)
				Physics.colliders.Add((Collider)c);
		}

		// A UI object's Transform is a RectTransform: the new transform takes the old one's place.
		internal Transform ReplaceTransform(Type type)
		{
			Transform old = m_transform;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.m_gameObject = this;
			t.m_localPosition = old.m_localPosition;
			t.m_localRotation = old.m_localRotation;
			t.m_localScale = old.m_localScale;
			t.m_parent = old.m_parent;
			if (old.m_parent != null)
				old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
			t.m_children = old.m_children;
			foreach (Transform child in t.m_children)
				child.m_parent = t;
			components[components.IndexOf(old)] = t;
			m_transform = t;
			return t;
		}

		// "/A/B": from a root object; "A" or "A/B": from any object. Only active objects are found.
		public static GameObject Find(string name)
		{
			bool absolute = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			List<GameObject> candidates = new List<GameObject>();
			foreach (GameObject root in PlayerLoop.roots)
				Collect(root, parts[0], absolute, candidates);
			foreach (GameObject go in candidates)
			{
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.ChildNamed(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		static void Collect(GameObject go, string name, bool rootOnly, List<GameObject> found)
		{
			if (go.m_destroyed || !go.m_active)
				return;
			if (go.name == name)
				found.Add(go);
			if (rootOnly)
				return;
			foreach (Transform child in go.transform.m_children)
				Collect(child.gameObject, name, false, found);
		}
	}
}
