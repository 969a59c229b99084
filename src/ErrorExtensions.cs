/*
 * Argument guard that throws a plain Exception naming the null parameter.
 */
using System;

public static class ErrorExtensions
{
	public static void ThrowIfNull<T>(this T source, string name) where T : class
	{
		if (source == null)
		{
			throw new Exception(name + " can not be null!");
		}
	}
}
