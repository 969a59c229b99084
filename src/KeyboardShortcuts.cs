using UnityEngine;
using UnityEngine.UI;

public class KeyboardShortcuts : MonoBehaviour {

    // Update is called once per frame
    void Update () {
        // Escape quits; in the editor Application.Quit has no effect.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
	}
}
