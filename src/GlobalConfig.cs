/*
 * Holds the inspector-set colours, materials and fonts for text. Instance finds the scene's
 * GlobalConfig on first use and caches it.
 */
using UnityEngine;

public class GlobalConfig : MonoBehaviour
{
    private static GlobalConfig instance;
    public static GlobalConfig Instance
    {
        get
        {
            // The search runs again on each access for as long as it returns null.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<GlobalConfig>();
            }
            return instance;
        }
    }

    [Header("Colors")]
    public Color text1Color;
    public Color text2Color;
    public Color text3Color;
    public Color textbg1Color;
    public Color textbg2Color;
    public Color textbg3Color;
    public Color texthlColor;

    [Header("Materials")]
    public Material textbgMaterial;
    public Material texthlMaterial;

    [Header("Fonts")]
    public Font boldFont;

    public Font regularFont;

    public Font lightFont;
}
