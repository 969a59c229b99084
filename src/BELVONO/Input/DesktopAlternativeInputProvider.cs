/*
 * Turns mouse and keyboard into head and right-hand input. Holding the right mouse button lets
 * mouse motion turn the head and WASD/QE fly it. Every frame a ray from the mouse places the right
 * hand as a cursor on any collider it hits, and the left button acts as that hand's primary
 * button, dragging the cursor on a plane set at the press.
 */
using UnityEngine;
using UnityEngine.XR;

namespace BELVONO.Input {
    public class DesktopAlternativeInputProvider : InputProvider {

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
            // Setting no stereo target eye makes the camera render an ordinary flat view, and
            // Cleanup restores both eyes.
            receiver.Hmd.Camera.stereoTargetEye = StereoTargetEyeMask.None;
        }
        public override void Cleanup() {
            receiver.Hmd.Camera.stereoTargetEye = StereoTargetEyeMask.Both;
        }

        public override void ProvideInput() {
            // Mouse look with right mouse button
            if( UnityEngine.Input.GetMouseButton( 1 ) ) {
                // Angles accumulate in camRotation and are applied as an absolute rotation, so
                // roll stays zero; mouse Y is negated so that pushing the mouse up pitches the
                // view up.
                camRotation.x += -UnityEngine.Input.GetAxis( "Mouse Y" ) * sensitivity;
                camRotation.y += UnityEngine.Input.GetAxis( "Mouse X" ) * sensitivity;
                receiver.Hmd.transform.rotation = Quaternion.Euler( camRotation );

                // Movement
                Vector3 dir = new Vector3
                {
                    x = UnityEngine.Input.GetKey( KeyCode.D ) ? 1f : (UnityEngine.Input.GetKey( KeyCode.A ) ? -1f : 0f),
                    y = UnityEngine.Input.GetKey( KeyCode.E ) ? 1f : (UnityEngine.Input.GetKey( KeyCode.Q ) ? -1f : 0f),
                    z = UnityEngine.Input.GetKey( KeyCode.W ) ? 1f : (UnityEngine.Input.GetKey( KeyCode.S ) ? -1f : 0f)
                };
                // The axes are not normalized, so diagonals are faster: W plus D at speed 4 over a
                // 0.02 s frame moves (0.08, 0, 0.08), about 0.113 units instead of 0.08.
                Vector3 moveBy = dir * (Time.deltaTime * (UnityEngine.Input.GetKey( KeyCode.LeftShift ) ? shiftSpeed : normalSpeed));
                receiver.Hmd.transform.Translate( moveBy, Space.Self );
            }

            // Controller cursor when mouse is over UI
            if( receiver.RightHand.deviceState == InputDeviceState.Tracking ) {
                // The hand is demoted every frame, and only a raycast hit or an active drag below
                // marks it Tracking again, so it reads as lost whenever the mouse points at
                // nothing.
                receiver.RightHand.deviceState = InputDeviceState.Lost;
            }

            Ray ray = receiver.Hmd.Camera.ScreenPointToRay( UnityEngine.Input.mousePosition );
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
                    // The plane faces the camera through the pressed point and is kept for the
                    // whole drag; only a later press that lands on a collider replaces it.
                    plane = new Plane( -receiver.Hmd.transform.forward, hit.point );
                }
            }

            // Drag cursor when not over UI
            if( UnityEngine.Input.GetMouseButton( 0 ) ) {
                receiver.RightHand.primaryButton = true;
                if( plane.Raycast( ray, out float enter ) ) {
                    receiver.RightHand.transform.position = ray.GetPoint( enter );
                    receiver.RightHand.deviceState = InputDeviceState.Tracking;
                }
            } else if( UnityEngine.Input.GetMouseButtonUp( 0 ) ) {
                receiver.RightHand.primaryButton = false;
            }
        }

        public override bool SendData( InputDeviceType target, InputDeviceData data ) {
            return false;
        }
    }
}
