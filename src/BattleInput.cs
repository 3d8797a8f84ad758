/*
 * Turns touch presses, drags and clicks into moves on the battle grid, and opens or closes the
 * editor's box controls. OnPress starts a swipe. OnDrag sums the drag and, once one axis passes
 * MoveSence, calls Move. Move steps Player in the swipe direction and ReversePlayer in the
 * opposite one, as a normal move or, in editor mode, as a generator move. A successful swipe ends
 * moves for that press and blocks further drags for a quarter second. In editor mode OnClick casts
 * a ray under the pointer and puts the cursor and controls over the first hit box that is not on
 * the path.
 */
using UnityEngine;

public class BattleInput : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so it points at the most recently awoken component.
	/// </summary>
	public static BattleInput Instance;
	public Player Player;
	public Player ReversePlayer;
	public Battle Battle;
	public Transform EditorControls;
	public Transform EditorCursor;
	public Animation BackButton;
	public Animation BackLocked;
	/// <summary>
	/// Drag distance, summed since the press, that one axis must pass before a move is tried.
	/// </summary>
	public float MoveSence;
	private Vector2 _deltaMove;
	/// <summary>
	/// Time.time until which drags are ignored after a successful move.
	/// </summary>
	private float _freeze;
	/// <summary>
	/// Cleared after a successful move, so one press gives at most one move until the next press.
	/// </summary>
	private bool _move;
	private bool _closedOnRelease;

	public void Awake()
	{
		Instance = this;
	}

	public Box Get(int x, int y)
	{
		return Battle.Get(x, y);
	}

	/// <summary>
	/// A new press clears the accumulated drag so each swipe is measured from its own start. A
	/// release closes open editor controls, and the click that follows it opens none.
	/// </summary>
	public void OnPress(bool value)
	{
		_closedOnRelease = !value && EditorCursor.GetActive();
		if (value)
		{
			_deltaMove.x = 0;
			_deltaMove.y = 0;
			_move = true;
		}
		else if (EditorCursor.GetActive())
		{
			HideEditorControls();
		}
	}

	public void OnDrag(Vector2 delta)
	{
		// Drags are ignored in several cases: while the battle animates, while either player is
		// moving, during the freeze, while editor controls are open, after this press already
		// moved, and in the final game.
		if (Battle.Animated != 0) return;
		if (Player.IsMove || ReversePlayer.IsMove) return;
		if (_freeze > Time.time) return;
		if (EditorCursor.GetActive()) return;
		if (!_move) return;
		if (Battle.FinalGame) return;
		_deltaMove += delta;

		// Axes are tested in the order left, right, down, up, and a direction whose move fails
		// falls through to the next test while the sum keeps growing. E.g. with MoveSence 30, a
		// drag summing (-40, 35) tries (-1, 0) first and, if that fails, tries (0, 1).
		if (_deltaMove.x <-MoveSence && Move(-1, 0))
		{
			_deltaMove.x = 0; _deltaMove.y = 0;
			_freeze = Time.time + 0.25f;
			_move = false;
		}
		else if (_deltaMove.x > MoveSence && Move(1, 0))
		{
			_deltaMove.x = 0; _deltaMove.y = 0;
			_freeze = Time.time + 0.25f;
			_move = false;
		}
		else if (_deltaMove.y <-MoveSence && Move(0, -1)) 
		{
			_deltaMove.x = 0; _deltaMove.y = 0;
			_freeze = Time.time + 0.25f;
			_move = false;
		}
		else if (_deltaMove.y > MoveSence && Move(0, 1)) 
		{
			_deltaMove.x = 0; _deltaMove.y = 0;
			_freeze = Time.time + 0.25f;
			_move = false;
		}
	}

	/// <summary>
	/// Returns whether Player moved. In editor mode both players use GeneratorMove with show on, so
	/// the step animates and changes box colours.
	/// </summary>
	public bool Move(int dx, int dy)
	{
		bool result = false;
		bool rev = false;
		if (Battle.EditorMode)
		{
			result = Player.GeneratorMove(Get(Player.CurrentBox.x + dx, Player.CurrentBox.y + dy), true);
			if (result)
			{
				if (ReversePlayer.GetActive())
				{
					rev = ReversePlayer.GeneratorMove(Get(ReversePlayer.CurrentBox.x - dx, ReversePlayer.CurrentBox.y - dy), true);
				}
			}
		}
		else
		{
			result = Player.Move(Get(Player.CurrentBox.x + dx, Player.CurrentBox.y + dy));
			if (result)
			{
				if (ReversePlayer.GetActive())
				{
					rev = ReversePlayer.Move(Get(ReversePlayer.CurrentBox.x - dx, ReversePlayer.CurrentBox.y - dy));
				}
			}
		}
		// When the blocked move was back onto the box Player just left, the back-locked feedback
		// plays at that box; other failures return false silently.
		if (!result)
		{
			Box box = Get(Player.CurrentBox.x + dx, Player.CurrentBox.y + dy);
			if (box != null)
			{
				if (box == Player.LastBox)
				{
					AnimateBack(box.transform.localPosition);
				}
			}
			return false;
		}
		// When the mirrored move fails, ReversePlayer still records its current box as a step, so
		// it gains one step for each of Player's steps even when it cannot move.
		if (!rev)
		{
			if (ReversePlayer.GetActive())
			{
				ReversePlayer.Steps.Add(ReversePlayer.CurrentBox);
				ReversePlayer.Step++;
			}
		}
		return true;
	}

	private void AnimateBack(Vector3 pos)
	{
		ActiveAnimation.Play(BackButton, "ButtonBackShake", AnimationOrTween.Direction.Forward);
		BackLocked.transform.localPosition = pos;
		ActiveAnimation.Play(BackLocked, "BackLocked", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterForward);
	}

	public void OnClick()
	{
		if (!Battle.EditorMode) return;
		if (EditorCursor.GetActive() || _closedOnRelease)
		{
			HideEditorControls();
			return;
		}
		// Box.Selected is overwritten for each hit. After a loop with no match it holds the last
		// hit's Box or null, and with no hits it keeps its old value.
		Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		for(int i =0; i <hits.Length; i++)
		{
			Box.Selected = hits[i].collider.GetComponent<Box>();
			if (Box.Selected != null)
			{
				if (!Battle.Instance.CheckBoxInPath(Box.Selected))
				{
					ShowControls(hits[i].collider.transform);
					return;
				}
			}
		}
	}

	/// <summary>
	/// The cursor uses the box's unscaled local position, while the controls use the scaled one
	/// plus 50 scaled units and 25 upward, with x clamped to -75..75. E.g. a box at (100, 40) with
	/// scale 0.8 gives (80, 32), then (75, 97).
	/// </summary>
	private void ShowControls(Transform box)
	{
		EditorCursor.SetActive(true);
		EditorControls.SetActive(true);
		float scale = Battle.Instance.transform.localScale.x;
		Vector3 pos = box.localPosition * scale;
		EditorCursor.localPosition = box.localPosition;
		
		pos.y += 50 * scale + 25;
		if (pos.x >= 75) pos.x = 75;
		if (pos.x <=-75) pos.x =-75;
		EditorControls.localPosition = pos;
	}

	private void HideEditorControls()
	{
		EditorCursor.SetActive(false);
		EditorControls.SetActive(false);
	}

	/// <summary>
	/// Closing on disable keeps the cursor and controls from staying visible once input is off.
	/// </summary>
	private void OnDisable()
	{
		HideEditorControls();
	}
}
