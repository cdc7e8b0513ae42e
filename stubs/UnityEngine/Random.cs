// Stand-in for UnityEngine.Random (the Unity engine is not available): the members the game's scripts use, with Unity's rules.
using System;

namespace UnityEngine
{
	/// <summary>Random numbers from one shared generator; setting seed restarts it.</summary>
	public static class Random
	{
		private static int currentSeed = Environment.TickCount;
		private static System.Random generator = new System.Random(currentSeed);

		/// <summary>The seed last given; setting it makes the following numbers repeat.</summary>
		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			const int steps = 1 << 24;
			float t = generator.Next(0, steps + 1) / (float)steps;
			return min + (max - min) * t;
		}

		/// <summary>An int in [min, max): max excluded; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}
	}
}
