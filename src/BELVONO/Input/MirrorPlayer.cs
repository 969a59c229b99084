/*
 * Copies the world position and rotation of the Player's HMD and hands onto the assigned
 * transforms every frame, skipping any slot left unassigned. It reads them through
 * Player.Instance, so it follows whichever Player that property resolves to.
 */
using UnityEngine;

namespace BELVONO.Input {
    public class MirrorPlayer : MonoBehaviour {
        public Transform hmd;
        public Transform leftHand;
        public Transform rightHand;

        void Update() {
            if( hmd ) {
                hmd.transform.position = Player.Instance.Hmd.transform.position;
                hmd.transform.rotation = Player.Instance.Hmd.transform.rotation;
            }

            if( leftHand ) {
                leftHand.transform.position = Player.Instance.LeftHand.transform.position;
                leftHand.transform.rotation = Player.Instance.LeftHand.transform.rotation;
            }

            if( rightHand ) {
                rightHand.transform.position = Player.Instance.RightHand.transform.position;
                rightHand.transform.rotation = Player.Instance.RightHand.transform.rotation;
            }
        }
    }
}
