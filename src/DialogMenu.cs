/*
 * Builds and lays out a column of selectable dialog options under this transform. All
 * AddDialogOption overloads funnel into the one with an out ID, which instantiates an option from
 * the prefab, wires its selection to its callback and gives it the menu's current visibility.
 * Layout is deferred: adding marks the menu dirty and the next Show repositions, while removal
 * repositions at once. Each frame the menu can follow copyTransform.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DialogMenu : MonoBehaviour
{
    [SerializeField] private DialogOption dialogOptionPrefab;
    [SerializeField] private float horizontalOffset;
    [SerializeField] private float menuCenterHeight;
    [SerializeField] private float menuRadius;
    [SerializeField] private float distanceBetweenOptions;
    [SerializeField] private bool showOnStart;
    [SerializeField] private Transform copyTransform;

    [Space] [Header("Debug")] [SerializeField]
    private bool addTestingMessages;

    [SerializeField] private string[] testingMessages;

    private readonly System.Collections.Generic.List<DialogOption> dialogOptions = new();

    private void Awake()
    {
        // Fills the menu with testingMessages whose callbacks just log their own text.
        if (addTestingMessages)
        {
            AddTestingMessages();
        }
    }

    private void AddTestingMessages()
    {
        foreach (var message in testingMessages)
        {
            AddDialogOption(message, () => Debug.Log(message));
        }
    }

    private void Update()
    {
        // Unity's bool conversion skips following when no copy target is assigned.
        if (copyTransform)
        {
            transform.SetPositionAndRotation(copyTransform.position, copyTransform.rotation);
        }
    }

    /// <summary>
    /// Visibility is tracked so options added later start active or inactive to match.
    /// </summary>
    private bool hidden;

    public void Show()
    {
        if (isDirty)
        {
            RepositionDialogOptions();
            isDirty = false;
        }
        
        dialogOptions.ForEach(option => option.gameObject.SetActive(true));
        hidden = false;
    }

    public void Hide()
    {
        dialogOptions.ForEach(option => option.gameObject.SetActive(false));
        hidden = true;
    }

    private void RepositionDialogOptions()
    {
        for (var i = 0; i < dialogOptions.Count; i++)
        {
            // Options stack along local y at distanceBetweenOptions spacing, fixed at
            // horizontalOffset on x and menuRadius on z; with 3 options, spacing 1 and centre 0,
            // heights are 1.5, 0.5 and -0.5.
            dialogOptions[i].transform.localPosition = new Vector3(horizontalOffset,
                menuCenterHeight + (dialogOptions.Count * 0.5f - i) * distanceBetweenOptions, menuRadius);
        }
    }
    
    public void RotateTowards(Vector3 direction)
    {
        transform.forward = direction;
    }

    /// <summary>
    /// Per-menu counter; IDs start at 0 and are not reused after removal.
    /// </summary>
    private int lastID = 0;
    public void AddDialogOption(DialogOptionData dialogOptionData)
    {
       AddDialogOption(dialogOptionData.Message, () => dialogOptionData.OnSelect());
    }
    public void AddDialogOption(string message, Action OnSelect)
    {
        AddDialogOption(message, () => OnSelect(), out _);
    }

    private bool isDirty = false;

    public void AddDialogOption(string message, Action OnSelect, out int ID)
    {
        ID = lastID++;
        
        var newOption = Instantiate(dialogOptionPrefab, transform.position, transform.rotation, transform)
            .Build(message, OnSelect, ID);
        
        // Selection runs the option's stored OnSelect, which Build set just above.
        newOption.SelectedStream.Subscribe(_ => newOption.OnSelect?.Invoke());

        dialogOptions.Add(newOption);
        newOption.gameObject.SetActive(!hidden);
        isDirty = true;

    }
    public void AddDialogOption(DialogOptionData dialogOptionData, out int ID)
    {
        AddDialogOption(dialogOptionData.Message, () => dialogOptionData.OnSelect(), out ID);
    }

    public bool RemoveDialogOption(int id)
    {
        // Find returns null when no option has the ID, and the Unity object check turns that into
        // a false result.
        var option = dialogOptions.Find(option => option.ID == id);
        if (!option) return false;
        
        dialogOptions.Remove(option);
        // Destroy takes effect at the end of the frame, but the option is already out of the list,
        // so repositioning lays out only the remaining ones.
        Destroy(option.gameObject);
        RepositionDialogOptions();
        return true;
    }
}
