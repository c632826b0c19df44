/*
 * Shows the win canvas once the triggered value turns true; false never hides it.
 */
using UnityEngine;

public class WinTrigger : Triggerable
{
    public GameObject winCanvas;

    protected override void OnValueChanged(bool oldValue, bool newValue)
    {
        if (newValue) {
            winCanvas.SetActive(true);
        }
    }
}
