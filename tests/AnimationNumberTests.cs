/*
 * Tests AnimationNumber by setting PrevFrameTime back in time, so each Frame call sees a chosen
 * elapsed time; the expected values follow from the start value, the end value and the span of 4.
 */
using System;
using Xunit;

public class AnimationNumberTests : EngineTest
{
	[Fact]
	public void FrameFollowsTheElapsedTimeAndEndsAtEnd()
	{
		var n = new AnimationNumber(0f, 1f, 4f);
		n.PrevFrameTime = DateTime.UtcNow.AddSeconds(-1);
		n.Frame();
		// One second of four gives 0 + (1 - 0) * 1/4 = 0.25. The range allows for the real time
		// the call itself takes.
		Assert.InRange(n.Current, 0.24f, 0.27f);
		n.PrevFrameTime = DateTime.UtcNow.AddSeconds(-1);
		n.Frame();
		Assert.InRange(n.Current, 0.49f, 0.52f);
		bool finished = false;
		n.AddOnFinish(() => finished = true);
		n.PrevFrameTime = DateTime.UtcNow.AddSeconds(-3);
		n.Frame();
		Assert.Equal(1f, n.Current);
		// Reaching the end value does not fire the finish callback yet; the next Frame call fires
		// it.
		Assert.False(finished);
		n.Frame();
		Assert.True(finished);
	}

	[Fact]
	public void EaseInAndOutCoverTheirShareAtHalfTime()
	{
		var i = new AnimationNumber(0f, 8f, 4f) { PrevFrameTime = DateTime.UtcNow.AddSeconds(-2) };
		i.FrameEaseIn();
		// At half time the ease-in has covered about an eighth of 0..8, so about 1; the ease-out
		// is about an eighth short of 0.
		Assert.InRange(i.Current, 0.99f, 1.05f);
		var o = new AnimationNumber(8f, 0f, 4f) { PrevFrameTime = DateTime.UtcNow.AddSeconds(-2) };
		o.FrameEaseOut();
		Assert.InRange(o.Current, 0.95f, 1.01f);
	}

	[Fact]
	public void FrameFNStepsByCallsAndEndsOnTheLast()
	{
		var n = new AnimationNumber(0f, 1f, 4f);
		n.FrameFN(); n.FrameFN(); n.FrameFN();
		// With FrameFN the 4 counts calls, not seconds: three calls give 3/4.
		Assert.Equal(0.75f, n.Current, 3);
		n.FrameFN();
		Assert.Equal(1f, n.Current);
	}
}
