/*
 * Holds the tracked head, hands and trackers, and owns the active input provider that moves them.
 * Each frame, Update applies any provider change made in the inspector, lets the provider write
 * poses and buttons, and then calls the PositionBodyParts hook for subclasses. SetProviderType
 * cleans up the old provider and resets every device to hidden, and only then initializes the new
 * provider.
 */
using UnityEngine;
using UnityEngine.XR;

namespace BELVONO.Input {
    /// <summary>
    /// An execution order of -500 runs this Update ahead of scripts with the default order, so
    /// device poses are fresh before others read them in the same frame.
    /// </summary>
    [DefaultExecutionOrder( -500 )]
    public class InputReceiver : MonoBehaviour, IInitializable {

        [Header( "References" )]
        [SerializeField] Hmd hmd;
        [SerializeField] Hand leftHand;
        [SerializeField] Hand rightHand;
        [SerializeField] Tracker[] trackers;

        [Header("Configuration")]
        public bool trackHeadPosition = true;
        public bool trackHeadRotation = false;
        public bool trackHands = true;
        public bool trackTrackers = true;
        public bool devicesRelativeToHmd = false;

        public InputProviderType providerType;
        InputProviderType prevProviderType;

        protected InputProvider inputProvider;

        public Hmd Hmd { get { return hmd; } }

        public Hand LeftHand { get { return leftHand; } }
        public Hand RightHand { get { return rightHand; } }
        public Hand AnyHand { get; protected set; }
        public Tracker[] Trackers { get { return trackers; } }

        public Vector3 HeadPosition { get { return Hmd.transform.position; } }
        public Vector3 LookDirection { get { return Hmd.transform.forward; } }
        public Vector3 FeetPosition { get { return Hmd.FeetPosition; } }

        void Update() {

            // prevProviderType lags behind the public field, so a value changed in the inspector
            // is applied on the next frame.
            if( providerType != prevProviderType ) {
                SetProviderType( providerType );
            }

            inputProvider?.ProvideInput();

            PositionBodyParts();
        }

        protected virtual void PositionBodyParts() { }

        public void SetProviderType( InputProviderType providerType ) {
            inputProvider?.Cleanup();

            // VR without XR enabled falls back to DesktopFree, and the field is rewritten to match
            // so Update does not retry the switch.
            if( providerType == InputProviderType.VirtualReality && !XRSettings.enabled ) {
                Debug.Log("Falling back to Desktop mode because VR is disabled");
                providerType = InputProviderType.DesktopFree;
            }

            this.providerType = providerType;

            switch( providerType ) {
                case InputProviderType.None: inputProvider = null; break;
                case InputProviderType.DesktopFree: inputProvider = new DesktopInputProvider(); break;
                case InputProviderType.DesktopFPS: inputProvider = new DesktopAlternativeInputProvider(); break;
                case InputProviderType.VirtualReality: inputProvider = new VRInputProvider(); break;
            }

            LeftHand.Initialize(this, InputDeviceType.LeftHand);
            LeftHand.Hide();
            RightHand.Initialize(this, InputDeviceType.RightHand);
            RightHand.Hide();
            // Each tracker gets a device type offset from Tracker0 by its array index; for
            // example, tracker 2 becomes Tracker0 + 2.
            for( int t=0; t< Trackers.Length; t++ ) {
                Tracker tracker = Trackers[t];
                tracker.Initialize(this, InputDeviceType.Tracker0 + t);
                tracker.Hide();
            }

            // The provider is initialized after the devices, so it starts from freshly
            // initialized, hidden hands and trackers.
            inputProvider?.Initialize( this );

            prevProviderType = providerType;
        }


        public virtual bool SendData(InputDeviceType target, InputDeviceData data) {
            // Returns false when no provider is active or the provider refuses the data.
            return inputProvider?.SendData(target, data) ?? false;
        }

        public virtual void Initialize() { }
    }

}
