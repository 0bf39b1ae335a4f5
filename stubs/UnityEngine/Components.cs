// Stand-in for Unity's engine (headless, no drawing): Camera, renderers, assets, Light, ParticleSystem, Animation, audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float aspectField = -1f;
		public float orthographicSize = 5f;
		public float aspect { get { return aspectField > 0f ? aspectField : (float)Screen.width / Screen.height; } set { aspectField = value; } }

		static IEnumerable<Camera> Live()
		{
			foreach (var c in PlayerLoop.components.ToArray())
				if (c is Camera cam && !cam.destroyed && cam.enabledField && cam.gameObject.activeInHierarchy) yield return cam;
		}
		public static Camera main { get { foreach (var c in Live()) if (c.tag == "MainCamera") return c; return null; } }
		public static Camera[] allCameras { get { return new List<Camera>(Live()).ToArray(); } }

		// Size of the view in world units.
		internal Vector2 ViewSize { get { float h = orthographicSize * 2f; return new Vector2(h * aspect, h); } }

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		/// <summary>
		/// Always treats the camera as orthographic, so p.z only moves the point along the view
		/// direction; Unity uses the camera's projection, and a perspective camera widens the view
		/// with distance.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Transform t = transform; Vector2 v = ViewSize;
			return t.position + t.right * ((p.x - 0.5f) * v.x) + t.up * ((p.y - 0.5f) * v.y) + t.forward * p.z;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform; Vector2 v = ViewSize; Vector3 d = p - t.position;
			return new Vector3(Vector3.Dot(d, t.right) / v.x + 0.5f, Vector3.Dot(d, t.up) / v.y + 0.5f, Vector3.Dot(d, t.forward));
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		// Orthographic: the ray starts on the camera's plane at that point and looks along the camera.
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward); }

		internal bool Sees(Bounds b)
		{
			Vector3 c = transform.position; Vector2 h = ViewSize * 0.5f;
			return b.min.x <= c.x + h.x && b.max.x >= c.x - h.x && b.min.y <= c.y + h.y && b.max.y >= c.y - h.y;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}
	public class Sprite : Object { }
	public class AudioClip : Object { public float length; }

	public class Renderer : Component
	{
		internal bool enabledField = true;
		// Stand-in: the size of what is drawn (no meshes here), centred at transform.position + center.
		public Vector3 size = Vector3.one;
		public Vector3 center;
		Material materialField;
		public bool enabled { get { return enabledField; } set { enabledField = value; } }
		public Material material { get { return materialField ?? (materialField = new Material()); } set { materialField = value; } }
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.position + center, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		/// <summary>
		/// Only Camera.main counts here, tested on x and y against its unrotated view rectangle;
		/// Unity's isVisible is true when any camera renders the object.
		/// </summary>
		public bool isVisible
		{
			get { Camera cam = Camera.main; return enabledField && gameObject.activeInHierarchy && cam != null && cam.Sees(bounds); }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public LightShadows shadows = LightShadows.None;
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// Nothing in this stub ever sets playing back to false, so isPlaying stays true once
		/// played; in Unity it turns false when the system stops or finishes.
		/// </summary>
		public void Play() { playing = true; }
	}

	public class AnimationClip : Object
	{
		// Stand-in: settable here; Unity reads it from the clip's keys.
		public float length;
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled;
		public float speed = 1f, time;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		// Clips by name, in the order added (copied when the object is cloned).
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> names = new List<string>();
		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States()
		{
			if (states != null && states.Count == clips.Count) return states;
			var old = states ?? new List<AnimationState>();
			states = new List<AnimationState>();
			for (int i = 0; i < clips.Count; i++)
				states.Add(i < old.Count ? old[i] : new AnimationState { clip = clips[i], name = names[i] });
			return states;
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			int i = names.IndexOf(newName);
			if (i >= 0) { clips[i] = clip; if (states != null && i < states.Count) states[i].clip = clip; }
			else { clips.Add(clip); names.Add(newName); }
		}
		public AnimationState this[string name] { get { foreach (var s in States()) if (s.name == name) return s; return null; } }

		// As Unity: the others stop; a state already playing is not rewound.
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null) return false;
			foreach (var s in States()) if (s != target) { s.enabled = false; s.time = 0f; }
			if (!target.enabled) { target.enabled = true; target.time = 0f; }
			return true;
		}
		public void Stop() { foreach (var s in States()) { s.enabled = false; s.time = 0f; } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

		internal static void AdvanceAll()
		{
			foreach (var c in PlayerLoop.components.ToArray())
			{
				if (!(c is Animation a) || a.destroyed || !a.enabledField || !a.gameObject.activeInHierarchy) continue;
				foreach (var s in a.States())
				{
					if (!s.enabled) continue;
					s.time += Time.deltaTime * s.speed;
					if ((s.speed >= 0f && s.time >= s.length) || (s.speed < 0f && s.time <= 0f)) { s.enabled = false; s.time = 0f; }
				}
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;
		// Playing from Play until Stop or the clip's end (a looping clip until Stop).
		public bool isPlaying
		{
			get
			{
				float now = Time.unscaledTime;
				return playing && (loop || (clip != null && now <= startedAt + clip.length));
			}
		}
		public void Play() { playing = true; startedAt = Time.unscaledTime; }
		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		/// <summary>
		/// In this stub it is only a field, and the AudioSource here never reads it; in Unity,
		/// setting it pauses the audio sources.
		/// </summary>
		public static bool pause;
	}
}
