/*
 * Screens show and hide by setting their GameObject active; Init does nothing here.
 */
using UnityEngine;

public class BaseScreen : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
