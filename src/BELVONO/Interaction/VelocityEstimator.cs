/*
 * Estimates the linear and angular velocity of this transform over a sampling window. Begin
 * allocates ring buffers and snapshots the pose, FixedUpdate stores one velocity sample per
 * physics step, and Finish averages the most recent samples into linearVelocity and
 * angularVelocity and stops sampling. A sampleCount of -1 means idle.
 */
using UnityEngine;

namespace BELVONO.Interaction {
    public class VelocityEstimator : MonoBehaviour {
        [SerializeField]
        private int velocityFrames = 5;
        [SerializeField]
        private int angularVelocityFrames = 11;

        Vector3[] velocitySamples;
        Vector3[] angularVelocitySamples;

        int sampleCount = -1;

        Vector3 previousPosition;
        Quaternion previousRotation;

        public Vector3 linearVelocity { get; private set; }
        public Vector3 angularVelocity { get; private set; }

        public void Begin() {
            velocitySamples = new Vector3[velocityFrames];
            angularVelocitySamples = new Vector3[angularVelocityFrames];

            previousPosition = transform.position;
            previousRotation = transform.rotation;
            sampleCount = 0;
        }
        public void Finish() {

            linearVelocity = Vector3.zero;
            // Finish averages at most a buffer's length of the newest samples: with velocityFrames
            // 5 and 7 steps, slots 0 and 1 hold steps 5 and 6, so steps 2 to 6 are averaged. Zero
            // steps give zero velocity.
            int frames = Mathf.Min(sampleCount, velocitySamples.Length);
            for( int f=0; f<frames; f++ ) {
                linearVelocity += velocitySamples[f];
            }
            if( frames > 0 ) { linearVelocity /= frames; }

            angularVelocity = Vector3.zero;
            int angularFrames = Mathf.Min(sampleCount, angularVelocitySamples.Length);
            for( int f = 0; f < angularFrames; f++ ) {
                angularVelocity += angularVelocitySamples[f];
            }
            if( angularFrames > 0 ) { angularVelocity /= angularFrames; }

            sampleCount = -1;
        }

        void FixedUpdate() {

            if( sampleCount == -1 ) { return; }

            // Inside FixedUpdate, deltaTime returns the fixed step length.
            velocitySamples[ sampleCount % velocitySamples.Length ] = (transform.position - previousPosition) / Time.deltaTime;
            angularVelocitySamples[ sampleCount % angularVelocitySamples.Length ] = QuaternionToAngular( previousRotation, transform.rotation ) / Time.deltaTime;

            previousPosition = transform.position;
            previousRotation = transform.rotation;
            sampleCount++;
        }

        Vector3 QuaternionToAngular( Quaternion from, Quaternion to ) {
            Quaternion diff = to * Quaternion.Inverse(from);
            //Now get the equivalent rotation vector: 

            float angle = 2 * Mathf.Acos(Mathf.Clamp(diff.w, -1, 1)); //Acos in radians

            // Angles above pi are taken the other way round, so q and -q, which both describe the
            // same rotation, give the same rotation vector.
            if( angle > Mathf.PI ) { angle -= Mathf.PI * 2; }

            Vector3 axis = new Vector3(diff.x, diff.y, diff.z);
            if( axis.sqrMagnitude > 0 ) //i.e. there actually is a change of angle.
                axis = angle * axis.normalized;

            return axis;
        }
    }
}
