/*
 * Remainder that is never negative: value -7 with divisor 3 gives 2, not -1.
 */
using System;

public static class IntExtensions {
	public static int DivMod(this int value, int divisor) {
		var remainder = value % divisor;
		return remainder < 0 ? remainder + Math.Abs(divisor) : remainder;
	}
}
