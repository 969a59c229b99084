using System.Collections.Generic;
using UnityEngine;

public class Set<T> : HashSet<T>
{
	public void Push(T element)
	{
		Add(element);
	}

	/// <summary>
	/// Removes whichever element enumerates first, with no order guarantee; an empty set logs an
	/// error and returns default.
	/// </summary>
	public T Pop()
	{
		if (Count == 0)
		{
			Debug.LogError("Set was empty. Returned default.");
			return default;
		}

		using (var enumerator = GetEnumerator())
		{
			enumerator.MoveNext();
			var element = enumerator.Current;
			Remove(element);
			return element;
		}
	}
}
