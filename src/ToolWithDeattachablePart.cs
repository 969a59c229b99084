/*
 * A Tool whose detachable part is picked, held and dropped through the same streams as the tool
 * body. Start links the part's own pick and drop streams to its OnPickup and OnDrop, then sets the
 * part's starting state. Update forces a drop whenever the part is farther from the tool than
 * maxToolPartRange.
 */
using System;
using UniRx;
using UnityEngine;

public class ToolWithDeattachablePart : Tool
{
    [SerializeField]
    private DeattachableToolPart deattachablePart;

    [SerializeField]
    private bool attachedOnStart = true;

    [SerializeField]
    private float maxToolPartRange;

    /// <summary>
    /// Each access builds a new merged observable, so subscribe once and keep the subscription.
    /// </summary>
    public override IObservable<Unit> PickedStream => 
        Observable.Merge(
                    base.PickedStream,
                    deattachablePart.PickedStream
        );

    public override IObservable<Unit> HoldStream =>
        Observable.Merge(
                    base.HoldStream,
                    deattachablePart.PickedStream
        );

    public override IObservable<Unit> DroppedStream => 
        Observable.Merge(
                    base.DroppedStream,
                    deattachablePart.DroppedStream
        );

    public DeattachableToolPart DeattachablePart => deattachablePart;

    protected override void Start()
    {
        base.Start();

        deattachablePart.DroppedStream.Subscribe(_ =>
        {
            deattachablePart.OnDrop();
        });

        deattachablePart.PickedStream.Subscribe(_ =>
        {
            deattachablePart.OnPickup();
        });

        // OnDrop is used here to mean attached and OnPickup to mean detached.
        if (attachedOnStart)
        {
            deattachablePart.OnDrop();
        }
        else
        {
            deattachablePart.OnPickup();
        }
    }

    protected override void Update()
    {
        base.Update();

        // With a range of 0, any offset between the part and the tool position forces a drop every
        // frame.
        if (Vector3.Distance(deattachablePart.transform.position, transform.position) > maxToolPartRange)
        {
            deattachablePart.ForceDrop();
        }
    }
}
