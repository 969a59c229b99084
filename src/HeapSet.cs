using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Max-heap held in the list. SortUp moves larger elements toward index 0, so Pop yields the
/// largest. Push skips elements already present, which takes a linear search.
/// </summary>
public class HeapSet<T> : List<T> where T : System.IComparable
{
	public void Push(T element)
	{
		// If heapset contains element don't add
		if (Contains(element))
		{
			return;
		}

		Add(element);
		SortUp();
	}

	/// <summary>
	/// An empty heap logs an error and returns default.
	/// </summary>
	public T Pop()
	{
		if (Count == 0)
		{
			Debug.LogError("No element to pop!");
			return default;
		}
		
		var ret = this[0];
		SortDown();
		return ret;
	}

	private void SortDown()
	{
		var i = 0;
		var swapIndex1 = 2 * i + 1;
		var swapIndex2 = 2 * i + 2;
		var swapIndex = 0;

		// If only one element return first
		if (swapIndex1 == Count)
		{
			RemoveAt(0);
			return;
		}

		while (swapIndex1 < Count)
		{
			// Check if swapIndex2 out of range, if so use swapIndex1
			swapIndex = swapIndex2 >= Count ? swapIndex1 : this[swapIndex1].CompareTo(this[swapIndex2]) > 0 ? swapIndex1 : swapIndex2;
			this[i] = this[swapIndex];
			i = swapIndex;
			swapIndex1 = 2 * i + 1;
			swapIndex2 = 2 * i + 2;
		}

		this[i] = this[Count-1];

		RemoveAt(Count-1);
		// The last element fills the hole left at a leaf, so it may still have to rise.
		if (i < Count) SortUp(i);
	}

	private void SortUp(int from = -1)
	{
		// Have to have at least two elements to sort up
		if (Count <= 1)
		{
			return;
		}

		var i = from < 0 ? Count - 1 : from;
		// Parent index: children 5 and 6 both have parent 2.
		var previousIndex = Mathf.FloorToInt((i - 1) / 2f);

		while (i != 0 && this[previousIndex].CompareTo(this[i]) < 0)
		{
			Swap(i, previousIndex);
			i = previousIndex;
			previousIndex = Mathf.FloorToInt((i - 1) / 2f);
		}
	}

	private void Swap(int indexA, int indexB)
	{
		var tempHolder = this[indexA];
		this[indexA] = this[indexB];
		this[indexB] = tempHolder;
	}
}
