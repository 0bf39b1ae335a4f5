// Stand-in for Unity's engine (headless, no drawing): Transform (hierarchy, local and world pose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent link and a child list, and derives world position, rotation and scale by
	/// walking up the parents and applying each level's local scale, rotation and offset in turn.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionField;
		Quaternion localRotationField = Quaternion.identity;
		Vector3 localScaleField = Vector3.one;

		public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
		public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }
		public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPositionField : parentTransform.TransformPoint(localPositionField); }
			set { localPositionField = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationField : parentTransform.rotation * localRotationField; }
			set { localRotationField = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			// In this stub lossy scale is the plain per-axis product of the parents' scales and
			// ignores their rotation, unlike Unity, where a rotated parent with uneven scale
			// changes the result.
			get { return parentTransform == null ? localScaleField : Vector3.Scale(parentTransform.lossyScale, localScaleField); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotationField * Vector3.Scale(localScaleField, p) + localPositionField;
			return parentTransform == null ? v : parentTransform.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotationField) * (l - localPositionField);
			return new Vector3(Div(v.x, localScaleField.x), Div(v.y, localScaleField.y), Div(v.z, localScaleField.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }


		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == null) p = null;
			if (p == parentTransform) return;
			for (Transform t = p; t != null; t = t.parentTransform) if (t == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				if (p != null) { Vector3 s = p.lossyScale; localScaleField = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); }
				else localScaleField = ws;
			}
			if (wasActive != gameObject.activeInHierarchy) PlayerLoop.ActivationChanged(gameObject);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex()
		{
			if (parentTransform != null) return parentTransform.children.IndexOf(this);
			int i = 0;
			foreach (var g in GameObject.all) { if (g == gameObject) return i; if (!g.destroyed && g.transform.parentTransform == null) i++; }
			return 0;
		}
		public void SetSiblingIndex(int index)
		{
			// In this stub a transform with no parent ignores the call, unlike Unity, which
			// reorders root objects in the scene.
			if (parentTransform == null) return;
			var list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
