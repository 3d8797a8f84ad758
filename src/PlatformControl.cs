/*
 * Each time it is enabled, keeps its object active only on the chosen platform, or only on other
 * platforms when Inverse is set.
 */
using UnityEngine;

public class PlatformControl : MonoBehaviour {
	public RuntimePlatform Platform;
	public bool Inverse;

	public void OnEnable()
	{
		if(Inverse)
			gameObject.SetActive(Application.platform != Platform);
		else
			gameObject.SetActive(Application.platform == Platform);
	}
}
