/*
 * A scene-wide receiver that also shapes a simple body. Initialize registers the instance, enables
 * the camera, applies the configured provider, records the waist's offset from the head and the
 * feet position, and then recenters. After that, each Update places the feet and waist from the
 * head through PositionBodyParts, and Start calls Initialize only when InitializeInStart is set.
 */
using UnityEngine;
using UnityEngine.XR;

namespace BELVONO.Input {
    public class Player : InputReceiver {

        static Player instance;
        public static Player Instance {
            // Lazily finds the Player in the scene when none has registered or it was destroyed;
            // Initialize registers only if still empty.
            get { return instance ? instance : (instance = FindObjectOfType<Player>()); }
        }

        [SerializeField] Transform feet;
        [SerializeField] Transform waist;

        [SerializeField]
        private bool InitializeInStart = false;

        Vector3 waistHeightOffset;

        public void Start() {
            if( InitializeInStart ) { Debug.Log("Player is initializing in Start() which is not ideal, use GameManager instead"); Initialize(); }
        }

        public override void Initialize() {

            if( instance == null ){ instance = this; }

            Hmd.Camera.enabled = true;

            SetProviderType(providerType);
            SetupTransforms();

            Recenter();
        }
        public void Disable()
        {
            Hmd.Camera.enabled = false;
        }

        void SetupTransforms() {
            if( waist ) {
                // The offset is captured once in world space, so the waist later keeps it below
                // the head without turning with it; the default is 0.5 units down.
                waistHeightOffset = waist.position - Hmd.transform.position;
            } else {
                waistHeightOffset = new Vector3(0, -0.5f, 0);
            }

            Hmd.FeetPosition = transform.position;
        }

        public void Recenter() {
            // The rotation is set, not added, so repeated calls do not stack: a head local yaw of
            // 30 degrees sets the rig to -30 degrees about world up.
            transform.rotation = Quaternion.AngleAxis(-Hmd.transform.localEulerAngles.y, Vector3.up);
        }

        protected override void PositionBodyParts() {
            base.PositionBodyParts();

            if( feet ) {
                feet.position = FeetPosition;
                // Projecting onto the horizontal plane keeps the feet level while they follow the
                // head's heading.
                feet.forward = Vector3.ProjectOnPlane( Hmd.transform.forward, Vector3.up );
            }
            if( waist ) {
                waist.position = Hmd.transform.position + waistHeightOffset;
                waist.forward = feet ? feet.forward : Vector3.ProjectOnPlane( Hmd.transform.forward, Vector3.up );
            }
        }
    }
}
