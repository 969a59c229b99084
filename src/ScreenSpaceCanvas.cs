/*
 * Keeps a canvas floating a fixed distance in front of a camera, facing along its view. Start
 * sizes the canvas in camera pixels and scales it to fill the camera's vertical view at that
 * distance. If no camera is assigned, it falls back to the player headset camera.
 */
using BELVONO.Input;
using UnityEngine;

public class ScreenSpaceCanvas : MonoBehaviour
{
    public float distanceFromCamera = 5f;
    public bool flipForwardDirection = true;
    public bool usePlayerCamera = true;
    public Camera cam;
    public Canvas canvas;

    private void Start() {
        if (cam == null && usePlayerCamera) {
            cam = Player.Instance.Hmd.Camera;
        }

        RectTransform canvasTransform = canvas.transform as RectTransform;
        canvasTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cam.pixelWidth);
        canvasTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cam.pixelHeight);
        
        // The view height at distance d is 2·d·tan(fov/2), and dividing by the pixel height gives
        // world units per canvas pixel. For example, d 5 and fov 60 give about 5.77 units, and
        // 5.77 / 1080 ≈ 0.0053.
        float scale = 
            2 * distanceFromCamera * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) / cam.pixelHeight;

        canvasTransform.localScale = Vector3.one * scale;
    }

    private void Update() {
        canvas.transform.position = cam.transform.position + cam.transform.forward * distanceFromCamera;
        // With flipping on, the canvas forward matches the camera's forward; with it off, the
        // canvas faces back toward the camera.
        canvas.transform.forward = cam.transform.forward * (flipForwardDirection ? 1 : -1);
    }
}
