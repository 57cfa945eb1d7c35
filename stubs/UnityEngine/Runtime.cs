// Stand-in for the Unity engine's runtime services: Time (game time by frames), Input (one
// finger), Debug and Application (written to the console), Screen, yield instructions, JsonUtility
// (handed on to System.Text.Json) and the plain asset types.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		public static float timeScale { get { return scale; } set { scale = value; deltaTime = frame * value; } }

		static float frame;

		internal static void Reset()
		{
			time = realtimeSinceStartup = 0f;
			scale = 1f;
			frame = deltaTime = 1f / Engine.FrameRate;
		}

		internal static void Advance()
		{
			time += deltaTime;
			// Unity counts wall-clock time here; this stub adds one fixed frame per Advance.
			realtimeSinceStartup += frame;
		}
	}

	public static class Input
	{
		static bool down;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

		internal static void Press(Vector2 point) { mousePosition = point; down = true; }
		internal static void EndFrame() { down = false; }
		internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
		public static void LogError(object message) { Engine.Write("Error: " + message); }
		public static void LogException(Exception exception) { Engine.Write("Exception: " + exception); }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13, WebGLPlayer = 17 }

	public static class Application
	{
		/// <summary>Set by the host before the game's scripts first read it.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-player-data");

		/// <summary>
		/// Settable here, while Unity's Application.platform is read-only; the stub reports
		/// LinuxPlayer until a host changes it.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Unity opens the URL in the device's browser or store; this stub only writes the line.
		/// </summary>
		public static void OpenURL(string url) { Engine.Write("Application.OpenURL: " + url); }

		public static void Quit() { Engine.Write("Application.Quit"); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

		/// <summary>Here the window is the whole device, so this sets the current resolution too.</summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }

	}

	public class TextAsset : Object
	{
		/// <summary>
		/// Nothing in this stub sets text, so it reads null, where Unity gives the asset's
		/// contents.
		/// </summary>
		public string text { get; }
	}

	public class Texture2D : Object
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public int width { get; }
		public int height { get; }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
	}

	public class GUITexture : Behaviour { }
}
