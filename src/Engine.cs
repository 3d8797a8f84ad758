/*
 * Holds the app's store, analytics, push and ad keys, and runs ad and rating logic for the lite
 * build; the full build skips ads and grants rewards at once. Start counts launches and the rate
 * countdown in PlayerPrefs, then InitAds loads an interstitial and sets the first ad delay from
 * the launch count. ShowInterstitial offers the rate window when its countdown reaches zero,
 * otherwise it respects the delay before showing an ad. Rewarded video takes two calls:
 * ShowVideoAds stores the reward and opens an offer window, and ShowVideoAction plays the video
 * and calls the stored reward only on a finished view.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class Engine : MonoBehaviour 
{
	public static Engine Instance;
	public static InterstitialAd Interstitial;
	public string AnaliticsKey;
	public string AnaliticsFullKey;
	public string AnaliticsIOSKey;
	public string AnaliticsIOSFullKey;
	public string AdmobAndroidKey;
	public string AdmobIOSKey;
	public string UnityAndroidKey;
	public string UnityIOSKey;

	public string Bundle;
	public string BundleFull;
	public string AppleId;
	public string AppleIdFull;
	public string PushwooshCode;
	public string PushwooshCodeFull;
	public string PushwooshProject;
	public string PushwooshProjectFull;
	public string FlurryKey;
	public string FlurryKeyFull;


	/// <summary>
	/// Chooses which key of each pair is used and turns ads off.
	/// </summary>
	public bool FullBuild;
	public string GooglePlayLink {
		get {
			return "market://details?id=" +Bundle;
		}
	}
	
	public string GooglePlayLinkFull {
		get {
			return "market://details?id=" +BundleFull;
		}
	}
	
	public string AppStoreLink {
		get {
			return "itms-apps://itunes.apple.com/app/" + AppleId;
		}
	}
	
	public string AppStoreLinkFull {
		get {
			return "itms-apps://itunes.apple.com/app/" + AppleIdFull;
		}
	}

	/// <summary>
	/// Time.time before which no interstitial is shown; 0 lets one show at once.
	/// </summary>
	private static float _nextInterstitial;
	/// <summary>
	/// Time.time until which help requests are granted without a video.
	/// </summary>
	private static float _nextVideo;
	/// <summary>
	/// Launches left before the rate window; 0 shows it, and -1 or -2 means the player already
	/// answered.
	/// </summary>
	private static int _rateSkip;
	private static int _gameStart;
	private static bool _videoAds;

	/// <summary>
	/// This is the full Version
	/// </summary>
	public static bool IsFull {
		get { return Instance.FullBuild; }
	}
	
	public void Awake()
	{

		Instance = this;
		Pushwoosh.APP_CODE = FullBuild ? PushwooshCodeFull : PushwooshCode;
		Pushwoosh.GCM_PROJECT_NUMBER = FullBuild ? PushwooshProjectFull : PushwooshProject;
		PushNotificationsAndroid newPush = Pushwoosh.Instance;
	}

	public void Start()
	{
		DontDestroyOnLoad(gameObject);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		GoogleAnalyticsV4.instance.StartSession();
		// Defaults to 3 and drops by one per launch down to 0; negative answers are left alone.
		// E.g. a fresh install reaches 0 on its third launch.
		_rateSkip = PlayerPrefs.GetInt("rate", 3);
		if (_rateSkip >0)
		{
			_rateSkip--;
			PlayerPrefs.SetInt("rate", _rateSkip);
		}
		_gameStart = PlayerPrefs.GetInt("gamestart");
		_gameStart++;
		PlayerPrefs.SetInt("gamestart", _gameStart);
		PlayerPrefs.Save();
		InitAds();
	}

	public void OnDestroy()
	{
		GoogleAnalyticsV4.instance.StopSession();
	}

	private static System.Action _success;
	private static bool _ishelp;

	public void OnRateApp()
	{
		// -2 marks rated and -1 declined; both stop the countdown, since Start only lowers
		// positive values.
		_rateSkip = -1;
		PlayerPrefs.SetInt("rate", -2);
		PlayerPrefs.Save();
		GoogleAnalyticsV4.instance.LogEvent("Rate", "Rate", "GameStarted: " + _gameStart, 0);
		if (IsFull)
		{
			OpenFull();
		}
		else
		{
			OpenLite();
		}
	}

	public void OnRateLater()
	{
		// Restarts the countdown, so the window returns on the third launch after this one.
		_rateSkip = 3;
		PlayerPrefs.SetInt("rate", _rateSkip);
		PlayerPrefs.Save();
		GoogleAnalyticsV4.instance.LogEvent("Rate", "Later", "GameStarted: " + _gameStart, 0);
	}

	public void OnRateNo()
	{
		_rateSkip = -1;
		PlayerPrefs.SetInt("rate", -1);
		PlayerPrefs.Save();
		GoogleAnalyticsV4.instance.LogEvent("Rate", "No", "GameStarted: " + _gameStart, 0);
	}

	public void OpenFull()
	{
		if (!IsFull)
		{
			GoogleAnalyticsV4.instance.LogEvent("Ads", "NoAds", "OpenFull", 1);
		}
		Application.OpenURL(GooglePlayLinkFull);
	}

	public void OpenLite()
	{
		Application.OpenURL(GooglePlayLink);
	}

	/// <summary>
	/// The first launch waits 10 minutes and launches 2 to 5 wait 5; later launches return 0, so an
	/// ad may show at once.
	/// </summary>
	private static float GetAdsTimer()
	{
		if (_gameStart == 1)
			return Time.time + 10 * 60;
		if (_gameStart > 1 && _gameStart <= 5)
			return Time.time + 5 * 60;
		return 0;
	}

	private void InitAds()
	{
		if (IsFull) return;
		NewInterstitial();
		_nextInterstitial = GetAdsTimer();
		// From the sixth launch, one video ad may show once per session.
		_videoAds = _gameStart > 5; 
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize(UnityAndroidKey, false);
		}
		else
		{
			Debug.Log("Platform not supported");
		}
	}

	/// <summary>
	/// Returns false only when nothing was shown: offline, inside the delay, or no interstitial
	/// loaded. While _rateSkip is 0, the rate window replaces any ad.
	/// </summary>
	public static bool ShowInterstitial()
	{
		if (IsFull) return true;
		if (_rateSkip == 0)
		{
			UI.ShowWindow("RateProposelWindow");
			return true;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		if (_nextInterstitial > Time.time)
		{
			Debug.Log("Ad break");
			return false;
		}
		if (_videoAds && Advertisement.IsReady("defaultZone"))
		{
			_videoAds = false;
			_nextInterstitial = Time.time + 2 * 60;
			Advertisement.Show("defaultZone");
		}
		return ShowInterstitialProcess();
	}

	private static bool ShowInterstitialProcess()
	{
		// Every check requests a fresh ad, so one is loading for the next break; a shown ad also
		// sets a two-minute delay.
		if (Interstitial.IsLoaded())
		{
			_nextInterstitial = Time.time + 2 * 60;
			Debug.Log("Ad show!");
			Interstitial.Show();
			NewInterstitial();
			return true;
		}
		Debug.Log("Ad not loaded");
		NewInterstitial();
		return false;
	}
	
	private static void NewInterstitial()
	{
		Interstitial = new InterstitialAd(Instance.AdmobAndroidKey);
		Debug.Log("Ad new request");
		AdRequest build = new AdRequest.Builder().Build();
		Interstitial.LoadAd(build);
	}


	/// <summary>
	/// Offline shows a notice and grants nothing. A help request within two minutes of a watched
	/// help video is rewarded without a video, as is any request when the video is not ready.
	/// Otherwise the reward waits in _success for ShowVideoAction.
	/// </summary>
	public static void ShowVideoAds(System.Action success, bool isHelp)
	{
		if (IsFull) 
		{
			success();
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.LogError("Internet not reachable, can't show ads");
			UI.ShowWindow("InternetNotReachableWindow");
			return;
		}
		if (isHelp && _nextVideo > Time.time)
		{
			success();
			return;
		}
		if (!Advertisement.IsReady("rewardedVideoZone"))
		{
			Debug.Log("Video not ready!");
			if (success != null) success();
			GoogleAnalyticsV4.instance.LogEvent("Ads", "NotReady", "RewardedVideo", 0);
			return;
		} 
		_success = success;
		_ishelp = isHelp;
		if (isHelp)
		{
			UI.ShowWindow("HelpProposelWindow");
		}
		else
		{
			UI.ShowWindow("ChargeProposelWindow");
		}
	}

	public void ShowVideoAction()
	{
		Advertisement.Show ("rewardedVideoZone", new ShowOptions {
			resultCallback = result => {
				Debug.Log(result.ToString());
				// Only a finished view pays out; skipped or failed results leave the reward
				// uncalled.
				if (result == ShowResult.Finished && _success != null)
				{
					_success();
					GoogleAnalyticsV4.instance.LogEvent("Ads", "Viewed", "RewardedVideo", 0);
					if (_ishelp)
					{
						_nextVideo = Time.time + 2 * 60;
					}
				}
			}
		});
	}
}
