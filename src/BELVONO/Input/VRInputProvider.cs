/*
 * Feeds VR hardware into the receiver each frame. It reads every XR node state, places the head
 * from the first head node, marks hands and trackers lost, then re-marks and positions those whose
 * pose arrived, and finally maps trigger axes and joystick buttons onto hand buttons. Haptic
 * requests for a hand play as coroutines hosted by the receiver. Initialize turns off the engine's
 * positional head tracking, and Cleanup turns it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;

namespace BELVONO.Input {
    public class VRInputProvider : InputProvider {

        /// <summary>
        /// The list is reused every frame so GetNodeStates refills one list instead of allocating a
        /// new one.
        /// </summary>
        readonly List<XRNodeState> xrNodeStates = new List<XRNodeState>();

        public override InputProviderType providerType {
            get { return InputProviderType.VirtualReality; }
        }

        public override void Initialize(InputReceiver receiver) {
            base.Initialize(receiver);
            // With positional tracking disabled the engine no longer moves the camera by head
            // position, so head position comes only from this provider, gated by
            // trackHeadPosition.
            InputTracking.disablePositionalTracking = true;
        }
        public override void Cleanup() {
            InputTracking.disablePositionalTracking = false;
        }

        public override void ProvideInput() {
            InputTracking.GetNodeStates( xrNodeStates );
            // This only warns; processing continues, and with no nodes every hand and tracker ends
            // the frame lost.
            if( xrNodeStates.Count == 0 ) {
                Debug.LogWarning( "No XR nodes detected! Make sure that VR is enabled in settings and that headset is connected properly." );
            }

            int trackerSlot = 0;
            Vector3 position = Vector3.zero;
            // headPosition stays zero unless a head node reports a position; the relative
            // placement of hands and trackers below subtracts it to get each device's offset from
            // the head.
            Vector3 headPosition = Vector3.zero;
            Quaternion rotation;
            foreach( var nodeState in xrNodeStates ) {
                if( nodeState.nodeType == XRNode.Head ) {
                    // A head without a position or rotation leaves the HMD transform as it was,
                    // and only the first head node is used.
                    if( !nodeState.TryGetPosition( out headPosition ) ) { break; }
                    if( !nodeState.TryGetRotation( out rotation ) ) { break; }

                    if ( receiver.trackHeadPosition ) {
                        receiver.Hmd.transform.localPosition = headPosition;
                    }
                    if ( receiver.trackHeadRotation ) {
                        receiver.Hmd.transform.localRotation = rotation;
                    }

                    break;
                }
            }

            // Demoting before the node loop means a device stays Tracking only if its pose arrives
            // this frame; devices in any other state are left alone.
            if( receiver.LeftHand.deviceState == InputDeviceState.Tracking ) {
                receiver.LeftHand.deviceState = InputDeviceState.Lost;
            }
            if( receiver.RightHand.deviceState == InputDeviceState.Tracking ) {
                receiver.RightHand.deviceState = InputDeviceState.Lost;
            }

            foreach( InputDevice device in receiver.Trackers ) {
                if( device.deviceState == InputDeviceState.Tracking ) {
                    device.deviceState = InputDeviceState.Lost;
                }
            }

            foreach( var nodeState in xrNodeStates ) {
                switch( nodeState.nodeType ) {
                    case XRNode.LeftHand:
                        if( nodeState.TryGetPosition( out position ) && nodeState.TryGetRotation( out rotation ) ) {
                            if( receiver.trackHands ) {
                                if( receiver.devicesRelativeToHmd ) {
                                    // The device keeps its tracked offset from the head node, is
                                    // placed that far from the HMD and then rotated by the rig's
                                    // yaw about it.
                                    receiver.LeftHand.transform.position = position + (receiver.Hmd.transform.position - headPosition);
                                    receiver.LeftHand.transform.RotateAround( receiver.Hmd.transform.position, Vector3.up, receiver.transform.eulerAngles.y );
                                } else {
                                    // Otherwise the raw tracked position is written in the
                                    // parent's local space with no head correction.
                                    receiver.LeftHand.transform.localPosition = position;
                                }
                                // The rotation is written after RotateAround, so the final
                                // orientation is the tracked local rotation and the orbit
                                // contributes only its position change.
                                receiver.LeftHand.transform.localRotation = rotation;
                                receiver.LeftHand.deviceState = InputDeviceState.Tracking;
                                receiver.LeftHand.Show();
                            }
                        }
                        break;
                    case XRNode.RightHand:
                        if( nodeState.TryGetPosition( out position ) && nodeState.TryGetRotation( out rotation ) ) {
                            if( receiver.trackHands ) {
                                if( receiver.devicesRelativeToHmd ) {
                                    // Example: with the head node at (0, 1.6, 0), the HMD at (5,
                                    // 1.7, 2) and the hand node at (0.2, 1.2, 0.3), the hand lands
                                    // at (5.2, 1.3, 2.3) before the orbit by the rig's yaw.
                                    receiver.RightHand.transform.position = position + (receiver.Hmd.transform.position - headPosition);
                                    receiver.RightHand.transform.RotateAround( receiver.Hmd.transform.position, Vector3.up, receiver.transform.eulerAngles.y );
                                } else {
                                    receiver.RightHand.transform.localPosition = position;
                                }
                                receiver.RightHand.transform.localRotation = rotation;
                                receiver.RightHand.deviceState = InputDeviceState.Tracking;
                                receiver.RightHand.Show();
                            }
                        }
                        break;
                    case XRNode.HardwareTracker:
                        // Trackers fill slots in the order their nodes appear. The slot advances
                        // only after a posed tracker is placed with trackTrackers on, and nodes
                        // beyond the array log an error every frame.
                        if( receiver.Trackers.Length > trackerSlot ) {
                            if( nodeState.TryGetPosition( out position ) && nodeState.TryGetRotation( out rotation ) ) {
                                if( receiver.trackTrackers ) {
                                    if( receiver.devicesRelativeToHmd ) {
                                        receiver.Trackers[trackerSlot].transform.position = position + (receiver.Hmd.transform.position - headPosition);
                                        receiver.Trackers[trackerSlot].transform.RotateAround( receiver.Hmd.transform.position, Vector3.up, receiver.transform.eulerAngles.y );
                                    } else {
                                        receiver.Trackers[trackerSlot].transform.localPosition = position;
                                    }
                                    receiver.Trackers[trackerSlot].transform.localRotation = rotation;
                                    receiver.Trackers[trackerSlot].deviceState = InputDeviceState.Tracking;
                                    receiver.Trackers[trackerSlot].Show();
                                    trackerSlot++;
                                }
                            }
                        } else {
                            Debug.LogError( $"Tracker {trackerSlot} connected, but there is no place for it!" );
                        }
                        break;
                }
            }

            receiver.LeftHand.UpdateButtons();
            // Hysteresis: a value above 0.7 presses, below 0.65 releases, and in between keeps the
            // previous state, so 0.68 stays pressed after 0.75 and stays released after 0.5.
            if( UnityEngine.Input.GetAxisRaw( "XR_LeftControllerTrigger" ) > 0.7f ) {
                receiver.LeftHand.primaryButton = true;
            } else if( UnityEngine.Input.GetAxisRaw( "XR_LeftControllerTrigger" ) < 0.65f ) {
                receiver.LeftHand.primaryButton = false;
            }
            receiver.LeftHand.secondaryButton = UnityEngine.Input.GetKey( KeyCode.JoystickButton8 );
            receiver.LeftHand.additionalButton = UnityEngine.Input.GetKey( KeyCode.JoystickButton2 );

            receiver.RightHand.UpdateButtons();
            if( UnityEngine.Input.GetAxisRaw( "XR_RightControllerTrigger" ) > 0.7f ) {
                receiver.RightHand.primaryButton = true;
            } else if( UnityEngine.Input.GetAxisRaw( "XR_RightControllerTrigger" ) < 0.65f ) {
                receiver.RightHand.primaryButton = false;
            }
            receiver.RightHand.secondaryButton = UnityEngine.Input.GetKey( KeyCode.JoystickButton9 );
            receiver.RightHand.additionalButton = UnityEngine.Input.GetKey( KeyCode.JoystickButton0 );
        }

        public override bool SendData(InputDeviceType target, InputDeviceData data) {
            if( data is InputDeviceHapticData hapticData ) {

                switch( target ) {
                    case InputDeviceType.LeftHand:
                        // Coroutines need a MonoBehaviour, so the receiver hosts them, and this
                        // call returns before any pulse plays.
                        receiver.StartCoroutine(SendHapticImpulseCoroutine(XRNode.LeftHand, hapticData));
                        break;
                    case InputDeviceType.RightHand:
                        receiver.StartCoroutine(SendHapticImpulseCoroutine(XRNode.RightHand, hapticData));
                        break;
                    // Trackers and other targets take no haptics, so they report false, as does
                    // any non-haptic data below.
                    default: return false;
                }

                return true;
            }

            return false;
        }

        IEnumerator SendHapticImpulseCoroutine(XRNode target, InputDeviceHapticData hapticData ) {
            // The device is looked up once, so the whole sequence goes to the device present when
            // it starts.
            UnityEngine.XR.InputDevice device = InputDevices.GetDeviceAtXRNode(target);
            for( int i = 0; i < hapticData.count; i++ ) {
                // Each pulse uses channel 0 with a 1 second duration and is followed by a wait of
                // delay seconds, so count 3 with delay 0.2 sends at 0, 0.2 and 0.4 seconds; a
                // count of zero or less sends nothing.
                device.SendHapticImpulse(0, hapticData.amplitude, 1);
                yield return new WaitForSeconds(hapticData.delay);
            }
        }
    }
}
