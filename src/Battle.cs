/*
 * Runs a tile-colouring puzzle on a grid of Box objects and keeps a second, mirrored player in
 * step with the main one. Levels are built three ways: by a random walk (Generate), from stored
 * data (LoadLevel) or step by step in editor mode, and EndGenerateLevel or LoadLevel record the
 * solution path and each tile's starting colour. During play, ResetLevel, move-back and path
 * replay drive both players; Update plays the solution back and checks for victory once movement
 * stops. The static Animated timestamp blocks input while the intro animation runs, and SaveLevel
 * trims empty border rows and columns before writing the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtectedSystem;

public class Battle : MonoBehaviour
{
	/// <summary>
	/// Time until which the intro animation runs; while it is non-zero, Update does nothing else
	/// and most input handlers return early.
	/// </summary>
	public static float Animated = 0f;
	public static GameData.Level Level = null;
	/// <summary>
	/// Set once victory is detected so the check in Update does not fire twice; cleared by every
	/// reset or regeneration.
	/// </summary>
	public static bool FinalGame = false;

	public Color[] Colors;
	public Color OffColor;
	public int FinalColorIndex;

	public static Battle Instance;
	public static bool EditorMode = false;
	public static bool EditorUI = true;
	public static bool LoadMode = false;
	public static bool NeedReverse = false;
	public static float Complexity = 1f;
	public static int TargetWidth = 3;
	public static int TargetHeight = 3;

	public GameObject BoxPrefab;

	public int BattleWidth;
	public int BattleHeight;

	public int BoxWidth;
	public int BoxHeight;

	/// <summary>
	/// Row-major grid: the tile at (x, y) sits at index x + y * BattleWidth.
	/// </summary>
	public Box[] Boxes;

	public Player Player;
	public BattleUI BattleUI;

	public Player ReversePlayer;
	public bool Reverse;

	/// <summary>
	/// Tiles of the recorded solution in order, replayed by Update when IsPlayPath is set; its
	/// length becomes TargetStep, the step count needed for a star.
	/// </summary>
	public List<Box> LevelPath;
	public List<Box> ReverseLevelPath;
	public int TargetStep;

	public UIPanel RootPanel;

    /// <summary>
    /// Remaining move-back uses, persisted in PlayerPrefs under "ch" as the string
    /// GetEncryptionValue returns and refilled to 21 after a video ad.
    /// </summary>
    public ProtectedParameter BackCharge;

	public Animation HelpButton;


	public void Awake()
	{
		// GetMoveBox is static and reaches the grid through this instance, so only one Battle is
		// expected at a time.
		Instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        BackCharge = new ProtectedParameter(0, 21);
        if (PlayerPrefs.HasKey("ch"))
        {
            BackCharge.SetEncryptionValue(PlayerPrefs.GetString("ch"));
        }
        else
        {
            BackCharge.Value = 21;
        }
	}


	public bool IsPlayPath = false;
	private int _pathIndex = 0;

	private bool _victoryUpdate = false;
	private float _timeDelay = 0;

	public void OnEnable()
	{
		IsPlayPath = false;
		Battle.FinalGame = false;

		_startLevelTime = Time.time;

		_restartCount = 0;

		ReversePlayer.SetActive(false);
		Reverse = false;

		// Editor mode builds an empty board for manual stepping, load mode rebuilds a stored
		// level, and every other case generates a random level from the static Target size and
		// Complexity.
		if (EditorMode)
		{
			ReversePlayer.SetActive(NeedReverse);
			Reverse = NeedReverse;
			StartGenerateLevel(TargetWidth, TargetHeight);
		}
		else if (LoadMode && Level != null)
		{
			LoadLevel(Level);
		}
		else
		{
			GoogleAnalyticsV4.instance.LogEvent(
				"Level",
				"Generate",
				TargetWidth + "x" + TargetHeight + " (" + Complexity + ")",
				1);

			Generate(TargetWidth, TargetHeight);
		}

		UpdateAnchors();
		// Runs again 0.1 s later, which picks up a window size that is only settled after this
		// frame.
		Invoke("UpdateAnchors", 0.1f);

        _victoryUpdate = false;
	}

	/// <summary>
	/// Scales the board so each tile gets the smaller of the horizontal and vertical share, leaving
	/// 100 units of width and 700 of height free. For a 800x1300 window and a 4x3 board: min(700/4,
	/// 600/3) = 175, so the board is width-limited.
	/// </summary>
	public void UpdateAnchors()
	{
		Vector2 ws = RootPanel.GetWindowSize();
		float boxSize = Mathf.Min((ws.x - 100) / BattleWidth, (ws.y - 700) / BattleHeight);
		transform.localScale = new Vector3(
			boxSize / BoxWidth,
			boxSize / BoxHeight);
	}

	/// <summary>
	/// Returns null for off-grid coordinates, which neighbour lookups and GetMoveBox use to mean
	/// "no tile". On a 4-wide board (1, 2) maps to index 9.
	/// </summary>
	public Box Get(int x, int y)
	{
		if (IsCorrect(x, y))
		{
			return Boxes[x + y * BattleWidth];
		}
		return null;
	}

    public bool IsCorrect(int x, int y)
    {
        return x >= 0 && x < BattleWidth && y >= 0 && y < BattleHeight;
    }

	public void CreateNewBattle(int width, int height)
	{
		BattleWidth = width;
		BattleHeight = height;
		CreateNewBattle();
	}

	[ContextMenu("Create new battle")]
	public void CreateNewBattle()
	{
		Battle.FinalGame = false;
		IsPlayPath = false;

		// Destroys the previous grid before allocating the new one, so Boxes must hold live
		// objects here.
		if (Boxes != null)
		{
			for (int i = 0; i < Boxes.Length; i++)
			{
				Destroy(Boxes[i].gameObject);
			}
		}
		Boxes = new Box[BattleWidth * BattleHeight];

		// Создание коробок
		for (int i = 0; i < Boxes.Length; i++)
		{
			Boxes[i] = NGUITools.AddChild(gameObject, BoxPrefab).GetComponent<Box>();
			Boxes[i].id = i;
		}

		// Offsets that centre the grid on the parent: for 3 columns of width 100, wx = -150 + 50 =
		// -100, giving columns at -100, 0 and 100.
		float wx = -BattleWidth * BoxWidth / 2f + BoxWidth / 2f;
		float wy = -BattleHeight * BoxHeight / 2f + BoxHeight / 2f;

		for (int i = 0; i < BattleWidth; i++)
		{
			for (int j = 0; j < BattleHeight; j++)
			{
				Get(i, j).CachedTransform.localPosition = new Vector3(
					wx + i * BoxWidth,
					wy + j * BoxHeight
					);
				// Every tile starts in the final colour, so an unplayed board already counts as
				// solved; generation then moves the player to change colours away from it.
				Get(i, j).ColorIndex = FinalColorIndex;
				Get(i, j).StartLevelIndex = FinalColorIndex;
                Get(i, j).x = i;
                Get(i, j).y = j;
				Get(i, j).Cost = 4;
			}
		}

		Player.Step = 0;
		Player.SetStartBox(Get(0, 0));
	}

	/// <summary>
	/// Restores the colours saved in StartLevelIndex and returns both players to their start tiles
	/// with empty step lists. Disabled tiles are skipped, so they keep whatever colour they had.
	/// </summary>
	public void ResetLevel()
	{
		for (int i = 0; i < Boxes.Length; i++)
		{
			if (!Boxes[i].IsDisable)
			{
				Boxes[i].ColorIndex = Boxes[i].StartLevelIndex;
			}
		}

		Player.SetBox(Player.StartLevelBox);
		Player.Steps.Clear();
		Player.Step = 0;
		Player.LastBox = null;
		Player.CurrentBox = Player.StartLevelBox;

		if (Reverse)
		{
			ReversePlayer.SetBox(ReversePlayer.StartLevelBox);
			ReversePlayer.Steps.Clear();
			ReversePlayer.Step = 0;
			ReversePlayer.LastBox = null;
			ReversePlayer.CurrentBox = ReversePlayer.StartLevelBox;
		}

		_victoryUpdate = false;
		IsPlayPath = false;

		Battle.FinalGame = false;
	}

	private int _restartCount = 0;
	
	public static bool ShowGenerate = false;
	
	public void OnResetLevel()
	{
		if (Animated != 0f)
		{
			return;
		}
		
		// Analytics only fire for regular levels: LevelData.Selected being null means no editor
		// level is open.
		if (LevelData.Selected == null && !IsPlayPath && Level != null)
		{
			GoogleAnalyticsV4.instance.LogEvent("Level", "Reset", "Level: " + Level.GlobalId, Level.GlobalId);
		}
		
		ResetLevel();

		// The restart count drives the help-button shake in ShowPlayer.
		_restartCount++;
		ShowAnimateBoxes();
	}

	public void OnPlayerMoveBack()
	{
		if (Animated != 0f || IsPlayPath)
		{
			return;
		}
		
        // With no charges left, the tap plays a video ad whose callback refills the charges
        // instead of moving back.
        if (BackCharge.Value == 0)
        {
            Engine.ShowVideoAds(SetBackCharges, false);
            return;
        }

		// Checked before spending a charge, so a failed move-back costs nothing.
		if (!Player.CanMoveBack())
		{
			return;
		}

        // When Engine.IsFull is set, moves back are free and the stored count is left unchanged.
        if (!Engine.IsFull)
        {
            BackCharge--;
            PlayerPrefs.SetString("ch", BackCharge.GetEncryptionValue());
            PlayerPrefs.Save();
        }

        PlayerMoveBack();
	}

    void SetBackCharges()
    {
        BackCharge.Value = 21;
        PlayerPrefs.SetString("ch", BackCharge.GetEncryptionValue());
        PlayerPrefs.Save();
    }

	public void PlayerMoveBack()
	{
		if (Animated != 0f)
		{
			return;
		}
		
	    if (LevelData.Selected == null && !IsPlayPath && Level != null)
		{
			GoogleAnalyticsV4.instance.LogEvent("Level", "MoveBack", "Level: " + Level.GlobalId, Level.GlobalId);
		}
		
		Player.MoveBack();

		// The mirrored player steps back too, so both players stay aligned on their recorded
		// paths.
		if (Reverse)
		{
			ReversePlayer.MoveBack();
		}
	}

	public void OnPlayPath()
	{
		if (Animated != 0f)
		{
			return;
		}

        // The solution replay is only started from the video ad callback.
        Engine.ShowVideoAds(PlayPath, true);
	}

	public void PlayPath()
	{
		if (Animated != 0f)
		{
			return;
		}

		// Replay always starts from the level's initial state, with a 0.25 s pause before the
		// first move.
		ResetLevel();

		IsPlayPath = true;
		_pathIndex = 0;

		_timeDelay = Time.time + 0.25f;
		
		if (LevelData.Selected == null && Level != null)
		{
			GoogleAnalyticsV4.instance.LogEvent("Level", "Help", "Level: " + Level.GlobalId, Level.GlobalId);
		}
	}

	public void Update()
	{
		if (Animated != 0f)
		{
			// Once the animation deadline passes it is cleared here, which unblocks input from the
			// next frame on.
			if (Animated < Time.time)
			{
				Animated = 0f;
			}

			return;
		}
		
		if (IsPlayPath &&
		    !Player.IsMove &&
		    !ReversePlayer.IsMove &&
		    _timeDelay < Time.time)
		{
			
			// Past the last path entry the replay ends by restoring the level to its start.
			if (_pathIndex >= LevelPath.Count ||
				_pathIndex < 0)
			{
				ResetLevel();
				return;
			}
            
			Box prevPrevPoint = null;
			
			if (_pathIndex - 1 < LevelPath.Count &&
				_pathIndex - 1 >= 0)
			{
				prevPrevPoint = LevelPath[_pathIndex - 1];
			}
			
			// The offset from the next path tile back to the player; the mirrored player is moved
			// by +dx, +dy, the opposite direction of the main player's step.
			int dx = Player.CurrentBox.x - LevelPath[_pathIndex].x;
			int dy = Player.CurrentBox.y - LevelPath[_pathIndex].y;
			
			// When both the previous and the current path tile carry an arrow, no move is issued
			// and the index simply advances without resetting the delay, so the next entry is
			// handled on the following frame.
			if (prevPrevPoint == null || prevPrevPoint.MoveBox == 0 || LevelPath[_pathIndex].MoveBox == 0)
			{
				Player.Move(LevelPath[_pathIndex], false);
				
				if (Reverse)
				{
					ReversePlayer.Move(Get(ReversePlayer.CurrentBox.x + dx, ReversePlayer.CurrentBox.y + dy), false);
				}
				
				// The next replay step waits for the move time plus 0.375 s.
				_timeDelay = Time.time + Player.MoveTime + 0.375f;
			}
			
			_pathIndex++;
		}
		
		if (!IsPlayPath)
		{
			// Any movement arms the victory check; it runs once both players have stopped and a
			// further 0.25 s has passed.
			if (!_victoryUpdate)
			{
				if (Player.IsMove ||
				    ReversePlayer.IsMove)
				{
					_victoryUpdate = true;
					_timeDelay = 0f;
				}
			}
			
			if (_victoryUpdate && !Player.IsMove && !ReversePlayer.IsMove && _timeDelay == 0f)
			{
				_timeDelay = Time.time + 0.25f;
			}

			if (_victoryUpdate && !IsPlayPath && !Battle.FinalGame && 
			    !Player.IsMove && !ReversePlayer.IsMove && !EditorMode && 
			    _timeDelay < Time.time)
			{
				_victoryUpdate = false;
				_timeDelay = 0f;

				// Victory needs every tile in FinalColorIndex. Disabled tiles loaded by LoadLevel
				// keep the final colour CreateNewBattle gave them, and ResetLevel does not touch
				// them.
				bool isVictory = true;
				for (int i = 0; i < Boxes.Length && isVictory; i++)
				{
					isVictory &= Boxes[i].ColorIndex == FinalColorIndex;
				}
				
				if (isVictory)
				{
					Battle.FinalGame = true;
					OnVictory();
				}
			}
		}
	}

	public void Generate(int w, int h)
	{
		BattleWidth = w;
		BattleHeight = h;
		Generate();
	}

	/// <summary>
	/// Editor-only stepping of the generator, ignored while the player is still moving.
	/// </summary>
	public void NextGenerate(int steps)
	{
		if (!EditorMode)
		{
			return;
		}

		if (Player.IsMove)
		{
			return;
		}

		StartCoroutine(GenerateShow(steps));
	}

	/// <summary>
	/// Builds a random level by walking the player from a random start. The step count is cells
	/// times Complexity, truncated: a 4x4 board at 1.5 gives 24, and the loop condition step--
	/// &gt;= 0 makes 25 walk steps, with at most 1001 in any case.
	/// </summary>
	public void Generate()
	{
		TargetStep = 0;
		StartGenerateLevel();

		Box startLevel = Player.StartLevelBox;

		// Seeds the costs around the start tile the same way each successful generator move does
		// for its target.
		startLevel.UpdateCost(Get(startLevel.x + 1, startLevel.y),
		                      Get(startLevel.x - 1, startLevel.y),
		                      Get(startLevel.x, startLevel.y + 1),
		                      Get(startLevel.x, startLevel.y - 1)
		                      );

		int step = (int)(BattleWidth * BattleHeight * Complexity);
		
		// Arrows appear only at complexity 2 or 3, with one per two columns (integer division:
		// width 5 gives 2).
		if (Complexity == 2 || Complexity == 3)
		{
			int count = BattleWidth / 2;
			Debug.Log("Generate arrow: " + count);
			for (int i = 0; i < count; i++)
			{
				Box box = Boxes[Random.Range(0, Boxes.Length)];
				box.MoveBox = Random.Range(1, 5);
				// An arrow that points off the grid or onto another arrow, so that no two arrows
				// push a piece round in a loop, or sits on either start tile is cleared and
				// the slot retried via i--, so the loop can repeat indefinitely if no tile
				// qualifies, for example on a one-tile board.
				if (Battle.GetMoveBox(box) == null ||
				    Battle.GetMoveBox(box).MoveBox != 0 ||
				    Player.StartLevelBox == box ||
				    ReversePlayer.StartLevelBox == box)
				{
					box.MoveBox = 0;
					i--;
				}

                box.UpdateArrow();
			}
		}
		
		// Complexity above 2 adds the mirrored player, so complexity 3 has both arrows and the
		// mirror.
		ReversePlayer.SetActive(Complexity > 2);
		Reverse = Complexity > 2;
        		
		int abort = 0;
		while (step-- >= 0)
		{
			abort++;

			GenerateNextStep();
			
			if (abort > 1000)
			{
				break;
			}
		}

		EndGenerateLevel();
	}

	/// <summary>
	/// Editor counterpart of the loop in Generate: one generator step every 0.35 s, at most 1001
	/// steps.
	/// </summary>
	IEnumerator GenerateShow(int step)
	{
		int abort = 0;
		while (step-- > 0)
		{
			abort++;

			yield return new WaitForSeconds(0.35f);

			GenerateNextStep();
			
			if (abort > 1000)
			{
				break;
			}
		}
	}

	/// <summary>
	/// One random-walk step: among the four neighbours, excluding off-grid tiles and the tile just
	/// left, the player moves to one with the lowest Cost, picked at random among ties.
	/// </summary>
	private void GenerateNextStep()
	{
		Box left = null;
		Box right = null;
		Box top = null;
		Box bottom = null;
		Box[] boxes = new Box[4];

		int count = 0;
		int index = 0;

		int nx = Player.CurrentBox.x;
		int ny = Player.CurrentBox.y;

		left = Get(nx - 1, ny);
		right = Get(nx + 1, ny);
		top = Get(nx, ny + 1);
		bottom = Get(nx, ny - 1);

		Box min = null;

		if (left == Player.LastBox)
		{
			left = null;
		}

		if (right == Player.LastBox)
		{
			right = null;
		}

		if (top == Player.LastBox)
		{
			top = null;
		}

		if (bottom == Player.LastBox)
		{
			bottom = null;
		}

		if (left != null)
		{
			min = left;
		}

		if (right != null)
		{
			if (min == null || min.Cost > right.Cost)
			{
				min = right;
			}
		}

		if (top != null)
		{
			if (min == null || min.Cost > top.Cost)
			{
				min = top;
			}
		}
		
		if (bottom != null)
		{
			if (min == null || min.Cost > bottom.Cost)
			{
				min = bottom;
			}
		}
		
		// Collect every neighbour tied with the minimum cost; index is the next free slot and count
		// the number of entries, so Random.Range(0, count) picks only filled slots.
		if (left != null && left.Cost == min.Cost)
		{
			boxes[index++] = left;
			count++;
		}
		
		if (right != null && right.Cost == min.Cost)
		{
			boxes[index++] = right;
			count++;
		}
		
		if (top != null && top.Cost == min.Cost)
		{
			boxes[index++] = top;
			count++;
		}
		
		if (bottom != null && bottom.Cost == min.Cost)
		{
			boxes[index] = bottom;
			count++;
		}
		
		// When no neighbour is available count is 0, Random.Range(0, 0) returns 0 and boxes[0] is
		// null, so the null check below skips the move.
		Box target = boxes[Random.Range(0, count)];

		if (target != null && Player.GeneratorMove(target))
		{
			target.UpdateCost(Get(target.x + 1, target.y),
			                  Get(target.x - 1, target.y),
			                  Get(target.x, target.y + 1),
			                  Get(target.x, target.y - 1)
			                  );

			if (Reverse)
			{
				// The mirrored player moves the opposite way: if the main player went to x + 1,
				// the mirror goes to its own x - 1. If that move fails, its current tile is still
				// added as a step, so its step count keeps pace with the main player's.
				if (!ReversePlayer.GeneratorMove(Get(ReversePlayer.CurrentBox.x + nx - target.x,
				                                     ReversePlayer.CurrentBox.y + ny - target.y)))
				{
					ReversePlayer.Steps.Add(ReversePlayer.CurrentBox);
					ReversePlayer.Step++;
				}
				else
				{
					ReversePlayer.CurrentBox.UpdateCost(Get(ReversePlayer.CurrentBox.x + 1, ReversePlayer.CurrentBox.y),
					                  Get(ReversePlayer.CurrentBox.x - 1, ReversePlayer.CurrentBox.y),
					                  Get(ReversePlayer.CurrentBox.x, ReversePlayer.CurrentBox.y + 1),
					                  Get(ReversePlayer.CurrentBox.x, ReversePlayer.CurrentBox.y - 1)
					                  );
				}
			}
		}

		// StepCost decays by 5 per walk step while positive, applied to every tile.
		for (int i = 0; i < Boxes.Length; i++)
		{
			if (Boxes[i].StepCost > 0)
			{
				Boxes[i].StepCost -= 5;
			}
		}
	}

	public void StartGenerateLevel(int w, int h)
	{
		BattleWidth = w;
		BattleHeight = h;
		StartGenerateLevel();
	}

	/// <summary>
	/// Builds a fresh grid and picks independent random starts for both players; the two starts may
	/// coincide.
	/// </summary>
	public void StartGenerateLevel()
	{
		CreateNewBattle();

		int x = Random.Range(0, BattleWidth);
		int y = Random.Range(0, BattleHeight);

		Player.Steps.Clear();
		Player.SetStartBox(Get(x, y));

		ReversePlayer.Steps.Clear();
		x = Random.Range(0, BattleWidth);
		y = Random.Range(0, BattleHeight);
		ReversePlayer.SetStartBox(Get(x, y));
		
		FinalGame = false;
	}

	/// <summary>
	/// Turns the recorded walk into the level: the player's steps become LevelPath and TargetStep,
	/// the players go back to their starts, and the current colours become each tile's
	/// StartLevelIndex so ResetLevel restores this puzzle.
	/// </summary>
	public void EndGenerateLevel()
	{
		LevelPath.Clear();
		LevelPath.AddRange(Player.Steps);

		Player.Steps.Clear();
		Player.Step = 0;
		Player.LastBox = null;
		Player.SetBox(Player.StartLevelBox);

		if (Reverse)
		{
			ReverseLevelPath.Clear();
			ReverseLevelPath.AddRange(ReversePlayer.Steps);

			ReversePlayer.Steps.Clear();
			ReversePlayer.Step = 0;
			ReversePlayer.LastBox = null;
			ReversePlayer.SetBox(ReversePlayer.StartLevelBox);
		}

		TargetStep = LevelPath.Count;

		for (int i = 0; i < Boxes.Length; i++)
		{
			Boxes[i].StartLevelIndex = Boxes[i].ColorIndex;
		}
		
		FinalGame = false;

		ShowAnimateBoxes();
	}

	private float _lastAnimate = 0;
	
	/// <summary>
	/// Plays the board intro, delaying each tile either by its colour (0.22 s per index) or by its
	/// distance from the centre. For a 6x4 board d = 3, input stays blocked for 1.4 s, and the
	/// players appear after 0.9 s.
	/// </summary>
	public void ShowAnimateBoxes()
	{
		if (Battle.Animated != 0)
		{
			return;
		}

		_lastAnimate = Time.time;

		bool isStepAnimate = UnityEngine.Random.Range(0, 2) == 1;

		float d = Mathf.Max(BattleWidth, BattleHeight) / 2f;
		
		for (int i = 0; i < Boxes.Length; i++)
		{
			if (isStepAnimate)
			{
				Boxes[i].ShowBox((Boxes[i].ColorIndex) * 0.22f);
			}
			else
			{
				Boxes[i].ShowBox(Boxes[i].CachedTransform.localPosition.magnitude / (1700f * d));
			}
		}

		Player.SetActive(false);
		ReversePlayer.SetActive(false);

		Battle.Animated = Time.time + d * 0.3f + 0.5f;
		
		Invoke("ShowPlayer", d * 0.3f);
	}
	
	/// <summary>
	/// Players slide in over 0.33 s from 2.25 times their distance from the board centre.
	/// </summary>
	void ShowPlayer()
	{
		Player.SetActive(true);
		Player.GetComponent<Animation>().Play("ShowBox");
		
		TweenPosition pos = TweenPosition.Begin(Player.gameObject, 0.33f, Player.transform.localPosition);
		pos.from = pos.to * 2.25f;
		Player.transform.localPosition = pos.from;
		
		if (Reverse)
		{
			ReversePlayer.SetActive(true);
			ReversePlayer.GetComponent<Animation>().Play("ShowBox");

            pos = TweenPosition.Begin(ReversePlayer.gameObject, 0.33f, ReversePlayer.transform.localPosition);
            pos.from = pos.to * 2.25f;
            ReversePlayer.transform.localPosition = pos.from;
		}

        // The help button shakes after the 2nd, 5th, 8th and so on restart, since OnEnable resets
        // the count to 0.
        if ((_restartCount + 1) % 3 == 0)
        {
            ActiveAnimation.Play(HelpButton, "ButtonHelpShake", AnimationOrTween.Direction.Forward);
        }
	}

	/// <summary>
	/// Level data stores tile indices into the row-major Boxes array; a ReverseStartBox below 0
	/// means the level has no mirrored player.
	/// </summary>
	public void LoadLevel(GameData.Level level)
	{
		TargetWidth = level.Width;
		TargetHeight = level.Height;
		CreateNewBattle(level.Width, level.Height);


		Player.Steps.Clear();
		Player.Step = 0;
		Player.SetStartBox(Boxes[level.StartBox]);
		LevelPath.Clear();
		for (int i = 0; i < level.Path.Length; i++)
		{
			LevelPath.Add(Boxes[level.Path[i]]);
		}
		TargetStep = LevelPath.Count;


		if (level.ReverseStartBox >= 0)
		{
			ReversePlayer.SetActive(true);
			Reverse = true;
			ReversePlayer.Steps.Clear();
			ReversePlayer.Step = 0;
			ReversePlayer.SetStartBox(Boxes[level.ReverseStartBox]);
			ReverseLevelPath.Clear();
			for (int i = 0; i < level.ReversePath.Length; i++)
			{
				ReverseLevelPath.Add(Boxes[level.ReversePath[i]]);
			}
		}
		else
		{
			ReversePlayer.SetActive(false);
			Reverse = false;
		}

		for (int i = 0; i < Boxes.Length; i++)
		{
			// A colour of -1 marks a hole: the tile is disabled and hidden and keeps its default
			// colour.
			if (level.Colors[i] == -1)
			{
				Boxes[i].IsDisable = true;
				Boxes[i].SetActive(false);
			}
			else
			{
				Boxes[i].ColorIndex = level.Colors[i];
				Boxes[i].StartLevelIndex = Boxes[i].ColorIndex;
			}

			// Arrows are applied only when the arrow array matches the colour array in length; an
			// empty array means no arrows.
			if (level.MoveBoxes != null && level.MoveBoxes.Length == level.Colors.Length)
			{
				Boxes[i].MoveBox = level.MoveBoxes[i];
				Boxes[i].UpdateArrow();
			}
		}
		
		ShowAnimateBoxes();
	}
	
	/// <summary>
	/// Called in editor mode, this stores the generated walk via EndGenerateLevel, leaves editor
	/// mode, trims empty borders and writes the level into LevelData.Selected. Outside editor mode
	/// it only opens the level viewer.
	/// </summary>
	public void SaveLevel()
	{
		if (EditorMode)
		{
			EndGenerateLevel();
		}
		
		if (!EditorMode)
		{
			UI.ShowWindow("EditorLevelViewer", false);
			return;
		}
		
		EditorMode = false;
		ResetLevel();
		BattleUI.OnEnable();
		
		
		bool isEmpty = true;
		int sx = 0;
		bool isEmptyEnd = true;
		int ex = BattleWidth;
		// The flags accumulate with &=, so sx counts leading all-disabled columns and ex drops
		// once per trailing one. The scan stops when both ends reach a used column. For a 5-wide
		// board with columns 0 and 4 empty, sx = 1 and ex = 4.
		for (int i = 0; i < BattleWidth; i++)
		{
			for (int j = 0; j < BattleHeight; j++)
			{
				isEmpty &= Get(i, j).IsDisable;
				isEmptyEnd &= Get(BattleWidth - 1 - i, j).IsDisable;
			}
			
			if (isEmpty)
			{
				sx++;
			}
			
			if (isEmptyEnd)
			{
				ex--;
			}
			
			if (!isEmpty && !isEmptyEnd)
			{
				break;
			}
		}
		
		bool isEmptyY = true;
		int sy = 0;
		bool isEmptyEndY = true;
		int ey = BattleHeight;
		for (int i = 0; i < BattleHeight; i++)
		{
			for (int j = 0; j < BattleWidth; j++)
			{
				isEmptyY &= Get(j, i).IsDisable;
				isEmptyEndY &= Get(j, BattleHeight - 1 - i).IsDisable;
			}
			
			if (isEmptyY)
			{
				sy++;
			}
			
			if (isEmptyEndY)
			{
				ey--;
			}
			
			if (!isEmptyY && !isEmptyEndY)
			{
				break;
			}
		}
		
		// Must run before ids are written, because it renumbers every kept tile and LevelPath
		// holds the tile objects themselves.
		RecreateBoxes(sx, ex, sy, ey);
		
		LevelData level = LevelData.Selected;
		
		level.Width = BattleWidth;
		level.Height = BattleHeight;
		
		level.StartBox = Player.StartLevelBox.id;
		level.Path = new int[LevelPath.Count];
		for (int i = 0; i < LevelPath.Count; i++)
		{
			level.Path[i] = LevelPath[i].id;
		}
		
		if (Reverse)
		{
			level.ReverseStartBox = ReversePlayer.StartLevelBox.id;
			
			level.ReversePath = new int[ReverseLevelPath.Count];
			for (int i = 0; i < ReverseLevelPath.Count; i++)
			{
				level.ReversePath[i] = ReverseLevelPath[i].id;
			}
		}
		else
		{
			level.ReverseStartBox = -1;
			level.ReversePath = new int[0];
		}
		
		bool needMoveBox = false;

		level.Colors = new int[Boxes.Length];
		for (int i = 0; i < Boxes.Length; i++)
		{
			level.Colors[i] = Boxes[i].IsDisable ? -1 : Boxes[i].ColorIndex;
			needMoveBox |= Boxes[i].MoveBox != 0;
		}

		// Arrows are saved only if some tile has one; otherwise an empty array is written, which
		// LoadLevel treats as no arrows.
		if (needMoveBox)
		{
			level.MoveBoxes = new int[Boxes.Length];
			for (int i = 0; i < Boxes.Length; i++)
			{
				level.MoveBoxes[i] = Boxes[i].MoveBox;
			}
		}
		else
		{
			level.MoveBoxes = new int[0];
		}
		
		level.SaveLevel();
		
		UpdateAnchors();
	}
	
	/// <summary>
	/// Copies the kept rectangle while Get still uses the old width, destroys the rest, and only
	/// then switches to the new size and rewrites x, y and id. Changing the order would index the
	/// wrong tiles.
	/// </summary>
	public void RecreateBoxes(int sx, int ex, int sy, int ey)
	{
		int w = ex - sx;
		int h = ey - sy;
		
		Box[] newBoxes = new Box[w * h];
		
		for (int i = sx; i < ex; i++)
		{
			for (int j = sy; j < ey; j++)
			{
				newBoxes[(i - sx) + (j - sy) * w] = Get(i, j);
			}
		}
		
		for (int i = 0; i < BattleWidth; i++)
		{
			for (int j = 0; j < BattleHeight; j++)
			{
				if (i < sx || i >= ex || j < sy || j >= ey)
				{
					Destroy(Get(i, j).gameObject);
				}
			}
		}
		
		Boxes = newBoxes;
		
		BattleWidth = w;
		BattleHeight = h;
		
		for (int i = 0; i < BattleWidth; i++)
		{
			for (int j = 0; j < BattleHeight; j++)
			{
				Box box = Get(i, j);
				box.x = i;
				box.y = j;
				box.id = i + j * BattleWidth;
			}
		}
	}
	
	public bool CheckBoxInPath(Box box)
	{
		// Before either player has moved, nothing counts as on the path, not even the start tiles.
		if (Player.Steps.Count == 0 && ReversePlayer.Steps.Count == 0)
		{
			return false;
		}
		
		if (Player.StartLevelBox == box)
		{
			return true;
		}
		
		for (int i = 0; i < Player.Steps.Count; i++)
		{
			if (Player.Steps[i] == box)
			{
				return true;
			}
		}
		
		if (Reverse)
		{
			if (ReversePlayer.StartLevelBox == box)
			{
				return true;
			}
			
			for (int i = 0; i < ReversePlayer.Steps.Count; i++)
			{
				if (ReversePlayer.Steps[i] == box)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	private float _startLevelTime = 0f;
	
	public void OnVictory()
	{
		// A selected editor level with zero stars and zero complexity only reopens the level
		// viewer and records nothing.
		if (LevelData.Selected != null && LevelData.Selected.YourStars == 0 && LevelData.Selected.YourComplexity == 0)
		{
			UI.ShowWindow("EditorLevelViewer", false);
			return;
		}

		if (Battle.Level != null)
		{
			// Keeps the fewest steps, with 0 meaning no record yet. For example, a record of 12
			// and a win in 10 with TargetStep 10 gives Steps 10 and a star.
			Battle.Level.Steps = (Battle.Level.Steps == 0) ?
				Player.Step :
					Mathf.Min(Player.Step, Battle.Level.Steps);
			Battle.Level.BestSteps = Mathf.Min(Battle.Level.BestSteps, Battle.Level.Steps);
			Battle.Level.Star = (Battle.Level.Steps <= TargetStep);
			
			GameData.Game.SavePrefs();
			
			if (LevelData.Selected == null)
			{
				GoogleAnalyticsV4.instance.LogEvent("Level", "Victory", "Level: " + Battle.Level.GlobalId, (long)(Time.time - _startLevelTime));
			}
			
			UI.ShowScreen("Victory");
		}
		else
		{
			UI.ShowScreen("LevelScreen");
		}
		
		Engine.ShowInterstitial();
	}
	
	public void SetPlayerStartPosition()
	{
		if (Player.Steps.Count == 0)
		{
			Player.SetStartBox(Box.Selected);
		}
	}
	
	public void SetReversePlayerStartPosition()
	{
		if (ReversePlayer.Steps.Count != 0)
		{
			return;
		}
		
		// Choosing the mirrored player's current tile again turns the mirror off; any other tile
		// turns it on there. This works only before the mirror has recorded steps.
		if (Reverse && ReversePlayer.CurrentBox == Box.Selected)
		{
			ReversePlayer.SetActive(false);
			Reverse = false;
		}
		else
		{
			ReversePlayer.SetActive(true);
			Reverse = true;
			ReversePlayer.SetStartBox(Box.Selected);
		}
	}

	public void SwitchBox()
	{
		Box.Selected.OnSwitch();
	}
	
	public void OnMoveBox()
	{
		// Cycles the selected tile's arrow through 0 to 4, where 0 means no arrow.
		Box.Selected.MoveBox++;
		if (Box.Selected.MoveBox > 4)
		{
			Box.Selected.MoveBox = 0;
		}
		
		Box.Selected.UpdateArrow();
	}
	
	/// <summary>
	/// Maps an arrow code to the tile it points at: 1 is +x, 2 is -y, 3 is -x and 4 is +y. Code 0
	/// returns the tile itself, and off-grid targets or unknown codes return null.
	/// </summary>
	public static Box GetMoveBox(Box current)
	{
		switch (current.MoveBox)
		{
		case 0:
			return current;
		case 1:
			return Battle.Instance.Get(current.x + 1, current.y);
		case 2:
			return Battle.Instance.Get(current.x, current.y - 1);
		case 3:
			return Battle.Instance.Get(current.x - 1, current.y);
		case 4:
			return Battle.Instance.Get(current.x, current.y + 1);
		}
		
		return null;
	}
}
