// Stand-in for the SpriteStudio player's animation data asset (not available): plain data, the
// animations with their parts and the parts' user data.
using UnityEngine;
using Library_SpriteStudio.Serialize;

public class Script_SpriteStudio_DataAnimation : ScriptableObject
{
	public AnimationData[] ListDataAnimation = new AnimationData[0];

	public int CountGetAnimation()
	{
		return ListDataAnimation.Length;
	}

	public AnimationData DataGetAnimation(int Index)
	{
		return ListDataAnimation[Index];
	}
}
