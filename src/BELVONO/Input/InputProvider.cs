/*
 * Base contract for input sources: Initialize stores the receiver that ProvideInput writes poses
 * and buttons into each frame, and the receiver calls Cleanup before a provider is replaced.
 */
namespace BELVONO.Input {
    public abstract class InputProvider {

        protected InputReceiver receiver;

        public abstract InputProviderType providerType { get; }

        public abstract void ProvideInput();
        public abstract bool SendData(InputDeviceType target, InputDeviceData data);

        public virtual void Initialize( InputReceiver receiver ) {
            this.receiver = receiver;
        }
        public abstract void Cleanup();
    }
}
