// Stand-in for Unity's engine (headless, no drawing): Object, GameObject, Component, Behaviour and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other == null ? destroyed : other is Object o && this == o; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, 0, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, 1, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, 3, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, 3, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj != null) PlayerLoop.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t)); }
		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the hierarchy in this stub even when the target is a child, unlike
			// Unity, which applies DontDestroyOnLoad only to root objects and warns otherwise.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			if (typeof(T) == typeof(GameObject))
			{ foreach (var g in GameObject.all.ToArray()) if (!g.destroyed && g.activeInHierarchy) list.Add((T)(Object)g); }
			else foreach (var c in PlayerLoop.components.ToArray())
					if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) list.Add(t);
			return list.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// mode 0: original's world pose, 1: parent keeping local pose, 3: given position/rotation
		static Object Clone(Object original, Transform parent, int mode, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				// An original that is not a GameObject or Component gets a shallow copy of every
				// field in this stub, unlike Unity, which copies only serialized data.
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			PlayerLoop.suspendAwake++;
			try
			{
				root = CloneTree(src, map);
				foreach (var kv in map)
					if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
				root.name = src.name + "(Clone)";
				Transform t = root.transform, st = src.transform;
				t.SetParent(parent, false);
				if (mode == 0) { t.position = st.position; t.rotation = st.rotation; }
				else if (mode == 3) { t.position = position; t.rotation = rotation; }
			}
			finally { PlayerLoop.suspendAwake--; }
			PlayerLoop.AwakeTree(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelfField;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
			}
			foreach (var child in st.children.ToArray())
			{
				if (child.destroyed) continue;
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.SetParent(t, false);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
					bool engine = t.Assembly == typeof(Object).Assembly;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!Serializable(f.FieldType)) continue;
					list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.Assembly == typeof(Object).Assembly) return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : (o.destroyed ? null : o);
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (depth > 10) return null;
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
			object n = RuntimeHelpers.GetUninitializedObject(t);
			foreach (var f in SerializedFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
			return n;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true, dontDestroy;
		string tagField = "Untagged";
		readonly Transform transformField;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transformField = new Transform();
			Attach(transformField);
		}

		public Transform transform { get { return transformField; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
		/// is not defined.
		/// </summary>
		public string tag { get { return tagField; } set { tagField = value; } }
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformField; t != null; t = t.parentTransform) if (!t.gameObject.activeSelfField) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			// Changing activation calls no OnEnable or OnDisable in this stub, unlike Unity.
			activeSelfField = value;
			PlayerLoop.ActivationChanged(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			PlayerLoop.components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			// As Unity's serializer: a new script's serialized fields are never null (empty arrays, lists, strings, classes).
			if (c is MonoBehaviour)
				foreach (var f in Object.SerializedFields(type))
					if (f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
						f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			Attach(c);
			if (c is MonoBehaviour mb && PlayerLoop.AwakeAllowed) PlayerLoop.TryAwake(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(transformField, list, includeInactive, true);
			return list.Count > 0 ? list[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(transformField, list, includeInactive, false);
			return list.ToArray();
		}
		static bool Collect<T>(Transform t, List<T> list, bool includeInactive, bool first)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return false;
			foreach (var c in t.gameObject.components)
				if (c is T x && !c.destroyed) { list.Add(x); if (first) return true; }
			foreach (var child in t.children) if (Collect(child, list, includeInactive, first) && first) return true;
			return false;
		}

		/// <summary>
		/// A message with no receiver is dropped silently and inactive objects still receive it,
		/// unlike Unity, which by default logs an error when there is no receiver and sends nothing
		/// to inactive objects.
		/// </summary>
		public void SendMessage(string methodName) { PlayerLoop.Send(this, methodName, false, null); }
		public void SendMessage(string methodName, object value) { PlayerLoop.Send(this, methodName, true, value); }

		public static GameObject Find(string name)
		{
			foreach (var g in all.ToArray())
			{
				// Only plain names are compared here, unlike Unity, where a name containing '/' is
				// searched as a hierarchy path.
				if (!g.destroyed && g.activeInHierarchy && g.name == name) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		/// <summary>
		/// Setting enabled only stores the flag in this stub, while Unity also calls OnEnable or
		/// OnDisable.
		/// </summary>
		public bool enabled { get { return enabledField; } set { enabledField = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }
		public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, due = Time.timeAsDouble + time }); }
		public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { PlayerLoop.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
}
