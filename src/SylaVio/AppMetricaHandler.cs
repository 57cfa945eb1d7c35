/*
 * Sends session, screen and event reports to AppMetrica. Besides the explicit StartSession and
 * EndSession calls, Unity lifecycle messages report StartSession at Start and on resume, and
 * StopSession on pause and quit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace SylaVio
{
	public class AppMetricaHandler : MonoBehaviour, GameAnalyticHandler
	{
		public AppMetricaHandler()
		{

		}

		public void EndSession()
		{
			AppMetrica.Instance.ReportEvent("StopSession");
		}

		public void LogEvent(string category, string action, string desctiption, long value)
		{
			// The action becomes the event name, and category, description and value go in as
			// parameters under fixed keys.
			AppMetrica.Instance.ReportEvent(action, new Dictionary<string, object> { { "Category", category }, { "Desctiption", desctiption }, { "Value", value } });
		}

		public void LogScreen(string screenName)
		{
			// Screens are plain events whose names are prefixed with "Screen: ".
			AppMetrica.Instance.ReportEvent("Screen: " + screenName);
		}

		public void StartSession()
		{
			AppMetrica.Instance.ReportEvent("StartSession");
		}

		private void Start()
		{
			AppMetrica.Instance.ReportEvent("StartSession");
		}

		/// <summary>
		/// pauseStatus is true when the app goes to the background and false when it returns.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				AppMetrica.Instance.ReportEvent("StopSession");
			}
			else
			{
				AppMetrica.Instance.ReportEvent("StartSession");
			}
		}

		private void OnApplicationQuit()
		{
			AppMetrica.Instance.ReportEvent("StopSession");
		}
	}
}
