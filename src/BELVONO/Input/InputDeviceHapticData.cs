namespace BELVONO.Input {
    /// <summary>
    /// count pulses of the given amplitude, with delay seconds waited after each.
    /// </summary>
    public class InputDeviceHapticData : InputDeviceData {
        public int count;
        public float amplitude;
        public float delay;
    }
}
