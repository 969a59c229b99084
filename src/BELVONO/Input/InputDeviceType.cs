namespace BELVONO.Input {
    /// <summary>
    /// Tracker values must stay consecutive: tracker t is Tracker0 + t.
    /// </summary>
    public enum InputDeviceType {
        LeftHand,
        RightHand,
        Tracker0,
        Tracker1,
        Tracker2,
        Tracker3
    }
}
