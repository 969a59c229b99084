/*
 * Animates a needle-style reading. A coroutine, started by SetupDial and stopped when the object
 * is disabled, moves a value toward the mapped measurement and hands each step to the subclass's
 * DisplayIndication. The measurement and the fluctuation can change at any time and take effect on
 * the next swing.
 */
using System.Collections;
using UnityEngine;

public abstract class ToolDial : MonoBehaviour
{
    protected float measurement = 0f;
    protected float fluctuations = 0f;

    private float measureSpeed = 0f;
    private float maxValue = 0f;
    private float maxDeflection = 0f;

    private Coroutine displayCoroutine;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        StopDisplaying();
    }

    private void StartDisplay()
    {
        if (displayCoroutine == null)
        {
            displayCoroutine = StartCoroutine(DisplayMeasurementCoroutine());
        }
    }

    private void StopDisplaying()
    {
        if (displayCoroutine != null)
        {
            StopCoroutine(displayCoroutine);
            displayCoroutine = null;
        }
    }

    public void SetupDial(float measureSpeed, float maxValue, float maxDeflection)
    {
        this.measureSpeed = measureSpeed;
        this.maxValue = maxValue;
        this.maxDeflection = maxDeflection;

        StartDisplay();
    }

    public void SetMeasurementValue(float measurement)
    {
        this.measurement = measurement;
    }

    public void SetMeasurementFluctuations(float fluctuations)
    {
        this.fluctuations = fluctuations;
    }

    private IEnumerator DisplayMeasurementCoroutine()
    {
        float currentIndication = 0f;

        while(true)
        {
            // The measurement is clamped to ±maxValue and then mapped from the ±maxValue range
            // onto ±maxDeflection.
            float desiredDeflection = MathfExtensions.Map(MathfExtensions.Clamp(measurement, -maxValue, maxValue), -maxValue, maxValue, -maxDeflection, maxDeflection);
            float deflectionWithFluctuations = desiredDeflection + fluctuations;
            // The needle swings above and below the desired deflection by the fluctuation amount;
            // with a deflection of 45 and a fluctuation of 3, it goes to 48, then 42, and repeats.
            // MoveTowards lands exactly on the target once the target is within one step, which is
            // what ends this equality loop; with measureSpeed at zero the value never moves.
            while (currentIndication != deflectionWithFluctuations)
            {
                currentIndication = Mathf.MoveTowards(currentIndication, deflectionWithFluctuations, measureSpeed * Time.deltaTime);
                DisplayIndication(currentIndication);
                yield return null;
            }

            // The lower target reuses the desiredDeflection computed at the top of the pass, so a
            // new measurement takes effect only on the next pass.
            deflectionWithFluctuations = desiredDeflection - fluctuations;
            while (currentIndication != deflectionWithFluctuations)
            {
                currentIndication = Mathf.MoveTowards(currentIndication, deflectionWithFluctuations, measureSpeed * Time.deltaTime);
                DisplayIndication(currentIndication);
                yield return null;
            }

            // With zero fluctuation, both inner loops can finish without yielding, and this wait
            // keeps the outer loop from repeating within a single frame.
            yield return null;
        }
    }

    protected abstract void DisplayIndication(float measurement);
}
