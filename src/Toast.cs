/*
 * Shows one toast message at a time, plus a tooltip image. The static DisplayMessage ignores calls
 * when no instance exists or when the text matches the current or previous message. It then sets
 * the text, optionally dims the screen through ScreenFade, and tweens the container up and to full
 * scale. Update counts down the message's duration, then restores the screen, tweens the container
 * down and shrinks it, and keeps the message as lastMessage. The tooltip uses one paused, reusable
 * scale tween that is played forward to show and backward to hide.
 */
using System.Collections;
using BELVONO.Input;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    [SerializeField] private RectTransform container;
    [SerializeField] private Text text;
    [SerializeField] private RawImage toolTipImage;
    [SerializeField] private bool keepLastMessage = true;
    [SerializeField] [Range(0f, 1f)] private float fadeoutAlpha = 0.7f;
    
    public static Toast Instance { get; private set; } 

    private ToastMessage currentMessage;
    private ToastMessage lastMessage;
    private static Tween displayToolTipTween;

    public static void DisplayMessage(string text, float duration = -1, bool fadeOutScreen = true) {
        if (Instance == null) {
            return;
        }

        if (Instance.currentMessage != null && Instance.currentMessage.text == text) {
            Debug.Log("Tried to display exact same message as is currently displayed in Toast!");
            return;
        }
        
        // Because the previous message is remembered, the same text cannot appear twice in a row,
        // even after the first has expired, until a different message is shown.
        if (Instance.lastMessage != null && Instance.lastMessage.text == text) {
            Debug.Log("Tried to display exact same message as was displayed last time in Toast!");
            return;
        }

        if (duration == -1) {
            // The default duration is 0.08 s per character, capped at 3 s. For example, 20
            // characters give 1.6 s and 50 characters give 3 s.
            duration = Mathf.Min(3f, text.Length * 0.08f);
        }
        
        ToastMessage message = new ToastMessage {
            text = text,
            duration = duration,
            fadeOutScreen = fadeOutScreen
        };
        
        // A dimming message replaced by one that does not dim undoes its fade.
        if (Instance.currentMessage != null && Instance.currentMessage.fadeOutScreen && !message.fadeOutScreen) {
            ScreenFade.instance.Fade(0f, 0.2f);
        }

        Instance.currentMessage = message;
        
        Instance.container.gameObject.SetActive(true);
        Instance.text.text = message.text;

        if (message.fadeOutScreen) {
            // Dims toward black at the inspector-set alpha over 0.15 s.
            ScreenFade.instance.Fade(Instance.fadeoutAlpha, 0.15f);
        }
        
        // These tweens bring the container to its shown position and size. Update sends it back to
        // y -220 at half scale.
        Instance.container.DOLocalMoveY(0f, 0.5f);
        Instance.container.DOScale(1f, 0.5f);
    }

    public static void DisplayToolTip(Texture toolSprite) {
        Instance.toolTipImage.texture = toolSprite;
        // The texture is swapped before playing, so the image grows in already showing the new
        // tool.
        displayToolTipTween.PlayForward();
    }

    public static void HideToolTip() {
        displayToolTipTween.PlayBackwards();
    }

    private static IEnumerator DisplayToolTipCoroutine() {
        
        if (displayToolTipTween.IsPlaying()) {
            yield return displayToolTipTween.WaitForCompletion();
        }
        displayToolTipTween.PlayForward();
    }
    
    private void Awake() {
        Instance = this;
        
        // Disabling auto-kill keeps the tween alive, so it can be replayed forward and backward
        // repeatedly. Pause stops it from playing at startup.
        displayToolTipTween = Instance.toolTipImage.rectTransform.DOScale(1f, 0.5f).SetAutoKill(false).Pause();
        
    }
    
    private void Update() {
        if (currentMessage != null) {
            // Scaled time, so a timeScale of 0 freezes the message on screen.
            currentMessage.duration -= Time.deltaTime;
            if (currentMessage.duration <= 0) {
                if (currentMessage.fadeOutScreen) {
                    ScreenFade.instance.Fade(0f, 0.2f);
                }
                
                Instance.container.DOLocalMoveY(-220f, 0.5f);
                Instance.container.DOScale(0.5f, 0.5f);
                
                // Stored for the repeat check in DisplayMessage.
                lastMessage = currentMessage;
                currentMessage = null;
            }
        }
    }

    private class ToastMessage
    {
        public string text;
        public float duration;
        public bool fadeOutScreen;
    }
}
