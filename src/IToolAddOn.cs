/// <summary>
/// Hooks a tool add-on gets for setup, work, idle, pick, hold and drop.
/// </summary>
public interface IToolAddOn
{
    void SetupAddOn();
    void StartWorking();
    void ContinueWorking();
    void StopWorking();
    void ContinueIdle();
    void Picked();
    void ContinueHold();
    void Dropped();
}
