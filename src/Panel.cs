using System;
using UnityEngine;

/// <summary>
/// Base of the UI panels. A panel opens another panel of the scene by its type, even an inactive
/// one, and closing a panel reopens the one it was opened from.
/// </summary>
public class Panel : MonoBehaviour
{
    private Panel openedFrom;

    /// <summary>
    /// The opened panel is activated at once, so its OnEnable has run when this returns.
    /// </summary>
    public void OpenPanel(Type panelType, bool closeThis = true)
    {
        Panel panel = (Panel)FindObjectOfType(panelType, true);
        panel.openedFrom = this;

        if (closeThis)
        {
            gameObject.SetActive(false);
        }

        panel.gameObject.SetActive(true);
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);

        if (openedFrom)
        {
            openedFrom.gameObject.SetActive(true);
        }
    }

    public virtual void ClearUI()
    {
    }
}
