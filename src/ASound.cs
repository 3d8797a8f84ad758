/*
 * Plays sound effects by clip name through one effect source, reached through Current, which Awake
 * sets.
 */
using UnityEngine;

public class ASound : MonoBehaviour
{
	public static ASound Current;

	public AudioSource MusicSource;
	public AudioSource EffectSource;
	public AudioClip[] Clips;

	public void Awake()
	{
		Current = this;
	}

	public static void PlayEffect(string name)
	{
		for (int i = 0; i < Current.Clips.Length; i++)
		{
			// Every matching clip plays, so an unknown name plays nothing.
			if (Current.Clips[i].name == name)
			{
				Current.EffectSource.PlayOneShot(Current.Clips[i]);
			}
		}
	}
}
