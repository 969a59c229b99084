using UnityEngine;

/// <summary>
/// Dialog spot with one option per serialized message. DialogOptionData cannot be serialized, so
/// there is no action to load: selecting an option logs its message.
/// </summary>
public class SimpleDialogSpot : DialogSpot
{
    [SerializeField] private string[] messages;

    protected override void Initialize()
    {
        base.Initialize();

        foreach (string message in messages)
        {
            AddDialogOption(message, () => Debug.Log($"Dialog option selected: {message}"));
        }
    }
}
