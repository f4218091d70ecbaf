// Stand-in for the SpriteStudio player's library (not available): the play-end callback type.
using UnityEngine;

namespace Library_SpriteStudio
{
	/// <summary>Return true to keep the animation object, false to destroy it.</summary>
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);
}
