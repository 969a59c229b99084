/*
 * An InputDevice that adds no behaviour of its own.
 */
namespace BELVONO.Input {
    public class Tracker : InputDevice { }
}
