/*
 * Plays the named state of this object's Animation forward each time the object is enabled.
 */
using UnityEngine;

public class PlayEnableAnimation : MonoBehaviour {
	public string state;

	void OnEnable () 
	{
		ActiveAnimation.Play(GetComponent<Animation>(), state, AnimationOrTween.Direction.Forward);
	}
}
