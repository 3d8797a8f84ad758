// Stand-in for Google Mobile Ads: an interstitial loads at once and is used by one show; nothing is shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class InterstitialAd
	{
		private readonly string _adUnitId;
		private bool _loaded;

		public InterstitialAd(string adUnitId)
		{
			_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			_loaded = true;
		}

		public bool IsLoaded()
		{
			return _loaded;
		}

		public void Show()
		{
			Debug.Log("AdMob interstitial shown: " + _adUnitId);
			_loaded = false;
		}
	}
}
