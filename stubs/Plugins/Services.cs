// Stand-ins for Google Analytics, Pushwoosh push notifications and the share intent: nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4
{
	/// <summary>
	/// The instance exists from the start here, whereas the plugin sets it only once its component
	/// wakes.
	/// </summary>
	public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

	public void StartSession()
	{
		Debug.Log("Analytics: session start");
	}

	public void StopSession()
	{
		Debug.Log("Analytics: session stop");
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
}

public class Pushwoosh
{
	public static string APP_CODE;
	public static string GCM_PROJECT_NUMBER;
	private static PushNotificationsAndroid _instance;

	public static PushNotificationsAndroid Instance
	{
		get { return _instance ?? (_instance = new PushNotificationsAndroid()); }
	}
}

public class PushNotificationsAndroid : Pushwoosh
{
}

public static class ShareIntent
{
	public static void ShareResult(string text)
	{
		Debug.Log("Share: " + text);
	}
}
