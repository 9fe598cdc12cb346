using System;
using UnityEngine;

/// <summary>
/// Passes NGUI's click on its object (the OnClick message) on as the Click event, with the
/// object's name as the event's Info. As in NGUI, an object whose collider is turned off takes no
/// clicks.
/// </summary>
public class UIEventRaiser : MonoBehaviour
{
    public event EventHandler<UIEventArgs> Click;

    private void OnClick()
    {
        var collider = GetComponent<Collider>();
        if (collider != null && !collider.enabled)
        {
            return;
        }

        if (Click != null)
        {
            Click(this, new UIEventArgs(gameObject.name));
        }
    }
}
