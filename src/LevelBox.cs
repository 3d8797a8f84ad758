/*
 * Level tile on the stage map that shows an open or closed colour and a star, plays its clips, and
 * starts the level when clicked while open. A click sets the static Battle state for a normal,
 * non-editor run, logs a start event and shows GameScreen. Press and drag events pass on to the
 * current StageScreen so that swipes starting on a tile still change the page.
 */
using UnityEngine;

public class LevelBox : MonoBehaviour {
	public Animation Anim;
	public string ShowBoxClip;
	public string DragStarClip;

	public GameObject YellowStar;
	public GameObject WhiteStar;
	
	public UISprite Box;

	public Color OpenLevelColor;
	public Color CloseLevelColor;

	public bool IsStar;
	public bool IsOpen;

	public GameData.Level Level;

	[ContextMenu("Show")]
	public void Show()
	{
		Box.color = IsOpen ? OpenLevelColor : CloseLevelColor;
		// No star shows while Level.Steps is 0; otherwise IsStar picks yellow over white.
		YellowStar.SetActive(Level.Steps != 0 && IsStar);
		WhiteStar.SetActive(Level.Steps != 0 && !IsStar);

		Anim.enabled = true;
		Anim.Play(ShowBoxClip);
	}

	public void OnClick()
	{
		if(IsOpen)
		{
			Battle.Level = Level;
			Battle.LoadMode = true;
			Battle.EditorMode = false;
			Battle.EditorUI = false;
			LevelData.Selected = null;

			if(LevelData.Selected == null)
			{
				GoogleAnalyticsV4.instance.LogEvent("Level", "Start", "Level " + Level.GlobalId, 1);
			}

			UI.ShowScreen("GameScreen");
		}
	}

	public void DragStar(float delay)
	{
		// A nonzero delay schedules OnDragStar by name through Invoke, so that method keeps its
		// name.
		if(delay != 0)
			Invoke("OnDragStar", delay);
		else
			OnDragStar();
	}

	void OnDragStar()
	{
		Anim.enabled = true;
		Anim.Play(DragStarClip);
	}

	private void Update()
	{
		// Turns the Animation off once its clip ends; Show and OnDragStar turn it back on before
		// they play.
		if(Anim.enabled && !Anim.isPlaying)
			Anim.enabled = false;
	}

	public void OnPress(bool value)
	{
		StageScreen.instance.OnPress(value);
	}

	public void OnDrag(Vector2 delta)
	{
		StageScreen.instance.OnDrag(delta);
	}
}
