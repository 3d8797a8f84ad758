/*
 * Tests of where stages come from: levels fetched from the local level service, and the built-in
 * file used without it.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Launch;

public class ServiceTests
{
	[Fact]
	public void StagesComeFromTheLevelService()
	{
		string url = StartService();
		// Start(true) keeps prefs, so they are cleared first and only level 1's progress is set.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("lp", "{\"1\":{\"Star\":1,\"Steps\":5,\"BestSteps\":0}}");
		Start(true, url);
		string map = Run("show") + Run("send Play OnClick", "show");
		Assert.False(GameObject.Find("Lockscreen").activeSelf);
		Assert.Contains("levels: 1* 2 4x", map);
		GameData.Stage[] stages = GameData.Game.Stages;
		// The service data gives 3, 2 and 1 levels per stage. Ids need not be consecutive, as
		// level 4 follows level 2 on the map.
		Assert.Equal(new[] { 3, 2, 1 }, System.Array.ConvertAll(stages, stage => stage.Levels.Length));
		Assert.Same(stages[1].Levels[0], stages[0].Levels[2].Next);
		Assert.Equal(1001, stages[1].Levels[0].GlobalId);
		Assert.Equal(4, stages[0].Levels[2].Id);
		// The same object reports Id 4 through GameData.Level and 102 through LevelData.
		Assert.Equal(102, ((LevelData)stages[0].Levels[2]).Id);
		Assert.Equal(6, EditorScreen.Levels.Count);
		Start(false, StartService(data => data.Replace("\"Stage 1\"", "\"Old\"")));
		Assert.False(GameObject.Find("Lockscreen").activeSelf);
		Assert.Equal(new[] { 0, 2, 1 }, System.Array.ConvertAll(GameData.Game.Stages, stage => stage.Levels.Length));
	}

	[Fact]
	public void BuiltInStagesStayWithoutTheService()
	{
		Start();
		string map = Run("send Play OnClick", "show");
		Assert.False(GameObject.Find("Lockscreen").activeSelf);
		Assert.Contains("levels: 1 2x 3x 4x 5x", map);
		Assert.Equal(25, GameData.Game.Stages[0].Levels.Length);
		string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Levels.txt");
		string levels = File.ReadAllText(file);
		File.WriteAllText(file, "{\"Stages\":[{\"Levels\":[]},{\"Levels\":[{\"Id\":1}]}]}");
		try
		{
			GameData.Game.LoadLevels();
		}
		finally
		{
			// The file is put back even if loading throws, since later tests read it.
			File.WriteAllText(file, levels);
		}
		Assert.Equal(1001, GameData.Game.Stages[1].Levels[0].GlobalId);
	}
}
