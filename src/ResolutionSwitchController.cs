/*
 * Loads a named texture from Resources; null when none exists.
 */
using UnityEngine;

public class ResolutionSwitchController
{
	public static Texture LoadTexture(string name)
	{
		return Resources.Load(name, typeof(Texture)) as Texture;
	}
}
