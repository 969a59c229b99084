/*
 * Lets one Hand at a time hold the object and carry it. The Hand calls Pick on a press over it,
 * Hold each frame it keeps it, and Release when the button goes up. Holder admits a single hand,
 * and Hold or Release from any other hand is ignored. Grab stores the pose relative to the hand,
 * Follow reapplies it, and subclasses may override both. Each step also emits on its stream.
 */
using System;
using BELVONO.Input;
using UniRx;
using UnityEngine;

namespace BELVONO.Interaction {
    /// <summary>
    /// An Interactable a Hand picks with a primary press over it and carries until the release,
    /// keeping the pose relative to the hand that it had at the pick.
    /// </summary>
    public class Pickable : Interactable {

        readonly Subject<Hand> pickedSubject = new Subject<Hand>();
        readonly Subject<Hand> holdSubject = new Subject<Hand>();
        readonly Subject<Hand> droppedSubject = new Subject<Hand>();

        public IObservable<Hand> PickedStream { get { return pickedSubject.AsObservable(); } }
        public IObservable<Hand> HoldStream { get { return holdSubject.AsObservable(); } }
        public IObservable<Hand> DroppedStream { get { return droppedSubject.AsObservable(); } }

        public Hand Holder { get; private set; }

        Vector3 startPosition;
        Quaternion startRotation;

        Vector3 grabPosition;
        Quaternion grabRotation;

        /// <summary>
        /// The start pose is taken in Awake, so ResetPosition returns to where the object woke, not
        /// to where it was last picked.
        /// </summary>
        protected virtual void Awake() {
            startPosition = transform.position;
            startRotation = transform.rotation;
        }

        /// <summary>
        /// Releasing through the current holder lets that Hand notice on its next Update that it no
        /// longer holds the object.
        /// </summary>
        public void ForceDrop() {
            if( Holder ) { Release( Holder ); }
        }

        public virtual void ResetPosition() {
            transform.SetPositionAndRotation( startPosition, startRotation );
        }

        /// <summary>
        /// Does nothing when this object has no Rigidbody.
        /// </summary>
        public void Constrain( RigidbodyConstraints constraints ) {
            Rigidbody body = GetComponent<Rigidbody>();
            if( body ) { body.constraints = constraints; }
        }

        public void ClearConstrains() {
            Constrain( RigidbodyConstraints.None );
        }

        /// <summary>
        /// Fails when another hand already holds it.
        /// </summary>
        internal bool Pick( Hand hand ) {
            if( Holder ) { return false; }
            Holder = hand;
            Grab( hand );
            pickedSubject.OnNext( hand );
            return true;
        }

        internal void Hold( Hand hand ) {
            if( Holder != hand ) { return; }
            Follow( hand );
            holdSubject.OnNext( hand );
        }

        internal void Release( Hand hand ) {
            if( Holder != hand ) { return; }
            Holder = null;
            droppedSubject.OnNext( hand );
        }

        protected virtual void Grab( Hand hand ) {
            // Example: a hand at (0,1,0) with no rotation and the object at (0,1,1) give
            // grabPosition (0,0,1); after the hand turns 90° about Y, Follow puts the object at
            // (1,1,0).
            Quaternion toHand = Quaternion.Inverse( hand.transform.rotation );
            grabPosition = toHand * ( transform.position - hand.transform.position );
            grabRotation = toHand * transform.rotation;
        }

        protected virtual void Follow( Hand hand ) {
            transform.SetPositionAndRotation(
                hand.transform.position + hand.transform.rotation * grabPosition,
                hand.transform.rotation * grabRotation );
        }
    }
}
