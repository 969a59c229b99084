/*
 * Holds a coroutine handle, a running flag and a completion callback. OnCompleted returns the same
 * instance so the callback can be set in a chain.
 */
using System;
using UnityEngine;

public class TrackedCoroutine
{
    public bool IsRunning;

    public Coroutine Coroutine { get; private set; }
    public Action OnComplete { get; private set; }

    public TrackedCoroutine OnCompleted(Action OnComplete) {
        this.OnComplete = OnComplete;
        return this;
    }

    public void SetCoroutine(Coroutine coroutine)
    {
        Coroutine = coroutine;
    }
}
