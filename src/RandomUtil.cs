/*
 * Wraps one shared MersenneTwister to give doubles, percentage checks and bounded integers.
 */
using UnityEngine;

public static class RandomUtil
{
	private static MersenneTwister twister = new MersenneTwister();

	public static double GetMTRandom() { return twister.NextDouble(); }
	//指定確率内から一致したかどうか
	public static bool CheckMTRandomD100(int val) { return twister.Next(1, 100) <= val; }
	//指定最大値内での乱数値
	public static int GetMTRandomInt(int exclusiveMax) {
		// An exclusiveMax of 1 or less returns -1 instead of drawing a number.
		if (exclusiveMax <= 1)
		{
			return -1;
		}

		return twister.Next(0, exclusiveMax - 1);
	}
	//1からの指定最大値内での乱数値 Mersenne Twister
	public static int GetMTRandomDX(int max) { return twister.Next(1, max); }
}
