// Stand-in for the Unity engine's XR API: node states and haptic impulses come from and go to the host
// (UnityEngine.Host). Written for this project; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public enum XRNode { Head = 3, LeftHand, RightHand, HardwareTracker = 8 }

    public struct XRNodeState
    {
        public XRNode nodeType { get; set; }
        public bool tracked { get; set; }
        public Vector3 position { set { positionValue = value; hasPosition = true; } }
        public Quaternion rotation { set { rotationValue = value; hasRotation = true; } }
        Vector3 positionValue; Quaternion rotationValue; bool hasPosition, hasRotation;

        public bool TryGetPosition(out Vector3 position) { position = positionValue; return tracked && hasPosition; }
        public bool TryGetRotation(out Quaternion rotation) { rotation = rotationValue; return tracked && hasRotation; }
    }

    public static class XRSettings { public static bool enabled { get { return Host.XREnabled; } } }

    public static class InputTracking
    {
        public static bool disablePositionalTracking { get; set; }
        public static void GetNodeStates(List<XRNodeState> nodeStates) { nodeStates.Clear(); nodeStates.AddRange(Host.NodeStates); }
    }

    public struct InputDevice
    {
        internal XRNode node;
        /// <summary>
        /// This stub returns true for any node while XR is enabled, while in Unity a device got for
        /// a node with nothing at it is not valid.
        /// </summary>
        public bool isValid { get { return Host.XREnabled; } }
        public bool SendHapticImpulse(uint channel, float amplitude, float duration = 1)
        {
            if (!isValid) return false;
            Host.Haptics.Add((node, channel, amplitude, duration));
            return true;
        }
    }

    public static class InputDevices { public static InputDevice GetDeviceAtXRNode(XRNode node) { return new InputDevice { node = node }; } }
}
