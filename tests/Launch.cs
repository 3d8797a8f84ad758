using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game through the example's scene, with the statics a new process would have.
/// </summary>
public static class Launch
{
	static GameObject _root;

	public static void Start(bool keepPrefs = false, string service = "http://127.0.0.1:9/")
	{
		if (_root != null)
		{
			UnityEngine.Object.Destroy(_root);
			Time.Run(0);
		}
		PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.json");
		if (!keepPrefs)
		{
			PlayerPrefs.DeleteAll();
		}
		GameData.Game.Stages = null;
		Battle.Level = null;
		Battle.EditorMode = Battle.LoadMode = false;
		Battle.EditorUI = true;
		Battle.TargetWidth = Battle.TargetHeight = 3;
		Battle.Complexity = 1;
		LevelData.Selected = null;
		EditorScreen.Levels = new List<LevelData>();
		SortToggleCtrl.CurrentSort = null;
		typeof(Engine).GetField("_nextVideo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.platform = RuntimePlatform.Android;
		LevelLoader.ServiceUrl = service;
		UnityEngine.Random.InitState(5);
		_root = Scene.Build();
		Time.Run(0.1f);
	}

	/// <summary>
	/// Runs the example's commands; returns all they printed.
	/// </summary>
	public static string Run(params string[] commands)
	{
		return Capture(() =>
		{
			foreach (string command in commands)
			{
				Console.Write(Program.Command(command));
			}
		});
	}

	public static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static string Swipe(int dx, int dy)
	{
		return Run("send Input OnPress true", "send Input OnDrag " + dx * 60 + "," + dy * 60, "wait 0.4");
	}

	/// <summary>
	/// Opens a level of the stage map and waits for its tiles to show.
	/// </summary>
	public static string Open(string box = "0_0")
	{
		return Run("send Play OnClick", "send " + box + " OnClick", "wait 2");
	}

	/// <summary>
	/// Walks the level's solution with swipes, each once both pieces stand still, then waits for the victory check.
	/// </summary>
	public static string Solve()
	{
		string output = "";
		foreach (Box target in Battle.Instance.LevelPath.ToArray())
		{
			output += Swipe(target.x - Battle.Instance.Player.CurrentBox.x, target.y - Battle.Instance.Player.CurrentBox.y);
			while (Battle.Instance.Player.IsMove || Battle.Instance.ReversePlayer.IsMove)
			{
				output += Run("wait 0.1");
			}
		}
		return output + Run("wait 1");
	}

	public static GameData.Level Level(int width, int height, int start, int[] colors, int[] arrows = null, int reverseStart = -1)
	{
		return new GameData.Level { Width = width, Height = height, StartBox = start, Colors = colors, MoveBoxes = arrows ?? new int[0], Path = new int[0], ReversePath = new int[0], ReverseStartBox = reverseStart };
	}

	/// <summary>
	/// Starts the level service on a free port with a copy of its data file, changed by edit if given.
	/// </summary>
	public static string StartService(Func<string, string> edit = null)
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string file = Path.GetTempFileName();
		string data = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "levels.json"));
		File.WriteAllText(file, edit == null ? data : edit(data));
		LevelService.Start(port, file);
		return "http://127.0.0.1:" + port + "/";
	}

	public static string Play(GameData.Level level)
	{
		Battle.Level = level;
		Battle.LoadMode = true;
		return Run("screen GameScreen", "wait 2");
	}
}
