/*
 * Toast window: Show opens the "Notification" window, sets its text and plays the alpha tween
 * forward at once. HideNotification hides the window straight away when it is already fully
 * transparent, and otherwise fades it out after a 1.5 s delay.
 */
using UnityEngine;

public class Notification : BaseWindow 
{
	public UILabel Description;
	public TweenAlpha Tweener;

	public static void Show(string text)
	{
		Notification notify = UI.ShowWindow<Notification>("Notification", false);
		
		if(notify != null)
		{
			notify.Description.text = text;
			notify.Tweener.delay = 0f;
			notify.Tweener.PlayForward();
		}
	}

	public void CallShow(string message)
	{
		Show(message);
	}

	public void HideNotification()
	{
		if(Tweener.value == 0)
			Hide();
		else
		{
			Tweener.delay = 1.5f;
			Tweener.PlayReverse();
		}
	}
}
