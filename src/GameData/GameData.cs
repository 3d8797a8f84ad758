/*
 * Loads level definitions from the Levels JSON resource and each level's progress from
 * PlayerPrefs, and writes both back out. Game.Stages loads lazily on first read. LoadLevels builds
 * stages and levels and links each level to the next, across stage borders. LoadPrefs then applies
 * saved progress by GlobalId. GetLevels and the ToHashtable methods turn the structure back into
 * hashtables, and SavePrefs stores progress as JSON under the key lp.
 */
using UnityEngine;
using System.Collections;

namespace GameData
{
	public class Game
	{
		public const int UNLOCK_STAGE_STARS = 25;
		private static Stage[] _stages;

		/// <summary>
		/// Reading this loads all level data on first use.
		/// </summary>
		public static int Stars {
			get {
				int stars = 0;
				for (int i = 0; i < Stages.Length; i++)
				{
					stars += Stages[i].Stars;
				}
				return stars;
			}
		}

		public static Stage[] Stages 
		{
			get 
			{
				// LoadLevels fills _stages through the setter before LoadPrefs runs. The getter,
				// re-entered from both calls, therefore sees a non-null array and does not
				// recurse.
				if (_stages == null)
				{
					LoadLevels();
					LoadPrefs();
				}
				return _stages;
			}
			set 
			{
				_stages = value;
			}
		}

		public static void LoadLevels()
		{
			TextAsset text = Resources.Load("Levels", typeof (TextAsset)) as TextAsset;
			Hashtable data = MiniJSON.jsonDecode(text.text) as Hashtable;
			Hashtable[] stages = data["Stages"].ToArrayAs<Hashtable>();
			Stages = new Stage[stages.Length];
			for (int i = 0; i < Stages.Length; i++)
			{
				Hashtable[] levels = stages[i]["Levels"].ToArrayAs<Hashtable>();
				Stages[i] = new Stage {
					Name = stages[i].ToStr("Name", "Stage"),
					Levels = new Level[levels.Length]
				};
				for (int j = 0;j < Stages[i].Levels.Length; j++)
				{
					Stages[i].Levels[j] = new Level(levels[j]);
					// GlobalId combines stage index and level Id, e.g. Id 7 in stage 2 gives 2007.
					// It keys saved progress, so it is unique only while Ids stay below 1000.
					Stages[i].Levels[j].GlobalId = i * 1000 + Stages[i].Levels[j].Id;
					Stages[i].Levels[j].StageIndex = i;
					if (j > 0)
					{
						Stages[i].Levels[j-1].Next = Stages[i].Levels[j];
					}
				}
				// Links the previous stage's last level to this stage's first, so Next runs
				// through all stages; an empty stage ends the chain there.
				if (i > 0 && Stages[i].Levels.Length > 0 && Stages[i-1].Levels.Length > 0)
				{
					Stages[i-1].Levels[Stages[i-1].Levels.Length - 1].Next = Stages[i].Levels[0];
				}
			}
		}

		public static Hashtable  GetLevels()
		{
			Hashtable	data = new Hashtable();
			ArrayList	stages = new ArrayList();
			for (int i = 0; i < Stages.Length; i++)
			{
				stages.Add(Stages[i].ToHashtable());
			}
			data.Add("Stages", stages);
			return data;
		}

		public static void LoadPrefs()
		{
			// Missing progress is read as an empty JSON object.
			Hashtable data = MiniJSON.jsonDecode(PlayerPrefs.GetString("lp", "{}")) as Hashtable;
			for (int i = 0; i < Stages.Length; i++)
			{
				for (int j = 0;j < Stages[i].Levels.Length; j++)
				{
					Level level = Stages[i].Levels[j];
					level.SetPrefs(data[level.GlobalId.ToString()] as Hashtable);
				}
			}
		}

		public static void SavePrefs()
		{
			Hashtable data = new Hashtable();
			for (int i = 0; i < Stages.Length; i++)
			{
				for (int j = 0;j < Stages[i].Levels.Length; j++)
				{
					Level level = Stages[i].Levels[j];
					// Hashtable.Add throws on a duplicate key, so two levels sharing a GlobalId
					// stop the save before anything is written.
					data.Add(level.GlobalId.ToString(), level.GetPrefs());
				}
			}
			PlayerPrefs.SetString("lp", data.toJson());
			PlayerPrefs.Save();
		}
	}

	public class Stage
	{
		public string Name;
		public Level[] Levels;

		/// <summary>
		/// Counts the levels in this stage that have Star set.
		/// </summary>
		public int Stars
		{
			get
			{
				int stars = 0;
				for (int i = 0; i < Levels.Length; i++)
				{
					if (Levels[i].Star)
						stars++;
				}
				return stars;
			}
		}

		public Hashtable ToHashtable()
		{
			Hashtable data = new Hashtable();
			data.Add("Name", Name);
			data.Add("Levels", GetLevelsList());
			return data;
		}

		private ArrayList GetLevelsList()
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < Levels.Length; i++)
			{
				result.Add(Levels[i].ToHashtable());
			}
			return result;
		}
	}

	public class Level
	{
		public Level Next;
		public int StageIndex;
		public int GlobalId;
		public int Id;
		public bool Star;
		public int Steps;
		public int BestSteps;
		public int Width;
		public int Height;
		public int[] Colors;
		public int[] MoveBoxes;

		public int StartBox;
		public int[] Path;

		public int ReverseStartBox;
		public int[] ReversePath;

		public Level()
		{

		}
		public Level(Hashtable data)
		{
			Set(data);
		}

		public void Set(Hashtable hash)
		{
			Id				= hash.ToInt("Id", 0);
			// A missing Width or Height defaults to 3, and a missing ReverseStartBox defaults to
			// -1.
			Width			= hash.ToInt("Width", 3);
			Height			= hash.ToInt("Height", 3);
			StartBox		= hash.ToInt("StartBox", 0);
			Path			= hash["Path"].ToIntArray();
			ReverseStartBox	= hash["ReverseStartBox"].ToInt(-1);
			ReversePath		= hash["ReversePath"].ToIntArray();
			Colors			= hash["Colors"].ToIntArray();
			MoveBoxes		= hash["MoveBoxes"].ToIntArray();
		}

		public Hashtable ToHashtable()
		{
			Hashtable hash = new Hashtable();
			hash.Add("Id", Id);
			hash.Add("Width", Width);
			hash.Add("Height", Height);
			hash.Add("StartBox", StartBox);
			hash.Add("Path", Path);
			hash.Add("ReverseStartBox", ReverseStartBox);
			hash.Add("ReversePath", ReversePath);
			hash.Add("Colors", Colors);
			hash.Add("MoveBoxes", MoveBoxes);
			return hash;
		}

		public void SetPrefs(Hashtable hash)
		{
			// Star is stored as 1 or 0, matching GetPrefs.
			Star	= hash.ToInt("Star", 0) != 0;
			Steps	= hash.ToInt("Steps", 0);
			BestSteps = hash.ToInt("BestSteps", 0);
		}

		public Hashtable GetPrefs()
		{
			Hashtable hash = new Hashtable();
			hash.Add("Star", Star ? 1 : 0);
			hash.Add("Steps", Steps);
			hash.Add("BestSteps", BestSteps);
			return hash;
		}
	}
}
