/// <summary>
/// When an interaction visualization shows: used, focused, not focused, or not used.
/// </summary>
public enum InteractionVisualizationBehaviour
{
    WhenUsed,
    WhenFocused,
    WhenNotFocused,
    WhenNotUsed
}
