/*
 * A single menu entry: Build stores the text, callback and ID and shows the text, returning itself
 * so it chains onto Instantiate. SelectedStream turns the required Interactable's hover-click
 * events into Unit signals.
 */
using System;
using BELVONO.Interaction;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Interactable))]
public class DialogOption : MonoBehaviour
{
    public IObservable<Unit> SelectedStream => Interactable.HoverClickStream.AsUnitObservable();
    public string Message { get; private set; }
    public Action OnSelect { get; private set; }
    public int ID { get; private set; }

    private Interactable Interactable => interactable ?? GetComponent<Interactable>();


    [SerializeField] private Text messageText;

    private Interactable interactable;

    public DialogOption Build(string message, Action OnSelect, int id)
    {
        Message = message;
        messageText.text = message;
        this.OnSelect = OnSelect;
        ID = id;
        
        return this;
    }
}
