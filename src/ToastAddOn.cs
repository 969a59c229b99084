/*
 * Shows a toast message when the add-on starts, when it stops, or both, depending on two flags; by
 * default it shows only at start.
 */
using BELVONO.Scenarios;
using UnityEngine;

public class ToastAddOn : AddOn
{
    public bool showAtStart = true;
    public bool showAtEnd;
    public string message;

    public override void SetupAddOn()
    {
    }

    public override void StartAddOn()
    {
        if (showAtStart)
        {
            Toast.DisplayMessage(message);
        }
    }

    public override void StopAddOn()
    {
        if (showAtEnd)
        {
            Toast.DisplayMessage(message);
        }
    }
}
