namespace BELVONO.Input {
    /// <summary>
    /// Payload sent to a device through InputReceiver.SendData.
    /// </summary>
    public class InputDeviceData { }
}
