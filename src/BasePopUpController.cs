/*
 * Base pop-up: Close shuts the shared card window, then runs OnClosed and hides this object; Init
 * completes immediately.
 */
using System;
using UnityEngine;

public class BasePopUpController : MonoBehaviour
{
    public Action OnClosed { get; set; }

    public virtual void Close()
    {
        CardPopUpWindow.Window.Close(() =>
        {
            if (OnClosed != null)
            {
                OnClosed();
            }
            // Unity's overloaded null check skips hiding when this component was destroyed before
            // the callback ran.
            if (this != null)
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(false);
                }
            }
        });
    }

    public virtual void Init(Action finished)
    {
        finished();
    }
}
