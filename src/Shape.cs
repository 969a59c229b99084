/// <summary>
/// Three shape kinds: box, cylinder and sphere.
/// </summary>
public enum Shape
{
    Box,
    Cylinder,
    Sphere
}
