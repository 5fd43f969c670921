// Stand-in for Unity's built-in components and assets: camera, sound, animation, renderers,
// particles, curves. Written for this project from the game's calls; sound prints what it plays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		Rect? rect;
		public Rect pixelRect { get { return rect ?? new Rect(0, 0, Screen.width, Screen.height); } set { rect = value; } }
		public static Camera main
		{
			get
			{
				return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		// A plain perspective projection through the camera's pixel rect.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Rect r = pixelRect;
			float f = r.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			return new Vector3(r.x + r.width / 2f + v.x * f / z, r.y + r.height / 2f + v.y * f / z, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Rect r = pixelRect;
			float f = r.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float z = s.z == 0 ? nearClipPlane : s.z;
			Vector3 v = new Vector3((s.x - r.x - r.width / 2f) * z / f, (s.y - r.y - r.height / 2f) * z / f, z);
			return transform.position + transform.rotation * v;
		}
	}

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float time;
		public bool loop;
		/// <summary>
		/// Stays true after Play until Stop is called, even once a clip would have ended; Unity's
		/// isPlaying turns false when a non-looping clip finishes.
		/// </summary>
		public bool isPlaying { get; private set; }
		// A sound is heard from the next frame on, and printed then; a muted game (AudioListener.volume
		// 0 by then) prints nothing.
		static void Say(AudioClip c, string after)
		{
			string line = "Sound: " + (c == null ? "(no clip)" : c.name) + after;
			Engine.Later(() =>
			{
				if (AudioListener.volume > 0f) Engine.Report(line);
			});
		}
		public void Play() { isPlaying = true; Say(clip, ""); }
		public void PlayDelayed(float delay) { isPlaying = true; Say(clip, " in " + delay + " s"); }
		public void PlayOneShot(AudioClip c) { Say(c, ""); }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public AnimationEvent[] events = new AnimationEvent[0];
		public void AddEvent(AnimationEvent e) { events = events.Concat(new[] { e }).ToArray(); }
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode = WrapMode.Once;
		public float length { get { return clip.length; } }
	}

	// Plays one clip at a time (queued ones after it) in scaled time; a clip's events call their
	// methods on the object when the clip reaches them.
	public class Animation : Behaviour, ITicking
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		Queue<string> queue = new Queue<string>();
		AnimationState playing;
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }
		public void AddClip(AnimationClip clip, string name) { states[name] = new AnimationState { name = name, clip = clip }; }
		public AnimationState this[string name] { get { return State(name); } }
		/// <summary>
		/// An unknown name gets an empty clip of length 1 added on the spot, so the indexer never
		/// gives null and Play always returns true; Unity gives null and false for a clip it does
		/// not have.
		/// </summary>
		AnimationState State(string name)
		{
			if (!states.ContainsKey(name)) AddClip(new AnimationClip { name = name }, name);
			return states[name];
		}
		public bool Play(string name) { queue.Clear(); playing = State(name); playing.time = 0; return true; }
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The fade length is ignored and the clip starts at once with no blend; Unity blends from
		/// the old clip to the new one over the fade.
		/// </summary>
		public void CrossFade(string name, float fade) { Play(name); }
		public void CrossFadeQueued(string name, float fade)
		{
			if (playing == null) Play(name); else queue.Enqueue(name);
		}
		internal override Component CloneComponent()
		{
			Animation a = (Animation)base.CloneComponent();
			a.states = new Dictionary<string, AnimationState>(states);
			a.queue = new Queue<string>();
			a.playing = null;
			return a;
		}
		void ITicking.Tick()
		{
			if (playing == null || !enabled) return;
			AnimationState s = playing;
			float before = s.time;
			s.time += Time.deltaTime * s.speed;
			foreach (AnimationEvent e in s.clip.events)
				if (e.time > before - 1e-6f && e.time <= s.time && !(before > 0 && e.time <= before)) SendMessage(e.functionName);
			if (s.time < s.length || playing != s) return;
			if (s.wrapMode == WrapMode.Loop) { s.time -= s.length; return; }
			playing = null;
			if (queue.Count > 0) Play2(queue.Dequeue());
		}
		void Play2(string name) { playing = State(name); playing.time = 0; }
	}

	public class Animator : Behaviour
	{
		public AnimatorUpdateMode updateMode;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetTrigger(string name)
		{
			parameters[name] = true;
			Engine.Report("Animator: trigger " + name);
		}
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		internal override Component CloneComponent()
		{
			Animator a = (Animator)base.CloneComponent();
			a.parameters = new Dictionary<string, object>(parameters);
			return a;
		}
	}

	public class Texture : Object { }
	public class Sprite : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		bool instanced;
		public Material sharedMaterial
		{
			get
			{
				if (shared == null) shared = new Material { name = name };
				return shared;
			}
		}
		// Reading the material gives this renderer its own copy, as Unity does.
		public Material material
		{
			get
			{
				if (!instanced)
				{
					shared = new Material(sharedMaterial);
					instanced = true;
				}
				return shared;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class LineRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
		public int emitted;
		/// <summary>
		/// Only counts the particles asked for; none are made or drawn, unlike Unity.
		/// </summary>
		public void Emit(int count) { emitted += count; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// A curve through its keys, straight between them and flat past the ends.
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		/// <summary>
		/// Unity shapes each span with the keys' tangents, which this Keyframe does not have, so
		/// values between keys can differ from Unity's.
		/// </summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
