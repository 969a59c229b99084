/*
 * A pickable part that stays kinematic with trigger colliders while it rests on its attach point.
 * When picked, it becomes a physical object parented to a separate transform, and dropping it
 * snaps it back to the point. The Pickable component's streams are re-exposed as Unit streams, and
 * OnPickup and OnDrop set IsPicked before calling Deattach or Attach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELVONO.Interaction;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(Pickable))]
public class DeattachableToolPart : MonoBehaviour
{
    [SerializeField] protected Pickable pickable;
    [SerializeField] private Transform attachPoint;
    [SerializeField] private Transform deattachParent;

    public IObservable<Unit> PickedStream => pickable.PickedStream.AsUnitObservable();
    public IObservable<Unit> HoldStream => pickable.HoldStream.AsUnitObservable();
    public IObservable<Unit> DroppedStream => pickable.DroppedStream.AsUnitObservable();

    private Rigidbody rigidbody;
    private List<Collider> colliders;

    /// <summary>
    /// The lazy getters cover calls that arrive before Awake has cached the components.
    /// </summary>
    private Rigidbody Rigidbody => rigidbody ?? (rigidbody = GetComponent<Rigidbody>());
    private List<Collider> Colliders => colliders ?? (colliders = GetComponentsInChildren<Collider>(true).ToList());
    public Transform AttachPoint => attachPoint;
    public bool IsPicked { get; private set; } = false;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>(true).ToList();

        // The part starts kinematic, which matches the attached state, but Awake does not move it
        // onto the attach point.
        rigidbody.isKinematic = true;
    }

    public virtual void OnPickup()
    {
        IsPicked = true;
        Deattach();
    }

    public virtual void OnDrop()
    {
        IsPicked = false;
        Attach();
    }

    public virtual void ForceDrop()
    {
        pickable.ForceDrop();
    }

    protected virtual void Deattach()
    {
        Rigidbody.isKinematic = false;

        Colliders.ForEach(collider =>
        {
            collider.isTrigger = false;
        });

        transform.parent = deattachParent;
    }

    protected void Attach()
    {
        Attach(attachPoint);
    }

    /// <summary>
    /// Position and rotation are copied before reparenting, so the part ends exactly on the point
    /// with no local offset. Subclasses can pass a point other than the default one.
    /// </summary>
    protected void Attach(Transform attachPoint)
    {
        Rigidbody.isKinematic = true;

        Colliders.ForEach(collider =>
        {
            collider.isTrigger = true;
        });

        transform.position = attachPoint.position;
        transform.rotation = attachPoint.rotation;

        transform.parent = attachPoint;
    }
}
