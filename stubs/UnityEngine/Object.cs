// Stand-in for Unity 4's Object (UnityEngine): names, Instantiate, Destroy and Unity's "destroyed equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		internal virtual void OnEngineDestroy() { }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(b, null))
				return IsNull(a);
			if (ReferenceEquals(a, null))
				return IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Only the short type name is shown here, as in "Cube (GameObject)". Unity prints the full
		/// name, "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj)
				Engine.ScheduleDestroy(obj, t);
		}

		public static Object FindObjectOfType(Type type)
		{
			// Only components are searched, so asking for GameObject or ScriptableObject gives
			// null here, though Unity returns a loaded one.
			foreach (Component c in Engine.Active<Component>())
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Component c in Engine.Active<Component>())
				if (c is T)
					found.Add((T)(Object)c);
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (go == null)
				return CopyPlain(original);
			return Instantiate(original, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			if (original is Component)
				Clone(((Component)original).gameObject, position, rotation, map);
			else if (original is GameObject)
				Clone((GameObject)original, position, rotation, map);
			else
				return CopyPlain(original);
			return (Object)map[original];
		}

		static Object CopyPlain(Object original)
		{
			Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		/// <summary>
		/// Copies the hierarchy of original, then its components' fields, references inside the hierarchy pointing at the copies.
		/// </summary>
		static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Dictionary<object, object> map)
		{
			GameObject root = CloneHierarchy(original, null, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Engine.Created(root);
			return root;
		}

		static GameObject CloneHierarchy(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(original.name, false);
			map[original] = go;
			map[original.transform] = go.transform;
			go.tag = original.tag;
			go.layer = original.layer;
			go.activeSelf = original.activeSelf;
			Transform t = go.transform, o = original.transform;
			t.parentTransform = parent;
			if (parent != null)
				parent.children.Add(t);
			t.localPosition = o.localPosition;
			t.localRotation = o.localRotation;
			t.localScale = o.localScale;
			foreach (Component c in original.components)
				if (!(c is Transform))
				{
					Component copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
					copy.owner = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in o.children)
				CloneHierarchy(child.gameObject, t, map);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> fields;
			if (!fieldCache.TryGetValue(type, out fields))
			{
				fields = new List<FieldInfo>();
				// Every instance field is gathered, private ones included, so clones get them all.
				// Unity's Instantiate carries over only the fields it serializes, meaning public
				// ones or those marked SerializeField.
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!(t == typeof(Component) && f.Name == "owner") && !(t == typeof(Object) && f.Name == "destroyed") && !(t == typeof(MonoBehaviour) && f.Name == "started"))
							fields.Add(f);
				fieldCache[type] = fields;
			}
			return fields;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		/// <summary>
		/// Arrays, lists and serializable classes are copied; engine objects inside the copied hierarchy are mapped; delegates are not kept, as Unity does not serialize them.
		/// </summary>
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			object mapped;
			if (map.TryGetValue(v, out mapped))
				return mapped;
			if (v is Delegate)
				return null;
			if (v is Object)
				return v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				if (!a.GetType().GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++)
						a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			Type type = v.GetType();
			if (v is IList && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Namespace != "System")
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			T o = new T();
			// Unity calls Awake and OnEnable on a new ScriptableObject, but here no message is
			// sent to it.
			o.name = typeof(T).Name;
			return o;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
