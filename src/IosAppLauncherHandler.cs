/*
 * iOS handler that never reports an app as openable, so AppLauncher always calls OpenStore. Both
 * open methods open the App Store URL built from the item's appId.
 */
using UnityEngine;
using DraroTro;

internal class IosAppLauncherHandler : AppLauncherHandler
{
	public IosAppLauncherHandler()
	{
	}

	public bool CanOpenApp(AppLacuncherItem item)
	{
		return false;
	}

	public void OpenApp(AppLacuncherItem item)
	{
		Application.OpenURL("itms-apps://itunes.apple.com/app/id" + item.appId);
	}

	public void OpenStore(AppLacuncherItem item)
	{
		Application.OpenURL("itms-apps://itunes.apple.com/app/id" + item.appId);
	}
}
