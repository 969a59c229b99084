using UnityEngine;

namespace BELVONO.Input {
    /// <summary>
    /// A tracked body part driven by the receiver's provider.
    /// </summary>
    public class InputDevice : MonoBehaviour {

        public InputDeviceState deviceState { get; set; }

        protected InputReceiver receiver;
        protected InputDeviceType deviceType;

        public virtual void Initialize( InputReceiver receiver, InputDeviceType type ) {
            this.receiver = receiver;
            deviceType = type;
        }

        /// <summary>
        /// Show and Hide only switch the renderers, so the object keeps running while hidden.
        /// </summary>
        public virtual void Show() {
            SetVisible( true );
        }
        public virtual void Hide() {
            SetVisible( false );
        }

        void SetVisible( bool visible ) {
            foreach( Renderer renderer in GetComponentsInChildren<Renderer>( true ) ) {
                renderer.enabled = visible;
            }
        }
    }
}
