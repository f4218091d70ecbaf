// Stand-in for the SpriteStudio player's animation root (not available): a renderer that draws
// nothing. An animation runs FrameNoEnd frames per loop, one frame per engine frame, counts its
// loops against TimesPlay (0 = loop for ever), then stops and calls FunctionPlayEnd.
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE = -1,
	}

	/// <summary>Object of the control prefab that instantiated this animation.</summary>
	public GameObject InstanceGameObjectControl;
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

	/// <summary>Called when the last loop ends; returning false destroys the animation object.</summary>
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;

	/// <summary>Plays requested (0 = loop for ever).</summary>
	public int TimesPlay;
	public int IndexAnimation;

	int countLoop;
	bool playing;
	bool pausing;

	public bool StatusIsPlaying { get { return playing; } }
	public bool StatusIsPausing { get { return pausing; } }
	public int FrameNoNow { get; private set; }
	/// <summary>Last frame of each animation (no animation data: the same for all).</summary>
	public int FrameNoEnd { get { return 10; } }

	/// <summary>
	/// Starts animation IndexAnimation. -1 (or 0 for the speed) keeps the current value. The range
	/// labels and speed are not used: every animation runs frame 0 to FrameNoEnd.
	/// </summary>
	public bool AnimationPlay(int IndexAnimation = -1, int TimesPlay = -1, int FrameInitial = -1, float RateTime = 0.0f,
		PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelRangeStart = "", int FrameRangeOffsetStart = 0,
		string LabelRangeEnd = "", int FrameRangeOffsetEnd = int.MaxValue)
	{
		if (IndexAnimation >= 0)
		{
			this.IndexAnimation = IndexAnimation;
		}
		if (TimesPlay >= 0)
		{
			this.TimesPlay = TimesPlay;
		}
		FrameNoNow = (FrameInitial >= 0) ? System.Math.Min(FrameInitial, FrameNoEnd) : 0;
		countLoop = 0;
		playing = true;
		pausing = false;
		return true;
	}

	/// <summary>Stops on the current frame.</summary>
	public void AnimationStop()
	{
		playing = false;
		pausing = false;
	}

	public bool AnimationPause(bool FlagSwitch)
	{
		if (!playing)
		{
			return false;
		}
		pausing = FlagSwitch;
		return true;
	}

	/// <summary>Parts are this object (0) and its descendants in hierarchy order.</summary>
	public int IDGetParts(string Name)
	{
		Transform[] parts = GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].name == Name)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>Nothing is drawn: answers whether the part exists.</summary>
	public bool HideSetForce(int IDParts, bool FlagSwitch, bool FlagSetChild = false)
	{
		return IDParts >= 0 && IDParts < GetComponentsInChildren<Transform>(true).Length;
	}

	/// <summary>Nothing is drawn: answers whether the part exists.</summary>
	public bool CellChange(int IDParts, int IndexCellMap, int IndexCell, bool FlagIgnoreAttributeCell = false)
	{
		return IDParts >= 0 && IDParts < GetComponentsInChildren<Transform>(true).Length;
	}

	void Update()
	{
		if (!playing || pausing)
		{
			return;
		}
		FrameNoNow++;
		if (FrameNoNow < FrameNoEnd)
		{
			return;
		}
		countLoop++;
		if (TimesPlay > 0 && countLoop >= TimesPlay)
		{
			playing = false;
			if (FunctionPlayEnd != null && !FunctionPlayEnd(this, InstanceGameObjectControl))
			{
				Destroy(gameObject);
			}
			return;
		}
		FrameNoNow = 0;
	}
}
