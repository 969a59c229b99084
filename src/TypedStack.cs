using System.Collections;

/// <summary>
/// A typed version of the <see cref="Stack"/> class that is more convenient to work with in cases where there is only one generic type to worry about.
/// Normal stacks store the value as <see langword="object"/>s - meaning that while they are able to store any time of primitive or reference type, it can be 
/// annoying and slow to cast from one to the other, especially in cases where there is only one type being stored. A typed stack is much faster in that case because
/// it doesn't have to box primitive types, or cast references.
/// <seealso cref="System.Collections.Generic.Stack"/>
/// </summary>
public class TypedStack<T> : Stack
{
	#region public methods that wrap underlying base methods

	public void Push(T item)
	{
		base.Push(item);
	}

	/// <summary>
	/// Hides Stack.Pop instead of overriding it, so code holding a Stack reference gets object
	/// back. Throws when empty.
	/// </summary>
	public T Pop()
	{
		return (T)base.Pop();
	}

	/// <summary>
	/// Checks the count first because Stack.Pop throws on an empty stack.
	/// </summary>
	public bool TryPop(out T item)
	{
		// Stack is empty.
		if (this.Count == 0)
		{
			item = default;
			return false;
		}

		// Pop the stack and return item.
		item = this.Pop();
		return true;
	}
	#endregion
}
