/*
 * Extension helpers for sequences, 2D arrays, lists and queues: null-checked iteration, index
 * search by predicate, row-major flattening and row or column slicing, in-place array copying,
 * predicate lookups on List<T>, and bounded dequeuing. Each method stands alone; ForEach relies on
 * ThrowIfNull from ErrorExtensions for its argument checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public static class CollectionsExtensions
{
	public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) where T : class
	{
		source.ThrowIfNull(nameof(source));
		action.ThrowIfNull(nameof(action));

		foreach (var element in source)
		{
			action(element);
		}
	}

	public static int FirstIndexWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
	{
		// Walks positions through Count() and ElementAt(i) and returns the first match; when
		// nothing matches it throws NullReferenceException, so callers cannot test for -1.
		for (var i = 0; i < source.Count(); i++)
		{
			if (predicate(source.ElementAt(i)))
			{
				return i;
			}
		}

		throw new NullReferenceException("No matching element found!");
	}

	public static int LastIndexWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
	{
		// -1 marks "not found"; every element is tested and the last matching index is kept, e.g.
		// matches at 1 and 4 give 4.
		var lastIndex = -1;

		for (var i = 0; i < source.Count(); i++)
		{
			if (predicate(source.ElementAt(i)))
			{
				lastIndex = i;
			}
		}

		if (lastIndex == -1)
		{
			throw new NullReferenceException("No matching element found!");
		}

		return lastIndex;
	}

	public static T[] Flatten<T>(this T[,] array)
	{
		if (array == null)
		{
			throw new Exception("Array is null!");
		}
		
		// Dimension 0 is named cols and dimension 1 rows; output is row-major over the first
		// index, so in a 2x3 array element [1,2] lands at 1*3+2 = 5.
		var cols = array.GetLength(0);
		var rows = array.GetLength(1);

		var arrayFlat = new T[cols * rows];
		for (var x = 0; x < cols; x++)
		{
			for (var y = 0; y < rows; y++)
			{
				arrayFlat[(x * rows) + y] = array[x, y];
			}
		}
		return arrayFlat;
	}

	public static T[] GetColumn<T>(this T[,] array2D, int columnIndex)
	{
		// Walks dimension 0 with the second index fixed, so the result has GetLength(0) items;
		// GetRow mirrors this over dimension 1.
		return Enumerable.Range(0, array2D.GetLength(0)).Select(x => array2D[x, columnIndex]).ToArray();
	}

	public static T[] GetRow<T>(this T[,] array2D, int rowIndex)
	{
		return Enumerable.Range(0, array2D.GetLength(1)).Select(x => array2D[rowIndex, x]).ToArray();
	}
	
	public static void InsertRange<T>(this T[] array, T[] arrayToInsert, int startingFrom = 0)
	{
		// Overwrites rather than shifts: with length 5, inserting 2 items at 3 fills indices 3 and
		// 4, while starting at 4 would need index 5 and throws.
		if (startingFrom + arrayToInsert.Length > array.Length)
		{
			throw new Exception("Array to big.");
		}

		for (var i = startingFrom; i < startingFrom+arrayToInsert.Length; i++)
		{
			array[i] = arrayToInsert[i - startingFrom];
		}
	}

	public static bool SafeRemove<T>(this List<T> list, T item)
	{
		// Returns whether the item was present; Contains and Remove both use default equality, so
		// only the first equal item is removed.
		var ret = list.Contains(item);

		if (ret)
		{
			list.Remove(item);
		}

		return ret;
	}

	public static bool Contains<T>(this List<T> list, Func<T, bool> predicate)
	{
		for (var i = 0; i < list.Count; i++)
		{
			if (predicate(list[i]))
			{
				return true;
			}
		}

		return false;
	}

	public static bool TryFind<T>(this List<T> list, Func<T, bool> predicate, out T result)
	{
		for (var i = 0; i < list.Count; i++)
		{
			if (predicate(list[i]))
			{
				result = list[i];
				return true;
			}
		}

		result = default;
		return false;
	}

	public static IEnumerable<T> DequeueChunk<T>(this Queue<T> queue, int chunkSize)
	{
		// Iterator, so nothing is dequeued until enumerated; it stops at chunkSize items or an
		// empty queue, whichever comes first, and a partly enumerated result leaves the rest
		// queued.
		for (var i = 0; i < chunkSize && queue.Count > 0; i++)
		{
			yield return queue.Dequeue();
		}
	}
}
