// Stand-in for the Appodeal ad SDK: no ad network is reached. An ad type is loaded as soon as the
// SDK is initialised; showing it reports shown, finished and closed, and the next ad loads at once.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
	public interface INonSkippableVideoAdListener
	{
		void onNonSkippableVideoLoaded();
		void onNonSkippableVideoFailedToLoad();
		void onNonSkippableVideoShown();
		void onNonSkippableVideoFinished();
		void onNonSkippableVideoClosed();
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		static readonly HashSet<int> loaded = new HashSet<int>();
		static INonSkippableVideoAdListener listener;

		public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener callbacks) { listener = callbacks; }

		public static void disableLocationPermissionCheck() { }

		public static void initialize(string appKey, int adTypes)
		{
			Debug.Log("Appodeal.initialize: " + adTypes);
			Load(adTypes);
		}

		static void Load(int adType)
		{
			loaded.Add(adType);
			listener?.onNonSkippableVideoLoaded();
		}

		public static bool isLoaded(int adTypes) { return loaded.Contains(adTypes); }

		public static bool show(int adTypes)
		{
			if (!loaded.Remove(adTypes)) return false;
			Debug.Log("Appodeal: the ad plays");
			listener?.onNonSkippableVideoShown();
			listener?.onNonSkippableVideoFinished();
			listener?.onNonSkippableVideoClosed();
			Load(adTypes);
			return true;
		}
	}
}
