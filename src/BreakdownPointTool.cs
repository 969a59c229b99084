/*
 * Forwards the default and broken setup of a breakdown point to the assigned tool, which must
 * implement IBreakable; otherwise an error naming this GameObject is logged and nothing changes.
 */
using BELVONO.Scenarios;
using UnityEngine;

public class BreakdownPointTool : BreakdownPoint
{
    public Tool breakableTool;

    public override void SetupDefault()
    {
        SetToolBroken(false);
    }

    public override void SetupBroken()
    {
        SetToolBroken(true);
    }

    private void SetToolBroken(bool broken)
    {
        if (breakableTool is IBreakable breakable)
            breakable.SetBroken(broken);
        else
            Debug.LogError($"Tool assigned in BreakdownPointTool must implement the IBreakable interface! (GameObject:{name})");
    }
}
