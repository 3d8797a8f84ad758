// The host's part of the scene file: builds the game's objects with the inspector's values. Art is blank.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Activity is set before parenting; a node made active under an inactive parent stays inactive
	/// in the hierarchy until that parent is activated.
	/// </summary>
	static GameObject Node(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		go.transform.parent = parent;
		return go;
	}

	static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
	{
		return Node(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Text defaults to empty, and Show leaves empty labels out.
	/// </summary>
	static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Each callback becomes its own onClick delegate, in the order given; for example, Rate runs
	/// engine.OnRateApp and then rate.Hide.
	/// </summary>
	static UIButton Button(string name, Transform parent, params EventDelegate.Callback[] clicks)
	{
		UIButton button = Add<UIButton>(name, parent);
		foreach (EventDelegate.Callback click in clicks)
		{
			button.onClick.Add(new EventDelegate(click));
		}
		return button;
	}

	static Animation Anim(string name, Transform parent, bool active = true)
	{
		return Add<Animation>(name, parent, active);
	}

	/// <summary>
	/// Screens start inactive so that only UI.ShowScreen turns them on. UI finds a screen by its
	/// GameObject name, so the name given here must match the one used in ShowScreen calls.
	/// </summary>
	static T Screen<T>(string name, UI ui) where T : BaseScreen, new()
	{
		T screen = Add<T>(name, ui.transform, false);
		ui.Screens.Add(screen);
		return screen;
	}

	/// <summary>
	/// Windows start inactive, are registered in this order, and each gets a Close button that
	/// calls Hide.
	/// </summary>
	static T Window<T>(string name, UI ui) where T : BaseWindow, new()
	{
		T window = Add<T>(name, ui.transform, false);
		ui.Windows.Add(window);
		Button("Close", window.transform, window.Hide);
		return window;
	}

	/// <summary>
	/// In NGUI, toggles that share a nonzero group act as radio buttons, while group 0 leaves each
	/// toggle free; the settings use 0 and the languages use 1.
	/// </summary>
	static UIToggle Toggle(string name, Transform parent, int group, EventDelegate.Callback change)
	{
		UIToggle toggle = Add<UIToggle>(name, parent);
		toggle.group = group;
		toggle.onChange.Add(new EventDelegate(change));
		return toggle;
	}

	/// <summary>
	/// The label child is made first, then the start value and range are set; width starts at 3
	/// within 2 to 8.
	/// </summary>
	static NumberInput Number(string name, Transform parent, int value, int min, int max)
	{
		NumberInput input = Add<NumberInput>(name, parent);
		input.Label = Label("Value", input.transform);
		input.Value = value;
		input.MinValue = min;
		input.MaxValue = max;
		return input;
	}

	/// <summary>
	/// Builds the scene and starts it: Awake and OnEnable run as the root is activated.
	/// </summary>
	public static GameObject Build()
	{
		GameObject root = Node("UI Root", null, false);
		Transform r = root.transform;
		UIPanel panel = root.AddComponent<UIPanel>();
		UICamera.currentCamera = Add<Camera>("Camera", r);

		Engine engine = Add<Engine>("Engine", r);
		engine.FullBuild = false;
		engine.AdmobAndroidKey = "admob-android-key";
		engine.UnityAndroidKey = "unity-ads-key";
		engine.Bundle = "bundle.lite";
		engine.BundleFull = "bundle.full";
		engine.PushwooshCode = "push-code";
		engine.PushwooshProject = "push-project";

		ASound sound = Add<ASound>("ASound", r);
		sound.MusicSource = Add<AudioSource>("MusicSource", sound.transform);
		sound.EffectSource = Add<AudioSource>("EffectSource", sound.transform);
		// PlayEffect matches clips by name; index 2, "Click", is the clip the settings toggles
		// use.
		sound.Clips = new AudioClip[] { new AudioClip { name = "PlayerMove" }, new AudioClip { name = "Win" }, new AudioClip { name = "Click" } };

		// Templates are kept under an inactive node, so they never show; visible copies are made
		// from them.
		GameObject prefabs = Node("Prefabs", r, false);
		UI ui = Add<UI>("UI", r);
		ui.Screens = new List<BaseScreen>();
		ui.Windows = new List<BaseWindow>();

		// Main menu
		BaseScreen menu = Screen<BaseScreen>("MainMenu", ui);
		Anim("Logo", menu.transform).gameObject.AddComponent<PlayEnableAnimation>().state = "LogoShow";
		Button("Play", menu.transform, () => UI.ShowScreen("StageScreen"));
		Button("Levels", menu.transform, () => UI.ShowScreen("LevelScreen"));
		Button("Settings", menu.transform, () => UI.ShowScreen("Settings"));
		Button("Language", menu.transform, () => UI.ShowScreen("Lang"));
		Button("NoAds", menu.transform, engine.OpenFull).gameObject.AddComponent<PlatformControl>().Platform = RuntimePlatform.Android;

		// Stage map
		LevelBox levelBox = Add<LevelBox>("LevelBox", prefabs.transform);
		levelBox.Anim = levelBox.gameObject.AddComponent<Animation>();
		levelBox.ShowBoxClip = "ShowBox";
		levelBox.DragStarClip = "DragStar";
		levelBox.Box = levelBox.gameObject.AddComponent<UISprite>();
		levelBox.YellowStar = Node("YellowStar", levelBox.transform);
		levelBox.WhiteStar = Node("WhiteStar", levelBox.transform);
		levelBox.OpenLevelColor = new Color(1, 1, 1);
		levelBox.CloseLevelColor = new Color(0.5f, 0.5f, 0.5f);

		StageScreen stage = Screen<StageScreen>("StageScreen", ui);
		stage.Stages = new string[] { "Stage1", "Stage2", "Stage3" };
		// MoveSence is set to 100 here and to 50 on BattleInput.
		stage.MoveSence = 100;
		stage.MainBack = Add<UITexture>("MainBack", stage.transform);
		stage.SupportBack = Add<UITexture>("MovedBackground", stage.transform, false);
		stage.MovedBackground = stage.SupportBack.transform;
		stage.MovedObjects = Node("Moved", stage.transform).transform;
		// The level boxes are pooled under the grid, and Show reads BoxPull.Items to list them.
		stage.Grid = Add<UIGrid>("Grid", stage.MovedObjects);
		stage.BoxPull = stage.Grid.gameObject.AddComponent<GameObjectPull>();
		stage.BoxPull.Prefab = levelBox.gameObject;
		stage.StageTitle = Label("Title", stage.MovedObjects);
		stage.Stars = Label("Stars", stage.MovedObjects);
		stage.Soon = Node("Soon", stage.MovedObjects, false);
		Label("SoonText", stage.Soon.transform, "Soon");
		stage.Popup = Node("Popup", stage.MovedObjects, false);
		stage.PopupStars = Label("PopupStars", stage.Popup.transform);
		stage.PopupMaxStars = Label("PopupMaxStars", stage.Popup.transform);
		stage.StarFill = Add<UITexture>("StarFill", stage.Popup.transform);
		Button("Back", stage.transform, () => UI.ShowScreen("MainMenu"));

		// Game screen
		GameObject box = Node("Box", prefabs.transform);
		Box boxPrefab = box.AddComponent<Box>();
		box.AddComponent<Animation>();
		box.AddComponent<AnimatedAlpha>();
		box.AddComponent<Collider>();
		boxPrefab.Sprite = Add<UISprite>("Sprite", box.transform);
		boxPrefab.SpriteColor = Add<UISprite>("SpriteColor", box.transform, false);
		boxPrefab.MoveArrow = Anim("MoveArrow", box.transform, false).gameObject;

		BaseScreen game = Screen<BaseScreen>("GameScreen", ui);
		Battle battle = Add<Battle>("Battle", game.transform);
		// FinalColorIndex 3 picks the fourth colour, (0.3, 0.5, 0.9).
		battle.Colors = new Color[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.9f, 0.8f, 0.2f), new Color(0.3f, 0.8f, 0.4f), new Color(0.3f, 0.5f, 0.9f) };
		battle.OffColor = new Color(0.2f, 0.2f, 0.2f);
		battle.FinalColorIndex = 3;
		battle.BoxPrefab = box;
		battle.BoxWidth = 100;
		battle.BoxHeight = 100;
		battle.RootPanel = panel;
		battle.LevelPath = new List<Box>();
		battle.ReverseLevelPath = new List<Box>();
		battle.Player = Add<Player>("Player", battle.transform);
		battle.ReversePlayer = Add<Player>("ReversePlayer", battle.transform);
		// Of the two players, only ReversePlayer is flagged IsReverse.
		battle.ReversePlayer.IsReverse = true;
		foreach (Player player in new Player[] { battle.Player, battle.ReversePlayer })
		{
			player.MoveTime = 0.25f;
			player.gameObject.AddComponent<Animation>();
		}

		// This must be named "Input", because the host's touch command sends its messages to the
		// object with that name.
		BattleInput input = Add<BattleInput>("Input", game.transform);
		input.Battle = battle;
		input.Player = battle.Player;
		input.ReversePlayer = battle.ReversePlayer;
		input.MoveSence = 50;
		input.BackButton = Anim("Back", game.transform);
		input.BackButton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(battle.OnPlayerMoveBack));
		input.BackLocked = Anim("BackLocked", game.transform, false);
		battle.HelpButton = Anim("Help", game.transform);
		battle.HelpButton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(battle.OnPlayPath));
		Button("Reset", game.transform, battle.OnResetLevel);
		Button("Menu", game.transform, () => UI.ShowScreen("StageScreen"));
		input.EditorCursor = Node("EditorCursor", game.transform, false).transform;
		input.EditorControls = Node("EditorControls", game.transform, false).transform;
		Button("PlayerStart", input.EditorControls, battle.SetPlayerStartPosition);
		Button("ReverseStart", input.EditorControls, battle.SetReversePlayerStartPosition);
		Button("Switch", input.EditorControls, battle.SwitchBox);
		Button("Arrow", input.EditorControls, battle.OnMoveBox);

		battle.BattleUI = Add<BattleUI>("BattleUI", game.transform);
		// This node is named "EditorUI", separate from the input's "EditorControls";
		// BattleUI.OnEnable shows it and GenerateControls according to the Battle flags.
		battle.BattleUI.EditorControls = Node("EditorUI", battle.BattleUI.transform);
		Button("Save", battle.BattleUI.EditorControls.transform, battle.SaveLevel);
		battle.BattleUI.GenerateControls = Node("GenerateControls", battle.BattleUI.transform);
		Button("Next1", battle.BattleUI.GenerateControls.transform, () => battle.NextGenerate(1));
		Button("Next3", battle.BattleUI.GenerateControls.transform, () => battle.NextGenerate(3));

		// Victory
		VictoryScreen victory = Screen<VictoryScreen>("Victory", ui);
		victory.YellowStar = Node("YellowStar", victory.transform);
		victory.WhiteStar = Node("WhiteStar", victory.transform);
		foreach (GameObject star in new GameObject[] { victory.YellowStar, victory.WhiteStar })
		{
			TweenScale scale = star.AddComponent<TweenScale>();
			// The stars scale up from zero, and the tween stays disabled until something enables
			// it.
			scale.from = new Vector3(0, 0, 0);
			scale.enabled = false;
		}
		victory.Level = Label("Level", victory.transform);
		victory.Steps = Label("Steps", victory.transform);
		victory.ShareStage = Label("ShareStage", victory.transform);
		victory.ShareStars = Label("ShareStars", victory.transform);
		UIControlsShower shower = Add<UIControlsShower>("Buttons", victory.transform);
		// The buttons carry delays of 0.3, 0.5 and 0.7 seconds in order.
		shower.Settings = new UIControlSettings[] {
			new UIControlSettings { Control = Button("Next", shower.transform, victory.OnNextLevel).gameObject, Delay = 0.3f },
			new UIControlSettings { Control = Button("Map", shower.transform, () => UI.ShowScreen("StageScreen")).gameObject, Delay = 0.5f },
			new UIControlSettings { Control = Button("Share", shower.transform, victory.OnShare).gameObject, Delay = 0.7f }
		};

		// Level screen
		EditorScreen editor = Screen<EditorScreen>("LevelScreen", ui);
		editor.WidthInput = Number("WidthInput", editor.transform, 3, 2, 8);
		editor.HeightInput = Number("HeightInput", editor.transform, 3, 2, 8);
		editor.ComplexityInput = Number("ComplexityInput", editor.transform, 1, 1, 3);
		// Each toggle's name must match a public LevelData field exactly, because
		// EditorScreen.Sort looks the field up by CurrentSort.name.
		foreach (string field in new string[] { "Id", "Width", "Height", "YourStars", "YourComplexity" })
		{
			SortToggleCtrl sort = Add<SortToggleCtrl>(field, editor.transform);
			sort.UpSprite = Node("Up", sort.transform);
			sort.DownSprite = Node("Down", sort.transform);
		}
		// Row template: a label with a button, which EditorScreen's Rows pool copies once for each
		// level.
		GameObject row = Label("Row", prefabs.transform).gameObject;
		row.AddComponent<UIButton>();
		editor.Rows = Add<GameObjectPull>("Rows", editor.transform);
		editor.Rows.Prefab = row;
		Button("New", editor.transform, editor.NewLevel);
		Add<StartBattleGenerate>("Generate", editor.transform);
		Button("Back", editor.transform, () => UI.ShowScreen("MainMenu"));

		// Settings
		SettingsScreen settings = Screen<SettingsScreen>("Settings", ui);
		settings.Sound = Toggle("Sound", settings.transform, 0, settings.OnValueUpdate);
		settings.Music = Toggle("Music", settings.transform, 0, settings.OnValueUpdate);
		settings.Ads = Toggle("Ads", settings.transform, 0, settings.OnValueUpdate);
		settings.Ads.gameObject.AddComponent<Collider>();
		foreach (UIToggle toggle in new UIToggle[] { settings.Sound, settings.Music, settings.Ads })
		{
			// Clips[2] is "Click".
			toggle.gameObject.AddComponent<UIPlaySound>().audioClip = sound.Clips[2];
			toggle.gameObject.AddComponent<SwipeToggle>().Toggle = toggle;
		}
		Button("NoAds", settings.transform, settings.OnShowAdPopup).gameObject.AddComponent<PlatformControl>().Platform = RuntimePlatform.Android;
		Button("Back", settings.transform, () => UI.ShowScreen("MainMenu"));

		// Language
		LangScreen lang = Screen<LangScreen>("Lang", ui);
		lang.Langs = new LangSettings[2];
		SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.Russian };
		for (int i = 0; i < languages.Length; i++)
		{
			// The variable is declared before the call so that the lambda can capture it and read
			// it after assignment; it is scoped to one loop pass, so each toggle's callback sees
			// its own toggle.
			UIToggle toggle = null;
			toggle = Toggle(languages[i].ToString(), lang.transform, 1, () => lang.OnLangChange(toggle.gameObject, toggle.value));
			lang.Langs[i] = new LangSettings { Lang = languages[i], Toggle = toggle };
		}
		lang.DefaultLang = lang.Langs[0];
		Button("Back", lang.transform, () => UI.ShowScreen("MainMenu"));

		// Windows
		BaseWindow rate = Window<BaseWindow>("RateProposelWindow", ui);
		Button("Rate", rate.transform, engine.OnRateApp, rate.Hide);
		Button("Later", rate.transform, engine.OnRateLater, rate.Hide);
		Button("No", rate.transform, engine.OnRateNo, rate.Hide);
		foreach (string name in new string[] { "HelpProposelWindow", "ChargeProposelWindow" })
		{
			BaseWindow video = Window<BaseWindow>(name, ui);
			// The window hides before the video action runs.
			Button("Watch", video.transform, video.Hide, engine.ShowVideoAction);
		}
		Window<BaseWindow>("InternetNotReachableWindow", ui);
		Button("Buy", Window<BaseWindow>("FullProposelWindow", ui).transform, engine.OpenFull);
		Window<BaseWindow>("EditorLevelViewer", ui);
		Notification notification = Window<Notification>("Notification", ui);
		notification.Description = Label("Description", notification.transform);
		notification.Tweener = notification.gameObject.AddComponent<TweenAlpha>();
		notification.Tweener.duration = 0.5f;
		notification.Tweener.enabled = false;
		// The fade lasts 0.5 seconds and stays disabled until started, and when it finishes the
		// notification is hidden.
		notification.Tweener.onFinished.Add(new EventDelegate(notification.HideNotification));

		LevelLoader loader = Add<LevelLoader>("LevelLoader", r);
		loader.Lockscreen = Node("Lockscreen", loader.transform, false);

		// Activating the root runs Awake and OnEnable across the scene, and Start follows on the
		// next frame.
		root.SetActive(true);
		return root;
	}
}
