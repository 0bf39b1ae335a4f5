// Stand-in for Unity's engine (headless, no drawing): the player loop behind Host.Frame (messages, coroutines, invokes, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static int suspendAwake;
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; }

		internal static bool AwakeAllowed { get { return !Host.building && suspendAwake == 0; } }

		// --- messages found by name, private ones too ---
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition() || SameParams(o, m))) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}
		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			var pa = a.GetParameters(); var pb = b.GetParameters();
			return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
		}

		// Calls the method with no parameter, or with one parameter when an argument is given and fits.
		internal static bool Call(MonoBehaviour b, string name, bool hasArg, object arg)
		{
			MethodInfo zero = null, one = null;
			foreach (var m in Methods(b.GetType(), name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) zero = zero ?? m;
				else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = one ?? m;
			}
			MethodInfo call = one ?? zero;
			if (call == null) return false;
			try
			{
				object r = call.Invoke(b, call == one ? new[] { arg } : null);
				if (r is IEnumerator e) StartCoroutine(b, e);
			}
			catch (TargetInvocationException ex) { Host.Report(ex.InnerException ?? ex); }
			return true;
		}

		internal static void Send(GameObject go, string name, bool hasArg, object arg)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Call(b, name, hasArg, arg);
		}

		// --- Awake / activation ---
		internal static void TryAwake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake", false, null);
		}
		internal static void AwakeTree(GameObject go)
		{
			if (!AwakeAllowed) return;
			foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(false)) TryAwake(b);
		}
		internal static void AwakeAll()
		{
			foreach (var c in components.ToArray()) if (c is MonoBehaviour b) TryAwake(b);
		}
		internal static void ActivationChanged(GameObject go)
		{
			if (go.activeInHierarchy) AwakeTree(go);
			else foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) StopCoroutines(b);
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// A null routine, a destroyed owner or an inactive object gives null silently in this
			// stub, unlike Unity, which logs an error for an inactive object.
			if (routine == null || owner.destroyed || !owner.gameObject.activeInHierarchy) return null;
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (var c in coroutines.ToArray()) if (c.owner == (object)b) Finish(c);
		}
		static void Finish(Coroutine c)
		{
			if (c.done) return;
			c.done = true;
			coroutines.Remove(c);
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || c.stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Host.Report(ex); Finish(c); return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				c.waitFrame = Host.frameCount;
				c.eof = false;
				c.wait = null;
				if (y is IEnumerator ie) { c.stack.Push(ie); continue; }
				if (y is WaitForSeconds s) { c.waitUntil = Time.timeAsDouble + s.seconds; c.wait = s; return; }
				if (y is WaitForEndOfFrame) { c.eof = true; return; }
				// Any other yielded value, a Coroutine included, waits one frame in this stub,
				// unlike Unity, which resumes only after the yielded coroutine finishes.
				return;
			}
		}

		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || c.eof != endOfFrame) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (!endOfFrame)
				{
					if (c.waitFrame >= Host.frameCount) continue;
					if (c.wait is WaitForSeconds && Time.timeAsDouble < c.waitUntil) continue;
				}
				Step(c);
			}
		}

		// --- player loop pieces ---
		internal static void StartPending()
		{
			for (int round = 0; round < 16; round++)
			{
				bool any = false;
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.started && !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy)
					{ b.started = true; any = true; Call(b, "Start", false, null); }
				if (!any) break;
			}
		}

		internal static void CallAll(string name)
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour b && b.started && !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy) Call(b, name, false, null);
		}

		internal static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.due > Time.timeAsDouble || !invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				invokes.Remove(i);
				Call(i.owner, i.method, false, null);
			}
		}

		internal static void RunDestroyQueue()
		{
			foreach (var kv in destroyQueue.ToArray())
				if (kv.Value <= Time.timeAsDouble) { destroyQueue.Remove(kv); DestroyNow(kv.Key); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (var c in go.components.ToArray()) if (c is Collider2D col) Physics2D.EndContacts(col, Host.unloading);
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				Transform t = go.transform;
				if (t.parentTransform != null) t.parentTransform.children.Remove(t);
				t.parentTransform = null;
				t.destroyed = true;
				components.Remove(t);
				go.destroyed = true;
				GameObject.all.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour b)
				{
					// No OnDisable is called before OnDestroy in this stub, unlike Unity.
					if (b.awoken) Call(b, "OnDestroy", false, null);
					StopCoroutines(b);
					invokes.RemoveAll(i => i.owner == (object)b);
				}
				if (c is Collider2D col) Physics2D.EndContacts(col, Host.unloading);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				components.Remove(c);
			}
			else obj.destroyed = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, eof;
		internal object wait;
		internal int waitFrame;
		internal double waitUntil;
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}
}
