/*
 * Holds the gesture a hand currently forms, as plain state. FormGesture sets any of the three,
 * FormDefaultGesture resets it, and a new component starts at Default, the enum's zero value.
 */
using UnityEngine;

namespace BELVONO.Input {
    /// <summary>
    /// The gesture a hand currently forms.
    /// </summary>
    public class HandGestures : MonoBehaviour {

        public enum HandGestureType {
            Default,
            Point,
            Grab
        }

        public HandGestureType Gesture { get; private set; }

        public void FormGesture( HandGestureType gesture ) {
            Gesture = gesture;
        }

        public void FormDefaultGesture() {
            Gesture = HandGestureType.Default;
        }
    }
}
