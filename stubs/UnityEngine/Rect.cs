// Stand-in for UnityEngine.Rect (the Unity engine is not available): the members the game's scripts use, with Unity's rules.
namespace UnityEngine
{
	/// <summary>A screen rectangle: position of its corner and its size.</summary>
	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
	}
}
