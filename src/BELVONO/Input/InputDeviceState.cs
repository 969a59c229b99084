/*
 * Whether a device is tracked; Hand hovers only while Tracking.
 */
namespace BELVONO.Input {
    public enum InputDeviceState {
        Lost,
        Tracking
    }
}
