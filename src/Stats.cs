/*
 * Shows an FPS readout and a scrolling graph. Each frame records two values into ring buffers
 * indexed by frame count modulo bufferSize. The first is an estimate from the time between this
 * script's Update and the end of the frame, captured by a WaitForEndOfFrame coroutine. The second
 * is the real rate from unscaled delta time. The very early execution order makes startTime come
 * before other scripts' Updates, so the estimate spans the rest of the frame's work. Both texts
 * show the buffer average and minimum, colored by threshold. Each frame clears one texture column
 * and plots the estimate as a single dot.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[DefaultExecutionOrder(-99999999)]
public class Stats : MonoBehaviour
{
    [Header("Text")]
    public Text leftText;
    public Text rightText;
    [Header("Graph")]
    public RawImage graph;

    public int maxFps = 200;

    [Header("Advanced")]
    public bool unlockTargetFramerate = true;
    public int bufferSize = 32;
    public int windows = 4;

    private readonly Color green = new Color(0.50f, 0.75f, 0.30f);
    private readonly Color orange = new Color(1.00f, 0.75f, 0.25f);
    private readonly Color red = new Color(0.85f, 0.25f, 0.25f);

    private int currentIdx;
    private Texture2D texture;
    private float[] estimatedTimes;
    private float[] realTimes;
    private int curWindow;
    private Color32[] column;
    private float startTime;
    private float endTime;

    private void Start()
    {
        if (unlockTargetFramerate)
        {
            Application.targetFrameRate = 0;
            // Turning vSync off stops rendering from being held to the display refresh rate.
            QualitySettings.vSyncCount = 0;
        }

        texture = new Texture2D(bufferSize * windows, maxFps, TextureFormat.RGBA32, false);
        graph.texture = texture;

        estimatedTimes = new float[bufferSize];
        realTimes = new float[bufferSize];

        column = new Color32[texture.height];
        var colorFiller = new Color32(0, 0, 0, 200);
        // This translucent dark column is written over a graph column each frame to erase the
        // previous sweep's dot.
        for (var i = 0; i < column.Length; i++) column[i] = colorFiller;
    }

    private void Update()
    {
        var frameIdx = Time.frameCount % bufferSize;

        // Uses the start and end recorded during the previous frame, so the estimate lags one
        // frame behind.
        var estimatedFps = 1f / (endTime - startTime);
        estimatedTimes[frameIdx] = estimatedFps;

        var realFps = Mathf.Max(1f / Time.unscaledDeltaTime, 0);
        realTimes[frameIdx] = realFps;

        // The estimated text waits until the buffer's last slot has been written, so the initial
        // zeros do not pull the average down.
        if (estimatedTimes[estimatedTimes.Length - 1] != 0)
        {
            var estimatedAvg = estimatedTimes.Average();
            leftText.text = string.Format("●{0:F2} ▼{1:F2}\n",
                estimatedAvg,
                estimatedTimes.Min()
            );
            leftText.color = FpsToColor(estimatedAvg);
        }

        var realAvg = realTimes.Average();
        rightText.text = string.Format("●{0:F2} ▼{1:F2}",
            realAvg,
            realTimes.Min()
        );
        rightText.color = FpsToColor(realAvg);

        // Example with bufferSize 32 and windows 4: the texture is 128 wide, and frame slot 5 in
        // window 2 draws column 69. The window advances after slot 31 and wraps after 4, so the
        // graph sweeps left to right.
        var idx = frameIdx + curWindow * bufferSize;
        if (frameIdx == bufferSize - 1) curWindow++;
        if (curWindow >= windows) curWindow = 0;

        texture.SetPixels32(idx, 0, 1, texture.height, column);
        // Height is the fraction of maxFps mapped onto the rows. For example, 100 fps with maxFps
        // 200 gives row (int)(0.5 · 199) = 99.
        texture.SetPixel(idx,
            (int) (Mathf.Clamp01(estimatedFps / maxFps) * (texture.height - 1)),
            FpsToColor(estimatedFps));
        texture.Apply();

        startTime = Time.realtimeSinceStartup;
        StartCoroutine(FrameEnd());
    }

    private Color FpsToColor(float fps)
    {
        // Above 80 is green and above 60 is orange; exactly 60 or below is red.
        return fps > 80
            ? green
            : fps > 60
                ? orange
                : red;
    }

    private IEnumerator FrameEnd()
    {
        yield return new WaitForEndOfFrame();
        endTime = Time.realtimeSinceStartup;
    }
}
