/*
 * Language screen that picks the UI language from the saved "Language" preference, or the device
 * language if none is saved, and turns on the matching toggle. Init falls back to English and the
 * default toggle when no entry in Langs matches. OnLangChange saves the chosen toggle object's
 * name and applies it to Localization.
 */
using UnityEngine;
using System;

public class LangScreen : BaseScreen
{
	public LangSettings DefaultLang;
	public LangSettings[] Langs;

	public override void Init()
	{
		base.Init();

		// Enum.Parse throws unless the saved string is a SystemLanguage name, so toggle objects
		// must be named exactly after SystemLanguage values.
		SystemLanguage lang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), PlayerPrefs.GetString("Language", Application.systemLanguage.ToString()));

		for(int i = 0; i < Langs.Length; i++)
		{
			if(lang == Langs[i].Lang)
			{
				Langs[i].Toggle.Set(true);
				break;
			}
			
			// Only reached when the last entry also failed to match; with an empty Langs array the
			// loop never runs and the parsed language is kept without a fallback.
			if(i == Langs.Length - 1)
			{
				lang = SystemLanguage.English;
				DefaultLang.Toggle.Set(true);
			}
		}

		Debug.Log("Save lang: " + lang);
		Localization.language = lang.ToString();
	}

	public void OnLangChange(GameObject lng, bool state)
	{
		if(!state)
			return;
		
		Debug.Log("Save lang: " + lng.name);
		PlayerPrefs.SetString("Language", lng.name);
		PlayerPrefs.Save();
		
		Localization.language = lng.name;
	}
}

[Serializable]
public class LangSettings
{
	public SystemLanguage Lang;
	public UIToggle Toggle;
}
