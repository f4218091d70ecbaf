/*
 * Keeps one flag per product kind, all false until set.
 */
using UnityEngine;

public class ZukanBlockFlagData {

	public bool[] BlockFlag = new bool[ DefineValues.Status.ProductKindNum ];
}
