using UnityEngine;

public class BattleUI : MonoBehaviour
{
	public GameObject EditorControls;
	public GameObject GenerateControls;

	/// <summary>
	/// Editor controls show only while Battle.EditorUI, the generating controls only while Battle.EditorMode.
	/// </summary>
	public void OnEnable()
	{
		EditorControls.SetActive(Battle.EditorUI);
		GenerateControls.SetActive(Battle.EditorMode);
	}
}
