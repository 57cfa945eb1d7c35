// Stand-in for the Unity player's loop, plus the small host API that the example and the tests
// use in its place: register scenes built in code, load the first one, run frames for a span of
// game time, press a Button, tap a screen point. Everything runs on one thread, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	internal class SceneData
	{
		public string name;
		public bool isLoaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public static class Engine
	{
		public const int FrameRate = 30;
		/// <summary>Everything the stand-in wrote to the console, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>When false, lines go to Log only.</summary>
		public static bool Echo = true;

		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData DontDestroyScene, ActiveSceneData, buildingScene;
		static readonly List<MonoBehaviour> awake = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> awakeSet = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly MainThreadContext context = new MainThreadContext();
		static int deferAwake;

		sealed class Timer { public float at; }
		sealed class EndOfFrame { }

		static Engine() { Reset(); }

		/// <summary>Drops every object, scene and timer without callbacks, and starts game time at zero.</summary>
		public static void Reset()
		{
			foreach (var go in scenes.SelectMany(s => s.roots).SelectMany(r => r.Descendants(true)).ToList())
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			scenes.Clear(); awake.Clear(); awakeSet.Clear(); started.Clear(); coroutines.Clear();
			invokes.Clear(); toDestroy.Clear(); pendingLoads.Clear(); context.Clear();
			DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
			ActiveSceneData = new SceneData { name = "", isLoaded = true };
			scenes.Add(DontDestroyScene); scenes.Add(ActiveSceneData);
			Time.Reset();
			Input.Reset();
			SceneManager.ClearListeners();
		}

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		public static void LoadFirstScene(string name)
		{
			SceneManager.LoadScene(name);
			Frame();
		}

		/// <summary>A prefab: an object kept out of every scene, for Instantiate to copy.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			RemoveRoot(go);
			go.isAsset = true;
			return go;
		}

		/// <summary>Runs frames for that many seconds of frame time (game time unless the time scale stops it).</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds * FrameRate - 0.001f));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Presses a button as a finger would: only an active, interactable one answers.</summary>
		public static bool Press(Button button)
		{
			if (button == null || !button.isActiveAndEnabled || !button.interactable) return false;
			button.onClick.Invoke();
			Frame();
			return true;
		}

		/// <summary>Touches the screen at a point for one frame.</summary>
		public static void Tap(Vector2 screenPoint)
		{
			Input.Press(screenPoint);
			Frame();
		}

		/// <summary>Every object in the loaded scenes, parents before children.</summary>
		public static IEnumerable<GameObject> Objects { get { return LiveObjects(); } }

		public static string ActiveSceneName { get { return ActiveSceneData.name; } }

		internal static void Write(string line)
		{
			lock (Log) Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		/// <summary>Work the game waits on outside this process (a web request): while any runs, frames keep to real time.</summary>
		internal static void OutsideWork(int delta) { Interlocked.Add(ref outsideWork, delta); }
		static int outsideWork;

		public static void Frame()
		{
			if (Volatile.Read(ref outsideWork) > 0) Thread.Sleep(1000 / FrameRate);
			RunPendingLoads();
			context.Drain();
			foreach (var mb in awake.ToArray())
			{
				if (mb.destroyed || !mb.isActiveAndEnabled || started.Contains(mb)) continue;
				started.Add(mb);
				Call(mb, "Start");
			}
			foreach (var mb in awake.ToArray())
				if (started.Contains(mb) && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
			foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
			{
				if (!invokes.Remove(inv) || inv.owner.destroyed) continue;
				if (inv.repeat > 0f) invokes.Add((inv.owner, inv.method, inv.at + inv.repeat, inv.repeat));
				Call(inv.owner, inv.method);
			}
			ResumeCoroutines(false);
			AI.NavMeshAgent.TickAll(Time.deltaTime);
			foreach (var mb in awake.ToArray())
				if (started.Contains(mb) && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			ResumeCoroutines(true);
			foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList())
			{
				toDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			Input.EndFrame();
			Time.Advance();
		}

		// ---- objects and scenes

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return scenes.Where(s => s.isLoaded).SelectMany(s => s.roots.ToArray()).Where(r => !r.destroyed)
				.SelectMany(r => r.Descendants(true)).Where(g => !g.destroyed);
		}

		internal static SceneData TargetScene { get { return buildingScene ?? ActiveSceneData; } }

		internal static void Created(GameObject go) { AddRoot(go, TargetScene); }

		internal static void AddRoot(GameObject go, SceneData scene)
		{
			go.sceneOf = scene;
			if (!scene.roots.Contains(go)) scene.roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			foreach (var s in scenes) s.roots.Remove(go);
		}

		internal static void MoveToScene(GameObject root, SceneData scene)
		{
			RemoveRoot(root);
			AddRoot(root, scene);
		}

		internal static SceneData FindScene(string name) { return scenes.FirstOrDefault(s => s.name == name && s != DontDestroyScene); }

		internal static void SetActive(SceneData scene) { if (scene != null) ActiveSceneData = scene; }

		internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
		{
			// Unity logs this message as an error and loads nothing, but this stub throws an
			// ArgumentException from the loading call instead.
			if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			pendingLoads.Add((name, mode, op));
		}

		static void RunPendingLoads()
		{
			foreach (var load in pendingLoads.ToList())
			{
				pendingLoads.Remove(load);
				if (load.mode == LoadSceneMode.Single)
					foreach (var s in scenes.Where(s => s != DontDestroyScene).ToList()) Unload(s);
				var scene = new SceneData { name = load.name };
				scenes.Add(scene);
				if (load.mode == LoadSceneMode.Single) ActiveSceneData = scene;
				buildingScene = scene;
				deferAwake++;
				try { sceneBuilders[load.name](); }
				finally { deferAwake--; buildingScene = null; }
				scene.isLoaded = true;
				foreach (var go in scene.roots.ToList().SelectMany(r => r.Descendants(false)).ToList()) Awaken(go);
				if (load.op != null) load.op.isDone = true;
				SceneManager.RaiseLoaded(new Scene(scene), load.mode);
			}
		}

		internal static void Unload(SceneData scene)
		{
			foreach (var root in scene.roots.ToList()) DestroyNow(root);
			scenes.Remove(scene);
			scene.isLoaded = false;
			if (ActiveSceneData == scene) ActiveSceneData = scenes.LastOrDefault(s => s != DontDestroyScene) ?? new SceneData { name = "", isLoaded = true };
			SceneManager.RaiseUnloaded(new Scene(scene));
		}

		// ---- life cycle

		internal static bool IsAwake(MonoBehaviour mb) { return awakeSet.Contains(mb); }

		static void Awaken(GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (mb.destroyed || awakeSet.Contains(mb) || !go.activeInHierarchy) continue;
				awakeSet.Add(mb);
				awake.Add(mb);
				Call(mb, "Awake");
				if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (deferAwake == 0 && c is MonoBehaviour && c.gameObject.activeInHierarchy) Awaken(c.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (var g in go.Descendants(true).ToList())
			{
				bool below = true;
				for (var t = g.transform; t != go.transform; t = t.parent) below &= t.gameObject.activeSelf;
				if (!below) continue;
				if (nowActive)
				{
					if (deferAwake > 0) continue;
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
						if (awakeSet.Contains(mb) && mb.enabled) Call(mb, "OnEnable");
					Awaken(g);
				}
				else
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
						if (awakeSet.Contains(mb) && mb.enabled) Call(mb, "OnDisable");
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			toDestroy.Add((obj, t > 0f ? Time.time + t : float.MinValue));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var g in go.Descendants(true).Reverse().ToList())
					foreach (var c in g.components.ToList()) DestroyComponent(c);
				foreach (var g in go.Descendants(true).ToList()) g.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				RemoveRoot(go);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && awakeSet.Contains(mb))
			{
				if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				awakeSet.Remove(mb);
				awake.Remove(mb);
				started.Remove(mb);
			}
			c.destroyed = true;
		}

		/// <summary>Sends OnApplicationPause or OnApplicationQuit to every awake script, as the player does.</summary>
		public static void ApplicationEvent(string method, params object[] args)
		{
			foreach (var mb in awake.ToArray()) if (!mb.destroyed) Call(mb, method, args);
		}

		// ---- methods by name

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null });
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static bool Send(GameObject go, string method, object value)
		{
			bool received = false;
			if (!go.activeInHierarchy) return false;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed) received |= Call(mb, method, value);
			return received;
		}

		// ---- invokes and coroutines

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat = 0f) { invokes.Add((owner, method, Time.time + time, repeat)); }

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && i.method == method);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				// This also ends a routine started on an inactive object without any message,
				// whereas Unity logs an error and refuses to start it.
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				switch (y)
				{
					case IEnumerator nested: c.stack.Push(nested); continue;
					case WaitForSeconds w: c.waitingOn = new Timer { at = Time.time + w.seconds }; return;
					case WaitForEndOfFrame _: c.waitingOn = new EndOfFrame(); return;
					default: c.waitingOn = y; return;
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				object w = c.waitingOn;
				bool ready = endOfFrame ? w is EndOfFrame
					: w is Timer t ? t.at <= Time.time
					: w is Coroutine other ? other.done
					: w is AsyncOperation op ? op.isDone
					: !(w is EndOfFrame);
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Instantiate

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			foreach (var g in source.Descendants(true))
			{
				var copy = new GameObject(g.name, false, null) { active = g.active, tag = g.tag };
				map[g] = copy;
				foreach (var c in g.components.Where(c => !c.destroyed))
				{
					var cc = (Component)c.CloneRaw();
					cc.gameObject = copy;
					copy.components.Add(cc);
					if (cc is Transform tr) copy.transform = tr;
					map[c] = cc;
				}
			}
			foreach (var cc in map.Values.OfType<Component>()) Remap(cc, map);
			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			SetParentRaw(root.transform, null);
			if (parent != null) root.transform.SetParent(parent, false);
			else AddRoot(root, TargetScene);
			if (deferAwake == 0) foreach (var g in root.Descendants(false).ToList()) Awaken(g);
			return root;
		}

		static void SetParentRaw(Transform t, Transform parent)
		{
			typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, parent);
		}

		static void Remap(object target, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					if (v is Object o) { if (map.TryGetValue(o, out var m)) f.SetValue(target, m); }
					else if (v is Array a)
					{
						var copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
						f.SetValue(target, copy);
					}
					else if (v is IList list && v.GetType().IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var m) ? m : e);
						f.SetValue(target, copy);
					}
					else if (v is Events.UnityEventBase) f.SetValue(target, Activator.CreateInstance(v.GetType()));
				}
		}

		// ---- the main thread's queue (Unity's own SynchronizationContext)

		sealed class MainThreadContext : SynchronizationContext
		{
			readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

			public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }

			/// <summary>
			/// The callback runs at once on the calling thread, whereas Unity's context blocks a
			/// caller on another thread until the main thread has run it.
			/// </summary>
			public override void Send(SendOrPostCallback d, object state) { d(state); }

			public void Clear() { lock (queue) queue.Clear(); }

			public void Drain()
			{
				while (true)
				{
					(SendOrPostCallback d, object state) item;
					lock (queue) { if (queue.Count == 0) return; item = queue.Dequeue(); }
					try { item.d(item.state); } catch (Exception e) { Debug.LogException(e); }
				}
			}
		}

		/// <summary>The main thread's context: work posted to it runs at the start of the next frame.</summary>
		public static SynchronizationContext MainThread { get { return context; } }
	}
}
