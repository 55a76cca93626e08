/*
 * Chooses one of two seed strings depending on whether BMTool.GetUniqueIndex(2) returns 0, and
 * gives a fixed seed index of 3.
 */
using UnityEngine;
using PriveLio;

public static class AccessOption
{
	public static string GetLevelSeed()
	{
		int index = BMTool.GetUniqueIndex(2);
		string seed;
		if (index == 0)
			seed = "seeda";
		else
			seed = "seedb";
		return seed;
	}

	public static int GetSeedIndex()
	{
		return 3;
	}
}
