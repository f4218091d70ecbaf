/*
 * Declares a class with no members, so it holds no state and adds no behavior.
 */
using UnityEngine;


public class AdMobUtility
{
}
