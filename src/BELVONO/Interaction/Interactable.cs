using System;
using BELVONO.Input;
using UniRx;
using UnityEngine;

namespace BELVONO.Interaction {
    /// <summary>
    /// Something a Hand can hover (its position inside this object's collider) and click with the
    /// primary button.
    /// </summary>
    public class Interactable : MonoBehaviour {

        readonly Subject<Hand> hoverClickSubject = new Subject<Hand>();

        public IObservable<Hand> HoverClickStream { get { return hoverClickSubject.AsObservable(); } }

        public event Action<InputDevice> onHoverStart;
        public event Action<InputDevice> onHoverEnd;

        internal void HoverStart( InputDevice device ) {
            onHoverStart?.Invoke( device );
        }
        internal void HoverEnd( InputDevice device ) {
            onHoverEnd?.Invoke( device );
        }
        internal void Click( Hand hand ) {
            hoverClickSubject.OnNext( hand );
        }
    }
}
