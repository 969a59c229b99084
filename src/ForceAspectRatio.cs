/*
 * Each frame in windowed or fullscreen-window mode, clamps the screen's width-to-height ratio
 * between minRatio and maxRatio by keeping the width and recomputing the height; maximized windows
 * are first switched back to windowed.
 */
using UnityEngine;

/// <summary>
/// 特定のアスペクト比に固定
/// </summary>
public class ForceAspectRatio : MonoBehaviour
{
    public float minRatio = 1f;
    public float maxRatio = 1.8f;

    float lastRatio;

    void Update()
    {
        // ウィンドウ時とフルスクリーンウィンドウ時はリサイズを調整する
        if (Screen.fullScreenMode == FullScreenMode.Windowed
            || Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
        {
            UpdateRatio();
        }

        // 最大化ウィンドウ時はウィンドウモードに戻しておく
        if (Screen.fullScreenMode == FullScreenMode.MaximizedWindow)
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
            UpdateRatio();
        }
    }

    void UpdateRatio()
    {
        var resolution = Screen.currentResolution;
        var cRatio = (float)resolution.width / resolution.height;

        if (lastRatio != cRatio)
        {
            // リサイズ
            float ratio = Mathf.Clamp(cRatio, minRatio, maxRatio);
            int w = resolution.width;
            // Example: 1000x400 gives 2.5, which is clamped to 1.8, so the height becomes
            // round(1000 / 1.8) = 556.
            int h = Mathf.RoundToInt(resolution.width / ratio);
            Screen.SetResolution(w, h, Screen.fullScreenMode);
            // Stores the applied ratio so later frames skip resizing until the current ratio
            // differs from it.
            lastRatio = (float)w / h;
        }
    }
}
