/*
 * Covers the menu, ads and analytics: returning from the game to the menu and starting again, the
 * ad shown before the level, the ad-commercial classes with a recording listener, and the
 * analytics events the handlers write. Most tests run through the player harness and check the
 * engine log. The ad-commercial test drives its enumerators by hand, with no engine.
 */
using System;
using System.Collections;
using System.Linq;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using SylaVio;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PlayWithASaveOffersContinueNewGameAndCancel()
	{
		Player.Start();
		Player.AfterIntro();
		Player.Tap("triapka_az");
		Engine.Run(15f);
		Player.Click("pauseButton");
		Player.Click("exitButton");

		Player.Click("gamePlayButton");
		Player.Click("cancelButton");
		Engine.Frame();
		Assert.Null(GameObject.Find("continuePanel(Clone)"));

		Player.Click("gamePlayButton");
		Player.Click("newGameButton");
		// Choosing a new game removes the save at once, before any engine time runs.
		Assert.False(SaveLoad.HasSavedGame());
		Engine.Run(2f);
		Assert.Equal(Scenes.Game, Engine.ActiveSceneName);
		Assert.Equal(VaxitovState.PodniatTriapky, Player.Handlers.vaxitovState);
		Assert.False(Player.Get<InventoryItem>("tryapka_item").isShown);
		// Exactly one object carries Common after going back to the menu and loading the game
		// again.
		Assert.Single(Engine.Objects, g => g.GetComponent<Common>() != null);
	}

	[Fact]
	public void TheLevelStartsAfterTheAdWithoutWaiting()
	{
		Player.Start();
		Player.Click("gamePlayButton");
		Engine.Run(0.1f);
		Assert.Equal(Scenes.Game, Engine.ActiveSceneName);
		// The loading screen is still up when the level scene is already active.
		Assert.NotNull(GameObject.Find("Loader"));

		Engine.Run(1f);

		Assert.Single(Player.Lines("Appodeal.show"));
		Assert.Equal("Borodach 0", Player.Menu.subtitleProperty.Value);
		Engine.Run(1f);
		Assert.Null(GameObject.Find("Loader"));
	}

	class Listener : AdCommercialListener
	{
		/// <summary>
		/// Events are appended in order, e.g. "loaded finished " for two calls.
		/// </summary>
		public string events = "";
		public void OnAdCommercialLoaded() { events += "loaded "; }
		public void OnAdCommercialFailedToLoad() { events += "failed "; }
		public void OnAdCommercialShown() { events += "shown "; }
		public void OnAdCommercialClosed() { events += "closed "; }
		public void OnAdCommercialFinished() { events += "finished "; }
	}

	[Fact]
	public void AdCommercialKeepsOneHandlerPerType()
	{
		var listener = new Listener();
		var ads = new AdCommercialImpl();
		// With no handler added, removing one, asking isLoaded and the first step of Show all
		// throw.
		Assert.Throws<Exception>(() => ads.RemoveHandler(AdCommercialType.NonSkippable, null));
		Assert.Throws<Exception>(() => ads.isLoaded());
		IEnumerator show = ads.Show();
		Assert.Throws<Exception>(() => show.MoveNext());

		ads.AddHandler(AdCommercialType.NonSkippable, new EditorCommercialHandler(listener));
		Assert.Throws<Exception>(() => ads.AddHandler(AdCommercialType.NonSkippable, new EditorCommercialHandler(listener)));
		Assert.True(ads.isLoaded());
		show = ads.Show();
		// No engine runs here, so nested enumerators yielded by Show are run to their end by hand.
		while (show.MoveNext()) if (show.Current is IEnumerator inner) while (inner.MoveNext()) { }
		Assert.Equal("finished ", listener.events);
	}

	[Fact]
	public void CommonPassesAdEventsToItsListenerOnTheMainThread()
	{
		Player.Start();
		var common = Common.Instance;
		// Raised before a listener is set, so it is not among the events read below.
		common.OnAdCommercialShown();
		var listener = new Listener();
		common.SetCommercialListener(listener);

		common.OnAdCommercialLoaded();
		common.OnAdCommercialFinished();
		// Events wait for the next frame before reaching the listener.
		Assert.Equal("", listener.events);
		Engine.Frame();

		Assert.Equal("loaded finished ", listener.events);
	}

	[Fact]
	public void TheAppodealThresholdHoldsASecondShowBack()
	{
		Player.Start();
		// The third argument, 30, matches the seconds waited below before isLoaded is true again.
		var handler = new AppodealNonSkipCommercialHandler("key", new Listener(), 30f);
		handler.Init();
		var host = new GameObject("host").AddComponent<GameMenuItem>();
		int shows = 0;
		// shows counts a show only once the handler's Show has finished.
		IEnumerator ShowAndGoOn() { yield return handler.Show(); shows++; }

		// The ad's end lets the waiting caller go on; a second show within the threshold plays nothing.
		host.StartCoroutine(ShowAndGoOn());
		Engine.Run(1f);
		Assert.Equal(1, shows);
		Assert.False(handler.isLoaded());
		host.StartCoroutine(ShowAndGoOn());
		Engine.Run(0.1f);
		Assert.Equal(2, shows);
		Assert.Single(Player.Lines("Appodeal.show"));
		Engine.Run(30f);
		Assert.True(handler.isLoaded());

		// An ad closed with no finished callback ends the show all the same.
		Appodeal.setNonSkippableVideoCallbacks(new ClosedWithoutFinish { handler = handler });
		host.StartCoroutine(ShowAndGoOn());
		Engine.Run(1f);
		Assert.Equal(3, shows);
	}

	/// <summary>
	/// Passes every callback on except finished, leaving closed as the only end signal.
	/// </summary>
	class ClosedWithoutFinish : INonSkippableVideoAdListener
	{
		public AppodealNonSkipCommercialHandler handler;
		public void onNonSkippableVideoLoaded() { handler.onNonSkippableVideoLoaded(); }
		public void onNonSkippableVideoFailedToLoad() { handler.onNonSkippableVideoFailedToLoad(); }
		public void onNonSkippableVideoShown() { handler.onNonSkippableVideoShown(); }
		public void onNonSkippableVideoFinished() { }
		public void onNonSkippableVideoClosed() { handler.onNonSkippableVideoClosed(); }
	}

	[Fact]
	public void AnalyticsReachEveryHandler()
	{
		Player.Start();
		// The log is cleared under its own lock, and the session lines below are counted from
		// here.
		lock (Engine.Log) Engine.Log.Clear();
		Engine.ApplicationEvent("OnApplicationPause", true);
		Engine.ApplicationEvent("OnApplicationPause", false);
		// Only to the handlers: after a quit the common singleton is gone for the process.
		GameObject.Find("analytics").SendMessage("OnApplicationQuit");
		foreach (string sent in new[] { "GoogleAnalyticsV4.", "Analytics.CustomEvent: ", "AppMetrica.ReportEvent: " })
			Assert.Equal(new[] { "StopSession", "StartSession", "StopSession" }, Player.Lines(sent).Select(l => l.Substring(sent.Length)));

		Player.AfterIntro();
		Assert.Single(Player.Lines("GoogleAnalyticsV4.LogScreen: Game"));
		Assert.Single(Player.Lines("Analytics.CustomEvent: Screen: Game"));
		Player.Tap("triapka_az");
		Engine.Run(15f);
		// Going through the exit door is expected to log TeleportToDvor once to each of three
		// services.
		Player.Tap("doorexit_az");
		Engine.Run(5f);

		Assert.Single(Player.Lines("GoogleAnalyticsV4.LogEvent: Adventure, TeleportToDvor, , 0"));
		Assert.Single(Player.Lines("AppMetrica.ReportEvent: TeleportToDvor Category=Adventure"));
		Assert.Single(Player.Lines("Analytics.CustomEvent: TeleportToDvor"));
	}

	[Fact]
	public void TheFinalComicsLeadBackToTheMenu()
	{
		Player.Start();
		Player.AfterIntro();
		Player.Handlers.SendMessage("ShowFinalComics");
		// One frame is enough for the comics scene to become active.
		Engine.Frame();
		Assert.Equal(Scenes.Comics, Engine.ActiveSceneName);
		Assert.Single(Player.Lines("GoogleAnalyticsV4.LogEvent: Adventure, EndPart1"));

		Player.Click("backButton");
		Assert.Equal(Scenes.Menu, Engine.ActiveSceneName);
		Assert.Single(Player.Lines("LogScreen: SharedMenu"));
	}
}
