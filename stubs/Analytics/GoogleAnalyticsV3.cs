// Stand-in for the Google Analytics V3 plugin: events and screens are recorded and logged, not sent.
// Test-facing: GoogleAnalyticsV3.Events ("CATEGORY ACTION LABEL VALUE" lines),
// GoogleAnalyticsV3.Screens (screen names). Reset on Engine.Cleared.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static List<string> Events = new List<string>();
	public static List<string> Screens = new List<string>();

	static GoogleAnalyticsV3()
	{
		Engine.Cleared += () =>
		{
			Events = new List<string>();
			Screens = new List<string>();
		};
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		string line = eventCategory + " " + eventAction + " " + eventLabel + " " + value;
		Events.Add(line);
		Debug.Log("GoogleAnalytics: event " + line);
	}

	public void LogScreen(string title)
	{
		Screens.Add(title);
		Debug.Log("GoogleAnalytics: screen " + title);
	}
}
