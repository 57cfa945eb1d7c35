/*
 * Sends the same event scheme as the AppMetrica handler through Unity Analytics custom events:
 * StartSession and StopSession mark session bounds, including the automatic ones at Start, pause,
 * resume and quit. Screens are sent as "Screen: " plus the name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace SylaVio
{
	public class UnityGameAnalyticHandler : MonoBehaviour, GameAnalyticHandler
	{
		public UnityGameAnalyticHandler()
		{

		}

		private void Start()
		{
			Analytics.CustomEvent("StartSession");
		}

		/// <summary>
		/// pauseStatus is true on going to the background and false on returning.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				Analytics.CustomEvent("StopSession");
			}
			else
			{
				Analytics.CustomEvent("StartSession");
			}
		}

		private void OnApplicationQuit()
		{
			Analytics.CustomEvent("StopSession");
		}


		public void StartSession()
		{
			Analytics.CustomEvent("StartSession");
		}

		public void EndSession()
		{
			Analytics.CustomEvent("StopSession");
		}

		public void LogScreen(string screenName)
		{
			Analytics.CustomEvent("Screen: " + screenName);
		}

		public void LogEvent(string category, string action, string desctiption, long value)
		{
			// The action is the event name, and category, description and value are sent as
			// parameters under fixed keys.
			Analytics.CustomEvent(action, new Dictionary<string, object> { { "Category", category }, { "Desctiption", desctiption }, { "Value", value } });
		}

	}
}
