/*
 * Scalar helpers: wrapping, clamping and range checks with separate integer and float rules, plus
 * mapping, a triangle wave, thin Mathf wrappers and a byte lerp. Integer versions treat max as
 * exclusive, float versions as inclusive.
 */
using UnityEngine;

public static class MathfExtensions
{
	public static int Wrap(this int value, int min, int max)
	{
		// Wraps one step only, over [min, max): Wrap(5, 0, 5) is 0, Wrap(-1, 0, 5) is 4, and
		// Wrap(12, 0, 5) is also 0 rather than 2.
		if(value >= min)
		{
			if(value < max)
				return value;
			else
				return min;
		}
		else
			return max-1;
	}

	public static float Wrap(this float value, float min, float max)
	{
		// Inclusive range: above max jumps to min, below min to max.
		if(value >= min)
		{
			if(value <= max)
				return value;
			else
				return min;
		}
		else
			return max;
	}

	public static int Clamp(this int value, int min, int max)
	{
		if(value >= min)
		{
			// Exclusive max: Clamp(7, 0, 5) yields 4.
			if(value < max)
				return value;
			else
				return max - 1;
		}
		else
			return min;
	}

	public static float Clamp(this float value, float min, float max)
	{
		if(value >= min)
		{
			if(value <= max)
				return value;
			else
				return max;
		}
		else
			return min;
	}

	public static float MoveTowards(this float value, float target, float maxDelta)
	{
		return Mathf.MoveTowards(value, target, maxDelta);
	}

	public static float Lerp(this float value, float target, float t)
	{
		return Mathf.Lerp(value, target, t);
	}

	public static bool InRange(this float value, float min, float max)
	{
		return value >= min && value <= max;
	}

	public static bool InRange(this int value, int min, int max)
	{
		return value >= min && value < max;
	}

	public static int ClampDown(this int value, int min)
	{
		return value >= min ? value : min;
	}

	public static float ClampDown(this float value, float min)// extension method of type float
	{
		return value >= min ? value : min;
	}

	public static int ClampUp(this int value, int max)
	{
		return value >= max ? max-1 : value;
	}

	public static float ClampUp(this float value, float max)// extension method of type float
	{
		return value >= max ? max : value;
	}

	public static float Map(this float value, float minA, float maxA, float minB, float maxB)
	{
		// Clamps into the source range before scaling, so Map(5, 0, 10, 100, 200) is 150 and 15
		// gives 200.
		value = value.Clamp(minA, maxA);
		return (((value - minA) / (maxA - minA)) * (maxB - minB)) + (minB);
	}

	public static float Triangle(float minLevel, float maxLevel, float period, float phase, float t)
	{
		// p is the position within one period, 0 to 1; the first half rises from minLevel to
		// maxLevel and the second falls back, e.g. min 0, max 1, period 4 gives 0.5 at t = 1 and t
		// = 3.
		float p = Mathf.Repeat(t - phase, period) / period;
		if(p < 0.5f)
			return Mathf.Lerp(minLevel, maxLevel, p * 2.0f);
		else
			return Mathf.Lerp(maxLevel, minLevel, (p - 0.5f) * 2.0f);
	}

	public static float Abs(this float value)
	{
		return Mathf.Abs(value);
	}

	public static float Sign(this float value)
	{
		return Mathf.Sign(value);
	}

	public static int Sign(this int value)
	{
		// Mathf.Sign returns 1 for zero, so Sign(0) is 1.
		return (int)Mathf.Sign(value);
	}

	public static byte Lerp(byte a, byte b, float t)
	{
		t = Mathf.Clamp01(t);
		
		// Each weighted part is truncated on its own: a = 200, b = 100, t = 0.5 gives 100 + 50 =
		// 150; with t clamped the sum stays within 255.
		var ia = (int)(a * (1f - t));
		var ib = (int)(b * t);
		return (byte)(ia + ib);
	}
}
