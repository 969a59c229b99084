/*
 * Implements an on-screen joystick. Pointer down and drag convert the pointer into the container's
 * local space, normalize it to roughly -1 to 1 per axis, limit it to the unit circle, store it as
 * direction and move the stick image to match. Releasing the pointer recenters the stick and
 * zeroes direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UIJoystick : MonoBehaviour,
    IDragHandler, IPointerUpHandler,
    IPointerDownHandler
{
    
    public Image container;
    public Image stick;
    public Vector3 direction;

    private void Start() {
        direction = Vector3.zero;
    }

    public void OnDrag(PointerEventData ev)
    {
        Vector2 tempCoords = Vector2.zero;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(container.rectTransform, ev.position, ev.pressEventCamera, out tempCoords);

        // Dividing by the container size turns local units into a fraction of its width and
        // height.
        tempCoords.x /= container.rectTransform.sizeDelta.x;
        tempCoords.y /= container.rectTransform.sizeDelta.y;

        // With pivot 1 the local fraction spans -1 to 0, so ×2 + 1 maps it to -1 to 1. Other
        // pivots take the 0 to 1 path instead: for example, a point three quarters across gives
        // 0.75 · 2 - 1 = 0.5.
        float x = (container.rectTransform.pivot.x == 1) ? tempCoords.x * 2 + 1 : tempCoords.x * 2 - 1;
        float y = (container.rectTransform.pivot.y == 1) ? tempCoords.y * 2 + 1 : tempCoords.y * 2 - 1;


        direction = new Vector3(x, y, 0);
        // Corners are pulled back onto the circle; for example, (1, 1) becomes about (0.707,
        // 0.707).
        direction = (direction.magnitude > 1) ? direction.normalized : direction;

        // The stick travels at most a third of the container size; for example, a 300-wide
        // container allows 100 each way.
        stick.rectTransform.anchoredPosition = new Vector3(direction.x * (container.rectTransform.sizeDelta.x / 3), direction.y * (container.rectTransform.sizeDelta.y / 3));

    }

    public void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
    }

    public void OnPointerUp(PointerEventData ped)
    {
        direction = Vector3.zero;
        stick.rectTransform.anchoredPosition = Vector3.zero;
    }
}
