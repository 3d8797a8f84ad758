// Stand-in for NGUI's tweens, event delegates, ActiveAnimation and NGUITools: tweens interpolate over their duration.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;
	private readonly Callback _callback;

	public EventDelegate(Callback call)
	{
		_callback = call;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray())
		{
			if (del.oneShot)
			{
				list.Remove(del);
			}
			del._callback();
		}
	}
}

/// <summary>
/// Runs from 0 to 1 (forward) or back to 0 (reverse) over duration seconds after delay, then disables
/// itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float _factor;
	private float _direction = 1;
	private float _start;

	public static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.duration = duration;
		comp._factor = 0;
		comp.PlayForward();
		return comp;
	}

	public void PlayForward()
	{
		Play(1);
	}

	public void PlayReverse()
	{
		Play(-1);
	}

	private void Play(float direction)
	{
		_direction = direction;
		_start = Time.time + delay;
		enabled = true;
	}

	public void Update()
	{
		if (Time.time < _start)
		{
			return;
		}
		_factor = Mathf.Clamp01(_factor + _direction * Time.deltaTime / duration);
		Sample(_factor);
		if (_factor == (_direction > 0 ? 1 : 0))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localEulerAngles = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1, 1, 1);
	public Vector3 to = new Vector3(1, 1, 1);

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from;
	public float to = 1;
	public float value;

	protected override void Sample(float factor)
	{
		// The value is only stored here, whereas NGUI's TweenAlpha sets it as the alpha of the
		// widget or panel on its object.
		value = from + (to - from) * factor;
	}
}

/// <summary>
/// Plays a clip on an Animation; enables the object first when asked, and disables it after the clip when
/// the disable condition matches the direction played.
/// </summary>
public class ActiveAnimation : MonoBehaviour
{
	private Animation _anim;
	private Direction _direction;
	private DisableCondition _disable;

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		return Play(anim, clipName, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (!anim.gameObject.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay)
			{
				return null;
			}
			anim.gameObject.SetActive(true);
		}
		ActiveAnimation active = anim.GetComponent<ActiveAnimation>() ?? anim.gameObject.AddComponent<ActiveAnimation>();
		active._anim = anim;
		active._direction = playDirection;
		active._disable = disableCondition;
		active.enabled = true;
		anim.enabled = true;
		// The clip plays the same way for every direction here, whereas NGUI's ActiveAnimation
		// runs it backwards for Direction.Reverse.
		anim.Play(clipName);
		return active;
	}

	public void Update()
	{
		if (_anim.isPlaying)
		{
			return;
		}
		enabled = false;
		if (_disable != DisableCondition.DoNotDisable && (int)_disable == (int)_direction)
		{
			gameObject.SetActive(false);
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
		// The prefab's rotation is kept here, whereas NGUITools.AddChild also resets the child's
		// rotation and gives it the parent's layer.
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(1, 1, 1);
		return go;
	}
}
