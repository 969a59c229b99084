using BELVONO.Interaction;
using UnityEngine;

namespace BELVONO.Input {
    /// <summary>
    /// A hand acts on the Interactable its position is in: hover, click with the primary button,
    /// and pick, carry and drop a Pickable. It runs after the InputReceiver (order -500) has
    /// written its pose and buttons for the frame.
    /// </summary>
    public class Hand : InputDevice {

        public bool primaryButton { get; set; }
        public bool secondaryButton { get; set; }
        public bool additionalButton { get; set; }

        bool prevPrimaryButton;
        bool prevSecondaryButton;
        bool prevAdditionalButton;

        HandGestures gestures;
        Interactable hovered;
        Pickable held;

        public HandGestures Gestures {
            get {
                if( !gestures ) { gestures = GetComponent<HandGestures>(); }
                if( !gestures ) { gestures = gameObject.AddComponent<HandGestures>(); }
                return gestures;
            }
        }

        /// <summary>
        /// Keeps this frame's button values as the previous ones. The VR provider calls it before
        /// writing new values; the hand also calls it at the end of its own Update, for providers
        /// that never do. Both land on the same values, so an edge is seen exactly once.
        /// </summary>
        public void UpdateButtons() {
            prevPrimaryButton = primaryButton;
            prevSecondaryButton = secondaryButton;
            prevAdditionalButton = additionalButton;
        }

        void Update() {
            // Let go of a pickable that was force-dropped or destroyed.
            if( held && held.Holder != this ) { held = null; }

            SetHovered( deviceState == InputDeviceState.Tracking ? FindInteractable() : null );

            if( primaryButton && !prevPrimaryButton && hovered ) {
                Interactable target = hovered;
                target.Click( this );
                if( !held && target is Pickable pickable && pickable.Pick( this ) ) {
                    held = pickable;
                }
            }
            if( !primaryButton && prevPrimaryButton && held ) {
                Pickable dropped = held;
                held = null;
                dropped.Release( this );
            }
            if( held ) {
                held.Hold( this );
            }

            UpdateButtons();
        }

        void OnDisable() {
            SetHovered( null );
            if( held ) {
                Pickable dropped = held;
                held = null;
                dropped.Release( this );
            }
        }

        /// <summary>
        /// The enabled Interactable whose collider's world bounds hold the hand; the nearest
        /// collider centre wins when several do.
        /// </summary>
        Interactable FindInteractable() {
            Vector3 position = transform.position;
            Interactable best = null;
            float bestDistance = float.PositiveInfinity;
            foreach( Interactable interactable in FindObjectsOfType<Interactable>() ) {
                if( !interactable.isActiveAndEnabled ) { continue; }
                foreach( Collider collider in interactable.GetComponents<Collider>() ) {
                    if( !collider.enabled ) { continue; }
                    Bounds bounds = collider.bounds;
                    if( !bounds.Contains( position ) ) { continue; }
                    float distance = Vector3.Distance( bounds.center, position );
                    if( distance < bestDistance ) {
                        bestDistance = distance;
                        best = interactable;
                    }
                }
            }
            return best;
        }

        void SetHovered( Interactable interactable ) {
            if( hovered == interactable ) { return; }
            Interactable previous = hovered;
            hovered = interactable;
            if( previous ) { previous.HoverEnd( this ); }
            if( interactable ) { interactable.HoverStart( this ); }
        }
    }
}
