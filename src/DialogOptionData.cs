/*
 * Immutable pairing of an option's message and its selection callback, consumed by
 * DialogMenu.AddDialogOption.
 */
using System;
using UnityEngine;

public class DialogOptionData
{
    public string Message { get; private set; }
    public Action OnSelect { get; private set; }

    public DialogOptionData(string message, Action OnSelect)
    {
        Message = message;
        this.OnSelect = OnSelect;
    }
}
