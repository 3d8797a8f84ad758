/*
 * Shows the listed controls one by one after their delays each time the object is enabled, and
 * hides all of them on enable and on disable. _time is -1 for the first frame, so no time is
 * counted, then counts seconds; it is set to -2 once the last entry's delay has passed, and
 * entries are expected in delay order.
 */
using System;
using UnityEngine;

public class UIControlsShower : MonoBehaviour 
{
	public UIControlSettings[] Settings;

	float _time;

	public void OnEnable()
	{
		// An empty list turns the component off, so Update never reads a last entry that does not
		// exist.
		enabled = Settings.Length != 0;
		_time = -1;

		for(int i = 0; i < Settings.Length; i++)
		{
			Settings[i].Control.SetActive(false);
		}
	}

	public void Update()
	{
		if(_time >= 0 && enabled)
		{
			_time += Time.deltaTime;

			for(int i = 0; i < Settings.Length; i++)
			{
				if(Settings[i].Delay < _time && !Settings[i].Control.activeSelf)
					Settings[i].Control.SetActive(true);
			}

			if(Settings[Settings.Length - 1].Delay < _time)
				_time = -2;
		}

		if(_time == -1)
			_time = 0;
	}

	public void OnDisable()
	{
		for(int i = 0; i < Settings.Length; i++)
		{
			Settings[i].Control.SetActive(false);
		}
	}
}

[Serializable]
public class UIControlSettings
{
	public GameObject Control;
	public float Delay;
}
