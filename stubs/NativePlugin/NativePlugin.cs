// Stand-in for the app's native Android bridge (notifications, immersive mode, rate prompt):
// every request is recorded and logged; nothing reaches a phone.
// Test-facing: NativePlugin.Calls ("RegisterForNotifications", "TurnImmersiveModeOn",
// "CancelNotification", "ShowNotification SECONDS TITLE", "ShowRateMe"),
// NativePlugin.Notifications (scheduled ones, cleared by CancelNotification). Reset on Engine.Cleared.
using System.Collections.Generic;
using UnityEngine;

public class NativePlugin : MonoBehaviour
{
	/// <summary>One scheduled notification.</summary>
	public class Notification
	{
		public string Body;
		public long Seconds;
		public string Title;
		public string Ticker;

		public override string ToString()
		{
			return Seconds + "s " + Title + ": " + Body;
		}
	}

	public static NativePlugin instance { get; private set; }

	public static List<string> Calls = new List<string>();
	public static List<Notification> Notifications = new List<Notification>();

	static NativePlugin()
	{
		Engine.Cleared += () =>
		{
			instance = null;
			Calls = new List<string>();
			Notifications = new List<Notification>();
		};
	}

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("NativePlugin: " + call);
	}

	void Awake()
	{
		instance = this;
	}

	public static void RegisterForNotifications()
	{
		Record("RegisterForNotifications");
	}

	public void TurnImmersiveModeOn()
	{
		Record("TurnImmersiveModeOn");
	}

	public void CancelNotification()
	{
		Notifications.Clear();
		Record("CancelNotification");
	}

	public void ShowNotification(string body, long seconds, string title, string ticker)
	{
		Notifications.Add(new Notification { Body = body, Seconds = seconds, Title = title, Ticker = ticker });
		Record("ShowNotification " + seconds + " " + title);
	}

	public void ShowRateMe()
	{
		Record("ShowRateMe");
	}
}
