// Stand-in for the AdColony ads SDK (V4VC rewarded video): every configured zone has a video.
// Configure(version, appId, zones) makes each zone available and, at a later frame (Engine.Post),
// calls OnAdAvailabilityChange(true, zone). ShowV4VC(popup, zone) on an available zone calls
// OnVideoStarted at once, then at a later frame OnVideoFinishedWithInfo(new AdColonyAd()) and
// OnV4VCResult(true, AdColony.CurrencyName, AdColony.Reward); the zone is then unavailable until
// the next video is ready one frame later (OnAdAvailabilityChange(true, zone) again).
// Test-facing: AdColony.Calls ("configure 1.0 APP ZONE", "show ZONE", "finished ZONE 75", ...),
// AdColony.VideosShown, AdColony.Reward, AdColony.CurrencyName. Everything resets on Engine.Cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ADCVideoZoneType
{
}

/// <summary>What a finished video reports.</summary>
public class AdColonyAd
{
	public bool shown = true;

	public override string ToString()
	{
		return "AdColonyAd(shown: " + shown + ")";
	}
}

public static class AdColony
{
	public static Action OnVideoStarted;
	public static Action<bool, string> OnAdAvailabilityChange;
	public static Action<bool, string, int> OnV4VCResult;
	public static Action<AdColonyAd> OnVideoFinishedWithInfo;

	public static int Reward = 75;
	public static string CurrencyName = "coins";
	public static List<string> Calls = new List<string>();
	public static int VideosShown;

	static readonly HashSet<string> available = new HashSet<string>();

	static AdColony()
	{
		Engine.Cleared += Reset;
	}

	static void Reset()
	{
		OnVideoStarted = null;
		OnAdAvailabilityChange = null;
		OnV4VCResult = null;
		OnVideoFinishedWithInfo = null;
		Reward = 75;
		CurrencyName = "coins";
		Calls = new List<string>();
		VideosShown = 0;
		available.Clear();
	}

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("AdColony: " + call);
	}

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Record("configure " + appVersion + " " + appId + " " + string.Join(",", zoneIds ?? new string[0]));
		if (zoneIds == null)
			return;
		foreach (string zone in zoneIds)
			MakeAvailable(zone);
	}

	static void MakeAvailable(string zone)
	{
		available.Add(zone ?? string.Empty);
		Engine.Post(() =>
		{
			Record("available " + zone);
			OnAdAvailabilityChange?.Invoke(true, zone);
		});
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return available.Contains(zoneId ?? string.Empty);
	}

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		Record("show " + zoneId);
		if (!IsV4VCAvailable(zoneId))
		{
			Record("no video " + zoneId);
			return false;
		}
		available.Remove(zoneId ?? string.Empty);
		OnVideoStarted?.Invoke();
		int reward = Reward;
		string currency = CurrencyName;
		Engine.Post(() =>
		{
			VideosShown++;
			Record("finished " + zoneId + " " + reward);
			OnVideoFinishedWithInfo?.Invoke(new AdColonyAd());
			OnV4VCResult?.Invoke(true, currency, reward);
			MakeAvailable(zoneId);
		});
		return true;
	}
}
