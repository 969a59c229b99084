/*
 * Animates the image's color toward a target over a set duration. Fade captures the current color
 * as the start point, and Update then interpolates linearly until progress reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFade : MonoBehaviour
{
    public Image image;
    
    /// <summary>
    /// Any negative value means no fade is running.
    /// </summary>
    private float progress = -1f;
    private Color fromColor;
    private Color toColor;
    private float fadeDuration;

    public static ScreenFade instance;
    
    private void Awake() {
        instance = this;
    }

    private void Update() {
        if (progress < 0) {
            return;
        }

        // Progress is a 0–1 fraction. For example, a 0.2 s fade at 60 fps adds about 0.083 per
        // frame and finishes in roughly 12 frames.
        progress += Time.deltaTime / fadeDuration;
        
        if (progress >= 1f) {
            image.color = toColor;
            progress = -1f;
            
            return;
        }

        image.color = Color.Lerp(fromColor, toColor, progress);
    }

    public void Fade(Color target, float duration) {
        // Starting from the current color means a fade issued mid-fade continues smoothly from
        // wherever the last one stopped.
        fromColor = image.color;
        toColor = target;
        progress = 0;
        fadeDuration = duration;
    }

    public void Fade(float alpha, float duration) {
        fromColor = image.color;
        // The alpha overload always fades toward black at the given opacity.
        toColor = new Color(0, 0, 0, alpha);
        progress = 0;
        fadeDuration = duration;
    }
}
