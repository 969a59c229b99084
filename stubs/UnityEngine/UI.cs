// Stand-in for Unity's UI (UnityEngine.UI, .EventSystems, .Events, Canvas, RectTransformUtility), written for this
// project so its scripts build and run on .NET; nothing is drawn, the components keep and check their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub, while Unity's call brings every canvas's layout and geometry
        /// up to date at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>Without a camera the rect is a screen-space overlay whose world position is in pixels.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam == null
                ? new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1), Vector3.forward)
                : cam.ScreenPointToRay(screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter)) return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(enter));
            return true;
        }
    }
}

namespace UnityEngine.Audio
{
    // Only imported by the scripts; a namespace needs one type to exist.
    public enum AudioMixerUpdateMode { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class BaseEventData { }

    /// <summary>Built by the host (or a test) with the pointer's screen position and the camera that saw the press.</summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] int m_MaxSize = 40;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }

        /// <summary>Lines × 1.2 × fontSize, where a character is half the font size wide and lines wrap at the rect's width.</summary>
        public virtual float preferredHeight
        {
            // This getter only estimates the height from character counts, while Unity measures
            // laid-out text with the font's real glyph metrics, so heights here differ from
            // Unity's. The rect's width is used only when its x anchors are equal; otherwise
            // nothing wraps. Example: 20 characters at fontSize 10 in a 50-wide rect give 10 per
            // line, so 2 lines and 2 × 10 × 1.2 = 24.
            get
            {
                if (m_Text.Length == 0) return 0;
                RectTransform rect = rectTransform;
                float width = rect != null && rect.anchorMin.x == rect.anchorMax.x ? rect.sizeDelta.x : 0;
                int perLine = width > 0 ? Math.Max(1, (int)(width / (m_FontSize * 0.5f))) : int.MaxValue;
                int lines = 0;
                foreach (string line in m_Text.Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * m_FontSize * 1.2f;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// Empty in this stub, while Unity's Select makes this the event system's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue = 0, m_MaxValue = 1, m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public virtual float value { get { return m_Value; } set { Set(value); } }
        public float normalizedValue
        {
            get { return Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
            set { Set(Mathf.Lerp(m_MinValue, m_MaxValue, value)); }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        int anchor, focus;

        public OnValidateInput onValidateInput { get; set; }
        public bool isFocused { get; private set; }
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; anchor = Math.Min(anchor, m_Text.Length); focus = Math.Min(focus, m_Text.Length); Show(); }
        }
        /// <summary>The Text that shows the field's text; it follows every change of it.</summary>
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; Show(); } }
        public int caretPosition { get { return focus; } set { anchor = focus = Clamp(value); } }
        public int selectionAnchorPosition { get { return anchor; } set { anchor = Clamp(value); } }
        public int selectionFocusPosition { get { return focus; } set { focus = Clamp(value); } }

        public void ActivateInputField() { isFocused = true; }
        public override void Select() { ActivateInputField(); }

        /// <summary>Host side: types the characters at the caret (replacing a selection), each passed through onValidateInput; '\0' drops it.</summary>
        public void Type(string characters)
        {
            foreach (char typed in characters)
            {
                char c = onValidateInput != null ? onValidateInput(m_Text, anchor, typed) : typed;
                if (c == '\0') continue;
                int start = Math.Min(anchor, focus);
                m_Text = m_Text.Remove(start, Math.Abs(anchor - focus)).Insert(start, c.ToString());
                anchor = focus = start + 1;
            }
            Show();
        }

        void Show() { if (m_TextComponent != null) m_TextComponent.text = m_Text; }

        int Clamp(int position) { return Math.Max(0, Math.Min(position, m_Text.Length)); }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty in this stub, while Unity recalculates the layout under the given root
        /// immediately.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
