/*
 * Shows this object's message in a popup when its Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoButton : MonoBehaviour
{
    [TextArea]
    public string message;

    private void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            Popup.DisplayMessage(message);
        });
    }
}
