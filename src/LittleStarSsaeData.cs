/*
 * Holds a SpriteStudio root reference and two integer fields, with no logic.
 */
using Library_SpriteStudio;

public class LittleStarSsaeData
{
	public Script_SpriteStudio_Root Ssae;

	public int BX;

	public int BY;
}
