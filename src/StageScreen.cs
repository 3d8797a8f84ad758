/*
 * Stage map that pages between stages by swipe or Next and Prev and fills a grid with LevelBox
 * tiles for the current stage. The index is stored under "stage_index". A page change sets _time
 * to 0, so Update slides the new background in from one side while the content moves out the
 * other, then rebuilds the stage when _time reaches 1. SetStage either shows a locked popup or
 * lays out the tiles, opening each level only once the one before it has recorded steps.
 */
using UnityEngine;

public class StageScreen : BaseScreen 
{
	public static StageScreen instance;
	public string[] Stages;
	public Transform MovedObjects;
	public Transform MovedBackground;

	public UITexture MainBack;
	public UITexture SupportBack;

	public GameObjectPull BoxPull;
	public UIGrid Grid;

	public UILabel Stars;

	public GameObject Popup;
	public UILabel PopupStars;
	public UILabel PopupMaxStars;

	public UILabel StageTitle;
	public UITexture StarFill;

	public GameObject Soon;

	public int Index;

	Vector3 _backgroundStart;
	Vector3 _centre = new Vector3(0, 0, 0);
	Vector3 _contentEnd;
	/// <summary>
	/// Slide progress from 0 to 1; 1 or more means idle, and Show sets it to 1 so no slide runs on
	/// entry.
	/// </summary>
	float _time = 0;

	/// <summary>
	/// Horizontal drag distance, summed over one press, that turns the page.
	/// </summary>
	public float MoveSence;
	float _deltaMove;
	bool _startMove;

	public override void Show()
	{
		base.Show();

		// Set here so LevelBox tiles can forward their input to the visible screen.
		instance = this;

		Index = PlayerPrefs.GetInt("stage_index", 0);

		SetStage();
		MainBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]); 
		_time = 1;
	}

	public void Next()
	{
		// Stops at the last stage that has both a background name in Stages and a stage in
		// GameData.
		if((Index + 1 >= Stages.Length) || (Index + 1 >= GameData.Game.Stages.Length))
			return;

		Index++;

		// The incoming background starts 1640 units to the right and the content leaves 1640 to
		// the left; Prev mirrors these values.
		_backgroundStart = new Vector3(1640, 0, 0);
		_contentEnd = new Vector3(-1640, 0, 0);
		// Index changes now, but the tiles and the saved index update only when the slide ends in
		// Update.
		_time = 0;

		SupportBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]);

		MovedBackground.localPosition = _backgroundStart;
		MovedBackground.SetActive(true);

		// Hidden during the slide; SetStage shows it again if the new stage is locked.
		Popup.SetActive(false);
	}

	public void Prev()
	{
		if(Index - 1 < 0)
			return;

		Index--;

		_backgroundStart = new Vector3(-1640, 0, 0);
		_contentEnd = new Vector3(1640, 0, 0);
		_time = 0;

		SupportBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]);
		
		MovedBackground.localPosition = _backgroundStart;
		MovedBackground.SetActive(true);

		Popup.SetActive(false);
		Soon.SetActive(false);
	}

	public void Update()
	{
		if(_time >= 0 && _time < 1)
		{
			// At three times the frame time, the slide lasts about a third of a second.
			_time += Time.deltaTime * 3;
			if(_time >= 1)
			{
				// Content snaps back to centre under the new main texture before SetStage fills it
				// for the new index.
				MovedObjects.localPosition = _centre;
				MovedBackground.SetActive(false);

				MainBack.mainTexture = ResolutionSwitchController.LoadTexture(Stages[Index]);

				SetStage();
			}
			else
			{
				MovedBackground.localPosition = Vector3.Lerp(_backgroundStart, _centre, _time);
				MovedObjects.localPosition = Vector3.Lerp(_centre, _contentEnd, _time);
			}
		}
	}

	public void SetStage()
	{
		PlayerPrefs.SetInt("stage_index", Index);
		PlayerPrefs.Save();

		BoxPull.HideAll();

		GameData.Level[] levels = GameData.Game.Stages[Index].Levels;
		bool open = true;

		StageTitle.text = Localization.Get("lng_m_stage") + " " + (Index + 1);
		Stars.text = GameData.Game.Stars.ToString();

		// Stage 0 and stages with no levels are always open; stage n needs n * UNLOCK_STAGE_STARS
		// total stars. With 30 per stage, index 2 needs 60, and 45 stars show 45/60 with a fill of
		// 0.75.
		if((Index > 0) && (levels.Length > 0))
		{
			int starCount = GameData.Game.Stars;
			open = starCount >= Index * GameData.Game.UNLOCK_STAGE_STARS; 

			if(!open)
			{
				PopupStars.text = starCount.ToString();
				PopupMaxStars.text = (Index * GameData.Game.UNLOCK_STAGE_STARS).ToString();
				Popup.SetActive(true);

				StarFill.fillAmount = (float)starCount / (Index * GameData.Game.UNLOCK_STAGE_STARS);

				// Leaves every pooled box hidden and the Soon marker as it was.
				return;
			}
		}

		for(int i = 0; i < levels.Length; i++)
		{
			GameObject o = BoxPull.Get();
			o.SetActive(true);
			
			// Names the tiles row_column, with odd rows numbered in reverse for a snake path: i =
			// 2 gives "0_2", i = 5 gives "1_5", i = 9 gives "1_1".
			if(i/5 % 2 == 0)
				o.name = (i/5) + "_" + (i%5);
			else
				o.name = (i/5) + "_" + (5 - i%5);
			
			LevelBox box = o.GetComponent<LevelBox>();
			box.IsOpen = open;
			box.IsStar = levels[i].Star;
			box.Level = levels[i];

			// When the loop runs, the first tile is always open; each later tile opens only if the
			// level before it has Steps above 0, so levels unlock in order.
			open = levels[i].Steps > 0;
			
			box.Show();
		}

		// An empty stage shows the Soon marker instead of tiles.
		Soon.SetActive(levels.Length == 0);
		Grid.Reposition();
	}

	public void DragStars()
	{
		for(int i = 0; i < BoxPull.Items.Count; i++)
		{
			if(BoxPull.Items[i].activeSelf)
			{
				if(BoxPull.Items[i].GetComponent<LevelBox>().IsStar)
				{
					// The delay alternates by pool slot, 0 or 0.15 s, so neighbouring stars start
					// out of step.
					BoxPull.Items[i].GetComponent<LevelBox>().DragStar(i % 2 == 0 ? 0f : 0.15f);
				}
			}
		}
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void OnPress(bool value)
	{
		_startMove = value;
		_deltaMove = 0;
	}

	public void OnDrag(Vector2 delta)
	{
		// Drags count only after a press and only when mostly horizontal; the sum turns at most
		// one page per press, leftward to Next. With MoveSence 50, deltas of -20, -20 and -15 add
		// up to -55 and call Next.
		if(!_startMove)
			return;

		if(Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
			return;

		_deltaMove += delta.x;
		Debug.Log(delta);
		if(_deltaMove < -MoveSence)
		{
			_deltaMove = 0;
			Next();
			_startMove = false;
			return;
		}
		
		if(_deltaMove > MoveSence)
		{
			_deltaMove = 0;
			Prev();
			_startMove = false;
			return;
		}
	}
}
