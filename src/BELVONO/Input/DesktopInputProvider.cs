/*
 * Drives the HMD from the mouse and keyboard and treats the mouse pointer as the right hand.
 * Right-button drags steer the view and enable WASD/QE flight. A physics ray under the pointer
 * positions the hand on colliders, and the left button presses the hand and drags it across a
 * camera-facing plane kept in the plane field.
 */
using UnityEngine;

namespace BELVONO.Input {
    public class DesktopInputProvider : InputProvider {

        private float sensitivity = 4f;
        private float normalSpeed = 4f;
        private float shiftSpeed = 12f;

        Vector3 mousePos;
        Vector3 camRotation;
        Plane plane;

        public override InputProviderType providerType {
            get { return InputProviderType.DesktopFree; }
        }

        public override void Initialize( InputReceiver receiver ) {
            base.Initialize( receiver );
            // Switching the camera off stereo rendering shows a single flat view on the display,
            // and Cleanup puts both eyes back.
            receiver.Hmd.Camera.stereoTargetEye = StereoTargetEyeMask.None;
        }
        public override void Cleanup() {
            receiver.Hmd.Camera.stereoTargetEye = StereoTargetEyeMask.Both;
        }

        public override void ProvideInput() {
            // Mouse look with right mouse button
            if( UnityEngine.Input.GetMouseButton( 1 ) ) {
                camRotation.x += -UnityEngine.Input.GetAxis( "Mouse Y" ) * sensitivity;
                camRotation.y +=  UnityEngine.Input.GetAxis( "Mouse X" ) * sensitivity;
                receiver.Hmd.transform.rotation = Quaternion.Euler( camRotation );

                // Movement
                Vector3 dir = new Vector3 {
                    x = UnityEngine.Input.GetKey( KeyCode.D ) ? 1f : (UnityEngine.Input.GetKey( KeyCode.A ) ? -1f : 0f),
                    y = UnityEngine.Input.GetKey( KeyCode.E ) ? 1f : (UnityEngine.Input.GetKey( KeyCode.Q ) ? -1f : 0f),
                    z = UnityEngine.Input.GetKey( KeyCode.W ) ? 1f : (UnityEngine.Input.GetKey( KeyCode.S ) ? -1f : 0f)
                };
                Vector3 moveBy = dir * (Time.deltaTime * (UnityEngine.Input.GetKey(KeyCode.LeftShift) ? shiftSpeed : normalSpeed));
                // Moving in self space follows the head's facing, pitch included, so W advances
                // toward where the camera looks.
                receiver.Hmd.transform.Translate(moveBy, Space.Self);
            }

            // Controller cursor when mouse is over UI
            if( receiver.RightHand.deviceState == InputDeviceState.Tracking ) {
                receiver.RightHand.deviceState = InputDeviceState.Lost;
            }

            Ray ray = receiver.Hmd.Camera.ScreenPointToRay( UnityEngine.Input.mousePosition );
            // The ray reaches at most 50 units and only colliders count; when it misses, the hand
            // is neither moved nor shown here.
            if( Physics.Raycast( ray, out RaycastHit hit, 50 ) ) {
                // Move cursor when over UI
                hit.point -= hit.normal * 0.02f;
                receiver.RightHand.transform.position = hit.point;
                receiver.RightHand.transform.up = Quaternion.Euler( 10, 0, 0 ) * hit.normal;
                receiver.RightHand.deviceState = InputDeviceState.Tracking;
                receiver.RightHand.Show();

                // Press button
                if( UnityEngine.Input.GetMouseButtonDown( 0 ) ) {
                    receiver.RightHand.primaryButton = true;
                    plane = new Plane( -receiver.Hmd.transform.forward, hit.point );
                }
            }

            // Drag cursor when not over UI
            if( UnityEngine.Input.GetMouseButton( 0 ) ) {
                receiver.RightHand.primaryButton = true;
                // This runs after the hit placement, so during a held press the plane intersection
                // overrides the surface point found above.
                if ( plane.Raycast( ray, out float enter ) ) {
                    receiver.RightHand.transform.position = ray.GetPoint( enter );
                    receiver.RightHand.deviceState = InputDeviceState.Tracking;
                }
            } else if( UnityEngine.Input.GetMouseButtonUp( 0 ) ) {
                receiver.RightHand.primaryButton = false;
            }
        }

        public override bool SendData( InputDeviceType target, InputDeviceData data ) {
            // There is no output channel here, so every request, haptics included, is refused.
            return false;
        }
    }
}
