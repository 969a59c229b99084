/*
 * Raises task progress while the target stays inside a shape area around this object or the
 * override center, and lowers it when the target is outside.
 */
using BELVONO.Scenarios;
using UnityEngine;
using UnityEngine.Serialization;

public class ObjectPositionTask : Task
{
    [SerializeField] private Transform target = default;
    [SerializeField] private float requiredTime = 0;

    [SerializeField] private Transform overrideCenter = default;
    [SerializeField] private ShapeArea area = default;

    public override void UpdateProcess()
    {
        base.UpdateProcess();

        if (CheckTargetInRange())
        {
            if (requiredTime == 0f)
            {
                FullfillProgress();
                return;
            }

            // With requiredTime 4, progress grows by 0.25 per second inside the area, so four
            // seconds of continuous presence fill it. A value of zero is handled above as an
            // instant fill, which avoids dividing by zero.
            IncreaseProgress(1f / requiredTime * Time.deltaTime);
        }
        else
        {
            DecreaseProgress();
        }
    }
    
    private bool CheckTargetInRange()
    {
        return area.Contains(overrideCenter ? overrideCenter.position : transform.position, target.position);
    }

    private void OnDrawGizmosSelected()
    {
        area.Draw(overrideCenter ? overrideCenter.position : transform.position);
    }
}
