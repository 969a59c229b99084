using UnityEngine;

namespace BELVONO.Input {
    /// <summary>
    /// The head; providers write its pose.
    /// </summary>
    public class Hmd : MonoBehaviour {

        Camera cam;
        float floorHeight;

        public Camera Camera {
            get {
                if( !cam ) { cam = GetComponentInChildren<Camera>( true ); }
                return cam;
            }
        }

        /// <summary>
        /// The floor point under the head; setting it only sets the floor height.
        /// </summary>
        public Vector3 FeetPosition {
            get {
                Vector3 head = transform.position;
                return new Vector3( head.x, floorHeight, head.z );
            }
            set { floorHeight = value.y; }
        }
    }
}
