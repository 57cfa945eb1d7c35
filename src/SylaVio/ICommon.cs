/*
 * Exposes the GameAnalytics object through which screens and events are logged.
 */
namespace SylaVio
{
	public interface ICommon
	{
		GameAnalytics GetGameAnalytics();
	}
}
