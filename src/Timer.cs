/*
 * Runs a one-shot countdown as a coroutine on the shared CoroutineRunner. The static StartTimer
 * builds a timer, stores the duration and callbacks, and starts it. The coroutine accumulates
 * scaled frame time and calls OnComplete once the duration is reached. StopTimer halts the
 * coroutine and calls OnInterrupt instead.
 */
using System;
using System.Collections;
using UnityEngine;

public class Timer
{
    private static CoroutineRunner coroutineRunner;
    private float time;
    private float timeElapsed;
    
    private Action OnComplete;
    private Action OnInterrupt;
    private Coroutine coroutine;

    public static Timer StartTimer(float time, Action OnComplete)
    {
        // Supplies an empty interrupt callback so StopTimer has something to invoke.
        return StartTimer(time, OnComplete, () => { });
    }

    public static Timer StartTimer(float time, Action OnComplete, Action OnInterrupt)
    {
        var timer = new Timer();
        timer.SetTime(time);
        timer.SetOnComplete(OnComplete);
        timer.SetOnInterrupt(OnInterrupt);
        timer.StartTimer();

        return timer;
    }

    public void StopTimer()
    {
        coroutineRunner.StopCoroutine(coroutine);
        OnInterrupt?.Invoke();
    }
    
    private Timer()
    {
        // The static runner is re-read from the singleton on every construction, so all timers
        // share the current instance.
        coroutineRunner = CoroutineRunner.Instance;
    }

    private void SetTime(float time)
    {
        this.time = time;
    }
    
    private void SetOnComplete(Action OnComplete)
    {
        this.OnComplete = OnComplete;
    }
    
    private void SetOnInterrupt(Action OnInterrupt)
    {
        this.OnInterrupt = OnInterrupt;
    }

    private void StartTimer()
    {
        coroutine = coroutineRunner.StartCoroutine(TimerCoroutine());
    }
    
    private IEnumerator TimerCoroutine()
    {
        // A duration of 0 or less skips the loop. Because StartCoroutine runs synchronously up to
        // the first yield, OnComplete then fires before StartTimer returns.
        while (timeElapsed < time)
        {
            // Scaled deltaTime is used, so setting Time.timeScale to 0 pauses the countdown.
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        OnComplete?.Invoke();
    }
}
