/*
 * Base for components that show or hide themselves from two flags, used and focused. The
 * serialized mode decides which flag, and which sense of it, maps to Show. Each setter re-runs
 * UpdateState. A used object is never counted as focused, so setting IsFocused to true while
 * IsUsed is true stores false. Show or Hide runs only when a flag has changed since the last call.
 */
using System;
using UnityEngine;

public abstract class InteractionVisualization : MonoBehaviour
{
    [SerializeField]
    private InteractionVisualizationBehaviour visualizationBehaviour = InteractionVisualizationBehaviour.WhenFocused;

    private bool lastUsed;
    private bool isUsed;
    private bool lastFocused;
    private bool isFocused;

    public bool IsUsed
    {
        get
        {
            return isUsed;
        }
        set
        {
            isUsed = value;
            UpdateState();
        }
    }

    public bool IsFocused
    {
        get
        {
            return isFocused;
        }
        set
        {
            isFocused = value;
            UpdateState();
        }
    }

    private void Start()
    {
        // Inverting the cached flags makes the first UpdateState see a change, so Show or Hide
        // always runs once at Start.
        lastFocused = !isFocused;
        lastUsed = !isUsed;
        UpdateState();
    }

    private void UpdateState()
    {
        // Example: in WhenFocused mode, setting IsUsed to true clears isFocused, and Hide runs.
        isFocused = !isUsed && isFocused;

        if (lastUsed == isUsed && lastFocused == isFocused)
        {
            return;
        }

        switch (visualizationBehaviour)
        {
            case InteractionVisualizationBehaviour.WhenUsed:
                if (isUsed) { Show(); }
                else { Hide(); }
                break;
            case InteractionVisualizationBehaviour.WhenFocused:
                if (isFocused) { Show(); }
                else { Hide(); }
                break;
            case InteractionVisualizationBehaviour.WhenNotFocused:
                if (!isFocused) { Show(); }
                else { Hide(); }
                break;
            case InteractionVisualizationBehaviour.WhenNotUsed:
                if (!isUsed) { Show(); }
                else { Hide(); }
                break;
            default:
                // A mode value outside the four cases throws here, before the cached flags are
                // updated.
                throw new Exception(string.Format("Behaviour {0} not implemented", visualizationBehaviour));
        }

        lastFocused = isFocused;
        lastUsed = isUsed;
    }

    protected abstract void Show();
    protected abstract void Hide();
}
