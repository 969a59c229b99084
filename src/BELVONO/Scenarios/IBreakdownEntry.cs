/*
 * Identity and broken state shared by saved entries and scene points.
 */
namespace BELVONO.Scenarios
{
    public interface IBreakdownEntry
    {
        string Uuid { get; }
        string Name { get; }
        bool IsBroken { get; }
    }
}
