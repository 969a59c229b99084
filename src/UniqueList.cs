using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Add hides List.Add, so calls through List&lt;T&gt;, AddRange or Insert skip the duplicate check.
/// </summary>
public class UniqueList<T> : List<T>
{
    /// <summary>
    /// Tries to add new item to list. Does not if it contains it.
    /// </summary>
    public new bool Add(T item)
    {
        bool contains = Contains(item);
        if (!contains)
        {
            base.Add(item);
        }
        return !contains;
    }
}
