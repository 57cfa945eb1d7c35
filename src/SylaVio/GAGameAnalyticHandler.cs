/*
 * Forwards analytics calls to a GoogleAnalyticsV4 component assigned in the inspector, and starts
 * or stops its session at Start, on pause and resume, and on quit.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace SylaVio
{
	public class GAGameAnalyticHandler : MonoBehaviour, GameAnalyticHandler
	{
		public GoogleAnalyticsV4 componentAnalitycs;


		private void Start()
		{
			// componentAnalitycs must be assigned before Start runs.
			componentAnalitycs.StartSession();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				componentAnalitycs.StopSession();
			}
			else
			{
				componentAnalitycs.StartSession();
			}
		}

		private void OnApplicationQuit()
		{
			componentAnalitycs.StopSession();
		}


		public void StartSession()
		{
			componentAnalitycs.StartSession();
		}

		public void EndSession()
		{
			componentAnalitycs.StopSession();
		}

		public void LogScreen(string screenName)
		{
			componentAnalitycs.LogScreen(screenName);
		}

		public void LogEvent(string category, string action, string desctiption, long value)
		{
			// All four arguments are passed through unchanged.
			componentAnalitycs.LogEvent(category, action, desctiption, value);
		}
	}
}
