// Stand-ins for UnityEngine's animation, physics, camera and audio components (the Unity engine
// is not here): they keep the state the game sets, with no renderer, physics or sound behind it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		private readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void SetInteger(string name, int value)
		{
			integers[name] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			return integers.TryGetValue(name, out value) ? value : 0;
		}
	}

	/// <summary>
	/// Forces add up to a velocity; nothing moves the body.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1.0f;
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if(mode == ForceMode.Impulse)
				velocity += force / mass;
			else if(mode == ForceMode.VelocityChange)
				velocity += force;
			else if(mode == ForceMode.Acceleration)
				velocity += force * Time.deltaTime;
			else
				velocity += force * Time.deltaTime / mass;
		}

		/// <summary>
		/// Pushes the body away from the point, less with distance, nothing beyond the radius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 direction = transform.position - explosionPosition;
			float distance = direction.magnitude;

			if(distance > explosionRadius)
				return;

			AddForce(direction.normalized * explosionForce * (1.0f - distance / explosionRadius));
		}
	}

	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The first live camera tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach(Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if(camera.gameObject.tag == "MainCamera" && camera.enabled)
						return camera;
				}

				return null;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
