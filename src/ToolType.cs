/// <summary>
/// Kinds of tool; None is the zero value, so an unset field is None.
/// </summary>
public enum ToolType
{
    None,
    Screwdriver,
    Wrench,
    Multimeter
}
