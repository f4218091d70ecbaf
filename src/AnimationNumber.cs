/*
 * Moves a float, Current, from Begin to End and runs registered callbacks once it finishes. Frame,
 * FrameEaseIn and FrameEaseOut are time-based and use linear, cubic ease-in and cubic ease-out
 * curves. On each call they add the wall-clock time since PrevFrameTime to TotalPastSeconds and
 * treat Frames as a duration in seconds. FrameFN instead advances by a fixed diff per call. When a
 * method reaches End it clamps Current there and clears isActive, and the next call to any of them
 * runs and clears the onFinishes callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnimationNumber
{
	/// <summary>
	/// Read when CreateFadingInCount or CreateFadingOutCount runs, so changing it affects only
	/// counters created afterwards.
	/// </summary>
	public static int FadingFrame = 4;
	public float Begin;
	public float End;
	public float Frames;
	private float CurrentFrame;
	public DateTime StartTime;
	public DateTime PrevFrameTime;
	public double TotalPastSeconds;
	private float prevValue;
	private bool prevPauseFlag;
	private ArrayList onFinishes;

	private float diff; // 外部から Set してはならない.

	public float Current;
	private bool isActive;

	public AnimationNumber(float begin, float end, float frames)
	{
		this.onFinishes = new ArrayList();
		this.Begin = begin;
		this.End = end;
		this.Frames = frames;
		// With frames == 0, diff stays 0, and FrameEaseIn and FrameEaseOut then take their non-negative
		// clamp branch.
		if (frames != 0f)
		{
			this.diff = (end - begin) / frames;
		}
		this.Current = this.Begin;
		this.isActive = true;
		this.prevValue = this.Current;
	}

	/// <summary>
	/// Returns the per-call step of FrameFN, (End - Begin) / Frames, computed in the constructor.
	/// </summary>
	public float Diff
	{
		get
		{
			return this.diff;
		}
		set
		{

		}
	}

	public static AnimationNumber CreateFadingInCount()	//Frames:FadingFrame
	{
		return new AnimationNumber(0f, 1f, AnimationNumber.FadingFrame);
	}

	public static AnimationNumber CreateFadingOutCount()	//Frames:FadingFrame
	{
		return new AnimationNumber(1f, 0f, AnimationNumber.FadingFrame);
	}

	/// <summary>
	/// Example: localPosition.x 5 and move 10 give a count from 5 to 15.
	/// </summary>
	public static AnimationNumber CreateMovingCountX(GameObject gm, float move, int frame)
	{
		return new AnimationNumber(gm.transform.localPosition.x, gm.transform.localPosition.x + move, frame);
	}

	public static AnimationNumber CreateMovingCountY(GameObject gm, float move, int frame)
	{
		return new AnimationNumber(gm.transform.localPosition.y, gm.transform.localPosition.y + move, frame);
	}

	public static AnimationNumber CreateMovingCountX(TextMesh tm, float move, int frame)
	{
		return new AnimationNumber(tm.transform.localPosition.x, tm.transform.localPosition.x + move, frame);
	}

	public static AnimationNumber CreateMovingCountY(TextMesh tm, float move, int frame)
	{
		return new AnimationNumber(tm.transform.localPosition.y, tm.transform.localPosition.y + move, frame);
	}

	/// <summary>
	/// Callbacks wait until a Frame method is called after the animation has ended.
	/// </summary>
	public void AddOnFinish(Action a)
	{
		this.onFinishes.Add(a);
	}

	private void onFinishCount()
	{
		// Runs the callbacks in the order they were added, then empties the list so each added
		// callback runs once.
		foreach (Action action in this.onFinishes)
		{
			action();
		}
		this.onFinishes.Clear();
	}

	public void Frame()
	{
		if (!this.isActive)
		{
			this.onFinishCount();
			return;
		}
		this.TotalPastSeconds += (DateTime.UtcNow - this.PrevFrameTime).TotalSeconds;
		this.PrevFrameTime = DateTime.UtcNow;

		this.prevPauseFlag = SystemScene.GetIsPause(SystemScene.PauseFlgId.Game);	// ポーズ中


		// Frames is used as seconds here. Example: range 0 to 1, Frames 4, total elapsed 1 s gives
		// 0.25.
		float offset = (this.End - this.Begin) * (float)(this.TotalPastSeconds / this.Frames);
		this.Current = this.Begin + offset;

		// The sign of the offset from Begin picks which side of End the value is clamped on.
		if (offset < 0)
		{
			if (this.Current <= this.End)
			{
				this.Current = this.End;
				this.isActive = false;
			}
		}
		else
		{
			if (this.Current >= this.End)
			{
				this.Current = this.End;
				this.isActive = false;
			}
		}
	}

	/// <summary>
	/// Example: 0 to 1 with Frames 4 gives diff 0.25. Calls one to three give 0.25, 0.5 and 0.75.
	/// The fourth sets End because CurrentFrame + 1 = 5 exceeds 4, and the fifth runs the
	/// callbacks.
	/// </summary>
	public void FrameFN()
	{
		if (!this.isActive)
		{
			this.onFinishCount();
			return;
		}
		this.Current += this.diff;
		this.CurrentFrame++;
		if (this.CurrentFrame + 1f > this.Frames)
		{
			this.Current = this.End;
			this.isActive = false;
		}
	}

	public void FrameEaseIn()
	{
		if (!this.isActive)
		{
			this.onFinishCount();
			return;
		}
		this.TotalPastSeconds += (DateTime.UtcNow - this.PrevFrameTime).TotalSeconds;
		this.PrevFrameTime = DateTime.UtcNow;

		this.prevPauseFlag = SystemScene.GetIsPause(SystemScene.PauseFlgId.Game);	// ポーズ中

		// Example: range 0 to 1, Frames 2 and 1 s elapsed give x = 0.5 and Current 0.125.
		float x = (float)this.TotalPastSeconds;

		x /= this.Frames;
		this.Current =  (this.End - this.Begin)* x * x * x + this.Begin;

		// Here the clamp side comes from the sign of diff, not from the sign of the offset as in
		// Frame.
		if (this.diff < 0)
		{
			if (this.Current <= this.End)
			{
				this.Current = this.End;
				this.isActive = false;
			}
		}
		else
		{
			if (this.Current >= this.End)
			{
				this.Current = this.End;
				this.isActive = false;
			}
		}
	}

	public void FrameEaseOut()
	{
		if (!this.isActive)
		{
			this.onFinishCount();
			return;
		}
		this.TotalPastSeconds += (DateTime.UtcNow - this.PrevFrameTime).TotalSeconds;
		this.PrevFrameTime = DateTime.UtcNow;

		this.prevPauseFlag = SystemScene.GetIsPause(SystemScene.PauseFlgId.Game);	// ポーズ中

		float x = (float)this.TotalPastSeconds;
		x  /= this.Frames;
		// Shifting x by one gives the ease-out curve (x - 1)^3 + 1. With x = 0.5 the factor is
		// 0.875, so a 0 to 1 range is at 0.875 halfway through.
		x--;
		float value = (this.End - this.Begin) * (x * x * x + 1f) + this.Begin;
		if (Math.Abs(prevValue - End) < Math.Abs(value - End))		//xはだんだん小さくなるはずなので、値が大きくなる場合はなにかのミスと考えられる
		{
			this.Current = this.End;
			this.onFinishCount();
			return;
		}

		this.Current = value;
		this.prevValue = this.Current;


		if (this.diff < 0)
		{
			if (this.Current <= this.End)
			{
				this.Current = this.End;
				this.isActive = false;
			}
		}
		else
		{
			if (this.Current >= this.End)
			{
				this.Current = this.End;
				this.isActive = false;
			}
		}
	}
}
