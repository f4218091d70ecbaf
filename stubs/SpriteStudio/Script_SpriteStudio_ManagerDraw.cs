// Stand-in for the SpriteStudio player's draw manager (not available): nothing is drawn, so it
// only exists to be referenced by the animation roots.
using UnityEngine;

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}
