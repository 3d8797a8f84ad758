// The host: one launch of the game a run. Builds the scene, runs frames and delivers typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Arguments are read as name and value pairs, so a trailing name without a value is
		// ignored, an unrecognised name skips its value, and a repeated name keeps its last value.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") PlayerPrefs.Path = args[i + 1];
			if (args[i] == "--service") LevelLoader.ServiceUrl = args[i + 1];
			// A fixed seed makes UnityEngine.Random give the same sequence on each run, so runs
			// can be repeated.
			if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
			if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
			if (args[i] == "--language") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1]);
		}
		// With the invariant culture, float.Parse and number formatting use '.' on every machine,
		// so "wait 0.5" means half a second whatever the local settings are.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameObject root = Scene.Build();
		// A zero-length run lets one frame pass after activation, so Start methods such as
		// UI.Start, which shows MainMenu, have run before the first command is read.
		Time.Run(0);
		string line;
		// Input ends at end of stream or at a line that reads "quit" once trimmed.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// The summary is compared before and after the command, so the screen and window line
			// prints only when a command changed it, for example a touch that opens a window.
			string before = Summary();
			Console.Write(Command(line));
			if (Summary() != before) Console.Write(Summary());
		}
		// Unity carries out Destroy at the end of a frame, so one more frame runs to complete it.
		UnityEngine.Object.Destroy(root);
		Time.Run(0);
	}

	/// <summary>
	/// Runs one command; returns what `show` prints, or an error, and nothing for the others.
	/// </summary>
	public static string Command(string line)
	{
		// Empty entries are removed, so "wait   2" still gives two words, and a blank line returns
		// nothing.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		switch (words[0])
		{
			case "send":
				// An optional fourth word becomes the message argument through Arg; without one,
				// null is sent.
				return Send(words[1], words[2], words.Length > 3 ? Arg(words[3]) : null);
			case "screen":
				UI.ShowScreen(words[1]);
				Time.Run(0);
				return "";
			case "touch":
				// The press is sent first, and if Input is missing or inactive its error returns
				// at once without a release or a click. Otherwise the release and the click
				// follow, and since each Send runs a frame, one touch takes three frames.
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
				string missing = Send("Input", "OnPress", true);
				return missing != "" ? missing : Send("Input", "OnPress", false) + Send("Input", "OnClick", null);
			case "wait":
				// Advances the game clock by the given seconds; "wait 0.25" covers one
				// Player.MoveTime set in Scene.Build.
				Time.Run(float.Parse(words[1]));
				return "";
			case "offline":
			case "online":
				Application.internetReachability = words[0] == "offline" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				return "";
			case "show":
				return Show();
		}
		return "unknown command: " + words[0] + "\n";
	}

	/// <summary>
	/// NGUI's input messages reach only an object shown on screen; the game's public methods reach hidden ones too.
	/// A frame runs after it, as one is drawn before the next tap.
	/// </summary>
	static string Send(string name, string message, object arg)
	{
		GameObject go = GameObject.Find(name);
		// && binds tighter than ||, so a missing object fails for any message, while an inactive
		// one fails only for OnClick, OnPress or OnDrag.
		if (go == null || !go.activeInHierarchy && (message == "OnClick" || message == "OnPress" || message == "OnDrag"))
		{
			return "no object " + name + "\n";
		}
		go.SendMessage(message, arg);
		Time.Run(0);
		return "";
	}

	static object Arg(string word)
	{
		bool b;
		int i;
		float f;
		string[] xy = word.Split(',');
		// Checks run in this order: exactly one comma gives a Vector2 ("1,2"), then bool, then
		// int, then float, and anything else stays a string. Because int comes before float, "3"
		// becomes an int and "1.5" a float.
		if (xy.Length == 2) return new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
		if (bool.TryParse(word, out b)) return b;
		if (int.TryParse(word, out i)) return i;
		if (float.TryParse(word, out f)) return f;
		return word;
	}

	static string Summary()
	{
		List<string> windows = new List<string>();
		foreach (BaseWindow window in UI.Instance.Windows)
		{
			// Windows are listed in the order Scene.Build registered them, for example "screen:
			// GameScreen, windows: Notification".
			if (window.gameObject.activeSelf) windows.Add(window.name);
		}
		return "screen: " + UI.Instance.CurrentScreen.name + (windows.Count > 0 ? ", windows: " + string.Join(", ", windows) : "") + "\n";
	}

	/// <summary>
	/// The screen, open windows, visible labels, toggles, running animations and buttons; the level boxes of the
	/// stage map; and on the game screen the board, steps, target and undo charges.
	/// </summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder(Summary());
		List<string> items = new List<string>();
		List<string> buttons = new List<string>();
		Visit(UI.Instance.transform, items, buttons);
		if (items.Count > 0) text.Append(string.Join("\n", items)).Append('\n');
		if (buttons.Count > 0) text.Append("buttons: " + string.Join(", ", buttons)).Append('\n');
		if (UI.Instance.CurrentScreen.name == "StageScreen")
		{
			List<Transform> boxes = new List<Transform>();
			// Repositioning the grid first places the boxes before their positions are read for
			// sorting.
			StageScreen.instance.Grid.Reposition();
			foreach (GameObject item in StageScreen.instance.BoxPull.Items)
			{
				if (item.activeSelf) boxes.Add(item.transform);
			}
			// Higher y comes first and x breaks ties, so boxes at (0,100), (100,100) and (0,0) are
			// listed row by row from the top, left to right.
			boxes.Sort((a, b) => a.localPosition.y != b.localPosition.y ? b.localPosition.y.CompareTo(a.localPosition.y) : a.localPosition.x.CompareTo(b.localPosition.x));
			text.Append("levels:");
			foreach (Transform t in boxes)
			{
				LevelBox box = t.GetComponent<LevelBox>();
				// Each box prints its Id, then 'x' when closed, then '*' for a yellow star or else
				// 'o' for a white star; "3x" is closed with no star.
				text.Append(" " + box.Level.Id + (box.IsOpen ? "" : "x") + (box.YellowStar.activeSelf ? "*" : box.WhiteStar.activeSelf ? "o" : ""));
			}
			text.Append('\n');
		}
		if (UI.Instance.CurrentScreen.name == "GameScreen")
		{
			Battle battle = Battle.Instance;
			// Rows print from the top, so y = 0 is the last line.
			for (int y = battle.BattleHeight - 1; y >= 0; y--)
			{
				for (int x = 0; x < battle.BattleWidth; x++)
				{
					Box box = battle.Get(x, y);
					// P wins when both players stand on one box; R appears only while
					// battle.Reverse is set.
					string mark = box == battle.Player.CurrentBox ? "P" : battle.Reverse && box == battle.ReversePlayer.CurrentBox ? "R" : " ";
					// MoveBox indexes " >v<^": 0 is blank, 1 is '>', 2 'v', 3 '<' and 4 '^'. A
					// player on colour 2 with MoveBox 1 prints "P2> ".
					text.Append(mark + (box.IsDisable ? "." : box.ColorIndex.ToString()) + " >v<^"[box.MoveBox] + " ");
				}
				text.Append('\n');
			}
			text.Append("steps: " + battle.Player.Step + ", target: " + battle.TargetStep + ", undo charges: " + battle.BackCharge.Value + "\n");
		}
		return text.ToString();
	}

	static void Visit(Transform t, List<string> items, List<string> buttons)
	{
		// An inactive object ends the walk, so nothing beneath it is listed.
		if (!t.gameObject.activeInHierarchy) return;
		// A button that has a label is listed by its label text instead.
		if (t.GetComponent<UIButton>() != null && t.GetComponent<UILabel>() == null) buttons.Add(t.name);
		UILabel label = t.GetComponent<UILabel>();
		UIToggle toggle = t.GetComponent<UIToggle>();
		Animation anim = t.GetComponent<Animation>();
		if (label != null && label.text != "") items.Add(t.name + ": " + label.text);
		if (toggle != null) items.Add(t.name + ": " + (toggle.value ? "on" : "off"));
		// Board cells are left out, since the board is printed separately.
		if (anim != null && anim.isPlaying && t.GetComponent<Box>() == null) items.Add(t.name + ": animating");
		for (int i = 0; i < t.childCount; i++)
		{
			Visit(t.GetChild(i), items, buttons);
		}
	}
}
