/// <summary>
/// Tool that only keeps the broken state a BreakdownPointTool gives it.
/// </summary>
public class BreakableTool : Tool, IBreakable
{
    public bool IsBroken { get; private set; }

    public void SetBroken(bool broken)
    {
        IsBroken = broken;
    }
}
