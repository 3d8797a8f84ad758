// Stand-in for Unity Ads: nothing is shown; a shown video is reported as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static bool _initialized;

		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode)
		{
			_initialized = true;
		}

		public static bool IsReady(string zoneId)
		{
			return _initialized;
		}

		public static void Show(string zoneId)
		{
			Show(zoneId, new ShowOptions());
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Unity Ads: " + zoneId + " shown");
			if (options.resultCallback != null)
			{
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
