// Stand-in for Unity's engine (headless, no drawing): box colliders as axis-aligned boxes, 2D and 3D queries, 2D triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool enabledField = true;
		public bool isTrigger;
		public bool enabled { get { return enabledField; } set { enabledField = value; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Live { get { return !destroyed && enabledField && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				// The box keeps its unrotated extents in this stub, unlike Unity, whose bounds
				// enclose the rotated box.
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class Collider2D : Behaviour
	{
		static int nextId;
		[NonSerialized] internal readonly int id = ++nextId;
		public bool isTrigger;
		/// <summary>
		/// The base offset is always zero and ignores assignment here, unlike Unity, where every
		/// Collider2D stores its offset.
		/// </summary>
		public virtual Vector2 offset { get { return Vector2.zero; } set { } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Live { get { return !destroyed && enabledField && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		Vector2 sizeField = Vector2.one, offsetField;
		public Vector2 size { get { return sizeField; } set { sizeField = value; } }
		public override Vector2 offset { get { return offsetField; } set { offsetField = value; } }
		public override Bounds bounds
		{
			get
			{
				Vector3 ls = transform.lossyScale, p = transform.position;
				Vector2 c = (Vector2)p + Vector2.Scale(offsetField, ls);
				// Rotation is ignored here too, unlike Unity, whose bounds enclose the rotated
				// box.
				return new Bounds(new Vector3(c.x, c.y, p.z), new Vector3(Math.Abs(sizeField.x * ls.x), Math.Abs(sizeField.y * ls.y), 0f));
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (var c in PlayerLoop.components.ToArray())
				if (c is Collider col && col.Live && (layerMask & (1 << col.gameObject.layer)) != 0) yield return col;
		}

		// Slab test of a ray against an axis-aligned box; false when the ray starts inside or misses.
		internal static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out int axis)
		{
			enter = float.NegativeInfinity; axis = -1;
			float exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > enter) { enter = t1; axis = i; }
				exit = Math.Min(exit, t2);
			}
			return axis >= 0 && enter <= exit && enter >= 0f;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (var c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				if (!Slab(origin, d, b.min, b.max, out float t, out int axis) || t > maxDistance) continue;
				Vector3 n = Vector3.zero; n[axis] = -Math.Sign(d[axis]);
				hits.Add(new RaycastHit { collider = c, distance = t, point = origin + d * t, normal = n });
			}
			// Results come sorted nearest first here, while Unity returns them in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{ return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{ return RaycastAll(origin, direction, maxDistance, layerMask).Length > 0; }

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
		{
			// The orientation argument is ignored in this stub, so the query box is always
			// axis-aligned, unlike Unity.
			var list = new List<Collider>();
			Vector3 a = center - halfExtents, b = center + halfExtents;
			foreach (var c in Colliders(layerMask))
			{
				Vector3 min = c.bounds.min, max = c.bounds.max;
				if (a.x <= max.x && b.x >= min.x && a.y <= max.y && b.y >= min.y && a.z <= max.z && b.z >= min.z) list.Add(c);
			}
			return list.ToArray();
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		// Boxes that only touch along an edge do not overlap.
		const float Skin = 1e-5f;
		static readonly bool[,] ignored = new bool[32, 32];
		static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

		static List<Collider2D> Colliders(int layerMask)
		{
			var list = new List<Collider2D>();
			foreach (var c in PlayerLoop.components.ToArray())
				if (c is Collider2D col && col.Live && (layerMask & (1 << col.gameObject.layer)) != 0) list.Add(col);
			return list;
		}
		internal static bool Contains(Bounds b, Vector2 p) { return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
		static bool Overlap(Vector2 amin, Vector2 amax, Bounds b)
		{
			return amin.x < b.max.x - Skin && b.min.x < amax.x - Skin && amin.y < b.max.y - Skin && b.min.y < amax.y - Skin;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			foreach (var c in Colliders(layerMask)) if (Contains(c.bounds, point)) return c;
			return null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).FindAll(c =>
			{
				Bounds b = c.bounds;
				Vector2 closest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
				return (closest - point).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
		{
			// The angle argument is ignored here, unlike Unity, which rotates the query box.
			Vector2 h = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
			return Colliders(layerMask).FindAll(c => Overlap(point - h, point + h, c.bounds)).ToArray();
		}

		// Swept box against every box: a box already overlapping at the start is hit at distance 0.
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// Here too the angle is ignored, unlike Unity.
			Vector2 h = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
			Vector2 d = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector2 min = (Vector2)b.min - h, max = (Vector2)b.max + h;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 2 && !miss; i++)
				{
					if (Math.Abs(d[i]) < 1e-9f) { if (origin[i] <= min[i] + Skin || origin[i] >= max[i] - Skin) miss = true; continue; }
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Math.Min(exit, t2);
				}
				if (miss || enter > exit - Skin || exit <= Skin) continue;
				// A box that starts inside is hit at distance 0 with the normal against the motion.
				bool inside = enter < 0f;
				if (inside) enter = 0f;
				if (enter > distance) continue;
				Vector2 normal = -d;
				Vector2 centroid = origin + d * enter;
				Vector2 point = new Vector2(Mathf.Clamp(centroid.x, b.min.x, b.max.x), Mathf.Clamp(centroid.y, b.min.y, b.max.y));
				if (!inside)
				{
					normal = Vector2.zero;
					normal[axis] = -Math.Sign(d[axis]);
					point[axis] = normal[axis] > 0 ? b.max[axis] : b.min[axis];
				}
				hits.Add(new RaycastHit2D
				{
					collider = c, distance = enter, point = point, normal = normal
				});
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		internal static void UpdateTriggers()
		{
			var all = Colliders(AllLayers);
			var now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
			foreach (var a in all)
			{
				if (!a.isTrigger) continue;
				Bounds ab = a.bounds;
				foreach (var b in all)
				{
					// Any overlapping pair that includes a trigger sends messages in this stub,
					// unlike Unity, which also needs a Rigidbody2D on one of the two.
					if (a == b || (b.isTrigger && b.id < a.id) || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
					if (!Overlap(ab.min, ab.max, b.bounds)) continue;
					var pair = a.id < b.id ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);
					now[(long)pair.Key.id << 32 | (uint)pair.Value.id] = pair;
				}
			}
			var before = touching;
			touching = now;
			foreach (var kv in before)
				if (!now.ContainsKey(kv.Key)) { Tell(kv.Value.Key, kv.Value.Value, "OnTriggerExit2D"); Tell(kv.Value.Value, kv.Value.Key, "OnTriggerExit2D"); }
			foreach (var kv in now)
				if (!before.ContainsKey(kv.Key)) { Tell(kv.Value.Key, kv.Value.Value, "OnTriggerEnter2D"); Tell(kv.Value.Value, kv.Value.Key, "OnTriggerEnter2D"); }
		}
		// A collider going away ends its contacts at once, while both objects are still whole (as Unity does).
		internal static void EndContacts(Collider2D col, bool quietly)
		{
			foreach (var kv in new List<KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>>>(touching))
			{
				if (kv.Value.Key != (object)col && kv.Value.Value != (object)col) continue;
				touching.Remove(kv.Key);
				if (quietly) continue;
				Tell(kv.Value.Key, kv.Value.Value, "OnTriggerExit2D");
				Tell(kv.Value.Value, kv.Value.Key, "OnTriggerExit2D");
			}
		}
		static void Tell(Collider2D self, Collider2D other, string message)
		{
			GameObject go = self.gameObject;
			if (go == null || go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour m && !m.destroyed) PlayerLoop.Call(m, message, true, other);
		}
	}
}
