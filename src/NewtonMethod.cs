/*
 * Finds a root of func by Newton's method from initX, given its derivative derive, stopping once
 * |func(x)| is below 0.00001 or after maxLoop steps.
 */
using System;

public class NewtonMethod
{
	public delegate float Func(float x);

    // -------------------------------------
	/// <summary>
	/// ニュートン法で func の解を求める
	/// </summary>
	public static float run(Func func, Func derive, float initX, int maxLoop)
	{
		float prevX = initX;
		for (int i = 0; i < maxLoop; i++)
		{
			float fy = func(prevX);
			if (-0.00001f < fy && fy < 0.00001f)
			{
				break;
			}
			float dfy = derive(prevX);
			//x = x - y / y'
			prevX = prevX - fy / dfy;
		}
		return prevX;
	}
}
