/*
 * Scales and tints one UI Text. Initialize runs once, caching the Text and its resizeTextMaxSize
 * as the base size; both public methods call it first, so either may be called first. Size changes
 * are computed from that base, so repeated calls do not compound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CustomizableText : MonoBehaviour {

    public enum CustomizableTextType
    {
        None, Header1, Header2, Normal, Button
    }

	public RectTransform containerRect;
	public CustomizableTextType textType;
	bool initialized = false;
	Text text;
	int originalSize;

	public void Initialize()
	{
		if(!initialized) {
			initialized = true;
			text = GetComponent<Text>();
			if(text == null) {
				Debug.LogError("CustomizableText did not found any Text components in " + gameObject.name);
			}
			originalSize = text.resizeTextMaxSize;
		}
	}

    public IEnumerator SetSizeMultiplierCoroutine(float multiplier)
    {
		Initialize();

        // A base of 20 and a multiplier of 1.5 give 30 for both the font size and the max size.
        // preferredHeight is read only once more than three frames have passed, and it sizes
        // containerRect or, when that is null, this object's RectTransform.
        int newSize = Mathf.RoundToInt(originalSize * multiplier);
		text.fontSize = newSize;
        text.resizeTextMaxSize = newSize;
        int curFrame = Time.frameCount;

        yield return new WaitUntil(() => Time.frameCount > curFrame + 3);

        (containerRect != null ? containerRect : transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, text.preferredHeight);
    }

    public void SetTintColor(Color tint)
    {
		Initialize();

        Color.RGBToHSV(tint, out float H, out float S, out float V);

        // Header2 brightens by 0.2 and Normal by 0.4, both capped at 1; the other types take the
        // tint unchanged.
        switch(textType) {
            case CustomizableTextType.Header2:
                V += 0.2f;
                V = Mathf.Min(1, V);
                break;
            case CustomizableTextType.Normal:
                V += 0.4f;
                V = Mathf.Min(1, V);
                break;
        }

        text.color = Color.HSVToRGB(H, S, V);
    }
}
