/*
 * Reports the condition as met when the target lies inside a shape area. The area is centered on
 * this object or, if set, on the override transform, and the same center is used to draw the area
 * in red when the object is selected.
 */
using BELVONO.Scenarios;
using UnityEngine;
using UnityEngine.Serialization;

public class ObjectPositionFailCondition : FailCondition
{
    [SerializeField] private Transform target = default;

    [SerializeField] private ShapeArea area = default;
    [SerializeField] private Transform overrideTransform = default;

    private Vector3 Center => overrideTransform ? overrideTransform.position : transform.position;

    public override bool CheckCondition()
    {
        return area.Contains(Center, target.position);
    }

    private void OnDrawGizmosSelected()
    {
        area.Draw(Center, Color.red);
    }
}
