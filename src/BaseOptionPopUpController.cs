/*
 * Base for option popups. Close asks the shared option window to close, and in its completion
 * callback fires OnClosed and then deactivates this popup. Init reports completion at once.
 */
using UnityEngine;
using System;

public class BaseOptionPopUpController : MonoBehaviour
{
    public Action OnClosed { get; set; }

    public virtual void Close()
    {
        OptionPopUpWindow.Window.Close(() =>
        {
            if (OnClosed != null)
            {
                OnClosed.Invoke();
            }
            // Unity's overloaded null check is true for a destroyed object, so deactivation is
            // skipped if the popup was destroyed before the callback ran.
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        });
    }

    public virtual void Init(Action finished)
    {
        finished.Invoke();
    }
}
