/*
 * Settings screen that binds the sound, music and ads toggles to PlayerPrefs keys defaulting to
 * on, and mutes ASound's music and effect sources to match. Init reads the saved values;
 * OnValueUpdate writes all three back, saves them and reapplies the mutes. When Engine.IsFull is
 * true, the ads toggle is forced on and its collider is disabled so it cannot be clicked.
 */
using UnityEngine;

public class SettingsScreen : BaseScreen 
{
	public UIToggle Sound;
	public UIToggle Music;
	public UIToggle Ads;

	/// <summary>
	/// Last music value seen, so an analytics event is logged only on a real change rather than on
	/// every toggle update.
	/// </summary>
	bool _lastMusic;

	public override void Init()
	{
		base.Init();
		Sound.value = PlayerPrefs.GetInt("sound", 1) == 1;
		_lastMusic = PlayerPrefs.GetInt("music", 1) == 1;
		Music.value = _lastMusic;

		if(!Engine.IsFull)
			Ads.value = PlayerPrefs.GetInt("ads", 1) == 1;
		else
		{
			Ads.value = true;
			Ads.GetComponent<Collider>().enabled = false;
		}

		ApplySettings();
	}

	public void OnValueUpdate()
	{
		if(_lastMusic != Music.value)
		{
			_lastMusic = Music.value;
			GoogleAnalyticsV4.instance.LogEvent("Settings", "Music", _lastMusic ? "On" : "Off", 1);
		}

		PlayerPrefs.SetInt("sound", Sound.value ? 1 : 0);
		PlayerPrefs.SetInt("music", Music.value ? 1 : 0);
		PlayerPrefs.SetInt("ads", Ads.value ? 1 : 0);
		PlayerPrefs.Save();

		ApplySettings();
	}

	void ApplySettings()
	{
		ASound.Current.MusicSource.mute = !Music.value;
		ASound.Current.EffectSource.mute = !Sound.value;
	}

	public void OnShowAdPopup()
	{
		UI.ShowWindow("FullProposelWindow", false);
		GoogleAnalyticsV4.instance.LogEvent("Ads", "NoAds", "Show", 1);
	}
}
