/*
 * Persistent singleton that owns the app-wide ad and analytics services. Start builds an ad
 * service with one Appodeal non-skippable handler, with this object as that handler's listener,
 * then builds analytics fed by three handlers. Each ad event it receives is posted through UniRx's
 * MainThreadDispatcher to the listener a screen set with SetCommercialListener, so screens handle
 * it on the main thread. It also logs each loaded scene as an analytics screen, toggles the exit
 * canvas, and returns settings from the Config component.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SylaVio
{
	public class Common : FRSingleton<Common>, AdCommercialListener, ICommon, SceneListener
	{
		public GameObject configGO;

		public GameObject exitGO;

		public GAGameAnalyticHandler googleAnalyticHandler;
		public UnityGameAnalyticHandler unityAnalyticHandler;
		public AppMetricaHandler appMetricaHandler;

		private AdCommercialImpl adCommercial;
		private AdCommercialListener proxyCommercialListener;
		private GameAnalytics analytic;

		private Config config;

		/// <summary>
		/// Held in memory only, so it is true again on every launch.
		/// </summary>
		private bool firstStart = true;

		private string appKey = "YOUR_APPODEAL_APP_KEY";

		private void Awake()
		{
			UnityEngine.Object.DontDestroyOnLoad(this);
		}

		private void Start()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			if (configGO != null)
			{
				config = configGO.GetComponent<Config>();
			}
			// If the handler constructor throws, adCommercial stays null and GetAdCommercial
			// returns null; the error is only logged.
			try
			{
				// A threshold of 0 is below 1, so ads are never held back by time.
				AdCommercialHandler handler = new AppodealNonSkipCommercialHandler(appKey, this, 0f);
				adCommercial = new AdCommercialImpl();
				adCommercial.AddHandler(AdCommercialType.NonSkippable, handler);
				adCommercial.Init();
			}
			catch (Exception ex)
			{
				Debug.Log("AdCommercial: " + ex.Message);
			}

			analytic = new GameAnalyticsImpl();
			analytic.AddHandler(googleAnalyticHandler);
			analytic.AddHandler(unityAnalyticHandler);
			analytic.AddHandler(appMetricaHandler);

			SceneManager.sceneLoaded += (scene, mode) => OnSceneWasLoaded(scene.name);
			SceneManager.sceneUnloaded += scene => OnSceneWasUnloaded(scene.name);
		}

		public void OnAdCommercialLoaded()
		{
			// Checked when the event arrives and again when it is delivered; with no listener set
			// then, the event is dropped.
			if (proxyCommercialListener == null)
			{
				return;
			}
			UniRx.MainThreadDispatcher.Post(delegate (object _)
			{
				if (proxyCommercialListener != null)
				{
					proxyCommercialListener.OnAdCommercialLoaded();
				}
			}, null);
		}

		public void OnAdCommercialFailedToLoad()
		{
			if (proxyCommercialListener == null)
			{
				return;
			}
			UniRx.MainThreadDispatcher.Post(delegate (object _)
			{
				if (proxyCommercialListener != null)
				{
					proxyCommercialListener.OnAdCommercialFailedToLoad();
				}
			}, null);
		}

		public void OnAdCommercialShown()
		{
			if (proxyCommercialListener == null)
			{
				return;
			}
			UniRx.MainThreadDispatcher.Post(delegate (object _)
			{
				if (proxyCommercialListener != null)
				{
					proxyCommercialListener.OnAdCommercialShown();
				}
			}, null);
		}

		public void OnAdCommercialClosed()
		{
			if (proxyCommercialListener == null)
			{
				return;
			}
			UniRx.MainThreadDispatcher.Post(delegate (object _)
			{
				if (proxyCommercialListener != null)
				{
					proxyCommercialListener.OnAdCommercialClosed();
				}
			}, null);
		}

		public void OnAdCommercialFinished()
		{
			if (proxyCommercialListener == null)
			{
				return;
			}
			UniRx.MainThreadDispatcher.Post(delegate (object _)
			{
				if (proxyCommercialListener != null)
				{
					proxyCommercialListener.OnAdCommercialFinished();
				}
			}, null);
		}

		/// <summary>
		/// One slot only: a new listener replaces the old one, and null stops forwarding.
		/// </summary>
		public void SetCommercialListener(AdCommercialListener listener)
		{
			proxyCommercialListener = listener;
		}

		public AdCommercial GetAdCommercial()
		{
			return adCommercial;
		}

		public GameAnalytics GetGameAnalytics()
		{
			return analytic;
		}

		public void OnSceneWasLoaded(string sceneName)
		{
			analytic.LogScreen(sceneName);
		}

		public void OnSceneWasUnloaded(string sceneName)
		{
		}

		public bool IsFirstStart()
		{
			return firstStart;
		}

		public void SetFirstStart()
		{
			firstStart = false;
		}

		public void ShowExitCanvas()
		{
			exitGO.SetActive(true);
		}

		public void HideExitCanvas()
		{
			exitGO.SetActive(false);
		}

		public void ExitGame()
		{
			Application.Quit();
		}

		public GameSettings GetGameSettings()
		{
			// Null when no config object was assigned in the inspector.
			if (config == null)
			{
				return null;
			}
			return config.GetGameSettings();
		}
	}
}
