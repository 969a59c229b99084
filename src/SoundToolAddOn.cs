/*
 * Switches the tool's audio source between the idle, hold and working clips as the tool is picked,
 * dropped and used, skipping any clip that is left empty.
 */
using UnityEngine;

public class SoundToolAddOn : ToolAddOn
{
    [SerializeField] private AudioSource audioSource = null;
    [SerializeField] private AudioClip idleClip = null;
    [SerializeField] private AudioClip holdClip = null;
    [SerializeField] private AudioClip inActionClip = null;

    public override void Picked()
    {
        base.Picked();

        // While the tool is working, picking it up or dropping it leaves the working clip playing;
        // StopWorking later chooses the hold or idle clip.
        if (isBeingUsed)
        {
            return;
        }

        if (holdClip != null)
        {
            audioSource.clip = holdClip;
            audioSource.Play();
        }
    }

    public override void StartWorking()
    {
        base.StartWorking();

        if (inActionClip != null)
        {
            audioSource.clip = inActionClip;
            audioSource.Play();
        }
    }

    public override void Dropped()
    {
        base.Dropped();

        if (isBeingUsed)
        {
            return;
        }

        // The source is stopped first, so a drop with no idle clip leaves silence rather than the
        // hold clip.
        audioSource.Stop();

        if (idleClip != null)
        {
            audioSource.clip = idleClip;
            audioSource.Play();
        }
    }

    public override void StopWorking()
    {
        base.StopWorking();

        audioSource.Stop();

        // When work stops, the hold sound comes back while the tool is still held, else the idle
        // sound.
        if (holdClip != null && isBeingHold)
        {
            audioSource.clip = holdClip;
            audioSource.Play();
        }
        else if (idleClip != null && !isBeingHold)
        {
            audioSource.clip = idleClip;
            audioSource.Play();
        }
    }
}
