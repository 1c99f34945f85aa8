// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object. A destroyed object compares
// equal to null. Instantiate copies a GameObject, its children and components the way Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name = "";

		public Object() { }

		/// <summary>
		/// Reading or setting the name of a destroyed object still works here, using the stored
		/// string. Unity throws a MissingReferenceException for that.
		/// </summary>
		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.s_time + t));
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored, so assets are destroyed like scene
		/// objects. Unity refuses to destroy an asset unless the flag is true, and logs an error
		/// instead.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Kill(obj); }

		internal static void Kill(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject) ((GameObject)obj).KillHierarchy();
			else if (obj is Component) ((Component)obj).KillComponent();
			else obj.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.Live())
			{
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] typed = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(typed);
			return typed;
		}

		// Hook for engine components: called on each copy after Instantiate copied its fields, to deep-copy private state.
		internal virtual void OnCloned(Func<Object, Object> remap) { }

		/// <summary>
		/// A null original is not a GameObject or Component, so it reaches CloneAsset, which fails
		/// with a NullReferenceException. Unity throws an ArgumentException for a null original.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (original is GameObject || original is Component)
			{
				Transform t = original is GameObject ? ((GameObject)original).transform : ((Component)original).transform;
				return Instantiate(original, t.position, t.rotation);
			}
			return CloneAsset(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			if (!(original is GameObject || original is Component)) return CloneAsset(original);
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(source, null, map, made);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Func<Object, Object> remap = o => { Object m; return !ReferenceEquals(o, null) && map.TryGetValue(o, out m) ? m : o; };
			foreach (KeyValuePair<Component, Component> pair in made) CopyFields(pair.Key, pair.Value, remap);
			foreach (KeyValuePair<Component, Component> pair in made) if (pair.Value.m_gameObject.IsLive) Host.AwakeAndEnable(pair.Value);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> made)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.m_activeSelf = src.m_activeSelf;
			go.m_layer = src.m_layer;
			go.m_tag = src.m_tag;
			Transform t = go.transform, st = src.transform;
			t.m_parent = parent;
			if (parent != null) parent.m_children.Add(t);
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = nc;
				made.Add(new KeyValuePair<Component, Component>(c, nc));
				go.Attach(nc);
			}
			foreach (Transform child in st.m_children) CopyTree(child.gameObject, t, map, made);
			go.Register();
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)original.MemberwiseClone();
			copy.m_name = original.name + "(Clone)";
			copy.OnCloned(o => o);
			return copy;
		}

		// Engine components: every field is copied. Scripts: the fields Unity serializes (public or [SerializeField]).
		static void CopyFields(Object from, Object to, Func<Object, Object> remap)
		{
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine) f.SetValue(to, RemapShallow(f.GetValue(from), remap));
					else if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, remap, 0));
				}
			}
			to.OnCloned(remap);
		}

		static object RemapShallow(object v, Func<Object, Object> remap) { return v is Object ? remap((Object)v) : v; }

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return (t.IsClass || t.IsValueType) && !t.IsAbstract && !t.IsGenericType && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Type t, Func<Object, Object> remap, int depth)
		{
			if (v == null) return null;
			if (v is Object) return remap((Object)v);
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == typeof(Object).Assembly)) return v;
			if (depth > 7) return null;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), remap, depth + 1), i);
				return n;
			}
			if (v is IList)
			{
				IList n = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in (IList)v) n.Add(CopyValue(e, et, remap, depth + 1));
				return n;
			}
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(c, CopyValue(f.GetValue(v), f.FieldType, remap, depth + 1));
			return c;
		}
	}
}
