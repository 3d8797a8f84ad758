/*
 * Lets a horizontal drag set a toggle, at most once per press: past Sens to the right it sets the
 * opposite of LeftValue, past -Sens to the left it sets LeftValue, and it plays the sound if one
 * is present. Start replaces the Sound field with this object's UIPlaySound component.
 */
using UnityEngine;

public class SwipeToggle : MonoBehaviour 
{
	public UIToggle Toggle;
	public UIPlaySound Sound;
	public bool LeftValue;
	public float Sens = 25f;

	Vector2 _drag;
	bool _complete;

	public void Start()
	{
		Sound = GetComponent<UIPlaySound>();
	}

	public void OnPress(bool value)
	{
		if(value)
		{
			_drag.x = 0;
			_drag.y = 0;
			_complete = false;
		}
	}

	public void OnDrag(Vector2 move)
	{
		if(_complete)
			return;

		_drag += move;

		if(_drag.x > Sens)
		{
			Toggle.value = !LeftValue;
			_complete = true;
			if(Sound != null)
				Sound.Play();
		}

		if(_drag.x < -Sens)
		{
			Toggle.value = LeftValue;
			_complete = true;
			if(Sound != null)
				Sound.Play();
		}
	}
}
