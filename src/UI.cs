/*
 * Awake publishes the instance, and Start calls Init on every screen in list order before showing
 * MainMenu. ShowScreen hides the current screen before showing the one with the requested name.
 * ShowWindow can first hide every other window, leaving the requested one shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the scene's screens and windows and finds them by their GameObject's name.
/// </summary>
public class UI : MonoBehaviour
{
	public static UI Instance;

	public List<BaseScreen> Screens;
	public List<BaseWindow> Windows;
	public BaseScreen CurrentScreen;

	public void Awake()
	{
		Instance = this;
	}

	public void Start()
	{
		for (int i = 0; i < Screens.Count; i++)
		{
			Screens[i].Init();
		}

		ShowScreen("MainMenu");
	}

	public static void ShowScreen(string name)
	{
		if (Instance.CurrentScreen != null)
		{
			Instance.CurrentScreen.Hide();
		}

		Instance.CurrentScreen = Instance.Screens.Find(screen => screen.name == name);
		Instance.CurrentScreen.Show();
	}

	public static BaseWindow ShowWindow(string name, bool hideOthers = true)
	{
		BaseWindow window = Instance.Windows.Find(item => item.name == name);

		if (hideOthers)
		{
			for (int i = 0; i < Instance.Windows.Count; i++)
			{
				// The requested window is skipped here, so it is never hidden before Show.
				if (Instance.Windows[i] != window)
				{
					Instance.Windows[i].Hide();
				}
			}
		}

		window.Show();
		return window;
	}

	public static T ShowWindow<T>(string name, bool hideOthers = true) where T : BaseWindow
	{
		return ShowWindow(name, hideOthers) as T;
	}
}
