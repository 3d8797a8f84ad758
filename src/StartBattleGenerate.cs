/*
 * Button that clears the chosen level and the editor selection, then opens GameScreen.
 */
using UnityEngine;

public class StartBattleGenerate : MonoBehaviour 
{	
	public void OnClick()
	{
		Battle.Level = null;
		LevelData.Selected = null;

		UI.ShowScreen("GameScreen");
	}
}
