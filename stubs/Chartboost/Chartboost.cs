// Stand-in for the Chartboost ads SDK (rewarded video only): a video is always on offer.
// cacheRewardedVideo(loc) caches one and raises didCacheRewardedVideo at once;
// showRewardedVideo(loc) with a cached video asks shouldDisplayRewardedVideo, raises
// willDisplayVideo and didDisplayRewardedVideo at once, then at a later frame (Engine.Post)
// didCompleteRewardedVideo(loc, Chartboost.Reward), didCloseRewardedVideo and
// didDismissRewardedVideo; the video is used up. Without a cached video: didFailToLoadRewardedVideo.
// Test-facing: Chartboost.Calls ("cache Default", "show Default", "complete Default 75", ...),
// Chartboost.VideosShown, Chartboost.Reward. Everything resets on Engine.Cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		public CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		NoAdFound
	}

	/// <summary>In-play ad placeholder (declared by the game, never loaded).</summary>
	public class CBInPlay
	{
	}

	public static class Chartboost
	{
		/// <summary>Reward reported by didCompleteRewardedVideo.</summary>
		public static int Reward = 75;
		/// <summary>Every call and every completed video, in order.</summary>
		public static List<string> Calls = new List<string>();
		/// <summary>Number of rewarded videos that completed.</summary>
		public static int VideosShown;

		static readonly HashSet<string> cached = new HashSet<string>();

		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation> willDisplayVideo;

		static Chartboost()
		{
			Engine.Cleared += Reset;
		}

		static void Reset()
		{
			Reward = 75;
			Calls = new List<string>();
			VideosShown = 0;
			cached.Clear();
			didFailToLoadRewardedVideo = null;
			didDismissRewardedVideo = null;
			didCloseRewardedVideo = null;
			didClickRewardedVideo = null;
			didCacheRewardedVideo = null;
			shouldDisplayRewardedVideo = null;
			didCompleteRewardedVideo = null;
			didDisplayRewardedVideo = null;
			willDisplayVideo = null;
		}

		static void Record(string call)
		{
			Calls.Add(call);
			Debug.Log("Chartboost: " + call);
		}

		static string Key(CBLocation location)
		{
			return (location ?? CBLocation.Default).ToString();
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			Record("cache " + Key(location));
			cached.Add(Key(location));
			didCacheRewardedVideo?.Invoke(location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return cached.Contains(Key(location));
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Record("show " + Key(location));
			if (!cached.Contains(Key(location)))
			{
				Record("no video " + Key(location));
				didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
				return;
			}
			if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location))
			{
				Record("display refused " + Key(location));
				return;
			}
			cached.Remove(Key(location));
			willDisplayVideo?.Invoke(location);
			didDisplayRewardedVideo?.Invoke(location);
			int reward = Reward;
			Engine.Post(() =>
			{
				VideosShown++;
				Record("complete " + Key(location) + " " + reward);
				didCompleteRewardedVideo?.Invoke(location, reward);
				didCloseRewardedVideo?.Invoke(location);
				didDismissRewardedVideo?.Invoke(location);
			});
		}
	}
}
