using System;

/// <summary>
/// Mersenne Twister 乱数 (MT19937, 32 bit).
/// </summary>
public class MersenneTwister
{
	private const int N = 624;
	private const int M = 397;
	private const uint MatrixA = 0x9908b0dfu;
	private const uint UpperMask = 0x80000000u;
	private const uint LowerMask = 0x7fffffffu;

	private readonly uint[] mt = new uint[N];
	private int mti;

	/// <summary>
	/// Seeded from the clock, so each run draws a different sequence.
	/// </summary>
	public MersenneTwister()
	{
		mt[0] = (uint)Environment.TickCount ^ (uint)DateTime.UtcNow.Ticks;
		for (mti = 1; mti < N; mti++)
		{
			mt[mti] = 1812433253u * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + (uint)mti;
		}
	}

	/// <summary>
	/// [0, 0xffffffff] の一様乱数。
	/// </summary>
	private uint genrandInt32()
	{
		uint y;
		if (mti >= N)
		{
			int kk;
			for (kk = 0; kk < N - M; kk++)
			{
				y = (mt[kk] & UpperMask) | (mt[kk + 1] & LowerMask);
				mt[kk] = mt[kk + M] ^ (y >> 1) ^ (((y & 1u) != 0) ? MatrixA : 0u);
			}
			for (; kk < N - 1; kk++)
			{
				y = (mt[kk] & UpperMask) | (mt[kk + 1] & LowerMask);
				mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ (((y & 1u) != 0) ? MatrixA : 0u);
			}
			y = (mt[N - 1] & UpperMask) | (mt[0] & LowerMask);
			mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ (((y & 1u) != 0) ? MatrixA : 0u);
			mti = 0;
		}

		y = mt[mti++];
		y ^= (y >> 11);
		y ^= (y << 7) & 0x9d2c5680u;
		y ^= (y << 15) & 0xefc60000u;
		y ^= (y >> 18);
		return y;
	}

	/// <summary>
	/// [0, 1) の乱数 (53 bit)。
	/// </summary>
	public double NextDouble()
	{
		uint a = genrandInt32() >> 5;
		uint b = genrandInt32() >> 6;
		return (a * 67108864.0 + b) * (1.0 / 9007199254740992.0);
	}

	/// <summary>
	/// [min, max] の整数。max も含む: RandomUtil draws Next(0, n - 1) for n values and
	/// Next(1, 100) for a percentage.
	/// </summary>
	public int Next(int min, int max)
	{
		long range = (long)max - min + 1;
		return (int)(min + (long)(NextDouble() * range));
	}
}
