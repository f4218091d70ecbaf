/*
 * Holds a level and an active flag, starting at 0 and inactive.
 */
using UnityEngine;

public class ShikakuData  {
	public int Lv = 0;
	public bool IsActive = false;
}
