/*
 * Keeps a world-space icon floating in front of the headset, tilted from the gaze direction toward
 * a target point, and draws a line from the icon to that point. SetupIcon must run first, because
 * it creates the line renderer and tints both images with the material color. SetTarget supplies
 * the point. UpdateIcon, called each frame by the owner, moves the icon and sets the radial fill
 * from progress.
 */
using BELVONO.Input;
using UnityEngine;
using UnityEngine.UI;

public class InterestPointIcon : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private Image radialImage;
    [SerializeField] private Text text;

    private LineRenderer line;
    private Transform target;
    private Vector3 offset;

    /// <summary>
    /// Lets the first update place the icon directly instead of sliding it in from where it was
    /// spawned.
    /// </summary>
    private bool positionInitialized = false;
    /// <summary>
    /// Zero means no direction has been stored yet, and while it is zero the reuse branch below
    /// cannot run.
    /// </summary>
    private Vector3 prevResultDir = Vector3.zero;
    private float sizeScale = 1f;

    public InterestPointIcon SetupIcon(Sprite icon, Sprite radialIcon, Material material)
    {
        iconImage.sprite = icon;
        radialImage.sprite = radialIcon;

        line = this.EnsureComponent<LineRenderer>();
        line.startWidth = 0.006f;
        line.material = material;

        iconImage.color = material.color;
        radialImage.color = material.color;

        text.enabled = false;

        return this;
    }

    public void SetTarget(Transform target, Vector3 offset = default(Vector3))
    {
        this.target = target;
        this.offset = offset;
    }

    public void SetText(string message)
    {
        text.enabled = true;
        text.text = message;
    }

    public void UpdateIcon(float progress)
    {
        UpdateIconPositionNorrivio();
        UpdateColor(progress);
    }

    public void SetScale(float scale)
    {
        transform.localScale = Vector3.one * scale;
        sizeScale = scale;
    }

    private void UpdateIconPositionNorrivio()
    {
        Vector3 centerEyePosition = Player.Instance.Hmd.transform.position;
        Vector3 centerEyeForward = Player.Instance.Hmd.transform.forward;
        Quaternion centerEyeRotation = Player.Instance.Hmd.transform.rotation;

        Vector3 position = target.position + offset;

        Vector3 diff = position - centerEyePosition;
        float dist = diff.magnitude;
        Vector3 dirNormalized = diff.normalized;

        // The target direction is first pulled 5 degrees toward the gaze, and then the gaze is
        // turned at most 25 degrees toward that result. For a target 40 degrees off the gaze, the
        // intermediate direction is 35 degrees off and the icon sits 25 degrees off. For a target
        // 20 degrees off, the icon sits 15 degrees off, because RotateTowards never overshoots.
        float lookMaxAngle = 5f;
        float dirMaxDeg = 25f; // change this to adjust how fast the icon rotates towards the target.
                                    // 0 = doesn't rotate, 180 = rotates all the way to target,
                                    // more than 180 -> icon ends up in circle instead of straight to the target
        Vector3 intermediateDir = Vector3.RotateTowards(dirNormalized, centerEyeForward, lookMaxAngle * Mathf.Deg2Rad, 0);
        Vector3 resultDir = Vector3.RotateTowards(centerEyeForward, intermediateDir, dirMaxDeg * Mathf.Deg2Rad, 0);
        // When the target lies within 5 degrees of the gaze, the last direction (once one is
        // stored) is reused so the icon does not jitter over the target itself.
        if (Vector3.Angle(centerEyeForward, dirNormalized) < lookMaxAngle && prevResultDir != Vector3.zero)
        {
            resultDir = prevResultDir;
        }
        else
        {
            prevResultDir = resultDir;
        }

        // The icon sits at most 2 units from the eye. A nearer target places it at the target's
        // own distance, so a target 0.8 away puts the icon 0.8 along resultDir.
        float overridenDistance = 2f;

        Vector3 newPos = centerEyePosition + resultDir * Mathf.Min(overridenDistance, dist);
        if (!positionInitialized)
        {
            positionInitialized = true;
            transform.position = newPos;
        }
        // After the first frame, the icon covers 8 × deltaTime of the remaining distance each
        // frame, about 13% at 60 fps. On the first frame it snaps into place, so the lerp moves it
        // no further.
        transform.position = Vector3.Lerp(transform.position, newPos, 8f * Time.deltaTime);
        // Forward points from the eye out through the icon, along the line of sight.
        transform.forward = (transform.position - centerEyePosition).normalized;

        Vector3 dir = (target.position + offset - transform.position).normalized;
        // The line starts 0.075 units from the icon's center toward the target, scaled by
        // sizeScale, and ends at the target point.
        line.SetPositions(new Vector3[] { transform.position + dir * (0.075f * sizeScale), position });
    }

    private void UpdateColor(float progress)
    {
        radialImage.fillAmount = progress;
    }
}
