using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A level as the level service keeps it: the level itself plus its folder and ratings.
/// </summary>
public class LevelData : GameData.Level
{
	public static LevelData Selected;

	// The service's record id; the inherited Id is the level's slot in its stage.
	public new int Id;
	public int Folder;
	public int YourStars;
	public int YourComplexity;

	public LevelData()
	{
		ReverseStartBox = -1;
	}

	public LevelData(Hashtable data) : base(data["data"] as Hashtable)
	{
		Id = data.ToInt("id", 0);
		Folder = data.ToInt("folder", 0);
		YourStars = data.ToInt("stars", 0);
		YourComplexity = data.ToInt("complexity", 0);
	}

	public GameData.Level Level
	{
		get { return this; }
	}

	/// <summary>
	/// Posts the level to the level service and keeps the id it answers with.
	/// </summary>
	public void SaveLevel()
	{
		Dictionary<string, object> pars = new Dictionary<string, object>();
		pars.Add("m", "SAVE_LEVEL");
		pars.Add("id", Id);
		pars.Add("folder", Folder);
		pars.Add("data", ToHashtable().toJson());
		Battle.Instance.StartCoroutine(Save(pars));
	}

	IEnumerator Save(Dictionary<string, object> pars)
	{
		var www = new WWW(LevelLoader.ServiceUrl, HttpRequestMaster.CreateWWWForm(pars));

		yield return www;

		Hashtable hash;
		if (HttpRequestMaster.CheckErrorAndDecodeData(www, out hash))
		{
			Id = hash.ToInt("id", Id);
			Debug.Log("Level saved: " + Id);
		}
	}
}

public class EditorFolder
{
	public int Id;
	public string Name;
	public int ParentId;

	public static EditorFolder Parse(Hashtable data)
	{
		return new EditorFolder {
			Id = data.ToInt("id", 0),
			Name = data.ToStr("name", ""),
			ParentId = data.ToInt("parent", 0)
		};
	}
}
