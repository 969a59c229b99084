using BELVONO.Input;
using UnityEngine;

namespace BELVONO.Interaction {
    /// <summary>
    /// A Pickable that a holding hand turns about one local axis through its origin, instead of
    /// carrying it: the turn follows the hand's position around that axis.
    /// </summary>
    public class Rotatable : Pickable {

        [SerializeField] Vector3 axis = Vector3.up;

        Vector3 grabDirection;

        /// <summary>
        /// Signed degrees turned about the axis since the start; counts past a full turn.
        /// </summary>
        public float Angle { get; private set; }

        public override void ResetPosition() {
            base.ResetPosition();
            Angle = 0;
        }

        protected override void Grab( Hand hand ) {
            grabDirection = DirectionTo( hand );
        }

        protected override void Follow( Hand hand ) {
            Vector3 direction = DirectionTo( hand );
            // A hand on the axis gives no direction to turn by.
            if( direction.sqrMagnitude < 1e-8f || grabDirection.sqrMagnitude < 1e-8f ) {
                grabDirection = direction;
                return;
            }
            Vector3 worldAxis = transform.rotation * axis;
            float delta = Vector3.SignedAngle( grabDirection, direction, worldAxis );
            transform.rotation = Quaternion.AngleAxis( delta, worldAxis ) * transform.rotation;
            Angle += delta;
            grabDirection = direction;
        }

        Vector3 DirectionTo( Hand hand ) {
            Vector3 worldAxis = transform.rotation * axis;
            return Vector3.ProjectOnPlane( hand.transform.position - transform.position, worldAxis );
        }
    }
}
