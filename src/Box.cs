/*
 * Represents one grid cell, holding its grid coordinates, a colour index into
 * Battle.Instance.Colors, an optional forced-move direction and a path cost. Setting ColorIndex
 * wraps the index and starts a fill that Update advances until the sprite takes the new colour.
 * ShowBox schedules an entrance tween and animation. When that animation ends, Update flips the
 * box, and SwitchColor sets its real colour if it differs. CanMove and UpdateArrow both read
 * MoveBox, whose values 1 to 4 name a direction.
 */
using UnityEngine;

public class Box : MonoBehaviour 
{
	/// <summary>
	/// Set by BattleInput.OnClick to the box under the pointer.
	/// </summary>
	public static Box Selected;
	public UISprite Sprite;
	public int StartLevelIndex;
	public Transform CachedTransform;
	public int id;
	public int x;
	public int y;
	public int Cost;
	/// <summary>
	/// Added into Cost by UpdateCost; Player.GeneratorMove raises it by 50 on each step onto this
	/// box.
	/// </summary>
	public int StepCost;
	public bool IsDisable;

	public int MoveBox;
	public GameObject MoveArrow;

	public UISprite SpriteColor;
	/// <summary>
	/// Time.time at which the entrance animation starts; 0 means none is pending.
	/// </summary>
	private float _showAnimStart = 0;
	private Animation Anim;
	private int _colorIndex;
	/// <summary>
	/// Progress of the colour fill from 0 to 1; 1 means no change is running.
	/// </summary>
	private float _changeColor = 1;
	public int ColorIndex 
	{
		get { return _colorIndex; }
		set 
		{ 
			// Any value at or past the length becomes 0 and any negative value becomes the last
			// index. So with 5 colours, both 5 and 7 give 0, and -1 gives 4.
			_colorIndex = value;
			if (_colorIndex >= Battle.Instance.Colors.Length) _colorIndex = 0;
			if (_colorIndex < 0) _colorIndex = Battle.Instance.Colors.Length - 1;
			ChangeColor();
		}
	}
	
	public void Awake()
	{
		CachedTransform = transform;
		Anim = GetComponent<Animation>();
		Anim.enabled = false;
	}

	/// <summary>
	/// Cost starts from StepCost and adds one term per neighbour; a null neighbour adds 20.
	/// </summary>
	public void UpdateCost(Box left, Box right, Box top, Box bottom)
	{
		Cost = 0;
		Cost += StepCost;
		AddCost(left);
		AddCost(right);
		AddCost(top);
		AddCost(bottom);
	}

	private void AddCost(Box box)
	{
		if (box == null)
		{
			Cost += 20;
			return;
		}
		// These compare raw indices: the same colour adds 10, a neighbour one higher subtracts 20,
		// and one lower adds 30. E.g. with own index 2, neighbour 3 gives -20 and neighbour 1
		// gives +30; indices further apart add nothing.
		if (box._colorIndex == _colorIndex) Cost += 10;
		if (box._colorIndex - 1 == _colorIndex) Cost -= 20;
		if (box._colorIndex + 1 == _colorIndex) Cost += 30;
	}

	public void OnSwitch()
	{
		if (!Battle.EditorMode) return;
		IsDisable = !IsDisable;
		// A disabled box shows OffColor; re-enabling restores its indexed colour.
		Sprite.color = IsDisable ? Battle.Instance.OffColor : Battle.Instance.Colors[_colorIndex];
	}

	public void ShowBox(float delay)
	{
		// Until the animation starts, the box is hidden (alpha 0) and tinted in the final colour.
		_showAnimStart = Time.time + delay;
		Sprite.color = Battle.Instance.Colors[Battle.Instance.FinalColorIndex];
		GetComponent<AnimatedAlpha>().alpha = 0;
		Anim.enabled = false;
	}

	public void Update()
	{
		if (_showAnimStart != 0 && _showAnimStart <= Time.time)
		{
			_showAnimStart = 0;
			TweenPosition tp = TweenPosition.Begin(gameObject, 0.33f, CachedTransform.localPosition);
			// The tween runs from 2.25 times the resting position back to it, so the box flies in
			// from further out.
			tp.from = tp.to * 2.25f;
			CachedTransform.localPosition = tp.from;
			Anim.enabled = true;
			Anim.Play("ShowBox");
			_changeColor = 1;
			SpriteColor.SetActive(false);
		}
		// After an animation ends with no entrance pending, a box whose sprite colour differs from
		// its index flips 90 degrees. SwitchColor, run once at the end, flips it back and sets the
		// colour.
		if (Anim.enabled && !Anim.isPlaying)
		{
			Anim.enabled = false;
			if (_showAnimStart == 0)
			{
				if (Sprite.color != Battle.Instance.Colors[_colorIndex])
				{
					TweenRotation rot = UITweener.Begin<TweenRotation>(gameObject, 0.11f);
					rot.from = new Vector3(0, 0, 0);
					rot.to = new Vector3(90, 0, 0);
					rot.onFinished.Add(new EventDelegate(SwitchColor) { oneShot = true });
				}
			}
		}
		if (_changeColor != 1)
		{
			// At 4 per second, the fill takes a quarter second to reach 1.
			_changeColor += Time.deltaTime * 4;
			if (_changeColor >= 1)
			{
				_changeColor = 1;
				SpriteColor.SetActive(false);
				Sprite.color = Battle.Instance.Colors[_colorIndex];
			}
			else
			{
				SpriteColor.fillAmount = _changeColor;
			}
		}
	}
	
	private void SwitchColor()
	{
		TweenRotation rot = UITweener.Begin<TweenRotation>(gameObject, 0.11f);
		rot.from = new Vector3(-90, 0, 0);
		rot.to = new Vector3(0, 0, 0);
		Sprite.color = Battle.Instance.Colors[_colorIndex];
	}
	
	public void ChangeColor()
	{
		SpriteColor.color = Battle.Instance.Colors[_colorIndex];
		SpriteColor.SetActive(true);
		SpriteColor.fillAmount = 0;
		_changeColor = 0;
	}

	/// <summary>
	/// MoveBox 0 allows entry from anywhere. Otherwise dx and dy are this box minus the source, so
	/// 1 accepts a step in +x, 2 in -y, 3 in -x and 4 in +y; other values refuse.
	/// </summary>
	public bool CanMove(Box from)
	{
		if (MoveBox == 0) return true;
		if (from == null) return false;
		int dx = x - from.x;
		int dy = y - from.y;
		switch (MoveBox)
		{
			case 1: return dx > 0;
			case 2: return dy < 0;
			case 3: return dx < 0;
			case 4: return dy > 0;
		}
		return false;
	}

	[ContextMenu("UpdateArrow")]
	public void UpdateArrow()
	{
		MoveArrow.SetActive(MoveBox != 0);
		if (MoveArrow.activeSelf)
		{
			MoveArrow.GetComponent<Animation>().enabled = true;
			MoveArrow.GetComponent<Animation>().Play();
		}
		// Values outside 1 to 4 leave the arrow's rotation unchanged.
		switch (MoveBox)
		{
			case 1: MoveArrow.transform.localEulerAngles = new Vector3(0, 0, -90); break;
			case 2: MoveArrow.transform.localEulerAngles = new Vector3(0, 0, 180); break;
			case 3: MoveArrow.transform.localEulerAngles = new Vector3(0, 0, 90); break;
			case 4: MoveArrow.transform.localEulerAngles = new Vector3(0, 0, 0); break;
		}
	}
}
