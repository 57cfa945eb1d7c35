// Stand-ins for the AppMetrica and Google Analytics V4 SDKs: nothing is sent anywhere; each call
// is written to the console.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppMetrica
{
	public static AppMetrica Instance { get; } = new AppMetrica();

	public void ReportEvent(string message) { Engine.Write("AppMetrica.ReportEvent: " + message); }

	public void ReportEvent(string message, Dictionary<string, object> parameters)
	{
		Engine.Write("AppMetrica.ReportEvent: " + message + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession() { Engine.Write("GoogleAnalyticsV4.StartSession"); }

	public void StopSession() { Engine.Write("GoogleAnalyticsV4.StopSession"); }

	public void LogScreen(string title) { Engine.Write("GoogleAnalyticsV4.LogScreen: " + title); }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Engine.Write("GoogleAnalyticsV4.LogEvent: " + eventCategory + ", " + eventAction + ", " + eventLabel + ", " + value);
	}
}
