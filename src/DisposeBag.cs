/*
 * Collects IDisposable subscriptions and disposes them together in the order added, then clears,
 * leaving the bag empty for reuse.
 */
using System;
using System.Collections.Generic;

public class DisposeBag
{
	private List<IDisposable> disposables;

	public DisposeBag()
	{
		disposables = new List<IDisposable>();
	}

	public void Add(IDisposable disposable)
	{
		disposables.Add(disposable);
	}

	public void Dispose()
	{
		foreach (var disposable in disposables)
		{
			disposable.Dispose();
		}

		disposables.Clear();
	}
}
