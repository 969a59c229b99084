/*
 * Makes a hand take a configured gesture while it hovers the linked interactable, and return to
 * its default gesture when hovering ends. Handlers attach in OnEnable and detach in OnDisable, so
 * a disabled area stops reacting, and input devices that are not hands are ignored.
 */
using UnityEngine;
using BELVONO.Input;

namespace BELVONO.Interaction {
    public class GestureArea : MonoBehaviour {

        [SerializeField] Interactable interactable;
        [SerializeField] HandGestures.HandGestureType handGesture;

        void OnEnable() {
            interactable.onHoverStart += FormGesture;
            interactable.onHoverEnd += FormDefaultGesture;
        }
        void OnDisable() {
            interactable.onHoverStart -= FormGesture;
            interactable.onHoverEnd -= FormDefaultGesture;
        }

        void FormGesture( InputDevice input ) {
            if( input is Hand hand ) {
                hand.Gestures.FormGesture( handGesture );
            }
        }

        void FormDefaultGesture( InputDevice input ) {
            if( input is Hand hand ) {
                hand.Gestures.FormDefaultGesture();
            }
        }
    }
}
