/*
 * Asks the platform handler given at construction whether an app can be opened, then either opens
 * it or opens its store page.
 */
using UnityEngine;

namespace DraroTro
{
	public class AppLauncher
	{
		readonly AppLauncherHandler handler;

		public AppLauncher(AppLauncherHandler handler)
		{
			this.handler = handler;
		}

		public void OpenApp(AppLacuncherItem item)
		{
			if (handler.CanOpenApp(item))
			{
				handler.OpenApp(item);
			}
			else
			{
				handler.OpenStore(item);
			}
		}
	}
}
