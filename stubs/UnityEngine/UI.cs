// Stand-in for the Unity engine's UI, event-system, events, scene-management and navigation parts:
// buttons that call their listeners, images and labels that hold their values, scenes loaded by
// name from the builders the host registered, and a navigation agent that walks in a straight line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return this == null; }
	}

	public class EventSystem : UIBehaviour { }

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }

		/// <summary>
		/// The event system passed in is not kept, unlike Unity's, which stores it.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) { }

		public Vector2 position { get; set; }
		public InputButton button { get; set; }
		public bool dragging { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
		bool IsDestroyed();
	}

	/// <summary>Keeps the elements waiting for a layout pass; nothing is laid out here.</summary>
	public class CanvasUpdateRegistry
	{
		static readonly List<ICanvasElement> layoutQueue = new List<ICanvasElement>();

		public static bool RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
		{
			if (layoutQueue.Contains(element)) return false;
			layoutQueue.Add(element);
			return true;
		}

		public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { layoutQueue.Remove(element); }
	}

	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly SceneData data;

		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data == null ? null : data.name; } }
		public bool isLoaded { get { return data != null && data.isLoaded; } }
		internal SceneData Data { get { return data; } }
		public GameObject[] GetRootGameObjects() { return data.roots.Where(r => !r.destroyed).ToArray(); }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(sceneName, mode, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			Engine.QueueLoad(sceneName, mode, op);
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			var scene = Engine.FindScene(sceneName);
			if (scene == null) return false;
			Engine.Unload(scene);
			return true;
		}

		public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneData); }

		public static Scene GetSceneByName(string name) { return new Scene(Engine.FindScene(name)); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Engine.SetActive(scene.Data);
			return true;
		}

		internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
		internal static void RaiseUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }
		internal static void ClearListeners() { sceneLoaded = null; sceneUnloaded = null; }
	}
}

namespace UnityEngine.AI
{
	/// <summary>Walks its object in a straight line to the destination at its speed, facing the way it goes.</summary>
	public class NavMeshAgent : Behaviour
	{
		Vector3? target;

		/// <summary>
		/// Fixed at Unity's default of 3.5, with no setter; in Unity speed can be set.
		/// </summary>
		public float speed { get; } = 3.5f;
		/// <summary>
		/// Always 0 here, as it has no setter, while Unity lets it be set.
		/// </summary>
		public float stoppingDistance { get; }
		public Vector3 velocity { get; private set; }
		/// <summary>
		/// Unity reports true while a path is still being computed; here no path is ever computed.
		/// </summary>
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return target.HasValue ? Vector3.Distance(transform.position, target.Value) : 0f; } }

		public bool SetDestination(Vector3 point)
		{
			if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent"); return false; }
			target = point;
			return true;
		}

		public void ResetPath() { target = null; velocity = Vector3.zero; }

		/// <summary>
		/// Unity's Warp returns false when no navmesh lies near the point; this one always moves
		/// and returns true.
		/// </summary>
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			ResetPath();
			return true;
		}

		internal void Tick(float dt)
		{
			if (!target.HasValue || !isActiveAndEnabled || dt <= 0f) { velocity = Vector3.zero; return; }
			Vector3 from = transform.position, to = target.Value;
			if (Vector3.Distance(from, to) <= Math.Max(stoppingDistance, 1e-3f)) { velocity = Vector3.zero; return; }
			// The agent takes full speed at once and faces its heading in one step, with none of
			// Unity's acceleration or angular speed.
			Vector3 next = Vector3.MoveTowards(from, to, speed * dt);
			velocity = (next - from) / dt;
			Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
			transform.position = next;
		}

		internal static void TickAll(float dt)
		{
			foreach (var agent in Engine.Objects.SelectMany(g => g.GetComponents<NavMeshAgent>()).ToList()) agent.Tick(dt);
		}
	}

	/// <summary>
	/// Empty here, so it blocks or carves nothing, unlike a Unity obstacle.
	/// </summary>
	public class NavMeshObstacle : Behaviour { }
}
