/// <summary>
/// AppSerializable.cs and TutorialManager.cs import this namespace (`using UnitySerial;`) but use
/// nothing from it; the declaration lets the imports resolve.
/// </summary>
namespace UnitySerial
{
}
