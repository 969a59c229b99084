/*
 * Base for components that tie a DialogMenu to a TeleportingPoint: the menu shows when the player
 * enters the spot, turns to the player's look direction while they stay, and hides when they
 * leave. Subclasses add and remove options through the protected wrappers, which hand back and
 * take the menu's option IDs, and can extend Initialize, which runs once from Start.
 */
using System;
using BELVONO.Input;
using BELVONO.Teleporting;
using UnityEngine;

public abstract class DialogSpot : MonoBehaviour
{
    [SerializeField] private TeleportingPoint spot;
    [SerializeField] private DialogMenu menu;
    [SerializeField] private bool visibleAtStart;

    private TeleportingPoint.TeleportingPointDelegate playerEnterHandler;
    private TeleportingPoint.TeleportingPointDelegate playerStayHandler;
    private TeleportingPoint.TeleportingPointDelegate playerExitHandler;
    
    protected int AddDialogOption(string message, Action OnSelect)
    {
        menu.AddDialogOption(message, OnSelect, out int ID);
        return ID;
    }

    protected bool RemoveDialogOption(int id)
    {
        return menu.RemoveDialogOption(id);
    }
    
    private void Start()
    {
        Initialize();
    }

    private void OnEnable()
    {
        // Handlers are kept in fields so OnDisable unsubscribes the same delegate instances; fresh
        // lambdas there would not match.
        playerEnterHandler = _ => OnPlayerEnter();
        playerStayHandler = player => OnPlayerStay(player.LookDirection);
        playerExitHandler = _ => OnPlayerExit();

        spot.OnPlayerEnter += playerEnterHandler;
        spot.OnPlayerStay += playerStayHandler;
        spot.OnPlayerExit += playerExitHandler;
    }

    private void OnDisable()
    {
        spot.OnPlayerEnter -= playerEnterHandler;
        spot.OnPlayerStay -= playerStayHandler;
        spot.OnPlayerExit -= playerExitHandler;
    }

    protected virtual void Initialize()
    {
        // Overrides should call the base to keep the start-hidden behaviour.
        if (!visibleAtStart)
        {
            menu.Hide();
        }
    }

    private void OnPlayerEnter()
    {
        Debug.Log("Player entered spot");
        menu.Show();
    }

    private void OnPlayerStay(Vector3 lookDirection)
    {
        Debug.Log("Player stay in spot");
        menu.RotateTowards(lookDirection);
    }
    private void OnPlayerExit()
    {
        Debug.Log("Player exit spot");
        menu.Hide();
    }
}
