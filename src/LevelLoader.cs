using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour 
{
	public GameObject Lockscreen;

	// The level service's address; the host may point it elsewhere.
	public static string ServiceUrl = "http://levels.example/leveleditorservice/service.php?";

	public void Start()
	{
		StartCoroutine(LoadLevels());
	}

	IEnumerator LoadLevels()
	{
		// The lock screen blocks input until the request finishes, whether it succeeds or fails.
		Lockscreen.SetActive(true);
		Debug.Log("Start loading...");

		string url = ServiceUrl;
		Dictionary<string, object> pars = new Dictionary<string, object>();
		pars.Add("m", "GET_BUILD_LEVELS_DATA");
		var www = new WWW(url, HttpRequestMaster.CreateWWWForm(pars));
		
		yield return www;

		Hashtable hash;

		// On error the stages are left as they were, and the lock screen is still removed.
		if(HttpRequestMaster.CheckErrorAndDecodeData(www, out hash)) 
			SaveData(hash);

		Lockscreen.SetActive(false);
		Debug.Log("Level loaded!");
	}

	private static void SaveData(Hashtable hash)
	{
		List<LevelData> levels = new List<LevelData>();
		List<EditorFolder> dirs = new List<EditorFolder>();

		ArrayList levelList = hash["levels"] as ArrayList;

		for(int i = 0; i < levelList.Count; i++)
			levels.Add(new LevelData(levelList[i] as Hashtable));

		ArrayList dirList = hash["dirs"] as ArrayList;
		
		for(int i = 0; i < dirList.Count; i++)
			dirs.Add(EditorFolder.Parse(dirList[i] as Hashtable));

		List<GameData.Stage> stages = new List<GameData.Stage>();

		// Stage folders are looked up by these exact names, compared in upper case; order here
		// sets StageIndex.
		stages.Add(GetStage(dirs, levels, "Stage 1"));
		stages.Add(GetStage(dirs, levels, "Stage 2"));
		stages.Add(GetStage(dirs, levels, "Stage 3"));

		GameData.Game.Stages = stages.ToArray();
		EditorScreen.Levels = levels;

		UpdateStageInfo(GameData.Game.Stages);
		GameData.Game.LoadPrefs();
	}

	private static GameData.Stage GetStage(List<EditorFolder> folders, List<LevelData> levels, string stageName)
	{						  
		EditorFolder stage = GetFolder(folders, stageName.ToUpper());
		
		GameData.Stage gstage = new GameData.Stage();
		gstage.Name = stageName;
		
		List<GameData.Level> levelsInStage = new List<GameData.Level>();
		
		// Level folders are named "LEVEL 01" to "LEVEL 30" under their stage; a missing folder is
		// skipped, but a folder with no level data ends the stage. A missing stage folder leaves the
		// stage empty.
		for(int j = 1; stage != null && j <= 30; j++)
		{
			EditorFolder levelFolder = GetFolder(folders, "LEVEL " + j.ToString("00"), stage.Id);
			
			if(levelFolder == null)
				continue;
			
			LevelData dataLevel = GetLevel(levels, levelFolder.Id);
			
			if(dataLevel == null)
				break;
			
			// Id becomes the slot number, so a skipped folder leaves a gap, e.g. levels 1, 2, 4.
			dataLevel.Level.Id = j;
			levelsInStage.Add(dataLevel.Level);
		}
		
		gstage.Levels = levelsInStage.ToArray();

		return gstage;
	}

	static void UpdateStageInfo(GameData.Stage[] stages)
	{
		for(int i = 0; i < stages.Length; i++)
		{
			for(int j = 0; j < stages[i].Levels.Length; j++)
			{
				GameData.Level level = stages[i].Levels[j];
				// Example: stage index 2, level 7 gives GlobalId 2007; unique while a stage has
				// fewer than 1000 levels.
				level.GlobalId = i * 1000 + stages[i].Levels[j].Id;
				level.StageIndex = i;

				// Links each level to the following one so the victory screen can continue in
				// order.
				if(j > 0)
					stages[i].Levels[j - 1].Next = stages[i].Levels[j];
			}

			if(i > 0)
			{
				// An empty stage is not linked, nor linked to; the previous stage's last level then
				// keeps Next null.
				if(stages[i].Levels.Length == 0 || stages[i - 1].Levels.Length == 0)
					continue;
				
				// Chains the last level of the previous stage to this stage's first.
				stages[i - 1].Levels[stages[i - 1].Levels.Length - 1].Next = stages[i].Levels[0];
			}
		}
	}

	static EditorFolder GetFolder(List<EditorFolder> list, string name, int? parent = null)
	{
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].Name.ToUpper() == name)
			{
				// With a parent given, a same-named folder under another parent is passed over.
				if(parent != null)
				{
					if(list[i].ParentId == parent.Value)
						return list[i];
				}
				else
				{
					return list[i];
				}
			}
		}

		return null;
	}

	static LevelData GetLevel(List<LevelData> list, int parent)
	{
		for(int i = 0; i < list.Count; i++)
		{
			// Returns the first level stored in the folder; later ones in the same folder are
			// ignored.
			if(list[i].Folder == parent)
			{
				return list[i];
			}
		}
		
		return null;
	}
}
