// Plays the game as the example does: the example's scenes on the engine stand-in, with a data
// folder of the test run's own. Tests run one at a time, since the engine is one per process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Player
{
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "adventure-tests-" + Environment.ProcessId);

	/// <summary>A fresh player at the main menu, with no save and no settings.</summary>
	public static void Start(string itemsUrl = "", RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Engine.Reset();
		// A new player process: a quit in an earlier test ended the common singleton for good.
		typeof(SylaVio.FRSingleton<SylaVio.Common>).GetField("applicationIsQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Engine.Echo = false;
		lock (Engine.Log) Engine.Log.Clear();
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
		Directory.CreateDirectory(Data);
		Application.persistentDataPath = Data;
		Application.platform = platform;
		Time.timeScale = 1f;
		Scenes.Register(itemsUrl);
		Engine.LoadFirstScene(Scenes.Menu);
	}

	/// <summary>From the menu into the level, past the ad, to the first phrase of the intro.</summary>
	public static void NewGame()
	{
		Assert.True(Program.Click("gamePlayButton"));
		Engine.Run(1f);
	}

	/// <summary>New game, with the intro played to its end.</summary>
	public static void AfterIntro()
	{
		NewGame();
		Engine.Run(20f);
	}

	public static void Click(string name) { Assert.True(Program.Click(name), "no button " + name); }

	public static void Tap(string name) { Assert.True(Program.Tap(name), "no zone " + name); }

	public static T Get<T>(string name) where T : Component
	{
		return Engine.Objects.First(g => g.name == name).GetComponent<T>();
	}

	public static GameplayManager Manager { get { return Get<GameplayManager>("GameplayManager"); } }
	public static GameplayHandlers Handlers { get { return Get<GameplayHandlers>("GameplayManager"); } }
	public static GameMenuController Menu { get { return Get<GameMenuController>("HUD"); } }

	public static string[] Lines(string contains)
	{
		lock (Engine.Log) return Engine.Log.Where(l => l.Contains(contains)).ToArray();
	}

	/// <summary>Every subtitle the HUD shows from now on.</summary>
	public static List<string> RecordSubtitles()
	{
		var shown = new List<string>();
		UniRx.ObservableExtensions.Subscribe(Menu.subtitleProperty, s => { if (s.Length > 0) shown.Add(s); });
		return shown;
	}
}
