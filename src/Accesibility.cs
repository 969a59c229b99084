/*
 * Drives keyboard navigation across a set of child screens and their items. Awake gathers every
 * child screen, hands each a reference to this component and selects the first one that is active
 * in the hierarchy. Each frame, Update reads keys against the selected screen. Left and right
 * arrows nudge a slider item. S, Down or Tab move forward, W or Up move back, and Enter or Space
 * invoke the current item. Enabling and disabling the component shows or hides the outline object,
 * and disabling also mutes the shared voice.
 */
using System.Collections.Generic;
using UnityEngine;

public class Accesibility : MonoBehaviour
{
    public static Accesibility Instance { get; private set; }

    public GameObject outline;
        
    private List<AccesibilityScreen> screens;

    public AccesibilityScreen selectedScreen { get; private set; }

    private void Awake() {
        Instance = this;

        // Passing true includes inactive children, so screens that start hidden are still
        // initialized and can be selected later.
        screens = new List<AccesibilityScreen>(GetComponentsInChildren<AccesibilityScreen>(true));
        foreach (var screen in screens) {
            screen.Initialize(this);
        }
        
        // Only the first screen active in the hierarchy is chosen. If none is active,
        // selectedScreen stays null and Update does nothing.
        foreach (var screen in screens) {
            if (screen.gameObject.activeInHierarchy) {
                SelectScreen(screen);
                break;
            }
        }
    }

    private void Update() {
        // Waits for a selected screen, set in Awake if some child screen is active, else when one
        // is enabled.
        if (selectedScreen == null) {
            return;
        }

        var selectedItem = selectedScreen.selectedItem;
            
        // Slider adjustment is separate from the chain below, so a frame can both nudge a slider
        // and also move or invoke.
        if (selectedItem && selectedItem.itemType == AccesibilityItem.AccessibilityItemType.Slider) {
            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                selectedItem.OnInvoke(-1);
            } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
                selectedItem.OnInvoke(1);
            }
        }
            
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Tab)) {
            SelectNext();
        } else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) {
            SelectPrev();
        } else if (selectedItem && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter))) {
            // 0 is the plain invoke value; sliders receive -1 or +1 above instead.
            selectedItem.OnInvoke(0);
        }
    }

    public void SelectScreen(AccesibilityScreen screen) {
        Debug.Log("Selected screen changed to: " + screen.name);

        selectedScreen = screen;
        // With no prior selection the first item is taken, which requires the screen to have at
        // least one item.
        if (selectedScreen.selectedItem == null) {
            selectedScreen.SelectItem(selectedScreen.items[0]);
        } else {
            // An existing selection is passed back to SelectItem, so returning to a screen resumes
            // on the item it last had.
            selectedScreen.SelectItem(selectedScreen.selectedItem);
        }
    }

    public void OnDisable() {
        outline.SetActive(false);
        Voice.Instance.Mute();
    }
        
    public void OnEnable() {
        outline.SetActive(true);
    }

    public void SelectNext() {
        selectedScreen.SelectNext(1);
    }

    public void SelectPrev() {
        selectedScreen.SelectPrev(1);
    }
}
