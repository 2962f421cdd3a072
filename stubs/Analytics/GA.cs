// Stand-in for the GameAnalytics (GA) SDK: design events are recorded and logged, not sent.
// Test-facing: GA.Events ("EVENT VALUE" lines, value in invariant culture). Reset on Engine.Cleared.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GA
{
	public static List<string> Events = new List<string>();

	static GA()
	{
		Engine.Cleared += () => Events = new List<string>();
	}

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName, float eventValue)
			{
				string line = eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture);
				Events.Add(line);
				Debug.Log("GA: " + line);
			}
		}
	}
}
