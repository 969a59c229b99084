using UnityEngine;

/// <summary>
/// Passes measurements to a dial; activeToolDial must be set before SetFluctuations or
/// DisplayValue.
/// </summary>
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
    }

    public override void Dropped()
    {
        base.Dropped();
        // After a drop, the measurement calls fail until a dial is assigned again.
        activeToolDial = null;
    }

    public void SetFluctuations(float measurementFluctuations)
    {
        activeToolDial.SetMeasurementFluctuations(measurementFluctuations);
    }

    public void DisplayValue(float measurementValue)
    {
        activeToolDial.SetMeasurementValue(measurementValue);
        lastReading = measurementValue;
    }
}
