/*
 * Plain data naming an app by app id and bundle id.
 */
namespace DraroTro
{
	public class AppLacuncherItem
	{
		public string appId;

		public string bundleId;
	}
}
