// Stand-in for UnityEngine.Object: name, "a destroyed object equals null", Destroy (deferred to the
// end of the frame) and Instantiate (deep copy of a GameObject tree and its components).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		internal virtual bool IsAlive { get { return !m_destroyed; } }

		static bool IsNull(Object o)
		{
			return (object)o == null || !o.IsAlive;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Takes effect at the end of the frame (PlayerLoop).
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				PlayerLoop.destroy_queue.Add(obj);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		// Copies the GameObject tree of original (a GameObject or a component of one), its components and
		// their fields; references into the copied tree point at the copies. The clone is a root object
		// named "<name>(Clone)" and, when active, is woken (Awake, OnEnable) before this returns.
		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(src, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component)
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.localScale = src.transform.localScale;
			t.localPosition = placed ? position : src.transform.position;
			t.localRotation = placed ? rotation : src.transform.rotation;
			PlayerLoop.roots.Add(copy);
			if (copy.activeSelf)
				PlayerLoop.Activate(copy);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_active = src.activeSelf;
			map[src] = go;
			foreach (Component c in src.components)
			{
				Component cc;
				if (c is Transform)
				{
					cc = go.transform;
					if (c.GetType() != typeof(Transform))
						cc = go.ReplaceTransform(c.GetType());
					Transform st = (Transform)c;
					Transform ct = (Transform)cc;
					ct.m_localPosition = st.m_localPosition;
					ct.m_localRotation = st.m_localRotation;
					ct.m_localScale = st.m_localScale;
				}
				else
				{
					cc = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(cc);
				}
				map[c] = cc;
			}
			foreach (Transform child in src.transform.m_children)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.m_parent = go.transform;
				go.transform.m_children.Add(cg.transform);
			}
			return go;
		}

		// Engine components (this assembly) keep all their fields; game scripts keep their serialized ones
		// (public, not NonSerialized), as Unity does.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour)
				((Behaviour)to).m_enabled = ((Behaviour)from).m_enabled;
			bool engine = false;
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
			{
				engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null)
						continue;
					if (!engine && (!f.IsPublic || !Serialized(f.FieldType)))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		// the field types Unity's serializer keeps (no dictionaries, delegates, interfaces, or classes
		// without [Serializable]); the others keep the value the clone's constructor gave them
		static bool Serialized(Type type)
		{
			if (type.IsArray)
				return Serialized(type.GetElementType());
			if (type.IsGenericType)
				return type.GetGenericTypeDefinition() == typeof(List<>) && Serialized(type.GetGenericArguments()[0]);
			if (type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
				return false;
			return !type.IsClass || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || Attribute.IsDefined(type, typeof(SerializableAttribute));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
					if (a.GetValue(i) is Object && map.TryGetValue(a.GetValue(i), out mapped))
						a.SetValue(mapped, i);
				return a;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(item is Object && map.TryGetValue(item, out mapped) ? mapped : item);
				return list;
			}
			return value;
		}
	}
}
