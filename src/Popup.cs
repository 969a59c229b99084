using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's message window. The window is an accessibility popup screen: activating it selects
/// it, and deactivating it returns Accesibility to the screen that was selected before.
/// </summary>
public class Popup : MonoBehaviour
{
    [SerializeField] private GameObject window;
    [SerializeField] private Text text;
    [SerializeField] private Button closeButton;

    public static Popup Instance { get; private set; }

    public static void DisplayMessage(string message) {
        // The text is set before activation, so the screen reads the new message when it opens.
        Instance.text.text = message;
        Instance.window.SetActive(true);
    }

    private void Awake() {
        Instance = this;

        var screen = window.GetComponent<AccesibilityScreen>();
        if (screen) {
            screen.isPopup = true;
        }

        closeButton.onClick.AddListener(() => window.SetActive(false));
    }
}
