/*
 * Wraps the Appodeal non-skippable video ad behind the AdCommercialHandler interface. Init
 * registers this object as the SDK callback target and initializes the SDK for one ad type. Show
 * is a coroutine that waits for the ad to load, shows it, and waits for it to end. The callback
 * methods forward each SDK event to the listener and set the loaded and finished flags that Show
 * polls. An optional threshold keeps two shows apart by a minimum span of real time.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.Collections;
using UniRx;
using UnityEngine;

namespace SylaVio
{
	public class AppodealNonSkipCommercialHandler : AdCommercialHandler, INonSkippableVideoAdListener
	{
		private AdCommercialListener listener;
		private string appKey;
		/// <summary>
		/// Minimum real-time seconds between two shows; any value below 1 turns the gap check off.
		/// </summary>
		private float thresholdSec;
		/// <summary>
		/// Time.realtimeSinceStartup at the last show; zero means no show yet, so the first show is
		/// never blocked.
		/// </summary>
		private float lastStart;
		private const int videoType = 128;
		/// <summary>
		/// Set by the finished, closed and failed-to-load callbacks, polled by Show.
		/// </summary>
		private bool finished;
		private bool loaded;

		public AppodealNonSkipCommercialHandler(string appKey, AdCommercialListener listener, float thresholdSec)
		{
			this.thresholdSec = thresholdSec;
			if (listener == null)
			{
				throw new UnityException("Appodeal listener is null");
			}
			this.listener = listener;
			this.appKey = appKey;
		}

		public void Init()
		{
			Appodeal.setNonSkippableVideoCallbacks(this);
			Appodeal.disableLocationPermissionCheck();
			Appodeal.initialize(appKey, videoType);
		}

		public bool isLoaded()
		{
			return Appodeal.isLoaded(videoType) && IsCanShowCommercial();
		}

		/// <summary>
		/// Example: threshold 30 and lastStart 100 give false at time 120 and true from 130 on.
		/// </summary>
		private bool IsCanShowCommercial()
		{
			if (thresholdSec < 1f)
			{
				return true;
			}
			if (lastStart > 0f)
			{
				if (Time.realtimeSinceStartup < lastStart + thresholdSec)
				{
					return false;
				}
			}
			return true;
		}

		public IEnumerator Show()
		{
			finished = false;
			loaded = Appodeal.isLoaded(videoType);
			if (!IsCanShowCommercial())
			{
				Debug.Log("Threshold");
			}
			else
			{
				if (!Appodeal.isLoaded(videoType))
				{
					// Each pass waits 1 s but subtracts only 0.5, so this gives up after about ten
					// passes, roughly 10 s. On timeout it reports finished so a waiting caller
					// goes on.
					float wait = 5f;
					while (!Appodeal.isLoaded(videoType) && wait > 0f)
					{
						Debug.Log("Wait loading: " + wait);
						yield return new WaitForSeconds(1f);
						wait -= 0.5f;
						if (wait <= 0f)
						{
							if (listener != null)
							{
								listener.OnAdCommercialFinished();
							}
							Debug.Log("End wait");
							yield break;
						}
					}
				}
				
				// Show starts the loaded flag from the SDK's state, and onNonSkippableVideoLoaded sets
				// it. So an ad loaded before the call is shown at once; otherwise this loop waits for
				// a load callback, checking up to 10 times at 0.5 s intervals.
				int count = 10;
				while (!loaded)
				{
					Debug.Log("wait loaded: "+ count);
					
					count--;
					if (count <= 0) {
						yield break;
					}
					yield return new WaitForSeconds(0.5f);
				}
				// Recorded before showing, so the threshold counts from the start of a show.
				lastStart = Time.realtimeSinceStartup;
				Appodeal.show(videoType);
				Debug.Log("Appodeal.show");
				// Ends once a finished, closed or failed-to-load callback sets finished.
				while (!finished)
				{
					yield return new WaitForSeconds(0.5f);
					if (!loaded)
					{
						yield break;
					}
				}
				Debug.Log("Done");
			}
		}

		public void onNonSkippableVideoLoaded()
		{
			if (listener != null)
			{
				listener.OnAdCommercialLoaded();
			}
			loaded = true;
			Debug.Log("onNonSkippableVideoLoaded");
		}

		public void onNonSkippableVideoFailedToLoad()
		{
			if (listener != null)
			{
				listener.OnAdCommercialFailedToLoad();
			}
			finished = true;
			Debug.Log("onNonSkippableVideoFailedToLoad");
		}

		public void onNonSkippableVideoShown()
		{
			if (listener != null)
			{
				listener.OnAdCommercialShown();
			}
			Debug.Log("onNonSkippableVideoShown");
		}

		public void onNonSkippableVideoFinished()
		{
			if (listener != null)
			{
				listener.OnAdCommercialFinished();
			}
			finished = true;
			Debug.Log("OnAdCommercialFinished");
		}

		/// <summary>
		/// Closing sets finished too, so an ad closed before its finished callback still ends Show's
		/// last loop.
		/// </summary>
		public void onNonSkippableVideoClosed()
		{
			if (listener != null)
			{
				listener.OnAdCommercialClosed();
			}
			finished = true;
			Debug.Log("onNonSkippableVideoClosed");
		}
	}
}
