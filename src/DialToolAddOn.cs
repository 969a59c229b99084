/*
 * Creates a dial from a prefab as a child of this object while the tool is held and destroys it on
 * drop. It passes the configured speed, range and deflection to the dial and forwards measurement
 * values and fluctuation amounts to it.
 */
using UnityEngine;

public class DialToolAddOn : ToolAddOn
{
    [SerializeField]
    private ToolDial toolDialPrefab = null;
    [SerializeField]
    private float measureSpeed;
    [SerializeField]
    private float maxValue;
    [SerializeField]
    private float maxDeflection;

    private ToolDial activeToolDial;
    private float lastReading = 0f;

    public override void Picked()
    {
        base.Picked();
        activeToolDial = Instantiate(toolDialPrefab, transform);
        activeToolDial.SetupDial(measureSpeed, maxValue, maxDeflection);
    }

    public override void Dropped()
    {
        base.Dropped();
        if (activeToolDial)
        {
            Destroy(activeToolDial.gameObject);
        }
        activeToolDial = null;
    }

    public void SetFluctuations(float measurementFluctuations)
    {
        // This is valid only between Picked and Dropped, while activeToolDial is set.
        activeToolDial.SetMeasurementFluctuations(measurementFluctuations);
    }

    public void DisplayValue(float measurementValue)
    {
        activeToolDial.SetMeasurementValue(measurementValue);
        lastReading = measurementValue;
    }
}
