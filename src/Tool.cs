/*
 * Tracks whether a tool is held and whether it is in use, and passes each change and each
 * per-frame tick to every ToolAddOn on the same GameObject. Start collects and sets up the
 * add-ons, subscribes to the Pickable's picked and dropped streams, and registers the tool with
 * ToolsManager. Held state is mirrored in ToolsManager.HeldTools, while use state is driven from
 * outside through StartUsing and StopUsing. Each change is also published on an observable, and
 * held changes raise C# events as well. A tool can be snapped to one ToolSnapSpot at a time.
 */
using BELVONO.Interaction;
using UnityEngine;
using UniRx;
using UnityEngine.Serialization;
using System.Linq;

public class Tool : MonoBehaviour
{
    public delegate void ToolDelegate(Tool tool);

    public event ToolDelegate OnPick;
    public event ToolDelegate OnHold;
    public event ToolDelegate OnDrop;

    [SerializeField]
    private ToolType toolType;

    private Pickable pickable;

    public virtual System.IObservable<Unit> PickedStream => Pickable.PickedStream.AsUnitObservable();
    public virtual System.IObservable<Unit> HoldStream => Pickable.HoldStream.AsUnitObservable();
    public virtual System.IObservable<Unit> DroppedStream => Pickable.DroppedStream.AsUnitObservable();

    private IToolAddOn[] toolAddons;

    public bool IsHeld { get; private set; }
    private Subject<bool> isHeldChangedSubject = new Subject<bool>();
    public System.IObservable<bool> IsHeldChangedStream => isHeldChangedSubject.AsObservable();
    public virtual Transform[] ActionPoints => actionPoints;
    [SerializeField] private Transform[] actionPoints = new Transform[0];

    public bool IsUsed { get; private set; }
    private Subject<bool> isUsedChangedSubject = new Subject<bool>();
    public System.IObservable<bool> IsUsedChangedStream => isUsedChangedSubject.AsObservable();

    public virtual ToolType ToolType => toolType;

    private ToolSnapSpot currentSnapSpot;

    /// <summary>
    /// The Pickable is fetched lazily, so the streams and constraint methods work before Start has
    /// run.
    /// </summary>
    private Pickable Pickable => pickable ?? (pickable = GetComponent<Pickable>());

    public virtual void ResetToolPosition()
    {
        Pickable.ResetPosition();
    }

    /// <summary>
    /// Claims the spot only when no spot is held. Returns true if this spot is now the current one,
    /// including when it already was; if snapped to A, TrySnapTo(B) returns false and A stays.
    /// </summary>
    public bool TrySnapTo(ToolSnapSpot snapSpot)
    {
        currentSnapSpot ??= snapSpot;

        return currentSnapSpot == snapSpot;
    }

    /// <summary>
    /// Releases the current spot only when it is the given one. Returns true whenever no spot is
    /// held afterwards, so it also returns true for a spot the tool never held while unsnapped.
    /// </summary>
    public bool TryUnsnapFrom(ToolSnapSpot snapSpot)
    {
        currentSnapSpot = currentSnapSpot == snapSpot ? null : currentSnapSpot;

        return currentSnapSpot == null;
    }

    public void Constrain(RigidbodyConstraints constraints)
    {
        Pickable.Constrain(constraints);
    }

    public void ConstrainTo(RigidbodyConstraints constraints, bool alignToMoveAxis, Vector3 moveDirection, Vector3 snapPoint)
    {
        Pickable.Constrain(constraints);

        if (alignToMoveAxis)
        {
            transform.position = snapPoint;
            transform.forward = moveDirection;
        }
    }

    public void ClearConstrains()
    {
        Pickable.ClearConstrains();
    }

    /// <summary>
    /// The observable fires before the add-ons get StartWorking, so subscribers already see IsUsed
    /// as true.
    /// </summary>
    public void StartUsing()
    {
        IsUsed = true;
        isUsedChangedSubject.OnNext(true);

        StartUsingAddOns();
    }

    private void ContinueUsing()
    {
        ContinueUsingAddOns();
    }

    public void StopUsing()
    {
        IsUsed = false;
        isUsedChangedSubject.OnNext(false);

        StopUsingAddOns();
    }

    /// <summary>
    /// The steps run in order: the flag, the ToolsManager list, the observable, the add-ons, and
    /// then the OnPick event.
    /// </summary>
    private void OnPicked()
    {
        IsHeld = true;
        ToolsManager.Instance.HeldTools.Add(this);
        isHeldChangedSubject.OnNext(true);
        
        PickedAddOns();
        OnPick?.Invoke(this);
    }

    private void OnContinueHold()
    {
        ContinueHoldAddOns();
        OnHold?.Invoke(this);
    }

    private void OnContinueIdle()
    {
        ContinueIdleAddOns();
    }

    private void OnDropped()
    {
        IsHeld = false;
        ToolsManager.Instance.HeldTools.Remove(this);
        isHeldChangedSubject.OnNext(false);
        
        DroppedAddOns();
        OnDrop?.Invoke(this);
    }

    /// <summary>
    /// toolAddons is null only before GetAddOns runs in Start; GetComponents returns an empty
    /// array, not null, when there are no add-ons.
    /// </summary>
    private void SetupAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.SetupAddOn();
        }
    }

    private void StartUsingAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.StartWorking();
        }
    }

    private void ContinueUsingAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.ContinueWorking();
        }
    }

    private void ContinueIdleAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.ContinueIdle();
        }
    }

    private void StopUsingAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.StopWorking();
        }
    }

    private void PickedAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.Picked();
        }
    }

    private void ContinueHoldAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.ContinueHold();
        }
    }

    private void DroppedAddOns()
    {
        if (toolAddons == null)
        {
            return;
        }

        foreach (IToolAddOn toolAddon in toolAddons)
        {
            toolAddon.Dropped();
        }
    }

    private void HookupStreams()
    {
        PickedStream.Subscribe(_ =>
        {
            OnPicked();
        });

        DroppedStream.Subscribe(_ =>
        {
            OnDropped();
        });
    }

    public void SetToolType(ToolType toolType)
    {
        this.toolType = toolType;
    }

    public virtual void Destroy() => Destroy(gameObject);

    /// <summary>
    /// Add-ons must be collected before setup, and the streams are hooked last, so a pick that
    /// reaches OnPicked finds the add-ons already set up.
    /// </summary>
    protected virtual void Start()
    {
        GetAddOns();
        SetupAddOns();
        HookupStreams();
        
        ToolsManager.Instance.RegisterTool(this);
    }

    /// <summary>
    /// Update raises the hold, use and idle callbacks, once per frame each.
    /// </summary>
    protected virtual void Update()
    {
        if (IsHeld)
        {
            OnContinueHold();
        }

        if (IsUsed)
        {
            ContinueUsing();
        }

        // A tool that is both held and used gets the hold and working ticks in the same frame; the
        // idle tick runs only when the tool is neither.
        if (!IsHeld && !IsUsed)
        {
            OnContinueIdle();
        }
    }

    private void GetAddOns()
    {
        toolAddons = GetComponents<ToolAddOn>();
    }

    /// <summary>
    /// The drop and stop paths run whatever the current state is, so add-ons and subscribers
    /// receive Dropped, StopWorking and false notifications even if the tool was never held or
    /// used.
    /// </summary>
    private void OnDestroy()
    {
        OnDropped();
        StopUsing();
        
        ToolsManager.Instance.UnregisterTool(this);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        actionPoints.ToList().ForEach(point =>
        {
            // Each action point is drawn as a red wire sphere with a radius of 0.03.
            Gizmos.DrawWireSphere(point.position, 0.03f);
        });
    }
}
