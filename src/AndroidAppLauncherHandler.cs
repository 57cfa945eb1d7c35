/*
 * Android launcher handler that always reports the app as openable. It tries to start the
 * package's launch intent through the current Unity activity and falls back to the store page if
 * that throws.
 */
using UnityEngine;
using DraroTro;

internal class AndroidAppLauncherHandler : AppLauncherHandler
{
	public AndroidAppLauncherHandler()
	{
	}

	public bool CanOpenApp(AppLacuncherItem item)
	{
		return true;
	}

	public void OpenApp(AppLacuncherItem item)
	{
		string bundleId = item.bundleId;
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject PackageManager = obj_Activity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		try
		{
			// For a package that is not installed the intent comes back null, startActivity then
			// fails, and the catch opens the store instead.
			launchIntent = PackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);

			obj_Activity.Call("startActivity", launchIntent);

			launchIntent.Dispose();
		}
		catch (System.Exception e)
		{
			Debug.Log(e.Message);
			OpenStore(item);
		}
		finally
		{
			// Releases the Java references whether the launch succeeded or not.
			cls_UnityPlayer.Dispose();
			obj_Activity.Dispose();
			PackageManager.Dispose();
		}
	}

	public void OpenStore(AppLacuncherItem item)
	{
		// The market: scheme opens the store's details page for the bundle id.
		Application.OpenURL("market://details?id=" + item.bundleId);
	}
}
