/*
 * Column sort toggle of which one instance is current at a time; clicking another one resets the
 * previous one to 0. Clicks go from 0 to 1 and then alternate between 1 and -1, showing the up or
 * down sprite, and each click asks EditorScreen to sort again.
 */
using UnityEngine;

public class SortToggleCtrl : MonoBehaviour {
	public static SortToggleCtrl CurrentSort;

	public GameObject UpSprite;
	public GameObject DownSprite;

	private int _value;
	public int Value
	{
		get { return _value; }
		set
		{
			_value = value;
			UpSprite.SetActive(value > 0);
			DownSprite.SetActive(value < 0);
		}
	}
	
	public void Start()
	{
		Value = 0;
	}

	public void OnClick()
	{
		if(CurrentSort != null && CurrentSort != this)
			CurrentSort.Value = 0;

		CurrentSort = this;

		if(Value == 0)
			Value = 1;
		else if(Value == 1)
			Value = -1;
		else if(Value == -1)
			Value = 1;

		EditorScreen.Instance.Sort();
	}
}
