using System;

namespace BRIVONOR
{
	/// <summary>
	/// Shared random numbers. NextRange(min, max) includes both ends.
	/// </summary>
	public class Random
	{
		private static Random instance = new Random();
		public static Random Instance { get { return instance; } }

		private System.Random m_Random = new System.Random();

		public int NextRange(int min, int max)
		{
			if (max < min) return min;
			return m_Random.Next(min, max + 1);
		}
	}
}
