/*
 * Serializable pairing of a sprite with the color to show it in.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorIcon
{
    public Sprite icon;
    public Color color;

    public ColorIcon(Sprite icon, Color color)
    {
        this.icon = icon;
        this.color = color;
    }
}
