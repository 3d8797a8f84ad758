/*
 * Moves a marker between grid boxes and records the path in Steps, either as a play move animated
 * over MoveTime or as a generator move used to build levels. Move and GeneratorMove share guards,
 * set LastBox and CurrentBox, and add to Steps and Step; the entered box's colour shifts by one
 * index. When an animated move ends, Update finishes it and, if the box forces a direction,
 * continues to Battle.GetMoveBox's result. MoveBack undoes one step and repeats while it lands on
 * a forced-move box.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour 
{
	public float MoveTime;
	public int Step;
	public Box StartLevelBox;
	private Transform _transform;
	private float _moveTime;
	private Vector3 _moveStart;
	private Vector3 _moveEnd;

	/// <summary>
	/// _moveTime runs from 0 to 1 during an animated move; exactly 1 means idle.
	/// </summary>
	public bool IsMove {get {return _moveTime != 1;}}
	public Box CurrentBox;
	public Box LastBox;

	public List<Box> Steps = new List<Box>();
	public bool IsReverse = false;
	private bool _isGenerator;

	public void Awake()
	{
		_transform = transform;
		_moveTime = 1;
	}

	public bool Move(Box box, bool ignoreLastBox = false)
	{
		// Stepping straight back onto LastBox is refused unless reversed or ignoreLastBox is set;
		// forced moves pass ignoreLastBox so the chain can continue.
		if (LastBox == box && !IsReverse && !ignoreLastBox) return false;
		if (CurrentBox == box) return false;
		if (box == null) return false;
		if (IsMove) return false;
		if (box.IsDisable) return false;
		_isGenerator = false;
		ASound.PlayEffect("PlayerMove");
		LastBox = CurrentBox;
		Steps.Add(box);
		Step++;
		_moveStart = _transform.localPosition;
		_moveEnd = box.CachedTransform.localPosition;
		_moveTime = 0;
		CurrentBox = box;
		return true;
	}

	public bool GeneratorMove(Box box, bool show = false, bool ignoreLastBox = false)
	{
		if (LastBox == box && !IsReverse && !ignoreLastBox) return false;
		if (CurrentBox == box) return false;
		if (box == null) return false;
		if (box.IsDisable) return false;
		_isGenerator = true;
		LastBox = CurrentBox;
		CurrentBox = box;
		Steps.Add(box);
		Step++;
		// Each visit raises StepCost by 50, which Box.UpdateCost adds into the box's cost.
		box.StepCost += 50;
		// With show on, the move animates and Update continues any forced move. Without it, the
		// marker jumps there and a forced move recurses at once.
		if (show)
		{
			CurrentBox.ColorIndex--;
			_moveStart = _transform.localPosition;
			_moveEnd = box.CachedTransform.localPosition;
			_moveTime = 0;
		}
		else
		{
			CurrentBox.ColorIndex--;
			SetBox(box);
			if (CurrentBox.MoveBox != 0) GeneratorMove(Battle.GetMoveBox(CurrentBox), false, true);
		}
		return true;
	}

	public void SetStartBox(Box box)
	{
		StartLevelBox = box;
		LastBox = null;
		CurrentBox = box;
		SetBox(box);
	}

	public bool CanMoveBack()
	{
		// True while any step remains or the marker is away from its start box.
		return Steps.Count > 0 || CurrentBox != StartLevelBox;
	}

	public void MoveBack()
	{
		// prev is the box one step back, or the start box when at most one step remains.
		Box prev = Steps.Count > 1 ? Steps[Steps.Count - 2] : StartLevelBox;
		// Editor mode raises the colour to undo the generator's decrement; play mode lowers it to
		// undo the arrival increment, but only when a step is removed.
		if (Battle.EditorMode && (CurrentBox != prev))
		{
			CurrentBox.ColorIndex ++;
		}
		if (Steps.Count > 0)
		{
			if (!Battle.EditorMode && CurrentBox != prev)
			{
				CurrentBox.ColorIndex --;
			}
			Steps.RemoveAt(Steps.Count - 1);
			Step --;
		}
		if (Steps.Count == 0)
		{
			LastBox = null;
			CurrentBox = StartLevelBox;
		}
		else
		{
			if (Steps.Count >= 2)
			{
				LastBox = Steps[Steps.Count - 2];
			}
			else
			{
				LastBox = Steps.Count == 1 ? StartLevelBox : null;
			}
			CurrentBox = Steps.Count >= 1 ? Steps[Steps.Count - 1] : StartLevelBox;
		}
		if (Steps.Count == 0 && CurrentBox == StartLevelBox)
		{
			// Back at the start, the start box takes back its starting colour.
			StartLevelBox.ColorIndex = StartLevelBox.StartLevelIndex;
		}
		SetBox(CurrentBox);
		// Landing back on a forced-move box undoes again, so a forced chain is undone as a whole.
		if (CurrentBox.MoveBox != 0) MoveBack();
	}

	public void SetBox(Box box)
	{
		_transform.localPosition = box.CachedTransform.localPosition;
		_moveTime = 1;
		CurrentBox = box;
	}

	public void Update()
	{
		if (_moveTime != 1)
		{
			// E.g. with MoveTime 0.2 at 60 frames per second, each frame adds about 0.083, so a
			// move takes about 12 frames.
			_moveTime += Time.deltaTime / MoveTime;
			if (_moveTime >=1)
			{
				_moveTime = 1;
				if (!Battle.EditorMode)
				{
					// Play moves raise the entered box's colour on arrival; editor moves already
					// lowered it in GeneratorMove.
					CurrentBox.ColorIndex++;
				}
				_transform.localPosition = _moveEnd;
				if (CurrentBox.MoveBox != 0)
				{
					if (_isGenerator)
					{
						GeneratorMove(Battle.GetMoveBox(CurrentBox), true, true);
					}
					else
					{
						Move(Battle.GetMoveBox(CurrentBox), true);
					}
				}
			}
			else
			{
				_transform.localPosition = Vector3.Lerp(_moveStart, _moveEnd, _moveTime);
			}
		}
	}
}
