// Stand-in for the Unity engine's built-in components: sound played for its length on game time,
// animator states that run for their length and fall back to the default state, renderers with
// colours, an orthographic camera mapping screen to world, and 2D colliders a tap can hit. Nothing
// is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float startAt, pausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }

		float Elapsed { get { return paused ? pausedAt : Time.time - startAt; } }

		float oneShotsUntil;

		public bool isPlaying
		{
			get { return isActiveAndEnabled && (Time.time < oneShotsUntil || playing && !paused && clip != null && (loop || Elapsed < clip.length)); }
		}

		public float time
		{
			get { return !playing || clip == null ? 0f : loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length); }
			set { if (paused) pausedAt = value; else startAt = Time.time - value; }
		}

		public void Play()
		{
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			playing = true;
			paused = false;
			startAt = Time.time;
		}

		public void Stop() { playing = paused = false; }

		public void Pause() { if (isPlaying) { pausedAt = Elapsed; paused = true; } }

		public void UnPause() { if (paused) { paused = false; startAt = Time.time - pausedAt; } }

		/// <summary>Plays beside the source's own clip, which it leaves alone.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShotsUntil = Math.Max(oneShotsUntil, Time.time + clip.length); }

		/// <summary>Plays a clip from a temporary object that is removed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		internal override void EnabledChanged(bool value) { if (!value) Stop(); }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public int shortNameHash { get { return Animator.StringToHash(state); } }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>A played state runs for one second, then the default state "idle" comes back.</summary>
	public class Animator : Behaviour
	{
		const string defaultState = "idle";
		const float length = 1f;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		float stateStart;

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			state = stateName;
			stateStart = Time.time - normalizedTime * length;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (state != null && Time.time - stateStart >= length) state = null;
			string s = state ?? defaultState;
			float elapsed = state == null ? 0f : Time.time - stateStart;
			return new AnimatorStateInfo { state = s, normalizedTime = elapsed / length };
		}

		/// <summary>
		/// Parameters are only stored, and no transition reads them, so SetBool never changes the
		/// state as a Unity controller would.
		/// </summary>
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }

		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Always true, whereas Unity returns false when no default clip can be played.
		/// </summary>
		public bool Play() { return true; }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Both are empty, so nothing is emitted or stopped, unlike Unity's ParticleSystem.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		Material instance;
		public bool enabled { get; set; } = true;
		public Material material { get { return instance ?? (instance = new Material()); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public Color color { get; set; } = Color.white;
	}

	/// <summary>An orthographic camera looking along +z: a screen pixel maps to the world's x and y around the camera.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Fixed here, whereas Unity lets each camera set its own orthographicSize.
		/// </summary>
		const float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				var all = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList();
				// Falls back to any enabled camera, whereas Unity gives null when no enabled
				// camera is tagged MainCamera.
				return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Collider : Component { }

	public class Collider2D : Behaviour
	{
		/// <summary>
		/// Returns false for any collider that does not override it, whereas Unity tests each
		/// collider's own shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		public override bool OverlapPoint(Vector2 p)
		{
			var w = points.Select(q => (Vector2)transform.TransformPoint(q)).ToArray();
			bool inside = false;
			for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
				if ((w[i].y > p.y) != (w[j].y > p.y) && p.x < (w[j].x - w[i].x) * (p.y - w[i].y) / (w[j].y - w[i].y) + w[i].x)
					inside = !inside;
			return inside;
		}
	}

	public static class Physics2D
	{
		/// <summary>The first enabled collider on an active object that holds the point.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>())
				.FirstOrDefault(c => c.enabled && c.OverlapPoint(point));
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>
		/// Returns nothing and sends nothing, whereas Unity returns an AnalyticsResult and queues
		/// the event.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
		{
			string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Engine.Write("Analytics.CustomEvent: " + customEventName + data);
		}
	}
}
