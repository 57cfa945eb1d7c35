/*
 * Contract to check, open an app, or open its store page.
 */
namespace DraroTro
{
	public interface AppLauncherHandler
	{
		bool CanOpenApp(AppLacuncherItem item);

		void OpenApp(AppLacuncherItem item);

		void OpenStore(AppLacuncherItem item);
	}
}
