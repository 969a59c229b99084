/*
 * Three sliders edit a colour as hue, saturation and value. Any slider change repaints
 * valueBackground with the current hue and saturation at full brightness and passes the whole
 * colour to onValueChanged. Start attaches the listeners, and SetColor writes the sliders, which
 * fires them again whenever a value changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour {

    public Slider hue, saturation, value;
    public Image valueBackground;

    public Action<Color> onValueChanged; 

    private void Start()
    {
        hue.onValueChanged.AddListener(ValueChanged);
        saturation.onValueChanged.AddListener(ValueChanged);
        value.onValueChanged.AddListener(ValueChanged);
    }

    private void ValueChanged(float a)
    {
        valueBackground.color = Color.HSVToRGB(hue.value, saturation.value, 1);
        onValueChanged?.Invoke(GetColor());
    }

    public void SetColor(Color color)
    {
        Color.RGBToHSV(color, out float h, out float s, out float val);
        hue.value = h;
        saturation.value = s;
        value.value = val;
    }

    public Color GetColor()
    {
        return Color.HSVToRGB(hue.value, saturation.value, value.value);
    }
}
