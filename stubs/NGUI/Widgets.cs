// Stand-in for NGUI's widgets: they hold their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1);
	public float fillAmount = 1;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public float fillAmount = 1;
}

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 GetWindowSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;

	public void Play()
	{
		ASound.Current.EffectSource.PlayOneShot(audioClip);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// onChange runs only once the toggle has started, as values set before that are its starting state.
/// A click flips the value; in a group (group above 0) it only turns on, and turns off the others of the group beside it.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private bool _value;

	public bool value
	{
		get { return _value; }
		set
		{
			if (_value == value)
			{
				return;
			}
			_value = value;
			if (value && group > 0)
			{
				for (int i = 0; i < transform.parent.childCount; i++)
				{
					UIToggle other = transform.parent.GetChild(i).GetComponent<UIToggle>();
					if (other != null && other != this && other.group == group)
					{
						other.value = false;
					}
				}
			}
			if (Started)
			{
				EventDelegate.Execute(onChange);
			}
		}
	}

	public void Set(bool state)
	{
		value = state;
	}

	public void OnClick()
	{
		value = group > 0 || !value;
	}
}

/// <summary>
/// Lays the active children out in rows of maxPerLine, ordered by name.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 5;
	public float cellWidth = 200;
	public float cellHeight = 200;

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).gameObject.activeSelf)
			{
				list.Add(transform.GetChild(i));
			}
		}
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++)
		{
			list[i].localPosition = new Vector3(i % maxPerLine * cellWidth, -(i / maxPerLine) * cellHeight);
		}
	}
}
