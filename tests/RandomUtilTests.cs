/*
 * Runs 2000 draws per helper and checks that GetMTRandomInt(4) covers exactly 0 to 3 and
 * GetMTRandomDX(3) covers exactly 1 to 3, and that D100 checks at 100 and 0 pass and fail on every
 * draw.
 */
using System.Collections.Generic;
using Xunit;

public class RandomUtilTests
{
	[Fact]
	public void DrawsStayInsideTheirBoundsAndReachBothEnds()
	{
		var ints = new HashSet<int>();
		var dx = new HashSet<int>();
		for (int i = 0; i < 2000; i++)
		{
			ints.Add(RandomUtil.GetMTRandomInt(4));
			dx.Add(RandomUtil.GetMTRandomDX(3));
			Assert.True(RandomUtil.CheckMTRandomD100(100));
			Assert.False(RandomUtil.CheckMTRandomD100(0));
		}
		Assert.Equal(new HashSet<int> { 0, 1, 2, 3 }, ints);
		Assert.Equal(new HashSet<int> { 1, 2, 3 }, dx);
	}
}
