/*
 * Numeric helpers for modulo and Euler angles.
 */
using UnityEngine;

public static class Extensions
{

    public static int Mod(this int a, int n)
    {
        if (n == 0)
            throw new System.ArgumentOutOfRangeException("n", "(a mod 0) is undefined.");
        int result = a % n;
        // C# % keeps the dividend's sign, so the result is shifted to match n: (-1).Mod(5) gives
        // -1 + 5 = 4.
        if ((n > 0 && result < 0) || (n < 0 && result > 0))
            return result + n;
        return result;
    }

	public static float GetNegativeEulerAngles(float eulerAngle)
	{
		// Maps 0..360 Euler angles to -180..180; 270 becomes -90.
		eulerAngle = (eulerAngle > 180) ? eulerAngle - 360 : eulerAngle;
		return eulerAngle;
	}

}
