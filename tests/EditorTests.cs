/*
 * Tests of the level editor and level screen: each test launches the scene through Launch, drives
 * it with command strings and checks the printed board and static state such as Battle and
 * LevelData.Selected. A board cell prints as a marker (space, P or R), a colour digit or dot, a
 * direction sign and a space.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Launch;

public class EditorTests
{
	/// <summary>
	/// Starts with fresh prefs, steps the width input once, presses New and returns the board
	/// printed after two seconds.
	/// </summary>
	static string NewLevel(string url = "http://127.0.0.1:9/")
	{
		Start(false, url);
		return Run("screen LevelScreen", "send WidthInput OnNext", "send New OnClick", "wait 2", "show");
	}

	[Fact]
	public void EditorMovesLowerColoursAndAutoStepsAdd()
	{
		string board = NewLevel();
		Assert.Contains(" 3   3   3   3  \n", board);
		Assert.True(Battle.EditorMode);
		Box start = Battle.Instance.Player.CurrentBox;
		// Swipes toward the middle of the four-wide board so the move stays on it.
		Swipe(start.x < 2 ? 1 : -1, 0);
		Assert.Equal(2, Battle.Instance.Player.CurrentBox.ColorIndex);
		Assert.Equal(3, start.ColorIndex);
		Run("send Next3 OnClick", "wait 2");
		Assert.Equal(4, Battle.Instance.Player.Step);
	}

	[Fact]
	public void SavedLevelIsCroppedSentAndPlaysToTheViewer()
	{
		string url = StartService();
		NewLevel(url);
		string edited = Run("touch -232 -155", "send PlayerStart OnClick", "touch 0 0");
		foreach (string y in new[] { "-155", "0", "155" })
		{
			edited += Run("touch 232 " + y, "send Switch OnClick", "touch 0 0");
		}
		edited += Run("touch 77 155", "send Arrow OnClick", "send Arrow OnClick", "touch 0 0", "show");
		Assert.Contains(" 3   3   3v  .  \n 3   3   3   .  \nP3   3   3   .  \n", edited);
		Swipe(1, 0);
		Swipe(0, 1);
		string saved = Run("send Save OnClick", "wait 2", "show");
		Assert.Contains("Level saved: 106", saved);
		// Box ids run row by row from the bottom-left of the cropped 3-wide board. So right then
		// up gives path 1, 4 (0+1, then 1+3), and the top-right arrow box is id 8, set to 2 by the
		// two Arrow presses.
		Assert.Equal(3, LevelData.Selected.Width);
		Assert.Equal(new[] { 1, 4 }, LevelData.Selected.Path);
		Assert.Equal(2, LevelData.Selected.MoveBoxes[8]);
		Assert.Contains(" 3   3   3v \n 3   2   3  \nP3   2   3  \n", saved);
		Assert.Contains("windows: EditorLevelViewer", Solve() + Run("show"));
	}

	static string Stars(string rows)
	{
		// Keeps the last digit of each Row line, e.g. "Row: 12  3x3  2" gives "2".
		return string.Concat(Regex.Matches(rows, @"Row: \d+ +\dx\d +(\d)").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void LevelRowsSortAndOpen()
	{
		Start(false, StartService());
		Run("screen LevelScreen", "wait 0.1");
		string up = Run("send YourStars OnClick", "show");
		string down = Run("send YourStars OnClick", "show");
		Assert.Equal("112233", Stars(up));
		Assert.Equal("332211", Stars(down));
		Assert.True(GameObject.Find("YourStars/Down").activeSelf);
		Run("send Row OnClick", "wait 2");
		Assert.Same(LevelData.Selected, Battle.Level);
		Assert.Equal(3, LevelData.Selected.YourStars);
		Assert.Equal("GameScreen", UI.Instance.CurrentScreen.name);
	}

	[Fact]
	public void RandomLevelOfComplexityThreeHasArrowsAndTheMirroredPiece()
	{
		Start();
		string board = Run("screen LevelScreen", "send ComplexityInput OnNext", "send ComplexityInput OnNext", "send Generate OnClick", "wait 2", "show");
		string rows = string.Concat(Regex.Matches(board, @"(?m)^([ PR][0-3.][ >v<^] )+$").Select(m => m.Value));
		Assert.Contains("R", rows);
		Assert.Matches("[><v^]", rows);
	}
}
