using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of Prefab copies kept as children of this object.
/// </summary>
public class GameObjectPull : MonoBehaviour
{
	public GameObject Prefab;
	public List<GameObject> Items = new List<GameObject>();

	/// <summary>
	/// An inactive item, or a new one when every item is in use.
	/// </summary>
	public GameObject Get()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (!Items[i].activeSelf)
			{
				return Items[i];
			}
		}

		GameObject item = NGUITools.AddChild(gameObject, Prefab);
		Items.Add(item);
		return item;
	}

	public void HideAll()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			Items[i].SetActive(false);
		}
	}
}
