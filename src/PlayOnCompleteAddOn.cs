/*
 * Plays a one-shot audio clip at this object's position when the add-on is stopped.
 */
using BELVONO.Scenarios;
using UnityEngine;

public class PlayOnCompleteAddOn : AddOn
{
    public AudioClip clip;

    public override void StopAddOn()
    {
        base.StopAddOn();
        AudioSource.PlayClipAtPoint(clip, transform.position);
    }
}
