/// <summary>
/// Anything whose broken state can be switched on or off.
/// </summary>
public interface IBreakable
{
    void SetBroken(bool broken);
}
