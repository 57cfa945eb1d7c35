/*
 * Repeats each analytics call on every handler added through AddHandler, in the order they were
 * added. With no handlers, calls do nothing. The two-argument LogEvent sends an empty description
 * and a value of 0.
 */
using System.Collections.Generic;

namespace SylaVio
{
	public class GameAnalyticsImpl : GameAnalytics
	{

		private List<GameAnalyticHandler> handlers;

		public GameAnalyticsImpl()
		{
			handlers = new List<GameAnalyticHandler>();
		}

		public void AddHandler(GameAnalyticHandler handler)
		{
			// Duplicates are not checked, so a handler added twice receives every call twice.
			handlers.Add(handler);
		}

		public void StartSession()
		{
			// Adding a handler from inside a handler call would change the list during the loop
			// and throw.
			foreach (var handler in handlers)
			{
				handler.StartSession();
			}
		}

		public void EndSession()
		{
			foreach (var handler in handlers)
			{
				handler.EndSession();
			}
		}

		public void LogScreen(string screenName)
		{
			foreach (var handler in handlers)
			{
				handler.LogScreen(screenName);
			}
		}

		public void LogEvent(string category, string action)
		{
			foreach (var handler in handlers)
			{
				handler.LogEvent(category, action, string.Empty, 0);
			}
		}

		public void LogEvent(string category, string action, string desctiption, long value)
		{
			foreach (var handler in handlers)
			{
				handler.LogEvent(category, action, desctiption, value);
			}
		}
	}
}
