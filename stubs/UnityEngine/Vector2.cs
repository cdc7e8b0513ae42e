// Stand-in for UnityEngine.Vector2 (the Unity engine is not available): the members the game's scripts use, with Unity's rules.
namespace UnityEngine
{
	/// <summary>A point or offset in 2D.</summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		/// <summary>Sets both components in place.</summary>
		public void Set(float newX, float newY)
		{
			x = newX;
			y = newY;
		}
	}
}
