// Stand-in for the Facebook SDK: Init calls back, Login signs in, Feed is recorded; nothing is
// sent anywhere. Callbacks arrive at a later frame (Engine.Post).
// Test-facing: FB.Feeds (every post, as FBFeed), FB.Calls ("Init", "Login SCOPE", "Feed LINK"),
// FB.IsLoggedIn. Everything resets on Engine.Cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	/// <summary>The answer a Facebook call hands its callback.</summary>
	public class FBResult
	{
		public string Text { get; private set; }
		public string Error { get; private set; }

		public FBResult(string text, string error = null)
		{
			Text = text;
			Error = error;
		}

		public override string ToString()
		{
			return Error ?? Text;
		}
	}

	/// <summary>One recorded FB.Feed post.</summary>
	public class FBFeed
	{
		public string Link;
		public string LinkName;
		public string LinkCaption;
		public string LinkDescription;
		public string Picture;

		public override string ToString()
		{
			return "Feed(" + Link + " | " + LinkName + " | " + LinkCaption + " | " + LinkDescription + " | " + Picture + ")";
		}
	}

	public static class FB
	{
		public static List<FBFeed> Feeds = new List<FBFeed>();
		public static List<string> Calls = new List<string>();

		static bool loggedIn;

		static FB()
		{
			Engine.Cleared += Reset;
		}

		static void Reset()
		{
			Feeds = new List<FBFeed>();
			Calls = new List<string>();
			loggedIn = false;
		}

		static void Record(string call)
		{
			Calls.Add(call);
			Debug.Log("FB: " + call);
		}

		public static bool IsLoggedIn
		{
			get { return loggedIn; }
		}

		public static void Init(Action onInitComplete, Action<bool> onHideUnity = null)
		{
			Record("Init");
			Engine.Post(() =>
			{
				onInitComplete?.Invoke();
			});
		}

		public static void Login(string scope = "", Action<FBResult> callback = null)
		{
			Record("Login " + scope);
			Engine.Post(() =>
			{
				loggedIn = true;
				callback?.Invoke(new FBResult("{\"is_logged_in\":true}"));
			});
		}

		public static void Feed(
			string link = "",
			string linkName = "",
			string linkCaption = "",
			string linkDescription = "",
			string picture = "",
			Action<FBResult> callback = null)
		{
			FBFeed feed = new FBFeed
			{
				Link = link,
				LinkName = linkName,
				LinkCaption = linkCaption,
				LinkDescription = linkDescription,
				Picture = picture
			};
			Feeds.Add(feed);
			Record("Feed " + feed);
			Engine.Post(() => callback?.Invoke(new FBResult("{\"id\":\"" + Feeds.Count + "\"}")));
		}
	}
}
