using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// The level screen: sizes and complexity of new levels, the level service's levels as rows, and the
/// level editor's start.
/// </summary>
public class EditorScreen : BaseScreen
{
	public static EditorScreen Instance;
	public static List<LevelData> Levels = new List<LevelData>();

	public NumberInput WidthInput;
	public NumberInput HeightInput;
	public NumberInput ComplexityInput;

	public GameObjectPull Rows;

	public override void Init()
	{
		base.Init();

		Instance = this;

		WidthInput.OnChange = () => Battle.TargetWidth = WidthInput.Value;
		HeightInput.OnChange = () => Battle.TargetHeight = HeightInput.Value;
		ComplexityInput.OnChange = () => Battle.Complexity = ComplexityInput.Value;
	}

	public override void Show()
	{
		base.Show();

		ShowLevels();
	}

	/// <summary>
	/// Orders the levels by the LevelData field named like the current sort toggle: ascending for 1,
	/// descending for -1.
	/// </summary>
	public void Sort()
	{
		FieldInfo field = typeof(LevelData).GetField(SortToggleCtrl.CurrentSort.name);

		if (SortToggleCtrl.CurrentSort.Value > 0)
			Levels = Levels.OrderBy(level => field.GetValue(level)).ToList();
		else
			Levels = Levels.OrderByDescending(level => field.GetValue(level)).ToList();

		ShowLevels();
	}

	void ShowLevels()
	{
		Rows.HideAll();

		for (int i = 0; i < Levels.Count; i++)
		{
			LevelData level = Levels[i];
			GameObject row = Rows.Get();
			row.SetActive(true);
			row.GetComponent<UILabel>().text = level.Id + "  " + level.Width + "x" + level.Height + "  " + level.YourStars + "  " + level.YourComplexity;

			UIButton button = row.GetComponent<UIButton>();
			button.onClick.Clear();
			button.onClick.Add(new EventDelegate(() => OpenLevel(level)));
		}
	}

	public void NewLevel()
	{
		LevelData.Selected = new LevelData();
		Battle.Level = null;
		Battle.LoadMode = false;
		Battle.EditorMode = true;
		Battle.EditorUI = true;

		UI.ShowScreen("GameScreen");
	}

	public void OpenLevel(LevelData level)
	{
		LevelData.Selected = level;
		Battle.Level = level;
		Battle.LoadMode = true;
		Battle.EditorMode = false;
		Battle.EditorUI = true;

		UI.ShowScreen("GameScreen");
	}
}
