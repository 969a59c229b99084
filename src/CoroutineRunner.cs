using System.Collections;
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
    private static CoroutineRunner instance;

    /// <summary>
    /// Created on first access, and again once the scene holding it is unloaded, as a new scene
    /// object named CoroutineRunner.
    /// </summary>
    public static CoroutineRunner Instance => instance ? instance : CreateCoroutineRunner();

    private static CoroutineRunner CreateCoroutineRunner()
    {
        GameObject coroutineRunner = new GameObject("CoroutineRunner");
        coroutineRunner.AddComponent<CoroutineRunner>();
        instance = coroutineRunner.GetComponent<CoroutineRunner>();
        return instance;
    }

    /// <summary>
    /// These hide the base methods, so calls made through a MonoBehaviour reference reach the base
    /// versions instead.
    /// </summary>
    public new Coroutine StartCoroutine(IEnumerator coroutine)
    {
        return base.StartCoroutine(coroutine);
    }

    public new void StopCoroutine(Coroutine coroutine)
    {
        // A null handle is ignored.
        if (coroutine != null)
        {
            base.StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// Stops and invokes OnComplete.
    /// </summary>
    public void Stop(TrackedCoroutine trackedCoroutine, bool invokeOnComplete = true) 
    {
        // Stopping a finished or already stopped routine does nothing, so OnComplete fires at most
        // once.
        if (!trackedCoroutine.IsRunning)
        {
            return;
        }

        StopCoroutine(trackedCoroutine.Coroutine);
        // Cleared before OnComplete, so the handler sees the routine as not running.
        trackedCoroutine.IsRunning = false;

        if (invokeOnComplete)
        {
            trackedCoroutine.OnComplete?.Invoke();
        }
    }

    /// <summary>
    /// Runs a coroutine with capability of tracking it's end (and invoking OnComplete).
    /// </summary>
    public TrackedCoroutine RunTracked(IEnumerator coroutine)
    {
        TrackedCoroutine trackedCoroutine = new TrackedCoroutine();
        // OnComplete may be assigned after this returns, because it is read only when the routine
        // ends or is stopped.
        trackedCoroutine.SetCoroutine(StartCoroutine(RunTrackedCoroutine(trackedCoroutine, coroutine)));
        return trackedCoroutine;
    }

    private IEnumerator RunTrackedCoroutine(TrackedCoroutine trackedCoroutine, IEnumerator internalCoroutine)
    {
        trackedCoroutine.IsRunning = true;
        // Waits for the inner routine to finish as a nested coroutine.
        yield return internalCoroutine;
        trackedCoroutine.IsRunning = false;
        trackedCoroutine.OnComplete?.Invoke();
    }
}
