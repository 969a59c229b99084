/// <summary>
/// Six directions: the three positive axes, then their negatives.
/// </summary>
public enum Axis
{
    axisX,
    axisY,
    axisZ,
    negativeX,
    negativeY,
    negativeZ
}
