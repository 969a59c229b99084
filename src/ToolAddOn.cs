/*
 * Base class for tool add-ons, with hooks that do nothing by default. The pick, drop, start and
 * stop hooks record the held and working flags that subclasses read, so an override that reads a
 * flag calls the base method first to see the new value.
 */
using UnityEngine;

public abstract class ToolAddOn : MonoBehaviour, IToolAddOn
{
    protected bool isBeingHold;
    protected bool isBeingUsed;

    public virtual void SetupAddOn()
    {
    }

    public virtual void ContinueIdle()
    {
    }

    public virtual void ContinueHold()
    {
    }

    public virtual void ContinueWorking()
    {
    }

    public virtual void Dropped()
    {
        isBeingHold = false;
    }

    public virtual void Picked()
    {
        isBeingHold = true;
    }

    public virtual void StopWorking()
    {
        isBeingUsed = false;
    }

    public virtual void StartWorking()
    {
        isBeingUsed = true;
    }
}
