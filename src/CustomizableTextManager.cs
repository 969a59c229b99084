/*
 * Applies one font-size multiplier and one tint to every CustomizableText under this object,
 * collected once in Awake, inactive ones included. Update re-applies the stored multiplier
 * whenever the screen size changes; prevWidth and prevHeight start at 0, so the first frame with a
 * nonzero size applies it as well.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomizableTextManager : MonoBehaviour
{
    List<CustomizableText> texts;
    float currentFontSizeMultiplier = 1f;

    private void Awake()
    {
        texts = new List<CustomizableText>(GetComponentsInChildren<CustomizableText>(true));
    }

    int prevWidth, prevHeight;
    private void Update()
    {
        if(Screen.width != prevWidth || Screen.height != prevHeight) {
            prevWidth = Screen.width;
            prevHeight = Screen.height;
            SetFontSizeMultiplier(currentFontSizeMultiplier);
        }
    }

    public void SetFontSizeMultiplier(float multiplier)
    {
        currentFontSizeMultiplier = multiplier;

        // Force update layout since font size change later will break layout
        foreach (var text in texts) {
            StartCoroutine(text.SetSizeMultiplierCoroutine(multiplier));
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void SetTintColor(Color tint)
    {
        foreach (var text in texts) {
            text.SetTintColor(tint);
        }
    }
}
