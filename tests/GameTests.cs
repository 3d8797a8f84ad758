/*
 * End-to-end tests of play, progress, ads, rating, settings and the stage map: each test launches
 * the scene through Launch, drives it with command strings and checks the printed output,
 * PlayerPrefs keys and static game state. Start(true) keeps prefs, so a test can save something,
 * relaunch and check that it was read back.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Launch;

public class GameTests
{
	[Fact]
	public void PlayLevelBySwipes()
	{
		Start();
		Open();
		string before = Run("show");
		// The swipe's own output is kept because the move sound is printed during it.
		string moved = Swipe(1, 0) + Run("show");
		Assert.Contains("steps: 0, target: 10", before);
		Assert.Contains("steps: 1, target: 10", moved);
		Assert.Contains("Sound: PlayerMove", moved);
	}

	[Fact]
	public void VictorySavesProgressAndGoesOn()
	{
		Start();
		Open();
		string won = Solve() + Run("wait 1", "show");
		Assert.Contains("screen: Victory", won);
		Assert.Contains("Level: Level 1", won);
		Assert.Contains("Steps: Steps: 10", won);
		// Progress is stored as JSON under "lp", keyed by level id, in the same form
		// StageMapShowsStarsLocksAndStages writes by hand.
		Assert.Contains("\"Star\":1", PlayerPrefs.GetString("lp"));
		string shared = Run("send Share OnClick", "show");
		Assert.Contains("ShareStars: 1 star", shared);
		Assert.Contains("ShareStage: I have reached stage 1, join me!", shared);
		Run("send Next OnClick", "wait 2");
		Assert.Equal(2, Battle.Level.Id);
	}

	[Fact]
	public void LaunchCountLeadsToRatingPrompt()
	{
		Start();
		Start(true);
		Start(true);
		Assert.Equal(3, PlayerPrefs.GetInt("gamestart"));
		Assert.Equal(0, PlayerPrefs.GetInt("rate"));
		Open();
		Assert.Contains("windows: RateProposelWindow", Solve() + Run("show"));
		Run("send Later OnClick");
		// Later is expected to store 3 under "rate", here the same as the launch count.
		Assert.Equal(3, PlayerPrefs.GetInt("rate"));
		Assert.DoesNotContain("windows", Run("show"));
	}

	[Fact]
	public void InterstitialShowsAfterAWinOnceTheGracePeriodIsOver()
	{
		Start();
		PlayerPrefs.SetInt("gamestart", 5);
		// A rate of -1 is what a refused rating leaves (see RuleTests), so no rating window comes
		// between the win and the ad.
		PlayerPrefs.SetInt("rate", -1);
		PlayerPrefs.Save();
		Start(true);
		Open();
		string won = Solve();
		Assert.Contains("Unity Ads: defaultZone shown", won);
		Assert.Contains("AdMob interstitial shown", won);
		Assert.False(Engine.ShowInterstitial());
	}

	[Fact]
	public void RewardedVideoRefillsUndoCharges()
	{
		Start();
		Open();
		// With no undo charges left, Back offers the rewarded video instead of undoing.
		Battle.Instance.BackCharge.Value = 0;
		string offered = Swipe(1, 0) + Run("send Back OnClick", "show");
		Assert.Contains("windows: ChargeProposelWindow", offered);
		string watched = Run("send Watch OnClick", "show");
		Assert.Contains("Unity Ads: rewardedVideoZone shown", watched);
		Assert.Contains("undo charges: 21", watched);
		// The watched video refills the charges to 21 but leaves the swipe in place.
		Assert.Contains("steps: 1", watched);
	}

	[Fact]
	public void StoreLinksAndNoAdsPopup()
	{
		Start();
		Assert.Contains("Open URL: market://details?id=bundle.full", Run("send NoAds OnClick"));
		string popup = Run("screen Settings", "send NoAds OnClick", "show");
		Assert.Contains("windows: FullProposelWindow", popup);
		Assert.Contains("Open URL: market://details?id=bundle.full", Run("send Buy OnClick"));
	}

	[Fact]
	public void StageMapShowsStarsLocksAndStages()
	{
		Start();
		PlayerPrefs.SetString("lp", "{\"1\":{\"Star\":1,\"Steps\":10,\"BestSteps\":0},\"2\":{\"Star\":0,\"Steps\":30,\"BestSteps\":0}}");
		Start(true);
		string map = Run("send Play OnClick", "show");
		Assert.Contains("Title: Stage 1", map);
		Assert.Contains("Stars: 1", map);
		// Level 1 is starred (*), level 2 played without a star (o), level 3 open and levels 4 and
		// 5 locked (x).
		Assert.Contains("levels: 1* 2o 3 4x 5x", map);
		string stars = Run("wait 1", "send StageScreen DragStars", "show");
		Assert.Contains("0_0: animating", stars);
		Assert.DoesNotContain("0_1: animating", stars);
		// A 150-unit drag to the left moves to the next stage, which is locked: 1 of the 25 stars
		// it needs.
		string locked = Run("send StageScreen OnPress true", "send StageScreen OnDrag -150,0", "wait 0.5", "show");
		Assert.Contains("PopupStars: 1", locked);
		Assert.Contains("PopupMaxStars: 25", locked);
		Assert.DoesNotContain("levels: 1", locked);
		Assert.Contains("no object 0_0", Run("send 0_0 OnClick"));
		string soon = Run("send StageScreen OnPress true", "send StageScreen OnDrag -150,0", "wait 0.5", "show");
		Assert.Contains("Title: Stage 3", soon);
		Assert.Contains("SoonText: Soon", soon);
		// The stage index kept in prefs is zero-based, so stage 3 is stored as 2.
		Assert.Equal(2, PlayerPrefs.GetInt("stage_index"));
		// Builds progress with a star on each of levels 1 to 25, e.g. "1":{"Star":1,"Steps":9},
		// enough to open stage 2.
		PlayerPrefs.SetString("lp", "{" + string.Join(",", Enumerable.Range(1, 25).Select(id => "\"" + id + "\":{\"Star\":1,\"Steps\":9}")) + "}");
		Start(true);
		// Play reopens the saved stage 3, and a drag to the right goes back to stage 2.
		string open = Run("send Play OnClick", "send StageScreen OnPress true", "send StageScreen OnDrag 150,0", "wait 0.5", "show");
		Assert.Contains("Title: Stage 2", open);
		Assert.Contains("levels: 1 2x", open);
		Run("send 0_0 OnClick", "wait 2");
		Assert.Equal(1001, Battle.Level.GlobalId);
	}

	[Fact]
	public void UndoSpendsChargesKeptBetweenLaunches()
	{
		Start();
		Open();
		string before = Run("show");
		string undone = Swipe(1, 0) + Run("send Back OnClick", "show");
		// Cutting the output at "screen:" drops the lines printed by the swipe and Back, so only
		// the charge count may differ from the start.
		Assert.Equal(before.Replace("undo charges: 21", "undo charges: 20"), undone.Substring(undone.IndexOf("screen:")));
		Start(true);
		Assert.Contains("undo charges: 20", Open() + Run("show"));
	}

	[Fact]
	public void ResetRestoresTheBoard()
	{
		Start();
		Open();
		string before = Run("show");
		string reset = Swipe(1, 0) + Run("send Reset OnClick", "wait 2", "show");
		Assert.Contains("Analytics: Level / Reset / Level: 1", reset);
		Assert.EndsWith(before, reset);
	}

	[Fact]
	public void HelpReplaysTheSolution()
	{
		Start();
		Open();
		string before = Run("show");
		Assert.Contains("windows: HelpProposelWindow", Run("send Help OnClick", "show"));
		Run("send Watch OnClick", "wait 2");
		Assert.True(Battle.Instance.IsPlayPath);
		Assert.True(Battle.Instance.Player.Step > 2);
		string replayed = Run("wait 10", "show");
		Assert.False(Battle.Instance.IsPlayPath);
		Assert.EndsWith(before, replayed);
	}

	[Fact]
	public void RandomLevelFromLevelScreen()
	{
		Start();
		string board = Run("screen LevelScreen", "send WidthInput OnNext", "send ComplexityInput OnNext", "send Generate OnClick", "wait 2", "show");
		// One width step and one complexity step turn the default 3x3, complexity 1 into 4x3,
		// complexity 2.
		Assert.Contains("Analytics: Level / Generate / 4x3 (2)", board);
		Assert.Equal(4, Battle.Instance.BattleWidth);
		Assert.Equal(3, Battle.Instance.BattleHeight);
		Assert.True(Battle.Instance.TargetStep > 0);
		UnityEngine.Random.InitState(42);
		Run("screen LevelScreen", "send WidthInput OnNext", "send Generate OnClick", "wait 2");
		// The width stays at 4 from the first generation, as Start is not called again, so one
		// more step gives 5.
		Assert.Equal(5, Battle.Instance.BattleWidth);
	}

	[Fact]
	public void SettingsAreKeptAndApplied()
	{
		Start();
		Run("screen Settings", "send Sound OnClick");
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Run("send Music OnPress true", "send Music OnDrag -30,0");
		Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
		Start(true);
		string settings = Run("screen Settings", "show");
		Assert.Contains("Sound: off", settings);
		Assert.Contains("Music: off", settings);
		Assert.Contains("Ads: on", settings);
		Assert.True(ASound.Current.MusicSource.mute);
		Assert.DoesNotContain("Sound: PlayerMove", Open() + Swipe(1, 0));
	}

	[Fact]
	public void LanguageIsChosenAndKept()
	{
		Start();
		Run("screen Lang", "send Russian OnClick");
		Assert.Equal("Russian", PlayerPrefs.GetString("Language"));
		Start(true);
		string lang = Run("screen Lang", "show");
		Assert.Contains("English: off", lang);
		Assert.Contains("Russian: on", lang);
		Assert.Contains("Title: Этап 1", Run("screen StageScreen", "show"));
	}

	[Fact]
	public void NotificationShowsAndFades()
	{
		Start();
		Notification.Show("Saved");
		// The description shows after 1 s, the window is still open after 2 s and gone after 3 s.
		Assert.Contains("Description: Saved", Run("wait 1", "show"));
		Assert.Contains("windows: Notification", Run("wait 1", "show"));
		Assert.DoesNotContain("windows", Run("wait 1", "show"));
	}
}
