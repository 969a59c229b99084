/*
 * Sets task progress to the rotatable's angle divided by the required angle, clamped to 0..1. With
 * a required angle of 90, an angle of 45 gives 0.5.
 */
using BELVONO.Interaction;
using BELVONO.Scenarios;
using UnityEngine;

public class RotatableTask : Task
{
    public Rotatable rotatable;
    public float requiredAngle = 90f;

    public override void StartProcess()
    {
        base.StartProcess();
    }

    public override void UpdateProcess()
    {
        base.UpdateProcess();

        SetProgress(Mathf.Clamp01(rotatable.Angle / requiredAngle));
    }
}
