/*
 * Which input provider drives a Player; None is the zero value.
 */
namespace BELVONO.Input {
    public enum InputProviderType {
        None,
        DesktopFree,
        DesktopFPS,
        VirtualReality
    }
}
