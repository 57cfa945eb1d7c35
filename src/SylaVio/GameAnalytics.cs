/*
 * Takes analytics handlers and logs screens and category-action events.
 */
namespace SylaVio
{
	public interface GameAnalytics
	{
		void AddHandler(GameAnalyticHandler handler);

		void LogScreen(string screenName);

		void LogEvent(string category, string action);
	}
}
