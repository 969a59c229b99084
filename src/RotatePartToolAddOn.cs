/*
 * Turns an optional part of the tool each frame by an Euler increment that depends on state: one
 * for idle, one for held, one for working.
 */
using UnityEngine;

public class RotatePartToolAddOn : ToolAddOn
{
    [SerializeField] private Transform partToRotate = null;

    [SerializeField] private Vector3 idleRotation = new Vector3(0f, 0f, 0f);
    [SerializeField] private Vector3 holdRotation = new Vector3(0f, 0f, 0f);
    [SerializeField] private Vector3 workRotation;

    private Vector3 rotation = new Vector3(0f, 0f, 0f);

    public override void ContinueHold()
    {
        Rotate(holdRotation);
    }

    public override void ContinueWorking()
    {
        Rotate(workRotation);
    }

    public override void ContinueIdle()
    {
        Rotate(idleRotation);
    }

    private void Rotate(Vector3 rotation)
    {
        if (partToRotate)
        {
            // The increment is multiplied onto the current rotation, so it adds up every frame and
            // the turn speed depends on frame rate. A tool that is held and used in the same frame
            // receives both the hold and the work increment.
            partToRotate.rotation *= Quaternion.Euler(rotation);
        }
    }
}
