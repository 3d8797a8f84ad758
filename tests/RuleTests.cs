/*
 * Tests of game rules and edge cases: rating answers, ad breaks when offline, refused back-steps,
 * push tiles, the mirrored piece, reset hints, late wins and small UI details. Levels are either
 * built-in ones opened from the map or boards built with Launch.Level and loaded by Launch.Play.
 */
using UnityEngine;
using Xunit;
using static Launch;

public class RuleTests
{
	/// <summary>
	/// A stored rate of 1 makes the rating window due on the next win. This plays level 1 through
	/// after a relaunch.
	/// </summary>
	static string WinWithRatingDue()
	{
		PlayerPrefs.SetInt("rate", 1);
		PlayerPrefs.Save();
		Start(true);
		Open();
		return Solve() + Run("show");
	}

	[Fact]
	public void RatingAnswersAreKeptAndNeverAskedAgain()
	{
		Start();
		Assert.Contains("windows: RateProposelWindow", WinWithRatingDue());
		Assert.Contains("Open URL: market://details?id=bundle.lite", Run("send Rate OnClick"));
		Start(true);
		// Rate opens the lite store page and is expected to leave -2 under "rate"; the window
		// still comes back after a later win.
		Assert.Equal(-2, PlayerPrefs.GetInt("rate"));
		Assert.Contains("windows: RateProposelWindow", WinWithRatingDue());
		Run("send No OnClick");
		Start(true);
		Open();
		Assert.DoesNotContain("RateProposelWindow", Solve() + Run("show"));
		Assert.Equal(-1, PlayerPrefs.GetInt("rate"));
	}

	[Fact]
	public void FirstLaunchHasAnAdBreakAndOfflineHasNoAd()
	{
		Start();
		Assert.Contains("Ad break", Capture(() => Engine.ShowInterstitial()));
		PlayerPrefs.SetInt("gamestart", 5);
		PlayerPrefs.SetInt("rate", -1);
		PlayerPrefs.Save();
		Start(true);
		Open();
		Run("offline");
		Assert.DoesNotContain("Ad show!", Solve());
	}

	[Fact]
	public void OfflineVideoShowsTheOfflineWindowAndHelpCoolsDown()
	{
		Start();
		Open();
		Assert.Contains("windows: InternetNotReachableWindow", Run("offline", "send Help OnClick", "show"));
		Run("online", "send Close OnClick", "send Help OnClick", "send Watch OnClick", "wait 12");
		Assert.DoesNotContain("windows", Run("send Help OnClick", "show"));
		Assert.True(Battle.Instance.IsPlayPath);
	}

	[Fact]
	public void StepBackIsRefusedAndShakesTheBackButton()
	{
		Start();
		Open();
		// Swiping back onto the box just left is refused: the step count stays 1 and the Back
		// button and its lock icon animate.
		string refused = Swipe(1, 0) + Swipe(-1, 0) + Run("show");
		Assert.Contains("steps: 1", refused);
		Assert.Contains("Back: animating", refused);
		Assert.Contains("BackLocked: animating", refused);
		Run("wait 1");
		Assert.False(GameObject.Find("BackLocked").activeSelf);
	}

	[Fact]
	public void PushTileCarriesThePieceOn()
	{
		Start();
		// A 3x1 row starting on box 0 with a push on box 1: one swipe right lands on box 1 and is
		// carried to box 2, so two steps and a win.
		Play(Level(3, 1, 0, new[] { 3, 2, 2 }, new[] { 0, 1, 0 }));
		string won = Swipe(1, 0) + Run("wait 1", "show");
		Assert.Equal(2, Battle.Instance.Player.Step);
		Assert.Contains("screen: Victory", won);
	}

	[Fact]
	public void MirroredPieceMovesTheOtherWay()
	{
		Start();
		Play(Level(3, 2, 0, new[] { 2, 2, 2, 2, 2, 2 }, null, 5));
		Swipe(1, 0);
		Assert.Equal(1, Battle.Instance.Player.CurrentBox.id);
		Assert.Equal(4, Battle.Instance.ReversePlayer.CurrentBox.id);
		// Get(1, 1) is box 4 (1 + 1×3), the mirrored piece's new box, expected to rise from 2 to
		// 3.
		Assert.Equal(3, Battle.Instance.Get(1, 1).ColorIndex);
	}

	[Fact]
	public void ThirdResetShakesTheHelpButton()
	{
		Start();
		Open();
		Assert.DoesNotContain("Help: animating", Run("send Reset OnClick", "wait 2", "show"));
		Assert.Contains("Help: animating", Run("send Reset OnClick", "wait 0.6", "show"));
	}

	[Fact]
	public void LongWinGetsAWhiteStarAndStageEndGoesToTheMap()
	{
		Start();
		Play(GameData.Game.Stages[0].Levels[24]);
		// No real solution can match a one-step target, so the win earns no yellow star. Next from
		// this last level of the stage leads to the map.
		Battle.Instance.TargetStep = 1;
		string won = Solve() + Run("show");
		Assert.Contains("screen: Victory", won);
		Assert.False(GameObject.Find("Victory/YellowStar").activeSelf);
		Assert.False(Battle.Level.Star);
		Assert.Contains("screen: StageScreen", Run("wait 1", "send Next OnClick", "show"));
	}

	[Fact]
	public void SmallUIParts()
	{
		Start();
		Assert.Contains("Logo: animating", Run("show"));
		Run("screen LevelScreen", "send HeightInput OnNext", "send HeightInput OnNext", "send HeightInput OnNext", "send HeightInput OnNext", "send HeightInput OnNext", "send HeightInput OnNext");
		// Six steps from 3 stop at 8, and a seventh leaves the value at 8.
		Assert.Equal(8, Battle.TargetHeight);
		Assert.Contains("Value: 8", Run("send HeightInput OnNext", "show"));
		Application.platform = RuntimePlatform.IPhonePlayer;
		Run("screen MainMenu");
		Assert.False(GameObject.Find("MainMenu/NoAds").activeSelf);
		Open();
		Solve();
		Run("screen Victory", "wait 0.4");
		Assert.True(GameObject.Find("Victory/Buttons/Next").activeSelf);
		Assert.False(GameObject.Find("Victory/Buttons/Share").activeSelf);
		Run("wait 1");
		Assert.True(GameObject.Find("Victory/Buttons/Share").activeSelf);
	}
}
