using UnityEngine;

/// <summary>
/// Dial that turns its needle about the needle's local Z by the indication, in degrees.
/// </summary>
public class NeedleToolDial : ToolDial
{
    [SerializeField]
    private Transform needle = null;

    protected override void DisplayIndication(float measurement)
    {
        // Negative, so a positive reading swings the needle clockwise as seen from the dial's
        // front (looking along +Z).
        needle.localRotation = Quaternion.Euler(0f, 0f, -measurement);
    }
}
