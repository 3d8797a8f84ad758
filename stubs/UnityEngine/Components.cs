// Stand-in for Unity's built-in components: Animation, AudioSource, Collider, Camera with Physics and Input.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public string clip;
		public float length = 0.5f;
		private float _end;

		public bool isPlaying { get { return Time.time < _end; } }

		public bool Play()
		{
			return Play(clip);
		}

		/// <summary>
		/// Every clip lasts the animation's length.
		/// </summary>
		public bool Play(string name)
		{
			_end = Time.time + length;
			return true;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute)
			{
				Debug.Log("Sound: " + clip.name);
			}
		}
	}

	public class Collider : Behaviour
	{
		public Vector3 size = new Vector3(100, 100, 0);
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Screen units are world units, measured from the screen's centre.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = position };
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Every enabled collider in an active object whose box, scaled into world space, holds the ray's point.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in GameObject.All)
			{
				Collider c = go.GetComponent<Collider>();
				if (c != null && c.enabled && go.activeInHierarchy)
				{
					Vector3 p = go.transform.position;
					Vector3 s = go.transform.Scale();
					if (Mathf.Abs(ray.origin.x - p.x) <= Mathf.Abs(c.size.x * s.x) / 2 && Mathf.Abs(ray.origin.y - p.y) <= Mathf.Abs(c.size.y * s.y) / 2)
					{
						hits.Add(new RaycastHit { collider = c });
					}
				}
			}
			return hits.ToArray();
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}
}
