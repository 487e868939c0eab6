// Stand-in for the ad, rating and remote-settings service (PluginManager and PluginManagerFacade): every call
// writes one log line; no ad, store page or rating is shown, and no rating is ever reported.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PluginManager
{
	static Dictionary<string, string> remoteParameters = new Dictionary<string, string>
	{
		{ "rateMe_hint_hintAmount", "0" }, { "successCounter", "3" }, { "failCounter", "3" }
	};
	static Dictionary<string, string> localParameters = new Dictionary<string, string> { { "appId", "" } };

	public static bool IsPluginManagerReady { get; private set; }

	public static event Action DisableAllTouchesEvent;
	public static event Action EnableAllTouchesEvent;
	public static event Action RateThisAppFailEvent;
	public static event Action RateThisAppSuccessEvent;

	public static void SetRemoteParameter(string name, string value)
	{
		Debug.Log("PluginManager: remote parameter " + name + " = " + value);
		remoteParameters[name] = value;
	}

	public static void StartPluginManager()
	{
		Debug.Log("PluginManager: started");
		IsPluginManagerReady = true;
	}

	public static void ShowBanner()
	{
		Debug.Log("PluginManager: banner shown");
	}

	public static string GetRemoteParameter(string name)
	{
		string value;
		remoteParameters.TryGetValue(name, out value);
		Debug.Log("PluginManager: remote " + name + " is " + (value ?? "missing"));
		return value;
	}

	public static string GetLocalParameter(string name)
	{
		string value;
		localParameters.TryGetValue(name, out value);
		Debug.Log("PluginManager: local " + name + " is \"" + value + "\"");
		return value;
	}

	public static void DisplayAppInStore(string id)
	{
		Debug.Log("PluginManager: store page of app \"" + id + "\" opened");
	}

	public static void ShowMoreGames()
	{
		Debug.Log("PluginManager: more games shown");
	}

	public static void OpenSharePanel(string[] parameters, string text)
	{
		Debug.Log("PluginManager: share panel opened with \"" + text + "\" and " + string.Join(" ", parameters));
	}

	public static void ReportScore(int score, string leaderboard)
	{
		Debug.Log("PluginManager: score " + score + " reported to " + leaderboard);
	}

	internal static void ShowFullScreenAd()
	{
		Debug.Log("PluginManager: full-screen ad shown");
		if (DisableAllTouchesEvent != null)
			DisableAllTouchesEvent();
		if (EnableAllTouchesEvent != null)
			EnableAllTouchesEvent();
	}
}

public class PluginManagerFacade
{
	static PluginManagerFacade instance = new PluginManagerFacade();

	public static PluginManagerFacade Instance { get { return instance; } }

	public event Action PluginManagerIsReadyEvent;
	public event Action VideoWatchedWithSuccessEvent;
	public event Action FailWhileWathchingVideoEvent;

	public bool IsPluginManagerReady { get { return PluginManager.IsPluginManagerReady; } }

	public void StartPluginManager()
	{
		PluginManager.StartPluginManager();
		if (PluginManagerIsReadyEvent != null)
			PluginManagerIsReadyEvent();
	}

	public bool IsInReview()
	{
		return PluginManager.GetRemoteParameter("inReview") == "1";
	}

	public void ShowBannerFacade()
	{
		Debug.Log("PluginManagerFacade: banner shown");
	}

	public void HideBannerFacade()
	{
		Debug.Log("PluginManagerFacade: banner hidden");
	}

	public void PerformAferStartOperations()
	{
		Debug.Log("PluginManagerFacade: after-start operations");
	}

	public void PerformOnShowChooseLevelOperations()
	{
		Debug.Log("PluginManagerFacade: choose-level operations");
	}

	public void PerformBackToMenuOperations()
	{
		Debug.Log("PluginManagerFacade: back-to-menu operations");
	}

	public void PerformOnGameplayStartedOperations()
	{
		Debug.Log("PluginManagerFacade: gameplay-started operations");
	}

	public void PerformOnSuccessOrFailMenuHideOpertaions(bool restart)
	{
		Debug.Log("PluginManagerFacade: result screen hidden, restart " + restart);
	}

	public void PerformOnSuccessOrFailMenuShowOperations()
	{
		PluginManager.ShowFullScreenAd();
	}

	// The video plays for a second, then reports success, or failure when the remote "videoAvailable" is "0".
	public void ShowVideoAd(string tag)
	{
		Debug.Log("PluginManagerFacade: video ad " + tag + " shown");
		bool available = PluginManager.GetRemoteParameter("videoAvailable") != "0";
		Player.After(1f, () =>
		{
			Action done = available ? VideoWatchedWithSuccessEvent : FailWhileWathchingVideoEvent;
			if (done != null)
				done();
		});
	}
}
