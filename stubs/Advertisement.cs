// Stands in for the engine's ads service, UnityEngine.Advertisements.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isInitialized => true;

		/// <summary>
		/// How many ads ran.
		/// </summary>
		public static int ShowCount { get; internal set; }

		public static bool IsReady() => true;

		public static void Show()
		{
			ShowCount++;
			Console.WriteLine("Ad shown");
		}
	}
}
